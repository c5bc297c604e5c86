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
            public Contact GetById(int id) => null;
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
    }
}
