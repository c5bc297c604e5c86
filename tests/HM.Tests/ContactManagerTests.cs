/*
 * Exercises the contact manager's view models through xUnit facts, resolving most of them from a
 * Unity container filled with hand-written fakes and a real Prism EventAggregator. The fakes keep
 * their data in public lists or dictionaries, so a fact can seed them before resolving and inspect
 * them after acting, and several record each call as a string so the order of calls can be
 * compared. Facts publish or subscribe to aggregator events to check that lists reload and that
 * saves announce themselves. Any fake member that throws NotSupportedException fails the fact that
 * reaches it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Contacts.ApplicationLayer.ViewModels.Calendar;
using Contacts.ApplicationLayer.ViewModels.Contacts;
using Contacts.ApplicationLayer.ViewModels.NewOffers;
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
        /// <summary>
        /// Fake contacts service. All feeds the list queries, Locked holds ids whose removal fails,
        /// and Stored feeds GetById.
        /// </summary>
        private class Contacts : IContactsApplicationService
        {
            public readonly List<ContactDTO> All = new List<ContactDTO>();
            public readonly List<int> Locked = new List<int>();
            /// <summary>
            /// Filters All on each call, so contacts added to All later show up on the next reload.
            /// </summary>
            public List<ContactDTO> GetContactsWithContactor(int contractorId) => All.Where(c => c.ContractorId == contractorId).ToList();
            public List<int> RemoveContacts(IEnumerable<int> ids)
            {
                // Ids found in Locked are reported as failed and stay in All; the rest are
                // removed. For example, ids 1 and 2 with 2 locked remove 1 and return [2].
                var failed = ids.Where(Locked.Contains).ToList();
                All.RemoveAll(c => ids.Contains(c.Id) && !failed.Contains(c.Id));
                return failed;
            }
            public readonly List<Contact> Stored = new List<Contact>();
            /// <summary>
            /// Returns null for an id not in Stored, which is how SetContactById can fail.
            /// </summary>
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
                // An unsaved contact (Id 0) gets 100 plus the number already saved, so the first
                // gets 100 and the second 101. Each call appends, so saving two contacts records
                // two entries.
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
            /// <summary>
            /// Id 5 becomes the owner of a new contact in the editor fact. Every event accessor
            /// here ignores its handler, so no login events are ever raised.
            /// </summary>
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
            /// <summary>
            /// Builds a login from the id, e.g. 6 gives "U6".
            /// </summary>
            public string GetUserLoginById(int id) => "U" + id;
            /// <summary>
            /// Two users, 5 and 6; 6 is the new owner chosen in the change-owner fact.
            /// </summary>
            public List<User> GetUsers() => new List<User> { new User { Id = 5 }, new User { Id = 6 } };
        }

        private class Messages : IShowMessage
        {
            public readonly List<string> Shown = new List<string>();
            /// <summary>
            /// Every method that returns a result returns Answer, Yes unless a fact changes it, so
            /// any confirmation a view model asks for is accepted.
            /// </summary>
            public MessageResult Answer = MessageResult.Yes;
            /// <summary>
            /// Each overload records its message in Shown, so a fact can count or compare what the
            /// user would have seen.
            /// </summary>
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
            // The calendar is registered under the name "GlobalCalendar" as null, and plugins as
            // an empty array, so view models that take them still resolve.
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
            // Contacts 1 and 2 belong to contractor 7 and contact 3 to contractor 8.
            var contacts = new Contacts();
            contacts.All.AddRange(new[] { new ContactDTO { Id = 1, ContractorId = 7 }, new ContactDTO { Id = 2, ContractorId = 7 }, new ContactDTO { Id = 3, ContractorId = 8 } });
            var messages = new Messages();
            var container = ContainerWith(contacts, messages);
            var vm = container.Resolve<ContactContractorsViewModel>();
            vm.SubscribeEvents();

            vm.SetContractor(7);
            Assert.Equal(new[] { 1, 2 }, vm.Contacts.Select(c => c.Id));
            contacts.All.Add(new ContactDTO { Id = 4, ContractorId = 7 });
            // Publishing NewContactEvent must make the list query again, so contact 4, added
            // directly to the fake, appears.
            container.Resolve<IEventAggregator>().GetEvent<CompositePresentationEvent<global::Contacts.Interfaces.Events.NewContactEvent>>().Publish(new global::Contacts.Interfaces.Events.NewContactEvent());
            Assert.Equal(new[] { 1, 2, 4 }, vm.Contacts.Select(c => c.Id));

            vm.SelectedContacts.Add(vm.Contacts[0]);
            Assert.True(vm.CanDoOperationOnSingleContact);
            vm.SelectedContacts.Add(vm.Contacts[1]);
            // With two selected, single-contact operations are disabled and multi-contact ones
            // enabled.
            Assert.False(vm.CanDoOperationOnSingleContact);
            Assert.True(vm.CanDoOperationOnMultipleContacts);
            // Locking 2 makes the fake report it as failed, so only contact 1 leaves the list and
            // exactly one failure message is expected.
            contacts.Locked.Add(2);
            vm.RemoveSelectedContacts();
            Assert.Equal(new[] { 2, 4 }, vm.Contacts.Select(c => c.Id));
            Assert.Equal(new[] { global::Contacts.Interfaces.Consts.Resourses.DeleteContactFailMessage }, messages.Shown);
        }

        private class OfferDataSource : global::Contacts.ApplicationLayer.Managers.Interfaces.IOfferDataSourceService
        {
            /// <summary>
            /// Returns its own arguments, so the fact can see which document id and extra data the
            /// view model passed.
            /// </summary>
            public object GetOfferDocumentReportDataSource(int documentId, object additionalData) => new object[] { documentId, additionalData };
            public object GetOfferDocumentReportDataSource() => null;
        }

        [Fact]
        public void OfferReportAsksTheDataSourceForItsDocument()
        {
            var container = new UnityContainer();
            // The report template service is registered as null; the fact only needs the view
            // model to resolve.
            container.RegisterInstance<Sage.PL.Handel.Interfaces.Services.Reports.IReportTemplateService>(null);
            container.RegisterType<global::Contacts.ApplicationLayer.Managers.Interfaces.IOfferDataSourceService, OfferDataSource>();
            var vm = container.Resolve<global::Contacts.ApplicationLayer.ViewModels.NewOffers.Reports.OfferPrintReportInstanceViewModel>();
            vm.DocumentId = 12;
            vm.AdditionalData = "kopia";

            // The expected array shows DocumentId and AdditionalData were forwarded unchanged.
            Assert.Equal(new object[] { 12, "kopia" }, (object[])vm.GetReportDataSourceWithData());
        }
    

        /// <summary>The container as the contact manager's module would fill it for the contact editor (its tabs are WPF views: none here).</summary>
        private static IUnityContainer EditorContainer(Contacts contacts, ContactsStore store, Messages messages)
        {
            // Builds on ContainerWith and adds the repository, state manager, login, users and an
            // empty plugin list that the editor view models take.
            var container = ContainerWith(contacts, messages);
            container.RegisterInstance<global::Contacts.Interfaces.Repositories.IContactsRepository>(store);
            container.RegisterInstance<global::Contacts.ApplicationLayer.Managers.IContactStateManager>(new StateManager());
            container.RegisterInstance<ILoginService>(new Login());
            container.RegisterInstance<IUsersService>(new Users());
            container.RegisterInstance<IEnumerable<global::Contacts.Interfaces.Plugins.IContactViewPlugin>>(new global::Contacts.Interfaces.Plugins.IContactViewPlugin[0]);
            return container;
        }

        [Fact]
        public void ContactEditorSavesOnlyANamedContactAndTellsTheLists()
        {
            var contacts = new Contacts();
            var store = new ContactsStore();
            var messages = new Messages();
            var container = EditorContainer(contacts, store, messages);
            var added = 0;
            // Counts NewContactEvent publications so the fact can check that a successful save
            // announces itself exactly once.
            container.Resolve<IEventAggregator>().GetEvent<CompositePresentationEvent<global::Contacts.Interfaces.Events.NewContactEvent>>().Subscribe(_ => added++);
            var vm = container.Resolve<global::Contacts.ApplicationLayer.ViewModels.Contacts.ContactDetailsMasterViewModel>();

            // Stored is empty, so loading contact 1 fails.
            Assert.False(vm.SetContactById(1));
            vm.SetNewContact();
            Assert.Equal(5, vm.Contact.OwnerId);
            vm.ContractorId = 7;
            Assert.True(vm.Contact.IsContactDirty);
            // A contact with only a contractor is not saved; the fact expects nothing stored and
            // two messages shown.
            Assert.False(vm.Save());
            Assert.Empty(store.Saved);
            Assert.Equal(2, messages.Shown.Count);

            vm.LastName = "Nowak";
            // After a last name is set, the save succeeds: the store gives the contact id 100, it
            // keeps contractor 7, and it is no longer dirty.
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
            // Both stored contacts start with owner 5.
            contacts.Stored.AddRange(new[] { new Contact { Id = 1, OwnerId = 5 }, new Contact { Id = 2, OwnerId = 5 } });
            var store = new ContactsStore();
            var container = EditorContainer(contacts, store, new Messages());
            List<int> modified = null;
            container.Resolve<IEventAggregator>().GetEvent<CompositePresentationEvent<global::Contacts.Interfaces.Events.ContactModifiedEvent>>().Subscribe(e => modified = e.Ids);
            var vm = container.Resolve<global::Contacts.ApplicationLayer.ViewModels.Contacts.ChangeOwnerForContactsViewModel>();
            var succeeded = false;
            vm.OnSaveSucceed += () => succeeded = true;
            vm.IdList = new List<int> { 1, 2 };

            // With no owner chosen, the command saves nothing and does not raise OnSaveSucceed.
            vm.SaveCommand.Execute(null);
            Assert.Empty(store.Saved);
            Assert.False(succeeded);

            vm.OwnerId = 6;
            vm.SaveCommand.Execute(null);
            // Both contacts are saved with owner 6, the event carries ids 1 and 2, and
            // OnSaveSucceed fires.
            Assert.Equal(new[] { 6, 6 }, store.Saved.Select(c => c.OwnerId));
            Assert.Equal(new[] { 1, 2 }, modified);
            Assert.True(succeeded);
        }

        [Fact]
        public void ChangeOwnerOffersTheUsersOfTheUsersStore()
        {
            // Saves a user with id 2101 into a static user store, then builds the view model with
            // a real users service instead of the fake.
            Lorvomex.Common.Users.FUsers.SaveUser(new Lorvomex.Common.Users.CUser(new Lorvomex.Common.Defs.CIdentifier(2101), "OPIEKUN"));
            var vm = new ChangeOwnerForContactsViewModel(new Contacts(), new ContactsStore(), new Sage.PL.Users.ApplicationLayer.Services.UsersService(), new EventAggregator());

            // The user saved above must appear in the view model's Users with the same id and
            // login.
            Assert.Contains(vm.Users, u => u.Id == 2101 && u.Login == "OPIEKUN");
        }

        private class Offers : IOfferApplicationService
        {
            public Offer Offer;
            /// <summary>
            /// Offers 1 and 3 belong to contractor 7 and offer 2 to contractor 8, which the
            /// contractor-offer facts rely on.
            /// </summary>
            public readonly List<Offer> All = new List<Offer> { new Offer { Id = 1, ContractorId = 7 }, new Offer { Id = 2, ContractorId = 8 }, new Offer { Id = 3, ContractorId = 7 } };
            public List<Offer> GetContractorOffers(int contractorId) => All.Where(o => o.ContractorId == contractorId).ToList();
            /// <summary>
            /// Returns Offer only when its id matches, otherwise null.
            /// </summary>
            public Offer GetOfferById(int id) => Offer?.Id == id ? Offer : null;
            public List<ArticleDTO> GetArticles() => new List<ArticleDTO>();
            public string GetOfferNumberTemplate() => throw new NotSupportedException();
            public int SaveOffer(Offer offer) => throw new NotSupportedException();
            public void SaveOfferNumberTemplate(string template) => throw new NotSupportedException();
            public List<Offer> GetContactOffers(int contactId) => throw new NotSupportedException();
        }

        [Fact]
        public void DiscountOnALoadedOfferKeepsThePositionsVatRate()
        {
            var offers = new Offers { Offer = new Offer { Id = 3 } };
            // One article: 2 x 100 net is 200, VAT at 23% is 46, gross is 246.
            offers.Offer.Articles.Add(new OfferArticle { Id = 1, ArticleId = 9, Quantity = 2, StartPrice = 100, Price = 100, VatRateId = 1, VatRatePercent = 23, ValueNet = 200, ValueVAT = 46, ValueGross = 246 });
            var container = ContainerWith(new Contacts(), new Messages());
            container.RegisterInstance<IOfferApplicationService>(offers);
            container.RegisterInstance<ILoginService>(new Login());
            // The update subscription is registered as null so the offer view model resolves.
            container.RegisterInstance<Sage.PL.App.Interfaces.BasUpdate.IBasUpdateSubscription>(null);
            var vm = container.Resolve<global::Contacts.ApplicationLayer.ViewModels.Offers.OfferDetailsMasterViewModel>();

            Assert.True(vm.SetOfferById(3, null, false));
            vm.SelectedArticles.Add(vm.Articles[0]);
            // A 10% discount on the selected article.
            vm.SetDiscountPercentForAllArticles(10);

            // 200 less 10% is 180 net, 23% of 180 is 41.40 VAT, and the sum is 221.40 gross; these
            // figures require the article to keep its 23% rate.
            Assert.Equal(new[] { 180m, 41.40m, 221.40m }, new[] { vm.ValueNet, vm.ValueVat, vm.ValueGross });
        }

        [Fact]
        public void ContractorsOffersTabShowsTheContractorsOffers()
        {
            var vm = new global::Contacts.ApplicationLayer.ViewModels.Offers.ContractorOffersViewModel(new Offers());

            vm.SetContractor(7);

            Assert.Equal(new[] { 1, 3 }, vm.Offers.Select(o => o.Id));
        }

        [Fact]
        public void SearchOfContractorsOffersKeepsTheFoundOffers()
        {
            // Contractor 8 has only offer 2 in the fake.
            var vm = new global::Contacts.ApplicationLayer.ViewModels.Offers.SearchContactorOffersViewModel(new Offers()) { ContractorId = 8 };

            vm.Search();

            Assert.Equal(new[] { 2 }, vm.Result.Select(o => o.Id));
        }

        private class OfferDocument : global::Contacts.BusinessLayer.DTOs.NewOffer.IOfferDocumentDTO
        {
            public int? Id { get; set; }
            public string Description { get; set; }
            public List<global::Contacts.BusinessLayer.DTOs.NewOffer.OfferDocumentPositionDTO> Positions { get; set; } = new List<global::Contacts.BusinessLayer.DTOs.NewOffer.OfferDocumentPositionDTO>();
            public object IncidentalContractor { get; set; }
            public object IncidentalReceiver { get; set; }
            /// <summary>
            /// MemberwiseClone makes a shallow copy: the copy shares the Positions list, but
            /// assigning Description or Positions on it leaves the stored object unchanged.
            /// </summary>
            public OfferDocument Copy() => (OfferDocument)MemberwiseClone();
        }

        /// <summary>The offer documents' store: a document read is a copy, so only what Save carries is kept.</summary>
        private class OfferDocuments : IOfferDocumentApplicationService
        {
            /// <summary>
            /// Document 4 has a description, an incidental contractor and one position (article 1,
            /// 2 x 50); document 5 has only its id.
            /// </summary>
            public readonly Dictionary<int, OfferDocument> Stored = new Dictionary<int, OfferDocument>
            {
                [4] = new OfferDocument { Id = 4, Description = "Oferta na wiosnę", IncidentalContractor = "Jan Kowalski, Długa 1, Kraków",
                    Positions = { new global::Contacts.BusinessLayer.DTOs.NewOffer.OfferDocumentPositionDTO { ArticleId = 1, Quantity = 2, Price = 50 } } },
                [5] = new OfferDocument { Id = 5 }
            };
            public global::Contacts.BusinessLayer.DTOs.NewOffer.IOfferDocumentDTO GetById(int id) => Stored[id].Copy();
            /// <summary>
            /// Every document reports contractor 7.
            /// </summary>
            public int? GetContractorId(int id) => 7;
            /// <summary>
            /// Casts back to the fake type and replaces the stored entry keyed by Id.Value with the
            /// object passed in.
            /// </summary>
            public void Save(global::Contacts.BusinessLayer.DTOs.NewOffer.IOfferDocumentDTO document) => Stored[document.Id.Value] = (OfferDocument)document;
            /// <summary>
            /// Always returns a document with id 6, which is not stored until it is saved.
            /// </summary>
            public global::Contacts.BusinessLayer.DTOs.NewOffer.IOfferDocumentDTO CreateNew(Sage.PL.Handel.Interfaces.DTO.NewDocumentParameters parameters) => new OfferDocument { Id = 6 };
            /// <summary>
            /// Two articles priced 100 and 300, so their undiscounted total is 400.
            /// </summary>
            public List<ArticleDTO> SelectArticles() => new List<ArticleDTO> { new ArticleDTO { Id = 9, Name = "Krzesło", Price = 100 }, new ArticleDTO { Id = 10, Name = "Stół", Price = 300 } };
            public IQueryable<global::Contacts.BusinessLayer.DTOs.NewOffer.IOfferDocumentDTO> GetCardIndexSource() => Stored.Values.AsQueryable();
            public string GetOfferKindName(int offerKindId) => throw new NotSupportedException();
            public int SaveOfferKind(int? offerKindId, string name) => throw new NotSupportedException();
        }

        private static global::Contacts.ApplicationLayer.ViewModels.NewOffers.OfferDocumentDetailsMasterViewModel OfferEditor(OfferDocuments documents)
        {
            // Only the document service and the aggregator are registered, which is all this view
            // model's constructor takes.
            var container = new UnityContainer();
            container.RegisterInstance<IOfferDocumentApplicationService>(documents);
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            return container.Resolve<global::Contacts.ApplicationLayer.ViewModels.NewOffers.OfferDocumentDetailsMasterViewModel>();
        }

        /// <summary>
        /// Casts PositionsViewModel to its concrete type to reach the row list.
        /// </summary>
        private static IEnumerable<OfferDocumentPositionViewModel> PositionsOf(global::Contacts.ApplicationLayer.ViewModels.NewOffers.OfferDocumentDetailsMasterViewModel vm) =>
            ((Sage.PL.Handel.ApplicationLayer.ViewModels.DocumentPositionsViewModel<global::Contacts.BusinessLayer.DTOs.NewOffer.IOfferDocumentDTO, OfferDocumentPositionViewModel>)vm.PositionsViewModel).Positions;

        [Fact]
        public void OfferDocumentsDescriptionIsOpenedEditedAndSaved()
        {
            var documents = new OfferDocuments();
            var vm = OfferEditor(documents);
            var changed = new List<string>();
            vm.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

            vm.Open(4);
            Assert.Equal("Oferta na wiosnę", vm.Description);
            Assert.Contains("Description", changed);
            // Enabled because Open left the document read-only with id 4; it reopens document 4
            // and unlocks it.
            vm.EditCommand.Execute(null);
            vm.Description = "Oferta na lato";
            vm.Save();

            // Only Save carries the new description into the stored entry, because Open worked on
            // a copy.
            Assert.Equal("Oferta na lato", documents.Stored[4].Description);
        }

        [Fact]
        public void OfferDocumentsCardIndexListsTheOfferDocuments()
        {
            var vm = new global::Contacts.ApplicationLayer.ViewModels.NewOffers.OffersCardIndexViewModel(new OfferDocuments());

            Assert.Equal(new int?[] { 4, 5 }, vm.Query.Cast<global::Contacts.BusinessLayer.DTOs.NewOffer.IOfferDocumentDTO>().Select(d => d.Id));
        }

        [Fact]
        public void OfferDocumentsPositionsAreLoadedPerDocumentAndSaved()
        {
            var documents = new OfferDocuments();
            var vm = OfferEditor(documents);

            vm.Open(4);
            Assert.Equal(new int?[] { 1 }, PositionsOf(vm).Select(p => p.ArticleId));
            // Editing document 5 must drop document 4's row, since document 5 has no positions.
            vm.Edit(5);
            Assert.Empty(PositionsOf(vm));
            vm.AddManyItemsCommandExecuted();
            vm.Save();
            // Save replaces document 5's positions with the two rows added from the selected
            // articles.
            Assert.Equal(new int?[] { 9, 10 }, documents.Stored[5].Positions.Select(p => p.ArticleId));

            vm.NewDocument(new Sage.PL.Handel.Interfaces.DTO.NewDocumentParameters());
            Assert.Empty(PositionsOf(vm));
        }

        [Fact]
        public void OfferDocumentsDiscountIsCheckedAndSetOnItsPositions()
        {
            var vm = OfferEditor(new OfferDocuments());
            vm.NewDocument(new Sage.PL.Handel.Interfaces.DTO.NewDocumentParameters());
            vm.AddManyItemsCommandExecuted();
            Sage.PL.Handel.Interfaces.ViewModels.Documents.ISetDocumentDiscountViewModel discount = vm;

            // An amount of 500 exceeds the 400 maximum, and the message quotes that maximum.
            Assert.False(discount.VerifyDiscountValue(500, false, out var error));
            Assert.Contains("400", error);
            // An amount of 40 becomes 40 * 100 / 400 = 10%, so the rows are worth 90 and 270.
            discount.SetPositionsDiscount(40, false);
            Assert.Equal(new[] { 90m, 270m }, PositionsOf(vm).Select(p => p.Value));
            discount.GetPositionsDiscountParam(out var max, out _, out var current);
            // The maximum stays 400, and 400 - 360 = 40 is reported back as the current discount.
            Assert.Equal(new[] { 400m, 40m }, new[] { max, current });
        }

        [Fact]
        public void OfferDocumentCarriesItsIncidentalContractor()
        {
            var documents = new OfferDocuments();
            var vm = OfferEditor(documents);

            // Document 4 carries an incidental contractor, document 5 none.
            vm.Edit(4);
            Assert.True(vm.ContractorData.IsIncidentalContractor);
            vm.NewDocument(new Sage.PL.Handel.Interfaces.DTO.NewDocumentParameters());
            // Starting a new document clears the contractor id that Edit(4) loaded.
            Assert.Null(vm.ContractorData.ContractorId);
            vm.Edit(5);
            Assert.False(vm.ContractorData.IsIncidentalContractor);
            // A receiver set through ContractorData must reach the stored document when Save runs.
            vm.ContractorData.SetIncidentalReceiver("Anna Nowak, Krótka 2, Gdańsk");
            vm.Save();

            Assert.Equal("Anna Nowak, Krótka 2, Gdańsk", documents.Stored[5].IncidentalReceiver);
        }

        private class Orders : IOrderService
        {
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// One order type, id 2, with one series, id 5.
            /// </summary>
            public List<OrderType> GetOrderTypes() => new List<OrderType> { new OrderType { Id = 2, Series = { new OrderSeries { Id = 5 } } } };
            /// <summary>
            /// Records each call as a string and always returns order 77.
            /// </summary>
            public int CreateOrderFromOffer(Offer offer, List<OfferArticle> articles, int orderTypeId, int seriesId) { Calls.Add($"create {offer.Id} {articles.Count} {orderTypeId} {seriesId}"); return 77; }
            public void ShowOrderFromList(int orderId) => Calls.Add("show " + orderId);
            public List<ShowOrderDTO> GetOrdersForOffer(int offerId) => throw new NotSupportedException();
            public event Action OrdersChanged { add { } remove { } }
        }

        [Fact]
        public void OrderIsCreatedOnceTypeAndSeriesAreChosen()
        {
            var orders = new Orders();
            var vm = new global::Contacts.ApplicationLayer.ViewModels.Offers.Orders.CreateOrderViewModel(orders, new Messages());
            vm.Articles = new List<OfferArticle> { new OfferArticle() };
            vm.SetOrder(new Offer { Id = 3 });
            var requeried = 0;
            // Counts how often the command asks to be re-queried.
            vm.CreateCommand.CanExecuteChanged += (_, __) => requeried++;

            Assert.False(vm.CreateCommand.CanExecute());
            vm.OrderType = vm.OrderTypes[0];
            Assert.False(vm.CreateCommand.CanExecute());
            vm.Series = vm.OrderType.Series[0];
            Assert.True(vm.CreateCommand.CanExecute());
            // Two notifications, one for choosing the type and one for choosing the series.
            Assert.Equal(2, requeried);
            vm.CreateCommand.Execute();

            // The order is created from offer 3 with one article, type 2 and series 5, then order
            // 77 is shown, in that order.
            Assert.Equal(new[] { "create 3 1 2 5", "show 77" }, orders.Calls);
            Assert.True(vm.DialogResult);
        }

        private class StatusRegistry : Sage.PL.Navigation.Interfaces.IStatusItemsRegistry
        {
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// Each call is recorded as the item plus the alignment or action, so the fact can
            /// compare the order of calls.
            /// </summary>
            public void AddStatusItemDirect(object item, Sage.PL.Navigation.Interfaces.StatusBarItemAlignment alignment) => Calls.Add(item + ":" + alignment);
            public void RefreshStatusItem(object item) => Calls.Add(item + ":refresh");
            /// <summary>
            /// The interface's item list is the call log itself.
            /// </summary>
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

            // Left and right controls keep their side, and a refresh is passed through for the
            // same item.
            Assert.Equal(new[] { "a:Left", "b:Right", "a:refresh" }, registry.Calls);
        }
    }
}
