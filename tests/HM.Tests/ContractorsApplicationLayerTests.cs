/*
 * Exercises the contractor application layer against hand-written fakes: an in-memory repository,
 * a substring permission check, an error-collecting navigator and one class serving every
 * dictionary list. Each test builds its view models directly, drives them through properties,
 * commands or published Prism events, and then checks both the view model's state and what reached
 * the fakes. The filter-panel test swaps the process's working directory for a fresh temporary
 * folder and restores it in a finally block. The other tests keep everything they build in their
 * own locals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Prism.Events;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.BasUpdate;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.Contractors.ApplicationLayer.Events;
using Sage.PL.Contractors.ApplicationLayer.Services;
using Sage.PL.Contractors.ApplicationLayer.ViewModels;
using Sage.PL.Handel.Core.Interfaces.Plugins.Contractors;
using Sage.PL.Handel.Core.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Core.Interfaces.Sources.Contractors;
using Sage.PL.Handel.Core.Interfaces.ViewModels.Contractors;
using Sage.PL.Handel.DALCommon.Repositories;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Entities.Prices;
using Sage.PL.Users.Interfaces.Services;
using Xunit;

namespace HM.Tests
{
    /// <summary>002_OldSources: the contractor editor and its tabs, the list, the filter panel, the reconcile dialog and the change notices.</summary>
    public class ContractorsApplicationLayerTests
    {
        #region Fakes of the trade core's services

        /// <summary>
        /// In-memory repository keyed by contractor Id. Save overwrites any entry with the same Id,
        /// so a new contractor keeps the default Id 0 and lands under key 0, which the first test
        /// reads back. GetContractor gives null for an unknown Id.
        /// </summary>
        private class ContractorRepository : IContractorRepository
        {
            public Dictionary<int, Contractor> Saved { get; } = new Dictionary<int, Contractor>();
            public Contractor NewContractor() => new Contractor();
            public Contractor GetContractor(int contractorId) => Saved.TryGetValue(contractorId, out var c) ? c : null;
            /// <summary>
            /// The editor exposes this limit as MaxLengthShortcut, and the first test asserts that
            /// 5 comes through.
            /// </summary>
            public int MaxLengthShortcut() => 5;
            public void Save(Contractor contractor) => Saved[contractor.Id] = contractor;
        }

        /// <summary>
        /// Grants a request only if every requested string contains some granted string as a
        /// substring. For example, with "20" granted, a request for "2070" passes. An empty request
        /// array also passes, since All over no items is true.
        /// </summary>
        private class Permissions : IPermissionsManager
        {
            public HashSet<string> Granted { get; } = new HashSet<string>();
            public bool SafeVerifyAccess(string[] permissions) => permissions.All(p => Granted.Any(p.Contains));
        }

        /// <summary>
        /// Collects every message passed to ShowError so tests can assert on the editor's
        /// validation output. Navigation items take no part in these tests, so that member throws.
        /// </summary>
        private class Navigator : IShellNavigator
        {
            public List<string> Errors { get; } = new List<string>();
            public void ShowError(string message) => Errors.Add(message);
            public void AddNavigationItem(string id, string group, string name, System.Windows.Input.ICommand command, Func<bool> canExecute, int position) => throw new NotSupportedException();
        }

        private class Plugin : IContractorViewPlugin
        {
            public IContractorPartialViewModel ViewModel { get; set; }
        }

        /// <summary>
        /// One object stands in for all the dictionary repositories the tab view models take, so a
        /// single instance can fill several constructor parameters. Provinces and countries hold
        /// one blank entry each, payment forms have Ids 1 and 2, and the only active selling price
        /// type has Id 4. Members that no test reaches throw NotSupportedException.
        /// </summary>
        private class Lists : IProvinceRepository, ICountryRepository, IContractorKindRepository, IContractorCatalogsRepository,
            ICashRegistryRepository, IPaymentFormRepository, ISellingPriceTypesRepository, IProductLineInfo
        {
            public ProductLine ProductLine { get; set; }
            List<Province> IProvinceRepository.GetAll() => new List<Province> { new Province() };
            List<Country> ICountryRepository.GetAll() => new List<Country> { new Country() };
            List<ContractorKind> IContractorKindRepository.GetAll() => new List<ContractorKind>();
            List<ContractorCatalog> IContractorCatalogsRepository.GetAll() => new List<ContractorCatalog>();
            List<CashRegistry> ICashRegistryRepository.GetAll() => new List<CashRegistry>();
            List<PaymentForm> IPaymentFormRepository.GetAll() => new List<PaymentForm> { new PaymentForm { Id = 1 }, new PaymentForm { Id = 2 } };
            int ICashRegistryRepository.GetDefaultRegistry(int userId) => throw new NotSupportedException();
            PaymentForm IPaymentFormRepository.GetById(int id) => throw new NotSupportedException();
            PaymentForm IPaymentFormRepository.GetByKlient(int klient) => throw new NotSupportedException();
            int? IPaymentFormRepository.GetDefaultPaymentForm(int userId) => throw new NotSupportedException();
            int? IPaymentFormRepository.GetFormRegisterType(int klient) => throw new NotSupportedException();
            IEnumerable<SellingPriceType> ISellingPriceTypesRepository.GetActiveSellingPriceTypes() =>
                new[] { new SellingPriceType { Id = 4, Name = "Detaliczna" } };
        }

        /// <summary>
        /// Serves as both the list source and the reconciliation source. Query starts as an empty
        /// contractor queryable, and the reconciliation dialog replaces it with a query over the
        /// contractor it is given.
        /// </summary>
        private class Source : IContractorsListQueryableSource, IContractorsReconciliationQueryableSource
        {
            public IQueryable Query { get; set; } = new List<Contractor>().AsQueryable();
        }

        #endregion

        /// <summary>
        /// Walks a new contractor from blank to saved. The first Save reports both empty-field
        /// messages inside one error, and the second fails only on the phone. The third save goes
        /// through SaveCommand, stores the contractor and raises SaveSucceed once.
        /// </summary>
        [Fact]
        public void EditorCreatesValidatesAndSavesAContractor()
        {
            var repository = new ContractorRepository();
            var permissions = new Permissions();
            permissions.Granted.Add("2070");
            var navigator = new Navigator();
            var lists = new Lists { ProductLine = ProductLine.LorvomexERP };
            var contacts = new ContractorContactsDataViewModel(lists, lists, lists);
            // The contacts tab reaches the editor only through the plugin's ViewModel, which is
            // how its Phone becomes part of the editor's validation and save.
            var editor = new ContractorDetailsMasterViewModel(repository, new[] { new Plugin { ViewModel = contacts } }, permissions, navigator);
            var saved = 0;
            editor.SaveSucceed += () => saved++;

            editor.NewContractor();
            Assert.Equal("Nowy kontrahent", editor.HeaderInfo);
            Assert.False(editor.IsReadOnly);
            Assert.True(editor.NameIsReadOnly);
            Assert.Equal(5, editor.MaxLengthShortcut);

            // Nothing is filled in yet. The two asserts that follow check the same single error,
            // so an empty name and an empty code are reported together in one message.
            Assert.False(editor.Save());
            Assert.Contains("Nazwa kontrahenta nie może być pusta.", navigator.Errors.Single());
            Assert.Contains("Kod kontrahenta nie może być pusty.", navigator.Errors.Single());

            // While the contractor is new, the shortcut follows the name. After the longer name is
            // typed it still reads "Alfa", within the 5-character limit asserted above.
            editor.Name = "Alfa";
            Assert.Equal("Alfa", editor.Shortcut);
            editor.Name = "Alfa Beta";
            Assert.Equal("Alfa", editor.Shortcut);
            // An invalid phone blocks the save even with name and shortcut set. Only the newest
            // error is checked, because earlier messages stay in the navigator's list.
            contacts.Phone = "telefon?";
            Assert.False(editor.Save());
            Assert.Equal("Nieprawidłowy numer telefonu.", navigator.Errors.Last());

            // Once the phone is valid, the save goes through the command, which checks that
            // CanExecute is true as soon as edits exist.
            contacts.Phone = "+48 22 123 45 67";
            Assert.True(editor.HasChanges);
            Assert.True(editor.SaveCommand.CanExecute(null));
            editor.SaveCommand.Execute(null);
            Assert.Equal(1, saved);
            // The contractor is read from key 0 because it kept the default Id, and the phone set
            // on the contacts tab was written into the same Contractor object.
            Assert.Equal("Alfa Beta", repository.Saved[0].Name);
            Assert.Equal("+48 22 123 45 67", repository.Saved[0].Phone);
        }

        /// <summary>
        /// For an existing contractor, the header shows its shortcut instead of the new-contractor
        /// text, and the symbol is locked (IsEnabled false, IsReadOnly true). Editing the name
        /// marks changes but leaves the shortcut unchanged.
        /// </summary>
        [Fact]
        public void EditorLoadsAnExistingContractorWithItsSymbolLocked()
        {
            var repository = new ContractorRepository();
            repository.Save(new Contractor { Id = 8, Name = "Gamma", Shortcut = "GAM" });
            // Built with no plugins and no granted permissions; the asserts below hold without
            // either.
            var editor = new ContractorDetailsMasterViewModel(repository, new Plugin[0], new Permissions(), new Navigator());

            editor.EditContractor(8);
            editor.Name = "Gamma 2";

            Assert.Equal("GAM", editor.HeaderInfo);
            Assert.Equal("GAM", editor.Shortcut);
            Assert.False(editor.IsEnabled);
            Assert.True(editor.IsReadOnly);
            Assert.True(editor.HasChanges);
        }

        /// <summary>
        /// Accepts ten digits with surrounding spaces, or ten digits in the 3-3-2-2 or 3-2-2-3 dash
        /// groupings. Rejects any other grouping, nine digits, and a letter O in place of a zero.
        /// </summary>
        [Fact]
        public void NipCheckTakesBothDashFormatsAndTheChecksum()
        {
            Assert.True(ContractorPrimaryDataViewModel.CheckNIP(" 5260001246 "));
            Assert.True(ContractorPrimaryDataViewModel.CheckNIP("526-000-12-46"));
            Assert.True(ContractorPrimaryDataViewModel.CheckNIP("526-00-01-246"));
            // With the standard NIP weights 6,5,7,2,3,4,5,6,7, the first nine digits of 5260001246
            // give 30+10+42+0+0+0+5+12+28 = 127, and 127 mod 11 = 6, which matches the last digit.
            // A final 7 breaks the checksum.
            Assert.False(ContractorPrimaryDataViewModel.CheckNIP("5260001247"));
            Assert.False(ContractorPrimaryDataViewModel.CheckNIP("52-6000-1246"));
            Assert.False(ContractorPrimaryDataViewModel.CheckNIP("526000124"));
            Assert.False(ContractorPrimaryDataViewModel.CheckNIP("526O001246"));
        }

        /// <summary>
        /// All four tabs share one Contractor, so each reads its fields on SetContractor and writes
        /// edits straight back into that object.
        /// </summary>
        [Fact]
        public void TabsShowAndWriteTheContractorsFields()
        {
            var lists = new Lists { ProductLine = ProductLine.Lorvomex };
            var contractor = new Contractor { PaymentFormId = 2, Street = "Prosta", Street2 = "Krzywa" };
            var primary = new ContractorPrimaryDataViewModel(lists, lists, new Permissions());
            var sales = new ContractorSalesConditionsDataViewModel(lists, lists, lists);
            var contacts = new ContractorContactsDataViewModel(lists, lists, lists);
            var parameters = new ContractorParametersDataViewModel(lists, lists);
            foreach (IContractorPartialViewModel tab in new IContractorPartialViewModel[] { primary, sales, contacts, parameters })
                tab.SetContractor(contractor);

            // The primary tab shows Street, while the contacts tab shows Street2. Contacts also
            // writes City into City2, as the assert below shows.
            Assert.Equal("Prosta", primary.Street);
            Assert.Equal("Krzywa", contacts.Street);
            Assert.False(contacts.CorrespondenceAddressVisibility);
            Assert.Equal(2, sales.PaymentForm.Id);
            // Price types are listed as Code (the type's Id, here 4) and Value (its Name). Price
            // kinds come as BRUTTO, then NETTO.
            Assert.Equal("Detaliczna", sales.SalesPriceTypes.Single(t => t.Code == 4).Value);
            Assert.Equal(new[] { "BRUTTO", "NETTO" }, sales.SalesPriceKinds.Select(k => k.Value));

            // The first payment form has Id 1, so PaymentFormId changes from 2 to 1. TagId 3 is
            // stored as the short ContractorTag.
            sales.PaymentForm = sales.PaymentForms.First();
            parameters.CatalogId = 9;
            parameters.TagId = 3;
            contacts.City = "Kraków";

            Assert.Equal(new object[] { 1, 9, (short)3, "Kraków" }, new object[] { contractor.PaymentFormId, contractor.CatalogId, contractor.ContractorTag, contractor.City2 });
            Assert.Equal(new[] { "Podstawowe", "Warunki sprzedaży", "Kontakty", "Parametry" }, new[] { primary.Header, sales.Header, contacts.Header, parameters.Header });
        }

        /// <summary>
        /// The panel refreshes on contractor change events only while active. Events that arrive
        /// while it is inactive trigger nothing until IsActive turns true, which refreshes each
        /// filter view model once. Every later event refreshes them again.
        /// </summary>
        [Fact]
        public void FilterPanelFollowsTheFilterEventsAndRefreshesOnceActive()
        {
            // FilterRepository2JsonFile is constructed without a path, so the test makes a fresh
            // temporary folder the working directory and puts the previous one back in finally.
            var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "HM.Tests." + Guid.NewGuid()));
            var previous = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(directory.FullName);
            try
            {
                var filters = new FilterRepository2JsonFile<ContractorsFilter>();
                filters.CreateFilter(new ContractorsFilter { Name = "Dłużnicy" });
                var events = new EventAggregator();
                var panel = new ContractorsNavigationViewModel(filters, filters, new Source(), events);
                // The panel lists one entry ahead of the stored filter.
                Assert.Equal(new[] { "Wszyscy", "Dłużnicy" }, panel.ContractorsFiltersViewModels.Select(f => f.Name));

                var refreshed = 0;
                foreach (var filter in panel.ContractorsFiltersViewModels)
                    filter.PropertyChanged += (s, e) => refreshed++;
                // These two change events arrive while the panel is inactive and cause no refresh.
                events.GetEvent<RemoveContractorBasUpdateEvent>().Publish(new BasUpdateInfo("KH", OperationType.Delete, 1, true));
                events.GetEvent<SavedContractorByRepositoryEvent>().Publish(new Contractor());
                Assert.Equal(0, refreshed);
                // Activating refreshes each of the two filters once (count 2), and the next delete
                // event refreshes both again (count 4).
                panel.IsActive = true;
                Assert.Equal(2, refreshed);
                events.GetEvent<DeletedContractorByRepositoryEvent>().Publish(1);
                Assert.Equal(4, refreshed);

                // The add event only adds to the panel, whereas the remove event also deletes the
                // filter from the repository, which is why the store ends empty.
                events.GetEvent<AddContractorFilterEvent>().Publish(new ContractorsFilter { Name = "Nowi" });
                events.GetEvent<RemoveContractorFilterEvent>().Publish(new ContractorsFilter { Name = "Dłużnicy" });
                Assert.Equal(new[] { "Wszyscy", "Nowi" }, panel.ContractorsFiltersViewModels.Select(f => f.Name));
                Assert.Empty(filters.GetFilters());

                // After Dispose the list is empty, and later filter events no longer reach it.
                panel.Dispose();
                events.GetEvent<AddContractorFilterEvent>().Publish(new ContractorsFilter { Name = "Po zamknięciu" });
                Assert.Empty(panel.ContractorsFiltersViewModels);
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
            }
        }

        [Fact]
        public void ReconcileDialogMatchesOrSavesAsNew()
        {
            var source1 = new Source();
            // The third constructor argument is passed as null; the asserts below do not need it.
            var dialog = new ContractorReconciliationViewModel(source1, new Source(), null);
            var contractor = new Contractor { Id = 3 };

            // Setting Contractor points the first source's Query at that contractor.
            dialog.Contractor = contractor;
            Assert.Same(contractor, source1.Query.Cast<Contractor>().Single());
            Assert.Equal(ReconciliationResult.None, dialog.Result);
            // The command takes an int id, so a string argument cannot execute. Executing with 5
            // records Reconcile with ContractorId2 = 5, and SaveAsNew then resets the id to 0.
            Assert.False(dialog.ReconcileCommand.CanExecute("3"));

            dialog.ReconcileCommand.Execute(5);
            Assert.Equal((ReconciliationResult.Reconcile, 5), (dialog.Result, dialog.ContractorId2));
            dialog.SaveAsNewCommand.Execute(null);
            Assert.Equal((ReconciliationResult.SaveAsNew, 0), (dialog.Result, dialog.ContractorId2));
        }

        /// <summary>
        /// KH notices map to Add, Modify and Remove contractor events, in publish order. Add and
        /// Modify carry the contractor read from the repository (Id 4), while Remove carries only
        /// the record id. A notice for another table, TW, publishes nothing.
        /// </summary>
        [Fact]
        public void KhChangeNoticesArePublishedAsContractorEvents()
        {
            var repository = new ContractorRepository();
            repository.Save(new Contractor { Id = 4, Name = "Delta" });
            var events = new EventAggregator();
            var published = new List<string>();
            events.GetEvent<AddContractorBasUpdateEvent>().Subscribe(i => published.Add("Add " + i.Item.Name));
            events.GetEvent<ModifyContractorBasUpdateEvent>().Subscribe(i => published.Add("Modify " + i.Item.Name));
            events.GetEvent<RemoveContractorBasUpdateEvent>().Subscribe(i => published.Add("Remove " + i.RecordId));
            var plugin = new ContractorBasUpdatePlugin(events, repository);

            plugin.PublishBasUpdateInfo(new BasUpdateInfo("KH", OperationType.Insert, 4, false));
            plugin.PublishBasUpdateInfo(new BasUpdateInfo("KH", OperationType.Update, 4, false));
            plugin.PublishBasUpdateInfo(new BasUpdateInfo("KH", OperationType.Delete, 4, false));
            plugin.PublishBasUpdateInfo(new BasUpdateInfo("TW", OperationType.Insert, 4, false));

            Assert.Equal(new[] { "Add Delta", "Modify Delta", "Remove 4" }, published);
        }
    }
}
