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

        public void SetContact(Contact contact)
        {
            Contact = contact;
            OnPropertyChanged(nameof(Contact));
        }

        public void RefreshConnections()
        {
            OnPropertyChanged(nameof(Contact.Connections));
        }

        public void SetContactDiritiness(bool isDirty)
        {
            if (Contact != null)
                Contact.IsContactDirty = isDirty;
        }
    }
}
