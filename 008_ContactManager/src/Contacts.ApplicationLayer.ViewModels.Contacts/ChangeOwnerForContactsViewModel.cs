using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.Events;
using Contacts.Interfaces.Repositories;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Users.Interfaces.DTO;
using Sage.PL.Users.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;

namespace Contacts.ApplicationLayer.ViewModels.Contacts
{
    /// <summary>
    /// ViewModel okna zmiany opiekuna zaznaczonych kontaktów
    /// </summary>
    public class ChangeOwnerForContactsViewModel : ViewModelBase
    {
        private readonly IContactsApplicationService _contactsApplicationService;
        private readonly IContactsRepository _contactsRepository;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Users are loaded once, when the view model is built, so the list does not change while
        /// the window is open.
        /// </summary>
        public ChangeOwnerForContactsViewModel(IContactsApplicationService contactsApplicationService, IContactsRepository contactsRepository, IUsersService usersService, IEventAggregator eventAggregator)
        {
            _contactsApplicationService = contactsApplicationService;
            _contactsRepository = contactsRepository;
            _eventAggregator = eventAggregator;
            Users = usersService.GetUsers();
            SaveCommand = new DelegateCommand(Save);
        }

        /// <summary>
        /// Raised only after every contact is saved and the change event is published. It is not
        /// raised when validation stops the save.
        /// </summary>
        public event Action OnSaveSucceed;

        /// <summary>
        /// Must be set before Save is called, because the loop walks it with no null check.
        /// </summary>
        public List<int> IdList { get; set; }
        public List<User> Users { get; private set; }

        [Required(ErrorMessage = "Wybierz opiekuna.")]
        public int? OwnerId { get; set; }

        public ICommand SaveCommand { get; private set; }

        /// <summary>
        /// Ustawia wybranego opiekuna wszystkim kontaktom z listy
        /// </summary>
        public void Save()
        {
            // This check must come first: OwnerId.Value below throws when no owner is chosen.
            if (!string.IsNullOrEmpty(Error))
                return;
            foreach (var id in IdList)
            {
                var contact = _contactsApplicationService.GetById(id);
                contact.OwnerId = OwnerId.Value;
                _contactsRepository.SaveContact(contact);
            }
            // One event carries all the ids, so listeners refresh once rather than once per
            // contact.
            _eventAggregator.GetEvent<CompositePresentationEvent<ContactModifiedEvent>>().Publish(new ContactModifiedEvent { Ids = IdList });
            OnSaveSucceed?.Invoke();
        }
    }
}
