using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Contacts.ApplicationLayer.ViewModels.Calendar;
using Contacts.ApplicationLayer.ViewModels.Contacts;
using Contacts.BusinessLayer.DTOs;
using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.ViewsInterfaces;
using Microsoft.Practices.Prism.Events;
using Prism.Events;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.Enums;
using Sage.PL.Users.Interfaces.DTO;
using Sage.PL.Users.Interfaces.Services;
using Unity;
using Xunit;

namespace HM.Tests
{
    public class ContactManagerTests
    {
        private class Contacts : IContactsApplicationService
        {
            public readonly List<ContactDTO> All = new List<ContactDTO>();
            public readonly List<int> Locked = new List<int>();
            public List<ContactDTO> GetContactsWithContactor(int contractorId) => All.Where(c => c.ContractorId == contractorId).ToList();
            public List<int> RemoveContacts(IEnumerable<int> ids)
            {
                var failed = ids.Where(Locked.Contains).ToList();
                All.RemoveAll(c => ids.Contains(c.Id) && !failed.Contains(c.Id));
                return failed;
            }
            public readonly List<Contact> Stored = new List<Contact>();
            public Contact GetById(int id) => Stored.FirstOrDefault(c => c.Id == id);
            public List<ContactDTO> GetContacts() => All;
            public List<ContractorDTO> GetContractors() => new List<ContractorDTO>();
            public string GetAttachmentFilePath(int attachmentId) => null;
        }

        /// <summary>The contacts' store: gives a new contact the next id.</summary>
        private class ContactsStore : global::Contacts.Interfaces.Repositories.IContactsRepository
        {
            public readonly List<Contact> Saved = new List<Contact>();
            public void SaveContact(Contact contact)
            {
                if (contact.Id == 0) contact.Id = Saved.Count + 100;
                Saved.Add(contact);
            }
        }

        private class StateManager : global::Contacts.ApplicationLayer.Managers.IContactStateManager
        {
            public bool IsSaving { get; set; }
        }

        private class Login : ILoginService
        {
            public User CurrentUser { get; } = new User { Id = 5, Login = "JAN" };
            public event EventHandler<CancelEventArgs> UserLoggingOff { add { } remove { } }
            public bool IsIntegratedLoginPossible { get; set; }
            public void AuthenticateUser() => throw new NotSupportedException();
            public void AuthenticateUser(string login, bool integrated, string password) => throw new NotSupportedException();
            public void ResetAuthenticatedUser() => throw new NotSupportedException();
            public event EventHandler<LoggingCancelEventArgs> UserLoggingOn { add { } remove { } }
            public event EventHandler<EventArgs> UserLoggedOn { add { } remove { } }
            public event EventHandler<EventArgs> UserLoggedOff { add { } remove { } }
            public event EventHandler<EventArgs> LoginRequired { add { } remove { } }
        }

        private class Users : IUsersService
        {
            public string GetUserLoginById(int id) => "U" + id;
            public List<User> GetUsers() => new List<User> { new User { Id = 5 }, new User { Id = 6 } };
        }

        private class Tab : global::Contacts.Interfaces.ViewModelsInterfaces.IContactPartialViewModel
        {
            public Contact Contact;
            public void SetContact(Contact contact) => Contact = contact;
        }

        private class Messages : IShowMessage
        {
            public readonly List<string> Shown = new List<string>();
            public MessageResult Answer = MessageResult.Yes;
            public void ShowError(string message, string caption = null) => Shown.Add(message);
            public void ShowWarning(string message, string caption = null) => Shown.Add(message);
            public void ShowMessage(string message, string caption = null) => Shown.Add(message);
            public MessageResult ShowMessage(string message, string caption, PossibleResults possibleResults, MessageType messageType, MessageResult defaultResult = MessageResult.None) { Shown.Add(message); return Answer; }
            public MessageResult ShowQuestion(string message, string caption = null) { Shown.Add(message); return Answer; }
            public void ShowMessage(string message, object owner) => Shown.Add(message);
            public MessageResult ShowMessage(string message, string caption, PossibleResults possibleResults, MessageType messageType, MessageResult defaultResult, object owner) { Shown.Add(message); return Answer; }
        }

