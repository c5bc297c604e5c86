/*
 * Drives the contact editor window: it loads an existing contact by Id or creates a new one,
 * exposes its name and contractor for binding, and saves it. Setting the Contact property hands
 * the same Contact object to every plugin's view model, so the tabs edit the instance this class
 * saves. Each edit through the name or contractor properties sets the contact's dirty flag, and
 * Save clears it after a successful write. Save also sets the shared IContactStateManager.IsSaving
 * flag and announces the result through the event aggregator, either as a new contact or as a
 * modified one.
 */
using Contacts.ApplicationLayer.Managers;
using Contacts.BusinessLayer.DTOs;
using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.Events;
using Contacts.Interfaces.Plugins;
using Contacts.Interfaces.Repositories;
using Microsoft.Practices.Prism.Events;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Users.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Contacts.ApplicationLayer.ViewModels.Contacts
{
    /// <summary>
    /// ViewModel edytora kontaktu (zakładki dostają kontakt przez IContactPartialViewModel)
    /// </summary>
    public class ContactDetailsMasterViewModel : ViewModelBase
    {
        #region Constructor and Fields
        private readonly IContactsApplicationService _contactsApplicationService;
        private readonly IContactsRepository _contactsRepository;
        /// <summary>
        /// Shared state holder whose IsSaving flag is set during a save.
        /// </summary>
        private readonly IContactStateManager _contactStateManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IShowMessage _showMessage;
        private readonly ILoginService _loginService;
        /// <summary>
        /// Editor tabs; each one receives the current contact in the Contact setter.
        /// </summary>
        private readonly IEnumerable<IContactViewPlugin> _plugins;
        private Contact _contact;
        private bool? _dialogResult;

        public ContactDetailsMasterViewModel(IContactsApplicationService contactsApplicationService, IContactsRepository contactsRepository, IContactStateManager contactStateManager,
            IEventAggregator eventAggregator, IShowMessage showMessage, ILoginService loginService, IEnumerable<IContactViewPlugin> plugins)
        {
            _contactsApplicationService = contactsApplicationService;
            _contactsRepository = contactsRepository;
            _contactStateManager = contactStateManager;
            _eventAggregator = eventAggregator;
            _showMessage = showMessage;
            _loginService = loginService;
            _plugins = plugins;
            // The contractor list is read once, when the view model is built.
            ContractorSource = _contactsApplicationService.GetContractors();
        }
        #endregion

        #region Properties
        public Contact Contact
        {
            get { return _contact; }
            private set
            {
                _contact = value;
                // Every tab gets the new contact, so the tabs and this editor share one Contact
                // instance. The name properties are notified as well because they read from it.
                foreach (var plugin in _plugins)
                    plugin.ViewModel.SetContact(_contact);
                OnPropertyChanged(nameof(Contact));
                OnPropertyChanged(nameof(FirstName));
                OnPropertyChanged(nameof(LastName));
            }
        }

        /// <summary>
        /// Zakładki edytora (nagłówek i widok każdej wtyczki)
        /// </summary>
        public IEnumerable<IContactViewPlugin> Plugins => _plugins;

        public IEnumerable<ContractorDTO> ContractorSource { get; private set; }

        public string FirstName
        {
            get { return Contact?.FirstName; }
            set
            {
                // The setter assumes a contact has been set; only the getter tolerates null.
                Contact.FirstName = value;
                Contact.IsContactDirty = true;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        public string LastName
        {
            get { return Contact?.LastName; }
            set
            {
                Contact.LastName = value;
                Contact.IsContactDirty = true;
                OnPropertyChanged(nameof(LastName));
            }
        }

        public int? ContractorId
        {
            get { return Contact?.ContractorId; }
            set
            {
                Contact.ContractorId = value;
                Contact.IsContactDirty = true;
                OnPropertyChanged(nameof(ContractorId));
            }
        }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                OnPropertyChanged(nameof(DialogResult));
            }
        }

        public bool IsLoaded { get; set; }
        public bool IsSaving { get; private set; }
        public Action CloseWindowAction { get; set; }
        #endregion

        #region Public methods
        /// <summary>
        /// When the service finds no contact, this shows an error, returns false and leaves the
        /// current Contact unchanged.
        /// </summary>
        public bool SetContactById(int contactId)
        {
            var contact = _contactsApplicationService.GetById(contactId);
            if (contact == null)
            {
                _showMessage.ShowError("Kontakt nie istnieje lub został usunięty.", "Kontakt");
                return false;
            }
            Contact = contact;
            return true;
        }

        public void SetNewContact()
        {
            // A new contact has Id 0, which Refresh and Save treat as not yet stored. It is owned
            // by the logged-in user and starts with empty collections so the tabs can add to them.
            Contact = new Contact
            {
                IsActive = true,
                OwnerId = _loginService.CurrentUser.Id,
                Address = new Address(),
                Connections = new ObservableCollection<Connection>(),
                Attachments = new ObservableCollection<ContactAttachment>(),
                SchedulerActivities = new ObservableCollection<SchedulerActivity>()
            };
        }

        public void Refresh()
        {
            // Only a stored contact is reloaded. Reloading replaces Contact and pushes it to the
            // tabs again, so unsaved edits are dropped.
            if (Contact != null && Contact.Id != 0)
                SetContactById(Contact.Id);
        }

        /// <summary>
        /// Zapisuje kontakt; zwraca false, gdy kontakt nie ma imienia ani nazwiska lub zapis się nie powiódł
        /// </summary>
        public bool Save()
        {
            // A contact needs a first or last name that is not blank. A last name alone with an
            // empty first name passes.
            if (string.IsNullOrWhiteSpace(Contact.FirstName) && string.IsNullOrWhiteSpace(Contact.LastName))
            {
                _showMessage.ShowError("Podaj imię lub nazwisko kontaktu.", "Kontakt");
                return false;
            }
            // Read before saving so the choice of event reflects whether the contact was stored
            // before this save.
            var isNew = Contact.Id == 0;
            try
            {
                IsSaving = true;
                _contactStateManager.IsSaving = true;
                _contactsRepository.SaveContact(Contact);
            }
            catch (Exception exception)
            {
                IsSaving = false;
                _contactStateManager.IsSaving = false;
                _showMessage.ShowError(exception.Message, "Kontakt");
                return false;
            }
            Contact.IsContactDirty = false;
            // New contacts raise NewContactEvent. Existing ones raise ContactModifiedEvent
            // carrying a one-element list with their Id.
            if (isNew)
                _eventAggregator.GetEvent<CompositePresentationEvent<NewContactEvent>>().Publish(new NewContactEvent());
            else
                _eventAggregator.GetEvent<CompositePresentationEvent<ContactModifiedEvent>>().Publish(new ContactModifiedEvent { Ids = new List<int> { Contact.Id } });
            return true;
        }
        #endregion
    }
}
