/*
 * Exercises the contractor data layer end to end: contractors built by NewContractor are saved
 * through ContractorsRepository and read back to check that fields, addresses, bank accounts and
 * change events survive the round trip. The static constructor registers dictionary elements so
 * they exist before any test saves a contractor. Small local implementations of the cached tags
 * repository and the dynamic data repository record what the tag and card-index code asks of them.
 * ModelProbe builds the Entity Framework model so the table mappings can be inspected.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using Lorvomex.Common.Defs;
using Lorvomex.Common.StructTree.Struct;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.DynamicDataAccess;
using Sage.PL.Common.Business.Interfaces.Tags.DTO;
using Sage.PL.Common.Business.Interfaces.Tags.Repositories;
using Sage.PL.Common.Interfaces.Events;
using Sage.PL.Forte.Subjects.DAL;
using Sage.PL.Forte.Subjects.DAL.Repositories;
using Sage.PL.Forte.Subjects.DAL.Sources;
using Sage.PL.Subjects.Interfaces.Contractors.DTO;
using Sage.PL.Subjects.Interfaces.Contractors.Enum;
using Xunit;

namespace HM.Tests
{
    /// <summary>004_Application: the contractors repository, tags, the white-list check logs and the card-index sources.</summary>
    public class SubjectsDalTests
    {
        /// <summary>
        /// Runs once, before the first test instance is created, so these elements are added a
        /// single time even though xUnit builds a new instance for each test.
        /// </summary>
        static SubjectsDalTests()
        {
            // the platform's dictionaries: the catalog and the kind that NewContractor gives
            FElements.AddElement(new CElement(new CIdentifier(7, Guid.NewGuid())) { Title = "Hurtownie" });
            FElements.AddElement(new CElement(new CIdentifier(3, Guid.NewGuid())) { Title = "Odbiorca" });
        }

        /// <summary>
        /// Supplies the module code that every repository in this class is constructed with.
        /// </summary>
        private class ApplicationInfo : IApplicationInfo
        {
            public string ModuleCode => "HM";
        }

        /// <summary>
        /// Builds an unsaved contractor with fixed ids (catalog 7, kind 3, IdFk 12, payment form
        /// 2), two addresses and one default bank account. Tests change the account list before
        /// saving, so each call returns fresh lists.
        /// </summary>
        private static Contractor NewContractor(string name, string nip) => new Contractor
        {
            Name = name,
            Shortcut = name,
            NIP = nip,
            Status = ContractorStatus.Active,
            CatalogId = 7,
            ContractorKindId = 3,
            IdFk = 12,
            PaymentFormId = 2,
            RequestMppTransfers = SplitPaymentRequest.Always,
            FirstName = "Jan",
            Surname = "Kowalski",
            Contact = new Contact { Email = "biuro@example.pl", Telephone1 = "22 123 45 67" },
            Addresses = new List<Address>
            {
                new Address { Name = "adres domyślny", Place = "Warszawa", Street = "Prosta", PostalCode = "00-001" },
                new Address { Name = "adres korespondencyjny", Place = "Kraków" }
            },
            BankAccounts = new List<BankAccount>
            {
                new BankAccount { AccountName = "Główne", AccountNo = "PL 61 1090 1014 0000 0712 1981 2874", BankName = "Bank", IsDefault = true }
            }
        };

        [Fact]
        public void ContractorIsSavedAndReadBackWithAddressesContactAccountsCatalogAndAttributes()
        {
            var repository = new ContractorsRepository(new ApplicationInfo());
            var changes = new List<ContractorChangedEventArgs>();
            // Records every ContractorDataChanged event so the test can check the change type of
            // the last one after each save.
            repository.ContractorDataChanged += changes.Add;

            var contractor = NewContractor("Alfa", "526-000-12-46");
            // Saving assigns the new Id back onto the same object, and the next line reads the
            // contractor by that Id.
            repository.SaveContractor(contractor);
            var read = repository.GetContractor(contractor.Id);

            Assert.NotEqual(0, contractor.Id);
            Assert.Equal(new[] { "Alfa", "526-000-12-46", "Jan", "Kowalski", "biuro@example.pl" }, new[] { read.Name, read.NIP, read.FirstName, read.Surname, read.Contact.Email });
            // Sorted descending so the assertion does not depend on the order the addresses come
            // back in; descending puts Warszawa before Kraków.
            Assert.Equal(new[] { "Warszawa", "Kraków" }, read.Addresses.Select(a => a.Place).OrderByDescending(p => p));
            Assert.Equal(7, read.CatalogId);
            Assert.Equal(3, read.ContractorKindId);
            // NewContractor sets no marker, so none should come back.
            Assert.Null(read.MarkerId);
            Assert.Equal(12, read.IdFk);
            Assert.Equal(2, read.PaymentFormId);
            Assert.Equal(SplitPaymentRequest.Always, read.RequestMppTransfers);
            Assert.True(read.BankAccounts.Single().IsDefault);
            Assert.Equal(SubjectChangeType.Inserted, changes.Last().ChangeType);

            // Saving the object that was read back, which already has an Id, must raise Updated
            // rather than a second Inserted.
            repository.SaveContractor(read);
            Assert.Equal(SubjectChangeType.Updated, changes.Last().ChangeType);
        }

        [Fact]
        public void BankAccountNamesSurviveAReadAndSave()
        {
            var repository = new ContractorsRepository(new ApplicationInfo());
            var contractor = NewContractor("Epsilon", "");
            contractor.BankAccounts.Add(new BankAccount { AccountName = "VAT", AccountNo = "PL 27 1140 2004 0000 3002 0135 5387", IsVatAccount = true });
            // Renames the default account so that both accounts carry distinct names, which the
            // save, read and save cycle must keep in this order.
            contractor.BankAccounts[0].AccountName = "PLN";
            repository.SaveContractor(contractor);

            // Saves the read-back copy so that the names pass through a full read and write.
            repository.SaveContractor(repository.GetContractor(contractor.Id));

            Assert.Equal(new[] { "PLN", "VAT" }, repository.GetContractor(contractor.Id).BankAccounts.Select(a => a.AccountName));
        }

        [Fact]
        public void SavedAccountTakesTheBankNameAndBicFromTheBankDirectoryAndKeepsTheTypedOnesOfAnUnknownBank()
        {
            var repository = new ContractorsRepository(new ApplicationInfo());
            var contractor = NewContractor("Zeta", "");
            contractor.BankAccounts[0].SWIFT_BIC = "WPISANY";
            contractor.BankAccounts.Add(new BankAccount { AccountName = "VAT", AccountNo = "PL 27 1140 2004 0000 3002 0135 5387", BankName = "Wpisany", IsVatAccount = true });
            // Adds a bank directory row keyed by a sort code. The test expects the VAT account to
            // take its bank name and BIC from this row, while the default account matches no row
            // and keeps its typed name and BIC.
            Sage.PL.Common.CompanyDatabase.Table<(string SortCode, string BankName, string SwiftBic)>().Add(("11402004", "mBank S.A.", "BREXPLPW"));

            repository.SaveContractor(contractor);

            // Sorted by bank name so the assertion does not depend on the order the accounts are
            // read back in.
            Assert.Equal(new[] { ("Bank", "WPISANY"), ("mBank S.A.", "BREXPLPW") }, repository.GetContractor(contractor.Id).BankAccounts.Select(a => (a.BankName, a.SWIFT_BIC)).OrderBy(a => a.BankName));
        }

        [Fact]
        public void WhiteListCheckUpdatesTheExistingAccountOnly()
        {
            var repository = new ContractorsRepository(new ApplicationInfo());
            var contractor = NewContractor("Beta", "");
            repository.SaveContractor(contractor);
            var account = repository.GetContractor(contractor.Id).BankAccounts.Single();

            // The checked account reuses the stored Id and number but carries a different name and
            // no bank name. Only the white-list flag and date are expected to be applied.
            var checkedAccount = new BankAccount { Id = account.Id, AccountNo = account.AccountNo, AccountName = "Zmieniona", WhiteList = true, WhiteListDate = new DateTime(2026, 12, 1), IsDefault = true };
            // A bare contractor holding only the Id and the checked account is enough for the
            // check save.
            repository.SaveBankInfoWhiteListCheck(new Contractor { Id = contractor.Id, BankAccounts = new List<BankAccount> { checkedAccount } });

            var after = repository.GetContractor(contractor.Id).BankAccounts.Single();
            Assert.Equal(account.Id, after.Id);
            Assert.True(after.WhiteList);
            Assert.Equal(new DateTime(2026, 12, 1), after.WhiteListDate);
            // The bank name is unchanged, which shows that the other fields of the passed account
            // were not written.
            Assert.Equal(account.BankName, after.BankName);
            // GetUndecoratedOnlyDigitAccountNo drops the country letters and spaces, so the stored
            // number must still be the one NewContractor gave.
            Assert.Equal("61109010140000071219812874", repository.GetUndecoratedOnlyDigitAccountNo(after.AccountNo));
        }

        [Fact]
        public void ContractorIsFoundByNipInAnyFormatAndNipAndRegonAreChecked()
        {
            var repository = new ContractorsRepository(new ApplicationInfo());
            repository.SaveContractor(NewContractor("Gamma", "725-18-01-126"));

            // Looks up a NIP without dashes against one saved with dashes. The boolean argument
            // decides the outcome, and with false the result is null here.
            Assert.Equal("Gamma", repository.GetContractor("7251801126", true).Name);
            Assert.Null(repository.GetContractor("7251801126", false));
            // CheckNIP accepts the dashed form and rejects a number that differs only in its last
            // digit. CheckREGON is tested the same way with nine-digit numbers.
            Assert.True(repository.CheckNIP("725-18-01-126"));
            Assert.False(repository.CheckNIP("7251801127"));
            Assert.True(repository.CheckREGON("123456785"));
            Assert.False(repository.CheckREGON("123456786"));
        }

        /// <summary>
        /// Keeps tags as owner and tag pairs and filters them by owner. RequestCleanup raises
        /// CleanupRequested directly, so the test can drive the cleanup event.
        /// </summary>
        private class TagsRepository : ICachedTagsRepository
        {
            public List<(string Owner, Tag Tag)> Tags { get; } = new List<(string, Tag)>();

            public event TagsCleanupEventHandler CleanupRequested;

            public IEnumerable<Tag> Get(string owner) => Tags.Where(t => t.Owner == owner).Select(t => t.Tag);

            public IEnumerable<Tag> Get(string owner, Func<Tag, bool> predicate) => Get(owner).Where(predicate);

            public void RequestCleanup(string owner) => CleanupRequested?.Invoke(this, new TagsCleanupEventArgs(owner));

            /// <summary>
            /// No test here calls this, so it throws.
            /// </summary>
            public void RegisterTags(string owner, Guid tagsRootId) => throw new NotSupportedException();
        }

        [Fact]
        public void ContractorTagsComeFromTheContractorOwnerAndSetTheMarker()
        {
            var tags = new TagsRepository();
            // The padded shortcut lets the test check that tag names come back trimmed.
            tags.Tags.Add(("Contractor", new Tag { Shortcut = " VIP ", Name = "Ważny klient", IsActive = true }));
            tags.Tags.Add(("Contractor", new Tag { Shortcut = "OLD", Name = "Dawny", IsActive = false }));
            tags.Tags.Add(("Product", new Tag { Shortcut = "NEW", Name = "Nowość", IsActive = true }));
            var repository = new ContractorsTagsRepository(tags);
            var cleanups = new List<string>();
            repository.CleanupRequested += (s, e) => cleanups.Add(e.Owner);

            // Returns only the Contractor owner's tags, active or not, and the tag shortcut
            // becomes the name.
            Assert.Equal(new[] { "VIP", "OLD" }, repository.GetAllTags().Select(t => t.Name));
            // Only the active tag is available, and its tag name becomes the description.
            Assert.Equal("Ważny klient", repository.GetAvailableTags().Single().Description);

            // Adds a marker element with id 21 and the same padded shortcut, which SetTags is
            // expected to find when given VIP.
            FElements.AddElement(new CElement(new CIdentifier(21, Guid.NewGuid())) { Shortcut = " VIP " });
            var contractors = new ContractorsRepository(new ApplicationInfo());
            var contractor = NewContractor("Delta", "");
            contractors.SaveContractor(contractor);
            // The unknown id -1 is passed alongside the saved one. The test only checks that the
            // saved contractor gets the marker and that the call completes.
            repository.SetTags(new[] { contractor.Id, -1 }, "VIP");
            Assert.Equal(21, contractors.GetContractor(contractor.Id).MarkerId);

            // A cleanup for another owner must not reach the subscribers of the contractor tags
            // repository.
            tags.RequestCleanup("Product");
            tags.RequestCleanup("Contractor");
            Assert.Equal(new[] { "Contractor" }, cleanups);
        }

        /// <summary>
        /// Exposes the context's protected OnModelCreating so the model can be built from a
        /// provider name and manifest token, without a database connection.
        /// </summary>
        private class ModelProbe : CommonSubjectsDbContext
        {
            public DbModel Build()
            {
                var builder = new DbModelBuilder();
                OnModelCreating(builder);
                return builder.Build(new DbProviderInfo("System.Data.SqlClient", "2008"));
            }
        }

        [Fact]
        public void CheckLogsMapToTheirCommonTablesAndTheQueryNeedsAnIdOrADateRange()
        {
            // Collects the schema-qualified table names of every mapped entity set, sorted for a
            // stable comparison.
            var tables = new ModelProbe().Build().StoreModel.Container.EntitySets.Select(s => s.Schema + "." + s.Table).OrderBy(t => t);

            Assert.Equal(new[] { "Common.BankAccountsWLChecks", "Common.TaxPayersWLChecks" }, tables);
            // Passing null as the first argument throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new ContractorsBankAccountWhiteListChecksRepository().GetByEvidenceNumberAndDate(null, DateTime.Today));
        }

        /// <summary>
        /// Returns empty queries and logs each requested view name, so the test can see which views
        /// the sources ask for and in what order.
        /// </summary>
        private class DynamicDataRepository : IDynamicDataRepository
        {
            public List<string> Views { get; } = new List<string>();

            public IQueryable<T> GetQuery<T>(string viewName) where T : class
            {
                Views.Add(viewName);
                return new List<T>().AsQueryable();
            }

            public void Initialize(string dataSourceName, string dataSourceSchema, System.Data.Entity.Core.Objects.ObjectParameter[] parameters, ColumnDescriptionDTO[] columns, Type elementType) => throw new NotSupportedException();

            public IQueryable GetDataQueryable() => throw new NotSupportedException();
        }

        [Fact]
        public void CardIndexSourcesQueryTheirViews()
        {
            var data = new DynamicDataRepository();

            // The two trailing arguments are null, and each source must still build its query from
            // the data repository.
            Assert.NotNull(new ContractorsCardIndexQueryableSource(data, null, null).Query);
            Assert.NotNull(new VatPayerChecksCardIndexQueryableSource(data, null, null).Query);
            Assert.NotNull(new WhiteListChecksCardIndexQueryableSource(data, null, null).Query);

            // Each source is expected to request exactly one view, in the order the sources were
            // constructed.
            Assert.Equal(new[] { "ContractorsCardIndex", "VatPayerChecksCardIndexView", "WhiteListChecksCardIndexView" }, data.Views);
        }
    }
}