        /// <summary>The container as the contact manager's module would fill it (the shared calendar is a WPF control: not here).</summary>
        private static IUnityContainer ContainerWith(object contacts, object messages)
        {
            var container = new UnityContainer();
            container.RegisterInstance(typeof(IContactsApplicationService), contacts);
            container.RegisterInstance(typeof(IShowMessage), messages);
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterInstance<IEnumerable<ICommandPlugin<ContactDTO>>>(new ICommandPlugin<ContactDTO>[0]);
            container.RegisterInstance<IGlobalCalendar>("GlobalCalendar", null);
            return container;
        }

        [Fact]
        public void ContractorsContactsTabListsReloadsOnEventsAndReportsFailedRemovals()
        {
            var contacts = new Contacts();
            contacts.All.AddRange(new[] { new ContactDTO { Id = 1, ContractorId = 7 }, new ContactDTO { Id = 2, ContractorId = 7 }, new ContactDTO { Id = 3, ContractorId = 8 } });
            var messages = new Messages();
            var container = ContainerWith(contacts, messages);
            var vm = container.Resolve<ContactContractorsViewModel>();
            vm.SubscribeEvents();

            vm.SetContractor(7);
            Assert.Equal(new[] { 1, 2 }, vm.Contacts.Select(c => c.Id));
            contacts.All.Add(new ContactDTO { Id = 4, ContractorId = 7 });
            container.Resolve<IEventAggregator>().GetEvent<CompositePresentationEvent<global::Contacts.Interfaces.Events.NewContactEvent>>().Publish(new global::Contacts.Interfaces.Events.NewContactEvent());
            Assert.Equal(new[] { 1, 2, 4 }, vm.Contacts.Select(c => c.Id));

            vm.SelectedContacts.Add(vm.Contacts[0]);
            Assert.True(vm.CanDoOperationOnSingleContact);
            vm.SelectedContacts.Add(vm.Contacts[1]);
            Assert.False(vm.CanDoOperationOnSingleContact);
            Assert.True(vm.CanDoOperationOnMultipleContacts);
            contacts.Locked.Add(2);
            vm.RemoveSelectedContacts();
            Assert.Equal(new[] { 2, 4 }, vm.Contacts.Select(c => c.Id));
            Assert.Equal(new[] { global::Contacts.Interfaces.Consts.Resourses.DeleteContactFailMessage }, messages.Shown);
        }

        private class OfferDataSource : global::Contacts.ApplicationLayer.Managers.Interfaces.IOfferDataSourceService
        {
            public object GetOfferDocumentReportDataSource(int documentId, object additionalData) => new object[] { documentId, additionalData };
            public object GetOfferDocumentReportDataSource() => null;
        }

        [Fact]
        public void OfferReportAsksTheDataSourceForItsDocument()
        {
            var container = new UnityContainer();
            container.RegisterInstance<Sage.PL.Handel.Interfaces.Services.Reports.IReportTemplateService>(null);
            container.RegisterType<global::Contacts.ApplicationLayer.Managers.Interfaces.IOfferDataSourceService, OfferDataSource>();
            var vm = container.Resolve<global::Contacts.ApplicationLayer.ViewModels.NewOffers.Reports.OfferPrintReportInstanceViewModel>();
            vm.DocumentId = 12;
            vm.AdditionalData = "kopia";

            Assert.Equal(new object[] { 12, "kopia" }, (object[])vm.GetReportDataSourceWithData());
        }
    

        /// <summary>The container as the contact manager's module would fill it for the contact editor.</summary>
        private static IUnityContainer EditorContainer(Contacts contacts, ContactsStore store, Messages messages, Tab tab)
        {
            var container = ContainerWith(contacts, messages);
            container.RegisterInstance<global::Contacts.Interfaces.Repositories.IContactsRepository>(store);
            container.RegisterInstance<global::Contacts.ApplicationLayer.Managers.IContactStateManager>(new StateManager());
            container.RegisterInstance<ILoginService>(new Login());
            container.RegisterInstance<IUsersService>(new Users());
            container.RegisterInstance<IEnumerable<global::Contacts.Interfaces.ViewModelsInterfaces.IContactPartialViewModel>>(new[] { tab });
            return container;
        }

