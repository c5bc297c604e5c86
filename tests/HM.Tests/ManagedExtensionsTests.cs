/*
 * Exercises the managed extensions from the host's side. It covers the document calculator reading
 * the shared in-memory company tables, unit conversion of order positions, company lists and
 * creation, and log-on passing host events to the login service. It also covers the host's context
 * manager and order factory, the prioritized module catalog, and the navigation panel built from
 * the host's commands. Tests that start the program through StartTests.StartedProgram keep it in
 * started, and Dispose closes it. The static Parameters array holds the same objects stored in the
 * company table, so a test that edits its values changes what the calculator reads afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorvomex.Common.Application;
using Lorvomex.Common.DAL;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Subjects.Company;
using Lorvomex.Common.Users;
using Lorvomex.HMF.ManagedExtensions;
using Lorvomex.HMF.ManagedExtensions.Application;
using Lorvomex.HMF.ManagedExtensions.HmfInterop;
using Lorvomex.HMF.ManagedExtensions.Implementations;
using Lorvomex.HMF.ManagedExtensions.Interfaces;
using Lorvomex.HMF.ManagedExtensions.Modularity;
using Lorvomex.HMF.ManagedExtensions.Services;
using Microsoft.Practices.Prism.Modularity;
using Sage.PL.Administration.ApplicationLayer;
using Sage.PL.Administration.ApplicationLayer.Cache;
using Sage.PL.Administration.BusinessLayer.Models;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.Navigation;
using Sage.PL.CMNLibs.Interfaces;
using Sage.PL.Contractors.ApplicationLayer.ViewModels;
using Sage.PL.Common.Application.LifetimeManagement;
using Sage.PL.Common.Interfaces.Attributes;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Forte.Handel.ManagedExtensions.Application;
using Sage.PL.Handel.BusinessLayer.Enums;
using Sage.PL.Handel.Core.Interfaces.Plugins.Contractors;
using Sage.PL.Handel.Dal.Repositories;
using Sage.PL.Handel.Interfaces.DTO.Pricings;
using Sage.PL.Handel.Interfaces.DTO.VAT;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Providers;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Entities.Products;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.Navigation.Services;
using Sage.PL.OnlineLicencing.Interfaces;
using Sage.PL.Users.ApplicationLayer.Services;
using Sage.PL.Users.Interfaces.Services;
using Unity;
using Unity.Lifetime;
using Xunit;
using PricingType = Sage.PL.Handel.BusinessLayer.Entities.Pricing.SellingPriceType;

using WorkParameter = Sage.PL.Handel.BusinessLayer.Entities.WorkParameter;

namespace HM.Tests
{
    /// <summary>010_ManagedExtensions and the host side of 005_EvriZa.</summary>
    public class ManagedExtensionsTests : IDisposable
    {
        #region Calculator

        /// <summary>The company's rows that the calculator reads: two VAT rates, an article at the second, a gross price list with
        /// its price, work parameters 1050 and 1130; 1189 (round the discounted price) is not set.</summary>
        private static readonly WorkParameter[] Parameters = TradeRows();

        /// <summary>
        /// Runs once, when the static field is initialised, and writes into tables shared by every
        /// test in the run.
        /// </summary>
        private static WorkParameter[] TradeRows()
        {
            Sage.PL.Common.CompanyDatabase.Table<VatRate>().AddRange(new[] { new VatRate { Id = 3, Value = 0.08 }, new VatRate { Id = 2, Value = 0.23 } });
            Sage.PL.Common.CompanyDatabase.Table<Product>().Add(new Article { Id = 7, KindId = 4, Name = "Śruba", UnitOfMeassure = "szt", VatRateId = 2, BasePrice = new Price { Value = 80, Currency = "" } });
            Sage.PL.Common.CompanyDatabase.Table<PricingType>().Add(new PricingType { Id = 1, IsGross = true, IsActive = true });
            // The row is keyed by product 7 and price group 1, as the position request asks. Its
            // discount of 10 with currency "%" is a percentage.
            Sage.PL.Common.CompanyDatabase.Table<(int, short, PriceCalculationResult)>().Add((7, 1, new PriceCalculationResult { Price = 123m, Currency = "", AmountDiscountCurrency = "%", AmountDiscountPrice = 10m }));
            // These objects are both stored and returned, so later edits through Parameters reach
            // the table.
            var parameters = new[] { new WorkParameter { Id = 1050, NumericValue = 1 }, new WorkParameter { Id = 1130, NumericValue = 2 } };
            Sage.PL.Common.CompanyDatabase.Table<WorkParameter>().AddRange(parameters);
            return parameters;
        }

        /// <summary>
        /// Set by the helpers that start the program, so Dispose can close it. It stays null when a
        /// test starts nothing.
        /// </summary>
        private StartTests.StartedProgram started;

        /// <summary>The program started by a test closes after it.</summary>
        public void Dispose() => started?.Dispose();

        /// <summary>The calculator on the repositories that the start's modules register; CMDependenciesModule registers the
        /// calculators past its first WPF command (on Windows), as here: the repository-based one is registered last and wins.</summary>
        private IHmfDocumentCalculator Calculator()
        {
            // Starts the full program for its container and stores it in started, so Dispose
            // closes it.
            var container = (started = new StartTests.StartedProgram()).Container;
            var cacheReset = new LifetimeControlMediator();
            container.RegisterType<IHmfDocumentCalculator, HmfDocumentCalculator>(new ExplicitLifetimeManager(cacheReset));
            container.RegisterType<IHmfDocumentCalculator, HmfDocumentCalculator2>(new ExplicitLifetimeManager(cacheReset));
            return container.Resolve<IHmfDocumentCalculator>();
        }

        /// <summary>Parameter 1189, which the price asks at once, is not set: the discounted price is not rounded.</summary>
        [Fact]
        public void PositionPriceFromAGrossPriceListIsTurnedNetWithItsDiscountAndTheVatOfItsProductsRate()
        {
            var calculator = Calculator();
            // Confirms that the later registration is the one resolved.
            Assert.IsType<HmfDocumentCalculator2>(calculator);

            var result = calculator.RecalculatePosition(new PositionRecalculationRequest
            {
                ProductId = 7, PriceGroup = 1, Quantity = 2, UnitOfMeasure = "szt", DepartmentId = 1,
                OperationDate = new DateTime(2024, 3, 1), Calculation = RecalculateVariant.ChangeProduct
            });

            Assert.Equal(2, result.VatRateId);
            Assert.Equal("Śruba", result.ProductInfo.Name);
            // Trace: 123 gross from price list 1 at the product's 23% rate is 123 / 1.23 = 100
            // net. The 10% discount gives 90, and two pieces make 180 net, so 180 × 1.23 = 221.40
            // gross and 41.40 VAT.
            Assert.Equal(100m, result.Price);
            Assert.Equal(10m, result.Discount);
            Assert.Equal(90m, result.PriceWithDiscount);
            Assert.Equal(180m, result.ValueNet);
            Assert.Equal(221.40m, result.ValueGross);
            Assert.Equal(41.40m, result.ValueVatPL);
            // BasePrice comes from the article's own base price of 80, not from the price list.
            Assert.Equal(80m, result.BasePrice);
        }

        [Fact]
        public void VatIsSummedByRateOrByPositionAsWorkParameter1050SaysAndTheDeadlineCountsFromTheSaleDate()
        {
            var calculator = Calculator();
            var request = new VatCalculationRequest
            {
                CurrencyRate = 1,
                Positions = new[] { 0.03m, 0.03m, 0.03m }.Select(v => new VatCalculationRequestPosition { VatRateId = 2, Value = v })
                    .Concat(new[] { new VatCalculationRequestPosition { VatRateId = 3, Value = 10m } }).ToList()
            };

            var byRate = calculator.CalculateVate(request);
            // By rate: 0.09 × 0.23 = 0.0207 rounds to 0.02, and 10 × 0.08 = 0.80. That gives two
            // rate rows, 0.82 in all, and a gross of 10.09 + 0.82 = 10.91.
            Assert.Equal(new[] { 0.02m, 0.80m }, byRate.Positions.Select(p => p.ValueVat));
            Assert.Equal(0.82m, byRate.VatValue);
            Assert.Equal(10.91m, byRate.ValueGross);

            // Setting parameter 1050 to 0 switches to VAT per position. The change stays in the
            // shared table for the rest of the run.
            Parameters[0].NumericValue = 0;
            var byPosition = calculator.CalculateVate(request);
            // One row per position: each 0.03 × 0.23 = 0.0069 rounds to 0.01, so 0.01 × 3 + 0.80 =
            // 0.83.
            Assert.Equal(4, byPosition.Positions.Count);
            Assert.Equal(0.83m, byPosition.VatValue);

            // With the request's SumOfPositionsCalculationMethod set to false, the total is the
            // by-rate 0.82 again, although parameter 1050 is still 0.
            request.SumOfPositionsCalculationMethod = false;
            Assert.Equal(0.82m, calculator.CalculateVate(request).VatValue);

            // A zero currency rate is refused with a plain Exception carrying "Zły kurs".
            request.CurrencyRate = 0;
            Assert.Equal("Zły kurs", Assert.Throws<Exception>(() => calculator.CalculateVate(request)).Message);

            var sale = new DateTime(2024, 3, 1);
            // With 1130 at 2, the 14 days count from the sale date: sale + 14.
            Assert.Equal(sale.AddDays(14), calculator.CalculateSaleDocumentPaymentDeadline(sale, sale.AddDays(5), 14));
            // With 1130 at 1, they count from the second date, five days after the sale: 5 + 14 =
            // 19.
            Parameters[1].NumericValue = 1;
            Assert.Equal(sale.AddDays(19), calculator.CalculateSaleDocumentPaymentDeadline(sale, sale.AddDays(5), 14));
        }

        #endregion

        /// <summary>
        /// Position 1 is three of "opak" for product 5, where one "opak" converts by 10 and "kg" by
        /// 0.5. Position 2 has no product and four "szt".
        /// </summary>
        private class OrderPositions : IOrderPositionProductsRepository
        {
            private readonly OrderPositionProduct[] positions =
            {
                new OrderPositionProduct { OrderPositionId = 1, ProductId = 5, Amount = 3, UnitOfMeasureName = "opak", DefaultUnitOfMeasure = "szt", AdditionalUnitOfMeasure1 = "opak", AdditionalUnitOfMeasure1ConversionFactor = 10, AdditionalUnitOfMeasure2 = "kg", AdditionalUnitOfMeasure2ConversionFactor = 0.5 },
                new OrderPositionProduct { OrderPositionId = 2, ProductId = null, Amount = 4, UnitOfMeasureName = "szt" }
            };

            /// <summary>
            /// Single throws for an id that is not in the array.
            /// </summary>
            public OrderPositionProduct GetOrderPositionById(int orderPositionId) => positions.Single(p => p.OrderPositionId == orderPositionId);
            public IEnumerable<OrderPositionProduct> GetOrderPositionsById(IEnumerable<int> orderPositionIds) => orderPositionIds.Select(GetOrderPositionById);
        }

        [Fact]
        public void OrderPositionAmountsAreConvertedBetweenTheProductsUnits()
        {
            var container = new UnityContainer();
            container.RegisterType<IOrderPositionProductsRepository, OrderPositions>();
            // The provider is built by the container, so it receives OrderPositions as its
            // repository.
            container.RegisterType<IProductAmountProvider, ProductAmountProvider>(new ExplicitLifetimeManager(new LifetimeControlMediator()));
            var provider = container.Resolve<IProductAmountProvider>();

            // 3 "opak" × 10 = 30 "szt".
            Assert.Equal(30, provider.GetAmountOfProductInOrderPosition(1, "szt").Amount);
            // 30 "szt" / 0.5 = 60 "kg".
            Assert.Equal(60, provider.GetAmountOfProductInOrderPosition(1, "kg").Amount);
            // A unit the product does not have leaves the position in the unit it was entered in.
            Assert.Equal("opak", provider.GetAmountOfProductInOrderPosition(1, "m").UnitOfMeasure);
            var both = provider.GetAmountOfProductInOrderPositions(new[] { new OrderPositionWithUnitOfMeasure { OrderPositionId = 1, UnitOfMeasureName = "szt" }, new OrderPositionWithUnitOfMeasure { OrderPositionId = 2, UnitOfMeasureName = "kg" } }).ToList();
            // Position 2 has no product, so its 4 "szt" come back unconverted although "kg" was
            // asked for.
            Assert.Equal(new[] { 30.0, 4.0 }, both.Select(a => a.Amount));
            Assert.Equal(new[] { "szt", "szt" }, both.Select(a => a.UnitOfMeasure));
        }

        /// <summary>A configured database that the main plug-in keeps without its database type.</summary>
        private class UntypedDatabaseInfo : IConfiguredDatabaseInfo
        {
            public string FirmName => "FIRMA BEZ TYPU";
            public string ServerName => "SRV-UNTYPED";
            public string DatabaseName => "HM_U";
            public string ServerAndDatabaseName => "SRV-UNTYPED.HM_U";
            public Version SystemVersion => null;
            public string SelectedModules => null;
        }

        [Fact]
        public void CompanyListsReadTheConfiguredDatabasesOfTheirType()
        {
            // Builds the SQL Server log-on parameters that the company creation and the
            // registrations below use.
            var logOn = DBAdministrator.SetMSSQLServerDALPluginParameters("SRV-LIST", "HM_A", true, false, "sa", "tajne", false, "hm", "haslo");
            SCTUtility.Verify(FCompany.CreateDBAndCompany(logOn, logOn, "FIRMA A", "ADMIN", "x"));
            // HM_B is registered under the lower-case server name, with the matching type and a
            // broken status. OPT, on the same server, has another type.
            FDALPlugin.AddConfiguredDatabaseToMainPlugin(new CConfiguredDatabaseInfo { ServerName = "srv-list", DatabaseName = "HM_B", SageDatabaseType = "Sage50c", DataBaseStatus = DatabaseStatus.Broken }, logOn);
            FDALPlugin.AddConfiguredDatabaseToMainPlugin(new CConfiguredDatabaseInfo { ServerName = "SRV-LIST", DatabaseName = "OPT", SageDatabaseType = "Optima", DataBaseStatus = DatabaseStatus.Prepared }, logOn);

            // The server filter ignores case, so the lower-case entry is included, while OPT, of
            // the other type, is not.
            var sage50c = new Sage50cCompanyInfoService(new UnityContainer()).GetCompanyInfoCollection(true).Cast<CompanyInfo>().Where(c => c.ServerName.StartsWith("SRV-LIST", StringComparison.OrdinalIgnoreCase)).ToList();
            // HM_B has no company of its own, so its name is built as server.database.
            Assert.Equal(new[] { "FIRMA A", "srv-list.HM_B" }, sage50c.Select(c => c.CompanyName));
            // The created company shows Yes, and the broken database shows NotExists.
            Assert.Equal(new[] { CompanyStatus.Yes, CompanyStatus.NotExists }, sage50c.Select(c => c.Status).ToArray());
            Assert.Equal("sa", sage50c[0].DbAdminName);
            // Only the length of the stored admin password is checked, never its text.
            Assert.Equal(5, sage50c[0].DbAdminPassword.Length);
            // Reading the list also fills CompanyToOpenCache with the created company.
            Assert.Contains(CompanyToOpenCache.Companies, c => c.CompanyName == "FIRMA A");

            var hm = new HMCompanyListService().GetCompanyInfoCollection().Where(c => c.ServerName == "SRV-LIST").ToList();
            // The exact-case server filter leaves one row, the created company, to which a user
            // can log on.
            Assert.Equal(CompanyStatus.CanLogOn, hm.Single().Status);

            // A database kept without its type is of any type: both lists keep it, and the others beside it.
            FDALPlugin.AddConfiguredDatabaseToMainPlugin(new UntypedDatabaseInfo(), logOn);
            // The untyped database appears in the company-info list beside the typed ones.
            Assert.Contains(new Sage50cCompanyInfoService(new UnityContainer()).GetCompanyInfoCollection(true), c => c.CompanyName == "FIRMA BEZ TYPU");
            // The HM list keeps it too, after the created company.
            Assert.Equal(new[] { "FIRMA A", "FIRMA BEZ TYPU" }, new HMCompanyListService().GetCompanyInfoCollection().Where(c => c.ServerName == "SRV-LIST" || c.ServerName == "SRV-UNTYPED").Select(c => c.CompanyName));
        }

        [Fact]
        public void LogOnBuildsTheCurrentUserAndPassesTheHostsLogOnEventsOn()
        {
            var container = new UnityContainer();
            container.RegisterType<IApplicationInfo, ApplicationInfo>();
            container.RegisterType<ICMNLibsRunParams, CMNLibsRunParams>(new ContainerControlledLifetimeManager());
            container.RegisterType<ICompanyStateProvider, CompanyStateProvider>(new ContainerControlledLifetimeManager());
            // Singleton lifetimes make the resolved login service and run parameters the same
            // instances that are checked below.
            container.RegisterType<ILoginService, HMLoginService>(new ContainerControlledLifetimeManager());
            var login = container.Resolve<ILoginService>();
            // A session is opened and the application is marked started before the user is saved
            // and logged on.
            FCommonServer.OpenSession(new CSession { SessionId = "HM-LOGON" });
            FApplication.State = ApplicationState.Started;
            FUsers.SaveUser(new CUser { Id = new CIdentifier(7), LoginName = "jan", Password = "x", Authentication = UserAuthenticationMode.Windows });
            var raised = new List<string>();
            login.UserLoggedOn += (s, e) => raised.Add("on");
            login.UserLoggedOff += (s, e) => raised.Add("off");

            // The host logs on in its UI thread; on a background thread the service does not pass the events on.
            OnForegroundThread(() => SCTUtility.Verify(FLoginService.LogOn(new CIdentifier(7))));
            // The host's log-on built CurrentUser from the saved user: its login, id 7, and
            // Windows authentication mapped to W.
            Assert.Equal("jan", login.CurrentUser.Login);
            Assert.Equal(7, login.CurrentUser.Id);
            Assert.Equal(Sage.PL.Users.Interfaces.DTO.AuthenticationMode.W, login.CurrentUser.Authentication);
            // The log-on also set the run parameters' client id.
            Assert.Equal("HMF", container.Resolve<ICMNLibsRunParams>().ClientId);

            OnForegroundThread(() => SCTUtility.Verify(FLoginService.LogOff()));
            // Logging off clears the current user.
            Assert.Null(login.CurrentUser);
            EventHandler<LoggingCancelEventArgs> refuse = (s, e) => e.Cancel = true;
            // A handler that cancels UserLoggingOn makes the host's LogOn fail with a message
            // containing "zablokowane".
            login.UserLoggingOn += refuse;
            Assert.Contains("zablokowane", FLoginService.LogOn(new CIdentifier(7)).Message);
            // The refusing handler is removed so it cannot affect later log-ons.
            login.UserLoggingOn -= refuse;
            // Only the two foreground calls raised events. The refused log-on raised none.
            Assert.Equal(new[] { "on", "off" }, raised);
        }

        /// <summary>
        /// Runs action on a new thread and waits for it to finish. A new Thread is a foreground
        /// thread by default.
        /// </summary>
        private static void OnForegroundThread(Action action)
        {
            Exception error = null;
            // Record.Exception catches the action's exception, so Assert.Null can fail the test on
            // the calling thread and the error is not lost on the worker thread.
            var thread = new System.Threading.Thread(() => error = Record.Exception(action));
            thread.Start();
            thread.Join();
            Assert.Null(error);
        }

        [Fact]
        public void CompanyIsCreatedAndOpenedButItsLicenceRegistrationIsRefused()
        {
            var container = new UnityContainer();
            container.RegisterType<ILicencingManager, LicencingManager>();
            // The creator resolves the licencing manager from this container.
            var creator = new Sage50cCreateCompany(container);
            var data = new AddCompanyData();
            data.DServerDataModel.ServerName = "SRV-NEW";
            data.DServerDataModel.DatabaseName = "HM_NEW";
            data.DLogParametersModel.DBAdminName = "sa";
            data.DCompanyDataModel.ShortCompanyName = "NOWA";
            data.DCompanyDataModel.AdminName = "ADMIN";
            data.DCompanyDataModel.AdminPassword = "x";
            data.DCompanyDataModel.CompanyName = "Nowa Sp. z o.o.";
            data.DCompanyDataModel.NIP = "5260250995";
            data.LicenceRegistrationModel.IsRegistrationEnabled = true;
            data.LicenceRegistrationModel.RegistrationData = new Sage.PL.OnlineLicencing.Interfaces.Entities.RegistrationData();
            data.LicenceRegistrationModel.RegistrationData.CompanyData.Name = "Nowa Sp. z o.o.";
            data.LicenceRegistrationModel.RegistrationData.CompanyData.NIP = "5260250995";

            // Logs on as user 41 before creating, so the creation grants its rights to that user.
            SCTUtility.Verify(FLoginService.LogOn(new CIdentifier(41)));
            // Creation succeeds even though licence registration is refused. The refusal is only
            // recorded in LicenceRegistrationError.
            Assert.True(creator.CompanyCreate(data));
            Assert.Contains("rejestracja odrzucona", data.DCompanyDataModel.LicenceRegistrationError);
            // The rights that the creation gives its user: 002's contractor editor is editable for them and read-only for another user.
            Assert.False(new ContractorDetailsMasterViewModel(new ContractorRepository(), new IContractorViewPlugin[0], new PermissionsManager(), null).IsReadOnly);
            SCTUtility.Verify(FLoginService.LogOn(new CIdentifier(42)));
            // User 42 got no rights from the creation, so the same form is read-only.
            Assert.True(new ContractorDetailsMasterViewModel(new ContractorRepository(), new IContractorViewPlugin[0], new PermissionsManager(), null).IsReadOnly);
            SCTUtility.Verify(FLoginService.LogOff());
            // The stored company carries the name and tax number given in the registration data.
            var company = FCompany.FindCompany("SRV-NEW", "HM_NEW");
            Assert.Equal("5260250995", company.NIP);
            Assert.Equal("Nowa Sp. z o.o.", company.Name);
            // The test expects GetCompany to report an error after the log-off.
            Assert.True(FCompany.GetCompany(out _).Error);

            // A second creation on the same server and database fails, and its log contains "już
            // istnieje".
            Assert.False(creator.CompanyCreate(data));
            Assert.Contains("już istnieje", data.DCompanySummaryModel.LogText);
            // With the second argument true, it fails with a message containing
            // "demonstracyjnymi".
            Assert.False(creator.CompanyCreate(data, true));
            Assert.Contains("demonstracyjnymi", data.DCompanyDataModel.ErrorMessage);
        }

        #region The host's object model

        /// <summary>The program started, its modules initialized as the start does. CMDependenciesModule registers the host's context
        /// manager after its first WPF command, where Mono stops the module: it is registered here as there.</summary>
        private IUnityContainer ProgramOnTheHost() =>
            (started = new StartTests.StartedProgram()).Container.RegisterType<IHmfContextManager, HmfContextManager>();

        [Fact]
        public void HostKeepsTheDepartmentAndInventorySetThroughOneContextManagerAndTheUsersDefaultsComeFromTheirRow()
        {
            // The host opens its session before it starts the program.
            FCommonServer.OpenSession(new CSession { SessionId = "HM-HOST" });
            // The application is marked started and the user saved before the program starts.
            FApplication.State = ApplicationState.Started;
            FUsers.SaveUser(new CUser(new CIdentifier(61), "ewa.host"));
            // The context manager is registered without a lifetime manager, so by Unity's default
            // each Resolve builds a new instance.
            var container = ProgramOnTheHost();
            var first = container.Resolve<IHmfContextManager>();
            var seen = new List<int>();

            // The host's UI thread: there the context manager asks the host for the selected ones.
            OnForegroundThread(() =>
            {
                first.SetDepartment(3);
                first.SetInventory(7);
                // A separately resolved manager sees the department and inventory set through the
                // first one, so the selection is not kept in the instance.
                var next = container.Resolve<IHmfContextManager>();
                seen.AddRange(new[] { next.GetSelectedDepartment(), next.GetSelectedInventory() });
                SCTUtility.Verify(FLoginService.LogOn(new CIdentifier(61)));
                // Before the user has a row, the default department is 0.
                seen.Add(next.GetDefaultDepartmentForCurrentUser());
                // The row keyed by the user's login gives department 3, inventory 5, payment form
                // 2 and registry 4.
                Sage.PL.Common.CompanyDatabase.Table<(string Login, int DepartmentId, int InventoryId, int PaymentFormId, int RegistryId)>().Add(("ewa.host", 3, 5, 2, 4));
                seen.AddRange(new[] { next.GetDefaultDepartmentForCurrentUser(), next.GetDefaultInventoryForCurrentUser(), next.GetDefaultPaymentFormForCurrentUser(), next.GetDefaultPaymentRegistryForCurrentUser() });
                SCTUtility.Verify(FLoginService.LogOff());
            });

            // Without a row of the user the host has no defaults for them.
            Assert.Equal(new[] { 3, 7, 0, 3, 5, 2, 4 }, seen);
        }

        [Fact]
        public void SavedForeignOrderIsIssuedByTheHostWithItsIdOnceADepartmentAndInventoryAreSelected()
        {
            // Starts the program with the context manager registered.
            var container = ProgramOnTheHost();
            // The class that CMDependenciesModule registers as IHmfOrderFactory, after the same WPF command.
            var factory = container.Resolve<OrderFactory>();
            var context = container.Resolve<IHmfContextManager>();
            // Written inside the foreground thread and read after it has joined.
            int id = 0, issued = 0;

            OnForegroundThread(() =>
            {
                // CreateNew is refused until a department is selected, and then until an inventory
                // is.
                Assert.Equal("Nie wybrano działu", Assert.Throws<Exception>(() => factory.CreateNew()).Message);
                context.SetDepartment(3);
                Assert.Equal("Nie wybrano magazynu", Assert.Throws<Exception>(() => factory.CreateNew()).Message);
                context.SetInventory(7);
                // The order is disposed once Create has returned its id.
                using (var order = factory.CreateNew())
                    id = order.Create();
                // The foreign orders' IORec service issues so: the document's own lock after the others.
                issued = factory.Confirm(id, $"_45_{id}_");
            });

            // Confirm returned a nonzero result.
            Assert.NotEqual(0, issued);
            // The host call is recorded as a function name with a command line built from the
            // document id and the lock string passed to Confirm.
            Assert.Contains(("WystawDokument", $"idDk={id} baza=45 komunikaty=1 dontLockIds=_45_{id}_"), Sage.PL.Common.CompanyDatabase.Table<(string Function, string CommandLine)>());
        }

        #endregion

        #region Modules

        /// <summary>
        /// The modules are declared out of priority order, so the expected order can only come from
        /// the attribute values.
        /// </summary>
        [Priority(3)] public class LateModule : IModule { public void Initialize() { } }
        [Priority(1)] public class EarlyModule : IModule { public void Initialize() { } }
        [Priority(2)] public class MiddleModule : IModule { public void Initialize() { } }

        /// <summary>
        /// InnerLoad does nothing, so the catalog holds only the modules the test adds and scans no
        /// directory.
        /// </summary>
        private class Catalog : PrioritizedDirectoryModuleCatalog
        {
            protected override void InnerLoad()
            {
            }
        }

        [Fact]
        public void ModuleCatalogOrdersModulesByTheirPriority()
        {
            var catalog = new Catalog();
            var location = typeof(LateModule).Assembly.Location;
            foreach (var type in new[] { typeof(LateModule), typeof(EarlyModule), typeof(MiddleModule) })
                catalog.AddModule(new ModuleInfo(type.Name, type.AssemblyQualifiedName) { Ref = location });
            // CMDependenciesModule is added last and without a Ref, yet the expected order puts it
            // first.
            catalog.AddModule(new ModuleInfo("CMDependenciesModule", typeof(CMDependenciesModule).AssemblyQualifiedName));

            var order = catalog.CompleteListWithDependencies(catalog.Modules).Select(m => m.ModuleName);

            // After CMDependenciesModule the modules follow their priorities: 1, 2, 3.
            Assert.Equal(new[] { "CMDependenciesModule", "EarlyModule", "MiddleModule", "LateModule" }, order);

            // A module starts after the module that it depends on, whatever their priorities.
            var chained = new Catalog();
            foreach (var type in new[] { typeof(LateModule), typeof(MiddleModule), typeof(EarlyModule) })
                chained.AddModule(new ModuleInfo(type.Name, type.AssemblyQualifiedName) { Ref = location });
            // EarlyModule (priority 1) now depends on LateModule (priority 3).
            chained.Modules.Single(m => m.ModuleName == "EarlyModule").DependsOn.Add("LateModule");
            // MiddleModule (2) still comes first, then LateModule, then EarlyModule after the
            // module it depends on.
            Assert.Equal(new[] { "MiddleModule", "LateModule", "EarlyModule" }, chained.CompleteListWithDependencies(chained.Modules).Select(m => m.ModuleName));
        }

        #endregion

        #region Navigation

        /// <summary>
        /// One object answers the window-handle, feature-switch and view-selector interfaces, so
        /// every consumer sees the same answers.
        /// </summary>
        private class Host : IMainWindowHandleProvider, ICardIndexFeaturesSwitch, IHMFCardIndexFeaturesSwitch, ICardIndexViewSelector
        {
            public IntPtr GetMainWindowHandle() => new IntPtr(0x1234);
            public bool NewFormsCardIndexAvailable => true;
            /// <summary>
            /// It throws, so any read of it while the panel is built would fail this test.
            /// </summary>
            public bool NewDocumentFormsAvailable => throw new NotSupportedException();
            public bool IsOwnOrdersFuncAvailable => true;
            public bool IsOrdersFuncAvailable => false;
            public bool VisibilityClientSupport => false;
            public string LicenceNumber => null;
            public bool VisibilityCardIndexDeliveryAndReservationCardIndex => false;
            /// <summary>
            /// "Sprzedaż" is NewButRecommended, "Towary" is OldButRecommended and every other card
            /// index is Visible. The last assertions show the effect once a company is open.
            /// </summary>
            public CardIndexViewVisibility GetViewVisibility(string cardIndexName) =>
                cardIndexName == "Sprzedaż" ? CardIndexViewVisibility.NewButRecommended : cardIndexName == "Towary" ? CardIndexViewVisibility.OldButRecommended : CardIndexViewVisibility.Visible;
        }

        [Fact]
        public void NavigationPanelGetsTheHostsCommandsInGroupsShownByCompanyStateAndCardIndexChoice()
        {
            var container = new UnityContainer();
            var host = new Host();
            container.RegisterInstance<IMainWindowHandleProvider>(host).RegisterInstance<ICardIndexFeaturesSwitch>(host)
                .RegisterInstance<IHMFCardIndexFeaturesSwitch>(host).RegisterInstance<ICardIndexViewSelector>(host);
            container.RegisterType<ILicencingManager, LicencingManager>();
            container.RegisterType<ICompanyStateProvider, CompanyStateProvider>(new ContainerControlledLifetimeManager());
            container.RegisterType<INavigationRegistry, NavigationRegistry>(new ContainerControlledLifetimeManager());
            container.RegisterType<INativeCommandNavigationItemsCreator, NativeCommandNavigationItemsCreator>(new ContainerControlledLifetimeManager());
            container.RegisterType<INativeCommandSender, NativeCommandSender>(new ContainerControlledLifetimeManager());
            container.RegisterType<IFunctionActivationChecker, FunctionActivationChecker>(new ContainerControlledLifetimeManager());
            container.RegisterType<INavigationItemsAdder, NavigationItemsAdder>(new ContainerControlledLifetimeManager());
            // The singleton registry is cast to its class so the test can call GetItems on it.
            var registry = (NavigationRegistry)container.Resolve<INavigationRegistry>();

            // Fills the registry with the host's commands, grouped by the names queried below.
            container.Resolve<INavigationItemsAdder>().InsertCommands();

            Assert.Equal(new[] { "Sprzedaż", "Magazyn", "Zakup", "Płatności" }, registry.GetItems("Dokumenty").Select(i => i.Name));
            Assert.Equal(new[] { "Zamówienia obce", "Zamówienia własne" }, registry.GetItems("Zamówienia").Select(i => i.Name));
            Assert.Equal(new[] { "Kontrahenci", "Towary", "Pracownicy", "Urzędy" }, registry.GetItems("Kartoteki").Select(i => i.Name));
            // With no company open, the only visible ungrouped item is "Otwórz".
            Assert.Equal(new[] { "Otwórz" }, registry.GetItems(null).Where(i => i.IsVisible).Select(i => i.Name));
            var sale = registry.GetItems("Dokumenty").First();
            // The sale item's parameter is a native command aimed at the window handle that Host
            // returns.
            Assert.Equal(10001u, ((NativeWindowCommand)sale.Parameter).CommandId);
            Assert.Equal(new IntPtr(0x1234), ((NativeWindowCommand)sale.Parameter).TargetWindowHandle);

            ((CompanyStateProvider)container.Resolve<ICompanyStateProvider>()).OnCompanyStateChanged(true, SqlServerType.HighEnd);

            // Once the company is open, the visible ungrouped item is "Ustawienia" instead.
            Assert.Equal(new[] { "Ustawienia" }, registry.GetItems(null).Where(i => i.IsVisible).Select(i => i.Name));
            // The same sale item now has the title "Sprzedaż (klasyczny)".
            Assert.Equal("Sprzedaż (klasyczny)", sale.Title);
            // "Towary" is no longer visible, and the other card indexes keep their titles.
            Assert.Equal(new[] { "Kontrahenci", "Pracownicy", "Urzędy" }, registry.GetItems("Kartoteki").Where(i => i.IsVisible).Select(i => i.Title));
        }

        #endregion
    }
}
