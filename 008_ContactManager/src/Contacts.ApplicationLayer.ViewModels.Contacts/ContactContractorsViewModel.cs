/*
 * Shows the contacts linked to one contractor and the actions that can be taken on them.
 * SetContractor stores the contractor id and loads the list from the application service. The same
 * fetch, clear and add sequence runs on RefreshSource, and also on any contact modified, added or
 * removed event once SubscribeEvents has been called. Selection changes recompute two permission
 * flags. Removal reports any failures and then reloads the list, and OpenCalandar prepares an
 * appointment tagged with the contractor and the selected contacts.
 */
using Contacts.BusinessLayer.DTOs;
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.Consts;
using Contacts.Interfaces.Events;
using Contacts.Interfaces.ViewsInterfaces;
using DevExpress.XtraScheduler;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Contacts.ApplicationLayer.ViewModels.Contacts
{
    public class ContactContractorsViewModel
    {
        private readonly IContactsApplicationService _contactsApplicationService;
        private readonly IShowMessage _showMessage;
        private readonly IEventAggregator _eventAggregator;
        private readonly IGlobalCalendar _calendar;

        /// <summary>
        /// Must be assigned before OpenContactCommand executes, because OpenContact calls Invoke on
        /// it directly.
        /// </summary>
        public Action OpenContactAction;

        private ObservableCollection<ICommand> _toolbarCommands;
        private readonly ICommand _openContactCommand;

        /// <summary>
        /// Plain fields with no change notification, recomputed on every selection change. With one
        /// contact selected, both are true; with three, only the multiple flag is true; with none,
        /// both are false.
        /// </summary>
        public bool CanDoOperationOnSingleContact=false;
        public bool CanDoOperationOnMultipleContacts=false;

        public int ContractorId { get; private set; }

        public ContactContractorsViewModel(IContactsApplicationService contactsApplicationService, IEnumerable<ICommandPlugin<ContactDTO>> contactCommands, IUnityContainer container, IShowMessage showMessage, IEventAggregator eventAggregator)
        {
            Contacts = new ObservableCollection<ContactDTO>();
            SelectedContacts = new ObservableCollection<ContactDTO>();
            _contactsApplicationService = contactsApplicationService;
            _showMessage = showMessage;
            _eventAggregator = eventAggregator;
            _toolbarCommands = new ObservableCollection<ICommand>(contactCommands);
            // The container needs an IGlobalCalendar registered under this name, or construction
            // fails.
            _calendar = container.Resolve<IGlobalCalendar>("GlobalCalendar");
            // Attached in the constructor so the flags follow the selection from its first change.
            SelectedContacts.CollectionChanged += SelectedContactsOnCollectionChanged;
            // The command has no can-execute check, so it is always enabled.
            _openContactCommand = new DelegateCommand(OpenContact);
        }

        /// <summary>
        /// Pair with UnsubscribeEvents using the same handlers, or the subscriptions stay active.
        /// </summary>
        public void SubscribeEvents()
        {
            _eventAggregator.GetEvent<CompositePresentationEvent<ContactModifiedEvent>>().Subscribe(ContactModified);
            _eventAggregator.GetEvent<CompositePresentationEvent<NewContactEvent>>().Subscribe(NewContactAdded);
            _eventAggregator.GetEvent<CompositePresentationEvent<ContactRemovedEvent>>().Subscribe(ContactRemoved);
        }

        /// <summary>
        /// The event payload is ignored; any contact change reloads the whole list for the current
        /// ContractorId.
        /// </summary>
        private void ContactModified(ContactModifiedEvent obj)
        {
            ReloadList();
        }

        private void NewContactAdded(NewContactEvent obj)
        {
            ReloadList();
        }

        private void ContactRemoved(ContactRemovedEvent obj)
        {
            ReloadList();
        }

        public void UnsubscribeEvents()
        {
            _eventAggregator.GetEvent<CompositePresentationEvent<ContactModifiedEvent>>().Unsubscribe(ContactModified);
            _eventAggregator.GetEvent<CompositePresentationEvent<NewContactEvent>>().Unsubscribe(NewContactAdded);
            _eventAggregator.GetEvent<CompositePresentationEvent<ContactRemovedEvent>>().Unsubscribe(ContactRemoved);
        }

        private void ReloadList()
        {
            var contacts = _contactsApplicationService.GetContactsWithContactor(ContractorId);
            // Clearing before adding keeps the bound collection instance, so views stay attached
            // and see the new items through its notifications. AddRange here is Prism's collection
            // extension.
            Contacts.Clear();
            Contacts.AddRange(contacts);
        }

        private void OpenContact()
        {
            OpenContactAction.Invoke();
        }

        private void SelectedContactsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CanDoOperationOnSingleContact = SelectedContacts.Count == 1;
            CanDoOperationOnMultipleContacts = SelectedContacts.Any();
        }

        public ObservableCollection<ContactDTO> Contacts { get; set; }
        public ObservableCollection<ContactDTO> SelectedContacts { get; set; }

        public void SetContractor(int contractorId)
        {
            ContractorId = contractorId;
            ReloadList();
        }

        public ObservableCollection<ICommand> ToolbarCommands
        {
            get { return _toolbarCommands; }
            set { _toolbarCommands = value; }
        }

        public ICommand OpenContactCommand
        {
            get { return _openContactCommand; }
        }

        public void RefreshSource()
        {
            // Same reload as ReloadList, exposed so callers can refresh on demand.
            var contacts = _contactsApplicationService.GetContactsWithContactor(ContractorId);
            Contacts.Clear();
            Contacts.AddRange(contacts);
        }

        public void RemoveSelectedContacts()
        {
            var result = _contactsApplicationService.RemoveContacts(SelectedContacts.Select(x => x.Id));
            // Each entry in the result is treated as a failed removal. One entry picks the
            // singular message, two or more pick the plural one.
            if (result.Any())
            {
                string message = result.Count == 1 ? Resourses.DeleteContactFailMessage : Resourses.DeleteContactsFailMessage;
                _showMessage.ShowError(message, Resourses.DeleteContactHeader);
            }

            // The list is reloaded whether or not any removal failed, so it reflects what was
            // actually deleted.
            RefreshSource();
        }

        public void OpenCalandar()
        {
            var apptype = _calendar.Control.Storage.AppointmentStorage.CreateAppointment(AppointmentType.Normal);
            // The new appointment starts at the current local time and lasts one hour.
            apptype.Start = DateTime.Now;
            apptype.Duration = TimeSpan.FromHours(1);

            // The ids are boxed to object because the custom field holds a List<object>. The
            // contractor id is likewise wrapped in a single-item list.
            var ids = SelectedContacts.Select(s => s.Id).Cast<object>().ToList();
            apptype.CustomFields["ContractorsCustomField"] = new List<object>() { ContractorId };
            apptype.CustomFields["ContactsCustomField"] = ids;
            _calendar.Control.ShowEditAppointmentForm(apptype);
        }
    }
}