        [Fact]
        public void ContactEditorSavesOnlyANamedContactAndTellsTheLists()
        {
            var contacts = new Contacts();
            var store = new ContactsStore();
            var messages = new Messages();
            var tab = new Tab();
            var container = EditorContainer(contacts, store, messages, tab);
            var added = 0;
            container.Resolve<IEventAggregator>().GetEvent<CompositePresentationEvent<global::Contacts.Interfaces.Events.NewContactEvent>>().Subscribe(_ => added++);
            var vm = container.Resolve<global::Contacts.ApplicationLayer.ViewModels.Contacts.ContactDetailsMasterViewModel>();

            Assert.False(vm.SetContactById(1));
            vm.SetNewContact();
            Assert.Same(vm.Contact, tab.Contact);
            Assert.Equal(5, vm.Contact.OwnerId);
            vm.ContractorId = 7;
            Assert.True(vm.Contact.IsContactDirty);
            Assert.False(vm.Save());
            Assert.Empty(store.Saved);
            Assert.Equal(2, messages.Shown.Count);

            vm.Contact.LastName = "Nowak";
            Assert.True(vm.Save());
            Assert.Equal(new[] { 100 }, store.Saved.Select(c => c.Id));
            Assert.Equal(7, store.Saved[0].ContractorId);
            Assert.False(vm.Contact.IsContactDirty);
            Assert.Equal(1, added);
        }

        [Fact]
        public void ChangeOwnerNeedsAnOwnerThenSetsItOnEveryContact()
        {
            var contacts = new Contacts();
            contacts.Stored.AddRange(new[] { new Contact { Id = 1, OwnerId = 5 }, new Contact { Id = 2, OwnerId = 5 } });
            var store = new ContactsStore();
            var container = EditorContainer(contacts, store, new Messages(), new Tab());
            List<int> modified = null;
            container.Resolve<IEventAggregator>().GetEvent<CompositePresentationEvent<global::Contacts.Interfaces.Events.ContactModifiedEvent>>().Subscribe(e => modified = e.Ids);
            var vm = container.Resolve<global::Contacts.ApplicationLayer.ViewModels.Contacts.ChangeOwnerForContactsViewModel>();
            var succeeded = false;
            vm.OnSaveSucceed += () => succeeded = true;
            vm.IdList = new List<int> { 1, 2 };

            vm.SaveCommand.Execute(null);
            Assert.Empty(store.Saved);
            Assert.False(succeeded);

            vm.OwnerId = 6;
            vm.SaveCommand.Execute(null);
            Assert.Equal(new[] { 6, 6 }, store.Saved.Select(c => c.OwnerId));
            Assert.Equal(new[] { 1, 2 }, modified);
            Assert.True(succeeded);
        }

        private class StatusRegistry : Sage.PL.Navigation.Interfaces.IStatusItemsRegistry
        {
            public readonly List<string> Calls = new List<string>();
            public void AddStatusItemDirect(object item, Sage.PL.Navigation.Interfaces.StatusBarItemAlignment alignment) => Calls.Add(item + ":" + alignment);
            public void RefreshStatusItem(object item) => Calls.Add(item + ":refresh");
            IEnumerable<object> Sage.PL.Navigation.Interfaces.IStatusItemsRegistry.StatusItems => Calls;
            public void AddStatusItem(object item) => Calls.Add(item + ":add");
        }

        [Fact]
        public void StatusBarItemsGoToTheRegistryOnTheirSide()
        {
            var registry = new StatusRegistry();
            var adder = new global::Contacts.ViewLayer.StatusBarItemsAdder(registry);

            adder.AddControlToStatusBar("a", StatusBarControlAlignment.Left);
            adder.AddControlToStatusBar("b", StatusBarControlAlignment.Right);
            adder.RefreshControl("a", StatusBarControlAlignment.Left);

            Assert.Equal(new[] { "a:Left", "b:Right", "a:refresh" }, registry.Calls);
        }
    }
}
