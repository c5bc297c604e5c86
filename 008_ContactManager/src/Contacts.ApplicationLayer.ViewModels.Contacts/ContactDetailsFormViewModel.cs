using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.ViewModelsInterfaces;
using Sage.PL.Common.Wpf.ViewModel;

namespace Contacts.ApplicationLayer.ViewModels.Contacts
{
    /// <summary>
    /// ViewModel zakładki "Podstawowe" kontaktu: dane, połączenia, notatki
    /// </summary>
    public class ContactDetailsFormViewModel : ViewModelBase, IContactPartialViewModel
    {
        public Contact Contact { get; private set; }

        public bool IsLoaded { get; set; }

        /// <summary>
        /// Typy połączeń do wyboru w kolumnie typu
        /// </summary>
        public System.Array ConnectionTypes => System.Enum.GetValues(typeof(ConnectionType));

        /// <summary>
        /// Notatki kontaktu (RTF edytora notatek); zmiana oznacza kontakt jako zmieniony
        /// </summary>
        public string Notes
        {
            get { return Contact?.Notes; }
            set
            {
                // If the editor pushes back the same text, the contact is not marked dirty.
                if (Contact == null || Contact.Notes == value)
                    return;
                Contact.Notes = value;
                Contact.IsContactDirty = true;
                OnPropertyChanged(nameof(Notes));
            }
        }

        public void SetContact(Contact contact)
        {
            Contact = contact;
            OnPropertyChanged(nameof(Contact));
            // Notes is raised as well, because its value comes from the new Contact.
            OnPropertyChanged(nameof(Notes));
        }

        /// <summary>
        /// Re-raises Contact so bindings read the connections again.
        /// </summary>
        public void RefreshConnections()
        {
            OnPropertyChanged(nameof(Contact));
        }

        public void SetContactDiritiness(bool isDirty)
        {
            if (Contact != null)
                Contact.IsContactDirty = isDirty;
        }
    }
}
