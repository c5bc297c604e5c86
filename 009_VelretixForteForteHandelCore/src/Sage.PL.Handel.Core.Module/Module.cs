/*
 * Prism module that wires the trading core into the Unity container and the application shell. The
 * constructor only stores lazily created services and registers the instance with the modules
 * container. OnInitialized then registers repositories, services and command plugins, hooks the
 * login and server-session events, and sets up the contractor sidebars, AutoMapper, the DevExpress
 * localizers and a navigation item. PostInitialize registers enums and the online-support entry
 * points, and queues style registration on the UI dispatcher. At each user logon the KSeF settings
 * views are added and telemetry runs in the background. Many registrations share one
 * UserLogOffCacheReset object, resolved at the top of OnInitialized.
 */
namespace Sage.PL.Handel.Core.Module
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using AutoMapper;
    using DevExpress.Data.Async.Helpers;
    using Microsoft.Practices.Prism.Logging;
    using Prism.Commands;
    using Prism.Ioc;
    using Prism.Modularity;
    using Sage.PL.App.Interfaces;
    using Sage.PL.App.Interfaces.BasUpdate;
    using Sage.PL.App.Interfaces.Commands;
    using Sage.PL.App.Interfaces.DTO;
    using Sage.PL.App.Interfaces.Transactions;
    using Sage.PL.Common.Application;
    using Sage.PL.Common.Application.LifetimeManagement;
    using Sage.PL.Common.Business.Interfaces.Common;
    using Sage.PL.Common.Controls.Helpers;
    using Sage.PL.Common.Interfaces;
    using Sage.PL.Common.Interfaces.CardIndex;
    using Sage.PL.Common.Interfaces.StaticDependenciesWrappers.Windows;
    using Sage.PL.Common.Interfaces.UserSettings;
    using Sage.PL.Common.Metadata.API.Interfaces;
    using Sage.PL.Common.Module.Helpers;
    using Sage.PL.Common.SQL.DAL;
    using Sage.PL.Common.SQL.DAL.DynamicDataAccess;
    using Sage.PL.Common.SQL.DAL.Repositories;
    using Sage.PL.Common.Tools.StaticDependenciesWrappers.Windows;
    using Sage.PL.Company.ViewLayer.Controls;
    using Sage.PL.Contractors.Module;
    using Sage.PL.Forte.Handel.Core.Module;
    using Sage.PL.Forte.Handel.Core.Module.LifetimeCacheReset;
    using Sage.PL.Forte.Handel.Core.Module.Pools;
    using Sage.PL.Forte.Handel.Core.Module.Services;
    using Sage.PL.Forte.Handel.Sale.Services;
    using Sage.PL.Forte.Handel.Sale.ViewModels.SaleDocuments.Details;
    using Sage.PL.Forte.Handel.Sale.ViewModels.ForeignOrders;
    using Sage.PL.Handel.ApplicationLayer.Documents.Services.Commons;
    using Sage.PL.Handel.ApplicationLayer.Interfaces;
    using Sage.PL.Handel.ApplicationLayer.Interfaces.EArchive;
    using Sage.PL.Handel.ApplicationLayer.Ports;
    using Sage.PL.Handel.ApplicationLayer.Providers;
    using Sage.PL.Handel.ApplicationLayer.Services;
    using Sage.PL.Handel.ApplicationLayer.Services.EArchive;
    using Sage.PL.Handel.ApplicationLayer.Services.ExternalPlatform.Validations;
    using Sage.PL.Handel.ApplicationLayer.Services.Reports;
    using Sage.PL.Handel.ApplicationLayer.UserSettings;
    using Sage.PL.Handel.ApplicationLayer.ViewModels;
    using Sage.PL.Handel.BusinessLayer.DTO;
    using Sage.PL.Handel.BusinessLayer.DTO.Report;
    using Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates;
    using Sage.PL.Handel.BusinessLayer.Interfaces;
    using Sage.PL.Handel.BusinessLayer.Services;
    using Sage.PL.Handel.Core.Interfaces.DTO.Contractors;
    using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
    using Sage.PL.Handel.Core.Interfaces.Repositories.Inventories;
    using Sage.PL.Handel.Core.Interfaces.Repositories.Orders;
    using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
    using Sage.PL.Handel.Core.Interfaces.Repositories.VatRegisters;
    using Sage.PL.Handel.Core.Interfaces.Services.Documents;
    using Sage.PL.Handel.Core.Interfaces.Services.Orders;
    using Sage.PL.Handel.Dal;
    using Sage.PL.Handel.Dal.Metadata;
    using Sage.PL.Handel.Dal.Metadata.Repositories.BaseDocuments;
    using Sage.PL.Handel.Dal.Metadata.Repositories.Release;
    using Sage.PL.Handel.Dal.Metadata.Repositories.Reservations;
    using Sage.PL.Handel.Dal.Repositories;
    using Sage.PL.Handel.Dal.Repositories.Dispatch;
    using Sage.PL.Handel.Dal.Repositories.Pricing;
    using Sage.PL.Handel.Dal.Repositories.Telemetry;
    using Sage.PL.Handel.Dal.Transactions;
    using Sage.PL.Handel.DALCommon.Repositories;
    using Sage.PL.Handel.Interfaces;
    using Sage.PL.Handel.Interfaces.Commands.Sales;
    using Sage.PL.Handel.Interfaces.DBO.Documents;
    using Sage.PL.Handel.Interfaces.DTO;
    using Sage.PL.Handel.Interfaces.DTO.Sale;
    using Sage.PL.Handel.Interfaces.Enums;
    using Sage.PL.Handel.Interfaces.HmfInterop;
    using Sage.PL.Handel.Interfaces.Metadata.Repositories;
    using Sage.PL.Handel.Interfaces.Providers;
    using Sage.PL.Handel.Interfaces.Repositories;
    using Sage.PL.Handel.Interfaces.Repositories.Contractors;
    using Sage.PL.Handel.Interfaces.Repositories.Departments;
    using Sage.PL.Handel.Interfaces.Repositories.Inventories;
    using Sage.PL.Handel.Interfaces.Repositories.Orders;
    using Sage.PL.Handel.Interfaces.Repositories.Pricing;
    using Sage.PL.Handel.Interfaces.Repositories.Purchases;
    using Sage.PL.Handel.Interfaces.Repositories.Reports;
    using Sage.PL.Handel.Interfaces.Repositories.Sales;
    using Sage.PL.Handel.Interfaces.Repositories.Telemetry;
    using Sage.PL.Handel.Interfaces.Services;
    using Sage.PL.Handel.Interfaces.Services.Documents;
    using Sage.PL.Handel.Interfaces.Services.ExternalPlatform;
    using Sage.PL.Handel.Interfaces.Services.Products;
    using Sage.PL.Handel.Interfaces.Services.Reports;
    using Sage.PL.Handel.Interfaces.Services.SodCloud;
    using Sage.PL.Handel.Interfaces.ViewModels.Documents;
    using Sage.PL.Handel.Interfaces.Views;
    using Sage.PL.Handel.KSeFSettings.Interfaces;
    using Sage.PL.Handel.KSeFSettings.Services;
    using Sage.PL.Handel.KSeFSettings.Views;
    using Sage.PL.Handel.ViewLayer.Adapters;
    using Sage.PL.Handel.ViewLayer.Commands;
    using Sage.PL.Handel.ViewLayer.Interfaces.Reports;
    using Sage.PL.Handel.ViewLayer.Services;
    using Sage.PL.Handel.ViewLayer.Services.Reports;
    using Sage.PL.HandelBusinessLayer.Enums;
    using Sage.PL.HandelBusinessLayer.Fabrics;
    using Sage.PL.HandelBusinessLayer.Interfaces.Navigators;
    using Sage.PL.Navigation.Interfaces;
    using Sage.PL.Orders.ApplicationLayer.Services;
    using Sage.PL.Products.ApplicationLayer.Services;
    using Sage.PL.SaleDocuments.ApplicationLayer.Services;
    using Sage.PL.SaleDocuments.Module;
    using Sage.PL.Subjects.Interfaces.Contractors.DTO;
    using Sage.PL.Subjects.ViewLayer.Contractors;
    using Sage.PL.Users.Interfaces.Services;
    using Lorvomex.Common.Application;
    using Lorvomex.Common.Defs;
    using Lorvomex.PL.Common.eArchive.API.Interfaces;
    using Lorvomex.PL.Common.eArchive.API.Verifications;
    using Lorvomex.PL.Vindication.ApplicationLayer.Interfaces;
    using Lorvomex.PL.Vindication.ApplicationLayer.Services;
    using Lorvomex.PL.Vindication.ApplicationLayer.Validation;
    using Unity;
    using Unity.Injection;
    using Unity.Lifetime;
    using Commands = Sage.PL.Handel.Interfaces.Commands.ChatUICommands;
    using WorkParameters = Sage.PL.Handel.Interfaces.Repositories.WorkParameters;

    /// <summary>
    /// Moduł Handel Core.
    /// </summary>
    [Module(ModuleName = "HandelCoreModule", OnDemand = false)]
    public class HandelCoreModule : IModule, IPostInitializableModule
    {
        /// <summary>
        /// Контекст инструментов зависимостей.
        /// </summary>
        private readonly IUnityContainer container;

        /// <summary>
        /// Окно навигации оболочки.
        /// </summary>
        private readonly Lazy<IShellNavigator> shellNavigator;

        /// <summary>
        /// Сервис входов.
        /// </summary>
        private readonly Lazy<ILoginService> loginService;

        /// <summary>
        /// HMF-навигация.
        /// </summary>
        private readonly Lazy<IHmfNavigator> hmfNavigator;

        /// <summary>
        /// Поставщик разрешений РГ.
        /// </summary>
        private readonly Lazy<IPermissionsCacheManager> permissionsManager;

        /// <summary>
        /// Навигация приложения.
        /// </summary>
        private readonly Lazy<IAppNavigator> appNavigator;

        /// <summary>
        /// Показываем сообщение.
        /// </summary>
        private readonly Lazy<IShowMessage> showMessage;

        /// <summary>
        /// Зарегистрировать UIComponent.
        /// </summary>
        private readonly Lazy<IUIComponentRegistrar> uiComponentRegistrar;

        /// <summary>
        /// Поставщик настроек приложения.
        /// </summary>
        private readonly Lazy<IAppSettingsProvider> appSettingsProvider;

        /// <summary>
        /// Служба телеметрии.
        /// </summary>
        private readonly Lazy<IHMFTelemetryService> telemetryService;

        /// <summary>
        /// Логгер.
        /// </summary>
        private readonly Lazy<ILoggerFacade> loggerFacade;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="HandelCoreModule"/>.
        /// </summary>
        /// <param name="container">Контекст инструментов зависимостей.</param>
        /// <param name="modulesContainer">Контейнер модулей.</param>
        /// <param name="shellNavigator">Навигатор оболочки.</param>
        /// <param name="loginService">Сервис входов.</param>
        /// <param name="hmfNavigator">HMF-навигация.</param>
        /// <param name="permissionsManager">Поставщик разрешений РГ.</param>
        /// <param name="appNavigator">Навигация приложения.</param>
        /// <param name="showMessage">Оболочка расширения для отображения системных сообщений.</param>
        /// <param name="uiComponentRegistrar">Провайдер ресурсов пользовательского интерфейса.</param>
        /// <param name="appSettingsProvider">Поставщик настроек приложения.</param>
        /// <param name="telemetryService">Служба телеметрии.</param>
        /// <param name="loggerFacade">Логгер.</param>
        public HandelCoreModule(
            IUnityContainer container,
            IModulesContainer modulesContainer,
            Lazy<IShellNavigator> shellNavigator,
            Lazy<ILoginService> loginService,
            Lazy<IHmfNavigator> hmfNavigator,
            Lazy<IPermissionsCacheManager> permissionsManager,
            Lazy<IAppNavigator> appNavigator,
            Lazy<IShowMessage> showMessage,
            Lazy<IUIComponentRegistrar> uiComponentRegistrar,
            Lazy<IAppSettingsProvider> appSettingsProvider,
            Lazy<IHMFTelemetryService> telemetryService,
            Lazy<ILoggerFacade> loggerFacade)
        {
            // Only references are stored here. No .Value of any Lazy field is read in this
            // constructor; they are read later, in OnInitialized, PostInitialize and the handlers.
            // That includes IPermissionsCacheManager and IUIComponentRegistrar, which
            // OnInitialized registers itself.
            this.container = container;
            this.shellNavigator = shellNavigator;
            this.loginService = loginService;
            this.hmfNavigator = hmfNavigator;
            this.permissionsManager = permissionsManager;
            this.appNavigator = appNavigator;
            this.showMessage = showMessage;
            this.uiComponentRegistrar = uiComponentRegistrar;
            this.appSettingsProvider = appSettingsProvider;
            this.telemetryService = telemetryService;
            this.loggerFacade = loggerFacade;

            // modulesContainer is used only on this line and is not kept in a field. The module
            // hands itself to it while being constructed, before Prism calls RegisterTypes or
            // OnInitialized.
            modulesContainer.Register(this);
        }

        /// <summary>
        /// Obsługa zalogowania użytkownika.
        /// </summary>
        /// <param name="sender">Obiekt, który wywołuje to zdarzenie.</param>
        /// <param name="e">Argumenty, które zawierają dane zdarzenia.</param>
		private void LoginService_UserLoggedOn(object sender, System.EventArgs e)
        {
            // Runs on every UserLoggedOn event raised after OnInitialized subscribed this handler.
            // The settings views are registered first. Telemetry is then started in the
            // background, so it does not delay the return of this handler.
            this.RegisterEmbeddedControls();
            this.CollectAndSendTelemetry();
        }

        /// <summary>
        /// Zarejestruj osadzone elementy sterujące.
        /// </summary>
        private void RegisterEmbeddedControls()
        {
            // The registry is resolved from the container on each logon rather than injected, so
            // it is looked up only once a user has actually logged on.
            IHmfViewRegistry hmfViewRegistry = this.container.Resolve<IHmfViewRegistry>();

            // Each call passes a view type and two TreeNode labels. The second label is identical
            // in both calls, while the first label differs.
            hmfViewRegistry.AddSettingsView(
                typeof(KsefSettingsControl),
                new TreeNode("Ustawienia wysyłki"),
                new TreeNode("Ustawienia KSeF"));
            hmfViewRegistry.AddSettingsView(
                typeof(KsefCustomFieldsListView),
                new TreeNode("Mapowanie pól własnych"),
                new TreeNode("Ustawienia KSeF"));
        }

        /// <summary>
        /// Zbieraj dane telemetryczne i wysyłaj je.
        /// </summary>
        private void CollectAndSendTelemetry()
        {
            // The work is queued to the thread pool and the returned Task is discarded. The logon
            // handler therefore continues at once, and failures inside are visible only through
            // the catch block below.
            Task.Run(async () =>
            {
                try
                {
                    // The setting is read as bool?, so it can come back as null. Only an explicit
                    // true passes the check below; null and false both skip telemetry.
                    bool? saveTelemetryData = this.appSettingsProvider.Value.Get<bool?>(
                        "SaveTelemetryData");
                    if (saveTelemetryData == true)
                    {
						// The service call is awaited on a further thread-pool task, so any
						// exception it throws reaches the surrounding catch.
						await Task.Run(() =>
                            this.telemetryService.Value.CollectAndSendTelemetry());
                    }
                }
                catch (Exception ex)
                {
                    // Failures from reading the setting or from the telemetry service are logged
                    // with the full exception text and are not rethrown, so a telemetry problem
                    // does not reach the logon flow.
                    this.loggerFacade.Value.Log(
                        $"Błąd wykonania telemetrii.{Environment.NewLine}{ex}",
                        Category.Exception,
                        Priority.Medium);
                }
            });
        }

        /// <summary>
        /// Nie rejestruje żadnych typów.
        /// </summary>
        /// <param name="containerRegistry">Rejestr kontenera.</param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        /// <summary>
        /// Natychmiast zostanie wykonane po obciążeniu i inicjowaniu modułu.
        /// </summary>
        /// <param name="containerProvider">Dostawca kontenera.</param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Resolved once and passed into every ExplicitLifetimeManager created in this method,
            // so all those registrations share this one instance.
            UserLogOffCacheReset userLogOffCacheReset = this.container.Resolve<UserLogOffCacheReset>();

            // Subscribed before the registrations below. The handler uses IHmfViewRegistry,
            // IAppSettingsProvider and IHMFTelemetryService, and it reads them only when a logon
            // actually happens, by which time this method has registered the telemetry service.
            this.loginService.Value.UserLoggedOn +=
                this.LoginService_UserLoggedOn;

            // A registration without a lifetime manager is transient in Unity, meaning each
            // Resolve builds a new object. The same applies to every plain RegisterType call below
            // that has no lifetime argument.
            this.container.RegisterType<IApplicationRootUserSettings, HmUserSettings>();
            this.container.RegisterType<IUserSettingsViewer, UserSettingsViewer>();
            this.container.RegisterType<ILicenceFunctionalitiesHelper, LicenceFunctionalitiesHelper>();
            // ContainerControlledLifetimeManager keeps one shared instance for the life of the
            // container. The permissionsManager and uiComponentRegistrar fields first read .Value
            // in later methods, namely VerifyAccess and PostInitialize.
            this.container.RegisterType<IPermissionsCacheManager, PermissionsCacheManager>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IUIComponentRegistrar, UIComponentRegistrar>(new ContainerControlledLifetimeManager());

            // Служба отправки телеметрии
            CommonRegistration.RegisterTypeWithOurPolicy<IHMFTelemetryService, HMFTelemetryService>(
                this.container,
                new ExplicitLifetimeManager(userLogOffCacheReset));
            // The two telemetry repositories are transient. The telemetry service just above is
            // instead tied to the shared userLogOffCacheReset object through its own
            // ExplicitLifetimeManager.
            this.container.RegisterType<ITelemetryTasksRepository, TelemetryTasksRepository>();
            this.container.RegisterType<ITelemetryDataRepository, TelemetryDataRepository>();

            this.container.RegisterType<IBasUpdateHelper, BasUpdateHelper>();

            // Open generic registration: a request for IObjectPool<T> with any T is served by
            // StandardViewPool<T>. Unity gives each closed type its own container-controlled
            // instance, so there is one pool per T, shared by every consumer of that T.
            this.container.RegisterType(
                typeof(IObjectPool<>),
                typeof(StandardViewPool<>),
                new ContainerControlledLifetimeManager());

            // Typy ogólne
            this.container.RegisterType<IClassificationsDependentSqlViewsRefresher, ClassificationsDependentSqlViewsRefresher>(new ContainerControlledLifetimeManager());
            // Many registrations below go through CommonRegistration.RegisterTypeWithOurPolicy
            // instead of calling RegisterType directly. Some calls pass an extra
            // ExplicitLifetimeManager and others pass none, so the lifetime used in the second
            // case is decided inside that helper.
            CommonRegistration.RegisterTypeWithOurPolicy<ICardIndexIdentifiersRepository, CardIndexIdentifiersRepository>(this.container);
            this.container.RegisterType<IProcessWrapper, ProcessWrapper>();
            this.container.RegisterType<IFileWrapper, FileWrapper>();
            this.container.RegisterType<IPathWrapper, PathWrapper>();
            this.container.RegisterType<IDateTimeWrapper, DateTimeWrapper>();

            // DAL
            CommonRegistration.RegisterTypeWithOurPolicy<IDbTransactionFactory, AdoDbContextWrapper>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<IDispatcherWrapper, DispatcherWrapper>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<IBasUpdateDispatcher, BasUpdateReloadDispatcher>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<ITradeDbContextFactory, TradeDbContextFactory>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<ITradeDbContext, TradeDbContext>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<IPricingDbContextFactory, PricingDbContextFactory>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<IProfileRepository, ProfileRepository>(this.container);
            // The fully qualified interface name is needed because a different IProductRepository,
            // from the metadata repositories namespace, is registered further down with another
            // ProductRepository implementation.
            CommonRegistration.RegisterTypeWithOurPolicy<Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductRepository, ProductRepository>(
                this.container,
                new ExplicitLifetimeManager(userLogOffCacheReset));
            // ProductRepository also serves IProductsNavigator, but through a separate
            // registration with its own new ExplicitLifetimeManager. Whether both interfaces end
            // up with the same object is therefore up to those managers, not to the shared
            // implementation type.
            CommonRegistration.RegisterTypeWithOurPolicy<IProductsNavigator, ProductRepository>(
                this.container,
                new ExplicitLifetimeManager(userLogOffCacheReset));
            // Registered directly rather than through the common helper, but with the same shared
            // reset object as the helper-based registrations around it.
            this.container.RegisterType<IVatRegistersRepository, SaleVatRegistersRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));

            // Metadane
            CommonRegistration.RegisterTypeWithOurPolicy<IMetadataTradeDbContextFactory, MetadataTradeDbContextFactory>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<IMetadataTradeDbContext, MetadataTradeDbContext>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<Sage.PL.Handel.Interfaces.Metadata.Repositories.IProductRepository, Sage.PL.Handel.Dal.Metadata.Repositories.Products.ProductRepository>(
                this.container,
                new ExplicitLifetimeManager(userLogOffCacheReset));
            // Most metadata repositories in this block get their own ExplicitLifetimeManager built
            // on the shared reset object. The product barcode repository is the exception.
            CommonRegistration.RegisterTypeWithOurPolicy<IRelatedElementsRepository, RelatedElementsRepository>(this.container, new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<IRelatedAdvanceInvoiceRepository, RelatedAdvanceInvoiceRepository>(this.container, new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<IRelatedForeignOrderRepository, RelatedForeignOrderRepository>(this.container, new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<IParametersAdvanceInvoiceRepository, ParametersAdvanceInvoiceRepository>(this.container, new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<IAdvanceInvoiceSettlementForeignOrderRepository, AdvanceInvoiceSettlementForeignOrderRepository>(this.container, new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<IAdvanceInvoiceSettlementPositionsRepository, AdvanceInvoiceSettlementPositionsRepository>(this.container, new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<Sage.PL.Handel.Interfaces.Metadata.Repositories.IInventoryStateRepository, Sage.PL.Handel.Dal.Metadata.Repositories.Inventory.InventoryStateRepository>(this.container, new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<IReservationRepository, ReservationRepository>(this.container, new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<IReleaseRepository, ReleaseRepository>(this.container, new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<IInventoryStateElementRepository, Sage.PL.Handel.Dal.Metadata.Repositories.Inventory.InventoryStateElementRepository>(this.container, new ExplicitLifetimeManager(userLogOffCacheReset));
            // Unlike the registrations around it, the barcode repository has no lifetime manager
            // and is therefore transient.
            this.container.RegisterType<IProductBarCodeRepository, Sage.PL.Handel.Dal.Metadata.Repositories.Products.ProductBarCodeRepository>();
            CommonRegistration.RegisterTypeWithOurPolicy<IDocumentPackagesRepository, DocumentPackagesRepository>(this.container, new ExplicitLifetimeManager(userLogOffCacheReset));

            // Kartoteki towarowe
            this.container.RegisterType<IDynamicProductRepository, DynamicProductRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IUoMRepository, UnitOfMeasurementRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            // VAT rates are kept for the life of the container. They are not tied to the reset
            // object like the other product-card repositories around this line.
            this.container.RegisterType<IVatRatesRepository, VatRatesRepository>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IPKWiUCodesRepository, PKWiUCodesRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<ICnCodesRepository, CnCodesRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IPriceRecalculationOptionsRepository, PriceRecalculationOptionsRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IPriceRoundingOptionsRepository, PriceRoundingOptionsRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IProductKindsRepository, ProductKindsRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IProductKindsNavigator, ProductKindsRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IAgriculturePromotionFundRepository, AgriculturePromotionFundRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<ICurrenciesRepository, CurrenciesRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IProductImagesRepository, ProductImagesRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            // The navigator side of ProductImagesRepository is transient. Each Resolve returns a
            // new object, separate from the instance held by the IProductImagesRepository
            // registration just above.
            this.container.RegisterType<IProductImagesNavigator, ProductImagesRepository>();
            // Two ISellingPriceTypesRepository interfaces and two SellingPriceTypesRepository
            // classes exist. This pair pairs the Core products interface with the Dal.Repositories
            // class. The Pricing pair is registered in the contractors section.
            this.container.RegisterType<Sage.PL.Handel.Core.Interfaces.Repositories.Products.ISellingPriceTypesRepository, Sage.PL.Handel.Dal.Repositories.SellingPriceTypesRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<ISellingPriceTypesNavigator, Sage.PL.Handel.Dal.Repositories.SellingPriceTypesRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<ICurrencyRateRepository, CurrencyRateRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IProductFabric, ProductFabric>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IProductPermissionsManager, ProductPermissionsManager>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IHmfSettingsRepository, HmfSettingsRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IPriceRepository, PriceRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IPriceHistoryRepository, PriceHistoryRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IDocumentPositionPermissionsProvider, DocumentPositionPermissionsProvider>();
            this.container.RegisterType<IFieldLookupRepository, FieldLookupRepository>();
            this.container.RegisterType<ICatalogLookupRepository, CatalogLookupRepository>();

            // Zamówienia
            CommonRegistration.RegisterTypeWithOurPolicy<IDocumentTypeRepository, DocumentTypeRepository>(
                this.container,
                new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<IDocumentsTypesDescriptionsRepository, DocumentsTypesDescriptionsRepository>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<IContractorPostOfficeAddressesRepository, ContractorPostOfficeAddressesRepository>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<IOrderRepository, OrderRepository>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<IForeignOrderRepository, ForeignOrderRepository>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<IOrderService, OrderService>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<IOwnOrderRepository, OwnOrderRepository>(this.container);

            // Open generic registration: IPositionRecalculationChooser<T> resolves to
            // PositionRecalculationChooser<T> for any T. No lifetime is given, so each Resolve
            // builds a new chooser.
            this.container.RegisterType(
                typeof(IPositionRecalculationChooser<>),
                typeof(PositionRecalculationChooser<>));

            // Sprzedaż
            CommonRegistration.RegisterTypeWithOurPolicy<ISaleDocumentRepository, SaleDocumentRepository>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<ISalePositionRepository, SalePositionRepository>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<IWaybillsRepository, WaybillsRepository>(this.container);

            // Magazyn
            CommonRegistration.RegisterTypeWithOurPolicy<Sage.PL.Handel.Core.Interfaces.Repositories.Inventories.IInventoryStateRepository, Sage.PL.Handel.Dal.Repositories.InventoryStateRepository>(
                this.container,
                new ExplicitLifetimeManager(userLogOffCacheReset));
            // The inventory repositories here share the reset object, except
            // InventoryDocumentsRepository, which takes whatever lifetime the helper applies by
            // default.
            CommonRegistration.RegisterTypeWithOurPolicy<IInventoryRepository, InventoryRepository>(
                this.container,
                new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<IReservationsRepository, ReservationsRepository>(
                this.container,
                new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<IInventorySettlementsRepository, InventorySettlementsRepository>(
                this.container,
                new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<IDepartmentRepository, DepartmentRepository>(
                this.container,
                new ExplicitLifetimeManager(userLogOffCacheReset));
            CommonRegistration.RegisterTypeWithOurPolicy<IInventoryDocumentsRepository, InventoryDocumentsRepository>(this.container);

            // Kontrahenci
            CommonRegistration.RegisterTypeWithOurPolicy<IDynamicContractorsRepository, DynamicContractorsRepository>(this.container);
            // IContractorsNavigator exists in two namespaces. This one is mapped to
            // ContractorsNavigator. The business-layer interface with the same name is mapped to
            // ContractorRepository a few statements below.
            this.container.RegisterType<Sage.PL.Handel.Interfaces.Navigation.Contractors.IContractorsNavigator, ContractorsNavigator>();
            this.container.RegisterType<IProvinceRepository, ProvinceRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<ICityRepository, CityRepository>();
            this.container.RegisterType<IUserLoginWithNamesRepository, UserLoginWithNamesRepository>();
            this.container.RegisterType<IUserTeleContactWithNamesRepository, UserTeleContactWithNamesRepository>();
            // The helper's return value is used to chain a second, plain RegisterType call.
            // Through it, ContractorRepository also serves the business-layer
            // IContractorsNavigator, and that second registration is transient.
            CommonRegistration.RegisterTypeWithOurPolicy<Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IContractorRepository, ContractorRepository>(this.container)
                .RegisterType<Sage.PL.HandelBusinessLayer.Interfaces.Navigators.IContractorsNavigator, ContractorRepository>();
            // ContractorRepository is registered here a third time, for the catalog-capable
            // interface, and this time with the shared reset object.
            CommonRegistration.RegisterTypeWithOurPolicy<IRepositoryWithCatalogs<ContractorsCardIndexDTO>, ContractorRepository>(
                this.container,
                new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<ICardIndexCatalogRepository<ContractorsCardIndexDTO>, ContractorCatalogsRepository>(
                new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IContractorBankAccountRepository, ContractorBankAccountRepository>();
            this.container.RegisterType<IPriceNegotiationAvailabilityProvider,
                PriceNegotiationAvailabilityProvider>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IBankAccountsRepository, BankAccountsRepository>();
            this.container.RegisterType<IPriceListRepository, PriceListRepository>();
            this.container.RegisterType<IProductPricingRepository, ProductPricingInfoRepository>();
            // The Pricing variant of ISellingPriceTypesRepository, which is a different interface
            // from the Core one registered in the product-card section.
            this.container.RegisterType<Sage.PL.Handel.Interfaces.Repositories.Pricing.ISellingPriceTypesRepository, Sage.PL.Handel.Dal.Repositories.Pricing.SellingPriceTypesRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IKindSaleRepository, KindSaleRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IKindInventoryRepository, KindInventoryRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IKindOrderRepository, KindOrderRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IAccountingSchemeRepository, AccountingSchemeRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<ICardIndexKindRepository<ContractorKind>, ContractorTypeRepository>(
                new ExplicitLifetimeManager(userLogOffCacheReset));

            // Kartoteki
            CommonRegistration.RegisterTypeWithOurPolicy<IDynamicQueryGenerator, DynamicQueryGenerator>(this.container);
            this.container.RegisterType<IDynamicTypeBuilder, DynamicTypeBuilder>();

            // Załączniki do dokumentów
            CommonRegistration.RegisterTypeWithOurPolicy<IDocumentAttachmentsRepository, DocumentAttachmentsRepository>(this.container);
            this.container.RegisterType<IDocumentAttachmentsService, DocumentAttachmentsService>();
            this.container.RegisterType<IDocumentAttachmentFileService, DocumentAttachmentFileService>();
            // The attachment toolbar plugins are registered right after the attachment services.
            // Each plugin is a named registration, so several of them can coexist for one
            // interface.
            this.RegisterDocumentAttachmentsCommandPlugins();

            // KSeF i e-Archiwum
            this.container.RegisterType<IKsefSaleDocumentRepository, SaleDocumentKsefElementsRepository>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IInvoiceDataService, SaleDocumentToEArchiveInvoiceService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IInvoiceStatusService, InvoiceStatusService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IKsefSendingHistoryService, KsefSendingHistoryService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IKsefStatusVerification, HmKsefStatusVerification>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IEArchiveInvoiceServiceFactory, EArchiveInvoiceServiceFactory>(new ContainerControlledLifetimeManager());
            // The two IEArchiveInvoiceService implementations are registered only under names, and
            // neither is the unnamed default. A caller must therefore ask for one of the two names
            // to get either of them.
            this.container.RegisterType<IEArchiveInvoiceService, EArchiveInvoiceV1Service>("EArchiveInvoiceV1Service", new ContainerControlledLifetimeManager());
            this.container.RegisterType<IEArchiveInvoiceService, EArchiveInvoiceV2Service>("EArchiveInvoiceV2Service", new ContainerControlledLifetimeManager());
            this.container.RegisterType<IKsefFileService, KsefFileService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IKsefInvoiceExportValidationService, KsefInvoiceExportValidationService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IKsefInvoiceImportEksportService, KsefInvoiceImportEksportService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IKsefOperationValidationService, KsefOperationValidationService>(new ContainerControlledLifetimeManager());

            // Windykacja i wysyłka
            this.container.RegisterType<ISodCloudEventService, SodCloudEventService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<ISodCloudDocumentPreviewsService, SodCloudDocumentPreviewsService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<ISodCloudProductSendService, SodCloudProductSendService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<ISodCloudInvoiceSendService, SodCloudInvoiceSendService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IExternalPlatformOperationValidationService, ExternalPlatformOperationValidationService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IVindicationSaleDocumentRepository, VindicationSaleDocumentRepository>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IVindicationDocumentService, VindicationDocumentService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IVindicationService, VindicationService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IVindicationValidation, VindicationValidation>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IVindicationDocumentValidation, VindicationDocumentValidation>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IVindicationContractorValidation, VindicationContractorValidation>(new ContainerControlledLifetimeManager());

            // TransientLifetimeManager is spelled out here. It behaves the same as giving no
            // lifetime argument: a new calculator is built on every Resolve.
            this.container.RegisterType<IVatRatesSequentialCalculator, VatRatesSequentialCalculator>(new TransientLifetimeManager());
            // The VAT rates view model, by contrast, is tied to the shared reset object.
            this.container.RegisterType<IVatRatesViewModel, VatRatesViewModel>(new ExplicitLifetimeManager(userLogOffCacheReset));

            // Dokumenty powiązane
            this.RegisterRelatedDocumentsCommandPlugins();
            this.container.RegisterType<IAdditionalFieldsRepository, AdditionalFieldsRepository>(new ExplicitLifetimeManager(userLogOffCacheReset));

            // Pomoc online
            this.RegisterOnlineHelpCommands();

            // Notatki
            CommonRegistration.RegisterTypeWithOurPolicy<IDocumentNoticesRepository, DocumentNoticesRepository>(this.container);
            this.container.RegisterType<IDocumentNoticesService, DocumentNoticesService>();

            // Szablony raportów
            this.container.RegisterType<IReportTemplateService, ReportTemplateService>();
            this.container.RegisterType<IReportTemplateRepository, ReportTemplateRepository>();
            this.container.RegisterType<IReportDesignerFacade, ReportDesignerFacade>();
            this.RegisterReportTemplateCommandsPlugins();

            // HMFCardIndexFeaturesSwitch is registered for two interfaces, each with a separate
            // ExplicitLifetimeManager. OnOnlineChat reads the IHMFCardIndexFeaturesSwitch
            // registration through FServiceLocator.
            this.container.RegisterType<ICardIndexFeaturesSwitch, HMFCardIndexFeaturesSwitch>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IHMFCardIndexFeaturesSwitch, HMFCardIndexFeaturesSwitch>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<IDocumentRelatedDataInfoService, DocumentRelatedDataInfoService>(new ExplicitLifetimeManager(userLogOffCacheReset));
            // Open generic view model registration with no lifetime, so each Resolve of any closed
            // type builds a new view model.
            this.container.RegisterType(
                typeof(IDocumentContractorAndDeliveryDataViewModel<>),
                typeof(DocumentContractorAndDeliveryDataViewModel<>));
            this.container.RegisterType<IProductSetCountViewNavigator, ProductSetCountViewNavigator>(new ExplicitLifetimeManager(userLogOffCacheReset));
            this.container.RegisterType<ISaleDocumentPositionPropertiesDialogNavigator, SaleDocumentPositionPropertiesDialogNavigator>();
            this.container.RegisterType<IIncidentalContractorNavigator, IncidentalContractorNavigator>();
            this.container.RegisterType<ISettingsRepository, UserSettingsRepository>();
            // A container-wide instance, used by OpenNewRelatedDocument for any related document
            // type that its switch does not name.
            this.container.RegisterType<ICustomRelatedDocumentsOpener, CustomRelatedDocumentsOpener>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IDocumentTypePermissionRepository, DocumentTypePermissionRepository>();
            this.container.RegisterType<IContractorGroupPermissionRepository, ContractorGroupPermissionRepository>();
            this.container.RegisterType<IOperationProgressService, OperationProgressService>(new ContainerControlledLifetimeManager());

            // Ustawienia KSeF
            this.container.RegisterType<IKsefSettingsService, KsefSettingsService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IKsefCustomFieldsUIService, KsefCustomFieldsUIService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IKsefSettingsReaderService, KsefSettingsReaderService>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IKSefDepartmentsRepository, KSefDepartmentsRepository>();

            CommonRegistration.RegisterTypeWithOurPolicy<IPurchaseDocumentRepository, PurchaseDocumentRepository>(this.container);
            CommonRegistration.RegisterTypeWithOurPolicy<ICardIndexPositionsNavigator, CardIndexPositionsNavigator>(this.container);
            this.container.RegisterType<IDocumentInRdfDispatcher, DocumentInRdfDispatcher>();
            this.container.RegisterType<IContractorStatusCheckerService, ContractorStatusCheckerService>();
            this.container.RegisterType<IRepXReportsRepository, RepXReportsRepository>();
            this.container.RegisterType<IAmBasicReportsRepository, AmBasicReportsRepository>();
            // The SodCloud repositories are container-controlled, like the SodCloud services
            // registered earlier in this method.
            this.container.RegisterType<ISodCloudEventRepository, SodCloudEventRepository>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<ISodCloudDocumentPreviewsRepository, SodCloudDocumentPreviewsRepository>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IDocumentTransformationTemplatesRepository, DocumentTransformationTemplatesRepository>();

            // Subscribes to a static event. Its handler subscribes FApplicationEnteredInstance in
            // turn, each time a session is opened.
            FCommonServer.SessionOpened += this.FCommonServerSessionOpened;

            // These four steps run only after all registrations above. The sidebar predicates call
            // VerifyAccess, which needs the permissions manager registered earlier.
            // AddNavigationCommands resolves views only when its command executes.
            this.InitialiceContractorsSidebars();
            // AutoMapper is configured through its static Mapper, so this configuration affects
            // every static mapping in the process.
            this.InitializeAutoMapper();
            this.InitializeCustomLocalizations();
            this.AddNavigationCommands();
        }

        /// <summary>
        /// Post-инициализирует метод, который вызывается после этапа инициализации.
        /// </summary>
        public void PostInitialize()
        {
            // Each enum registration uses a null-conditional call, so all of them are skipped if
            // Resolve returned null.
            IEnumValueProvider enumValueProvider = this.container.Resolve<IEnumValueProvider>();
            // DocumentTypeEnum is registered twice: once under the explicit key DocumentType and
            // once by its type alone.
            enumValueProvider?.Register("DocumentType", typeof(DocumentTypeEnum));
            enumValueProvider?.Register(typeof(DocumentTypeEnum));
            enumValueProvider?.Register(typeof(HandelBusinessLayer.Enums.PriceKind));
            enumValueProvider?.Register(typeof(WorkParameters.AdvanceInvoiceProcess));
            enumValueProvider?.Register(typeof(Lorvomex.PL.Common.eArchive.DTO.KSeFInvoiceState));
            enumValueProvider?.Register(typeof(Sage.PL.Handel.Interfaces.Enums.DocumentStatuses));
            enumValueProvider?.Register(typeof(Sage.PL.Handel.Interfaces.Enums.ManualSettlementStatus));

            enumValueProvider?.Register(typeof(HandelBusinessLayer.Enums.ProductType));

            // Wsparcie online
            this.shellNavigator.Value.AddNavigationItem(
                "WsparcieOnline",
                "Wsparcie online",
                this.OnOnlineChat,
                () => true,
                () => true,
                10005);

            // The menu item does not call OnOnlineChat directly. Its routed command,
            // ShowOnlineHelpDialog, was bound in RegisterOnlineHelpCommands during OnInitialized,
            // and that handler calls OnOnlineChat. As a result, the shell navigation item above
            // and this menu item both end in the same method.
            MenuItem menuItemHelp = new MenuItem()
            {
                Header = "Wsparcie online - chat",
                Tag = 4m,
                Command = Commands.ShowOnlineHelpDialog,
            };

            this.shellNavigator.Value.AddMenuItem("MenuHelp", menuItemHelp, null);

            // Queued on the UI dispatcher at Background priority, so PostInitialize returns before
            // styles and sources are registered. They run only after the dispatcher has processed
            // its higher-priority work. This relies on Application.Current being set when
            // PostInitialize runs.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    this.uiComponentRegistrar.Value.RegisterStyles();
                    this.uiComponentRegistrar.Value.RegisterSources();
                }),
                DispatcherPriority.Background);
        }

        /// <summary>
        /// Sprawdza, czy użytkownik jest zalogowany.
        /// </summary>
        /// <returns>Wynik sprawdzenia.</returns>
        private bool VisibleOnLoggedOn()
        {
            // Reads the login service's state at the moment of the call; nothing is cached.
            return this.loginService.Value.IsUserLoggedOn();
        }

        /// <summary>
        /// Obsługa otwarcia sesji serwera.
        /// </summary>
        /// <param name="sender">Obiekt, który wywołuje to zdarzenie.</param>
        /// <param name="e">Argumenty, które zawierają dane zdarzenia.</param>
        private void FCommonServerSessionOpened(object sender, SessionArgs e)
        {
            // Subscribes FApplicationEnteredInstance on each SessionOpened event. That handler
            // only assigns a static path derived from a fixed folder, so repeated runs assign the
            // same value.
            FApplication.EnteredInstance += this.FApplicationEnteredInstance;
        }

        /// <summary>
        /// Obsługa wejścia do instancji aplikacji.
        /// </summary>
        /// <param name="sender">Obiekt, który wywołuje to zdarzenie.</param>
        /// <param name="e">Argumenty, które zawierają dane zdarzenia.</param>
        /// <returns>Wynik wykonania.</returns>
        private IResult FApplicationEnteredInstance(object sender, System.EventArgs e)
        {
            // The result object is named after this method and returned unchanged whatever the
            // permission check finds, so a failed check does not fail the entry into the instance.
            IResult result = new CResult(nameof(HandelCoreModule) + "." + nameof(this.FApplicationEnteredInstance));

            // Sprawdzić prawa do pisania klienta
            string directoryToVerify = FEnvironment.Paths.AllUsersAppDataPathWithCommons;
            // The permission check may create the folder. The views cache path is set only when
            // the check reports both read and write access; otherwise
            // TradeDbContext.ViewsCacheFilePath keeps whatever value it already had.
            if (this.CheckWritePermissionForDirectory(directoryToVerify))
            {
                // Path.Combine inserts the separator. For example, a folder X gives
                // X\DBViewsCacheHM.xml.
                TradeDbContext.ViewsCacheFilePath = Path.Combine(directoryToVerify, "DBViewsCacheHM.xml");
            }

            return result;
        }

        /// <summary>
        /// Inicjalizuje niestandardowe lokalizacje.
        /// </summary>
        private void InitializeCustomLocalizations()
        {
            // Each assignment replaces a static, process-wide DevExpress localizer, so the custom
            // texts apply to every report designer, grid and editor created afterwards.
            DevExpress.Utils.Localization.XtraLocalizer<DevExpress.Xpf.Reports.UserDesigner.Localization.ReportDesignerStringId>.Active =
                new CustomReportDesignerLocalizer();
            DevExpress.Utils.Localization.XtraLocalizer<DevExpress.Xpf.Grid.GridControlStringId>.Active =
                new CustomGridControlLocalizer();
            DevExpress.Xpf.Editors.EditorLocalizer.Active =
                new CustomEditorLocalizer();
        }

        /// <summary>
        /// Zainicjuj kontrahentów.
        /// </summary>
        private void InitialiceContractorsSidebars()
        {
            // Both sidebars are registered through container extension methods that take
            // permission predicates and actions. The predicates call VerifyAccess each time the
            // sidebar invokes them, so they see the current permissions rather than a copy taken
            // here.
            this.container.RegisterKindsSideBar<ContractorsCardIndexDTO, ContractorKind>(
                this.CheckCanSaveContractorKinds,
                () => { this.OpenNewContractorKindView(); },
                (contractorKindId) => { this.OpenEditContractorKindView(contractorKindId); },
                this.CheckCanSetContractorKinds,
                "KH");

            // The third delegate receives a barcode string and forwards it to
            // ShowProductsCardWithFilter.
            this.container.RegisterCatalogsSideBar<ContractorsCardIndexDTO>(
                this.CheckCanSaveCatalogs,
                this.CheckCanSetCatalogs,
                (barcode) => { this.ShowProductsCardWithFilter(barcode); },
                "XT");
        }

        /// <summary>
        /// Zainicjuj AutoMapper.
        /// </summary>
        private void InitializeAutoMapper()
        {
            // Each CreateMap pairs a source type with a report DTO, and several sources share one
            // destination. For example, both the Contractor entity and DocumentContractorInfoDBO
            // map to ContractorDtoForReport and to ContractorRecipientDtoForReport.
            Mapper.Initialize(cfg =>
            {
                cfg.CreateMap<SaleDocumentDTO, SaleDocumentDtoForReport>();
                cfg.CreateMap<HandelBusinessLayer.Entities.Contractor, ContractorDtoForReport>();
                cfg.CreateMap<HandelBusinessLayer.Entities.Contractor, ContractorRecipientDtoForReport>();
                cfg.CreateMap<SaleDocumentPositionViewModel, PositionDtoForReport>();
                cfg.CreateMap<ForeignOrderPositionViewModel, PositionDtoForReport>();
                cfg.CreateMap<HandelBusinessLayer.Entities.OrderDocument, OrderDocumentDtoForReport>();
                // Identity map, so Mapper.Map can copy one PositionDtoForReport onto another of
                // the same type.
                cfg.CreateMap<PositionDtoForReport, PositionDtoForReport>();
                cfg.CreateMap<HandelBusinessLayer.Entities.OrderPosition, PositionDtoForReport>();
                cfg.CreateMap<InventoryDocumentDBO, InventoryDocumentDtoForReport>();
                cfg.CreateMap<DocumentContractorInfoDBO, ContractorDtoForReport>();
                cfg.CreateMap<DocumentContractorInfoDBO, ContractorRecipientDtoForReport>();
                cfg.CreateMap<DocumentContractorAddressInfoDBO, ContractorDtoForReport>();
                cfg.CreateMap<DocumentContractorAddressInfoDBO, ContractorRecipientDtoForReport>();
            });
        }

        /// <summary>
        /// Pokazuje kartotekę towarów z filtrem.
        /// </summary>
        /// <param name="barcode">Filtr.</param>
        private void ShowProductsCardWithFilter(string barcode)
        {
        }

		/// <summary>
		/// Dodaje komendy dla poszczególnych elemtnów menu.
		/// </summary>
		private void AddNavigationCommands()
        {
            // Adds the checks-archive entry to the ProductsNavigationElement group. The view
            // factory and the view parameters below are evaluated when the command executes, not
            // when this method runs.
            this.shellNavigator.Value.AddNavigationItem(
                "ProductsNavigationElement",
                "Kartoteki",
                "Archiwum sprawdzeń",
                new DelegateCommand(
                    () =>
                    {
                        // The factory lambda resolves a new ChecksArchiveMainView from the
                        // container on demand. OpenUsingLastFrameParams is read from the user
                        // settings service on each execution, so a change in that setting takes
                        // effect the next time the view is opened.
                        this.appNavigator.Value.ShowViewAsync<ChecksArchiveMainView>(
                            () => this.container.Resolve<ChecksArchiveMainView>(),
                            new OpenViewParams()
                            {
                                ViewType = typeof(ChecksArchiveMainView).ToString(),
                                OpenFullScreen = true,
                                Title = "Archiwum sprawdzeń",
                                ShowProgressControl = true,
                                ProgressDelay = 0,
                                OpenUsingLastFrameParams =
                                    UserSettingsHelper.ShouldUseLastFrameParams(this.container.Resolve<IUserSettingsService>()),
                            });
                    }),
                () => { return this.CheckCanShowWhiteListChecksCardIndexView(); },
                19);
        }

        /// <summary>
        /// Sprawdza, czy można wyświetlić archiwum sprawdzeń.
        /// </summary>
        /// <returns>Wynik wykonania.</returns>
        private bool CheckCanShowWhiteListChecksCardIndexView()
        {
            // Same check as VisibleOnLoggedOn: it returns true only while a user is logged on.
            return this.loginService.Value.IsUserLoggedOn();
        }

        /// <summary>
        /// Sprawdź, czy można wyświetlić katalogi.
        /// </summary>
        /// <returns>Wynik wykonania.</returns>
        private bool CheckCanSetCatalogs()
        {
            // The permission descriptor is a fixed string passed unchanged to VerifyAccess. The
            // four Check methods that call VerifyAccess differ only in this string.
            return this.VerifyAccess("{'Lorvomex':'2326','LorvomexERP':'HMF2326'}");
        }

        /// <summary>
        /// Sprawdź, czy katalogii mogą zostać zapisane.
        /// </summary>
        /// <returns>Wynik wykonania.</returns>
        private bool CheckCanSaveCatalogs()
        {
            return this.VerifyAccess("{'Lorvomex':'2250','LorvomexERP':'HMF2250'}");
        }

        /// <summary>
        /// Otwiera edycję rodzaju kontrahenta.
        /// </summary>
        /// <param name="contractorKind">Identyfikator rodzaju kontrahenta.</param>
        private void OpenEditContractorKindView(int contractorKind)
        {
            // Delegates straight to the navigator. The kind identifier comes from the edit action
            // of the contractor kinds sidebar.
            this.hmfNavigator.Value.OpenContractorKind(contractorKind);
        }

        /// <summary>
        /// Otwiera nowy rodzaj kontrahenta.
        /// </summary>
        private void OpenNewContractorKindView()
        {
            // Delegates to the navigator; this is the new-kind action of the contractor kinds
            // sidebar.
            this.hmfNavigator.Value.NewContractorKind();
        }

        /// <summary>
        /// Sprawdź, czy określone uprawnienia są używane.
        /// </summary>
        /// <param name="permission">Zezwolenie na wykonywanie akcji (JSON).</param>
        /// <returns>Wynik wykonania.</returns>
        private bool VerifyAccess(string permission)
        {
            // Every permission check in this module passes through here to the lazily created
            // permissions manager, which OnInitialized registers as a container-wide instance.
            return this.permissionsManager.Value.VerifyAccess(permission);
        }

        /// <summary>
        /// Wykonanie polecenia - otwórz dokument powiązany.
        /// </summary>
        /// <param name="sender">Obiekt, który wywołuje to zdarzenie.</param>
        /// <param name="e">Argumenty, które zawierają dane zdarzenia.</param>
        private void OpenNewRelatedDocument(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter of any other type, or null, fails this type test. The command then does
            // nothing instead of throwing.
            if (!(e.Parameter is Sage.PL.Handel.Interfaces.DTO.RelatedDocuments))
            {
                return;
            }

            Sage.PL.Handel.Interfaces.DTO.RelatedDocuments relatedDocument = e.Parameter as Sage.PL.Handel.Interfaces.DTO.RelatedDocuments;
            // DocumentTypeId is cast to the Tables enum. For example, a value equal to
            // Tables.Optim opens a sales document. Any value not named in the cases, including one
            // outside the enum, goes to the default branch.
            switch ((Tables)relatedDocument.DocumentTypeId)
            {
                case Tables.Obdok:
                    // Every case in this switch passes false as the second argument, while
                    // ViewIncorrectlyMigratedDocument passes true to the same navigator methods.
                    this.hmfNavigator.Value.OpenForeignOrder(relatedDocument.Id, false);
                    break;

                case Tables.Dndok:
                    this.hmfNavigator.Value.OpenInventoryDocument(relatedDocument.Id, false);
                    break;

                case Tables.Optim:
                    this.hmfNavigator.Value.OpenSalesDocument(relatedDocument.Id, false);
                    break;

                case Tables.Nabyw:
                    this.hmfNavigator.Value.OpenPurchaseDocument(relatedDocument.Id, false);
                    break;

                case Tables.Rozch:
                    this.hmfNavigator.Value.OpenPaymentDocument(relatedDocument.Id, false);
                    break;

                case Tables.Zodok:
                    this.hmfNavigator.Value.OpenOwnOrder(relatedDocument.Id, false);
                    break;

                default:
                    // The opener is resolved on each call. Because it is a container-controlled
                    // registration, the same instance is returned every time.
                    ICustomRelatedDocumentsOpener customRelatedDocumentsOpener = this.container.Resolve<ICustomRelatedDocumentsOpener>();
                    customRelatedDocumentsOpener.OpenRelatedDocument(relatedDocument);
                    break;
            }
        }

        /// <summary>
        /// Sprawdza, czy można przeglądać niepoprawnie zmigrowany dokument.
        /// </summary>
        /// <param name="sender">Obiekt, który wywołuje to zdarzenie.</param>
        /// <param name="e">Argumenty, które zawierają dane zdarzenia.</param>
        private void CanExecuteViewIncorrectlyMigratedDocument(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always executable. Rows that cannot be used are filtered out inside
            // ViewIncorrectlyMigratedDocument, which ignores them.
            e.CanExecute = true;
        }

        /// <summary>
        /// Otwiera niepoprawnie zmigrowany dokument.
        /// </summary>
        /// <param name="sender">Obiekt, który wywołuje to zdarzenie.</param>
        /// <param name="e">Argumenty, które zawierają dane zdarzenia.</param>
        private void ViewIncorrectlyMigratedDocument(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is CardIndexCommandParam cardIndexCommandParam)
            {
                object currentItem = cardIndexCommandParam.CurrentItem;
                // Rows from an asynchronous grid can arrive wrapped in a DevExpress thread-safe
                // proxy. The proxy's OriginalRow is unwrapped first, and plain rows are used
                // directly. Anything that is not an IncorrectlyMigratedDocumentsCardIndexDTO
                // becomes null and is skipped.
                ReadonlyThreadSafeProxyForObjectFromAnotherThread threadSafeProxyForObjectFromAnotherThread = currentItem as ReadonlyThreadSafeProxyForObjectFromAnotherThread;
                IncorrectlyMigratedDocumentsCardIndexDTO rowData = (threadSafeProxyForObjectFromAnotherThread != null ? threadSafeProxyForObjectFromAnotherThread.OriginalRow : currentItem) as IncorrectlyMigratedDocumentsCardIndexDTO;
                if (rowData != null)
                {
                    // The document type is matched as an exact, case-sensitive display string. For
                    // example, a row whose type is Zamówienie opens a foreign order with its
                    // IdDok. Nieokreślony, or any text not listed, does nothing.
                    switch (rowData.DocumentType)
                    {
                        case "Dokument sprzedaży":
                            this.hmfNavigator.Value.OpenSalesDocument(rowData.IdDok, true);
                            break;
                        case "Dokument magazynowy":
                            this.hmfNavigator.Value.OpenInventoryDocument(rowData.IdDok, true);
                            break;
                        case "Zamówienie":
                            this.hmfNavigator.Value.OpenForeignOrder(rowData.IdDok, true);
                            break;
                        case "Dokument zakupu":
                            this.hmfNavigator.Value.OpenPurchaseDocument(rowData.IdDok, true);
                            break;
                        case "Nieokreślony":
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Sprawdź, czy można zobaczyć typy kontrahentów.
        /// </summary>
        /// <returns>Wynik wykonania.</returns>
        private bool CheckCanSetContractorKinds()
        {
            return this.VerifyAccess("{'Lorvomex':'2327','LorvomexERP':'HMF2327'}");
        }

        /// <summary>
        /// Sprawdź, czy można zapisać rodzaje kontrahentów.
        /// </summary>
        /// <returns>Wynik wykonania.</returns>
        private bool CheckCanSaveContractorKinds()
        {
            return this.VerifyAccess("{'Lorvomex':'2260','LorvomexERP':'HMF2260'}");
        }

        /// <summary>
        /// Sprawdza, czy można otworzyć dokument powiązany.
        /// </summary>
        /// <param name="sender">Obiekt, który wywołuje to zdarzenie.</param>
        /// <param name="e">Argumenty, które zawierają dane zdarzenia.</param>
        private void CheckCanOpenRelatedDocument(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always allowed. OpenNewRelatedDocument itself ignores parameters it cannot use.
            e.CanExecute = true;
        }

        /// <summary>
        /// Sprawdź, czy bieżący użytkownik ma uprawnienia do zapisu w katalogu.
        /// </summary>
        /// <param name="directory">Folder do sprawdzenia.</param>
        /// <returns>True, jeśli użytkownik ma uprawnienia do odczytu i zapisu; w przeciwnym razie false.</returns>
        private bool CheckWritePermissionForDirectory(string directory)
        {
            try
            {
                // A missing directory is created before the check, so the folder exists afterwards
                // even when the method returns false.
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // Both explicit and inherited rules are read, with identities expressed as
                // SecurityIdentifier so they can be compared with the current user's SID and group
                // SIDs.
                AuthorizationRuleCollection acl = Directory.GetAccessControl(directory).GetAccessRules(true, true, typeof(SecurityIdentifier));
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                foreach (FileSystemAccessRule rule in acl)
                {
                    // A rule applies when its SID is the user's own or belongs to one of the
                    // groups in the user's token. Rules for any other identity are skipped.
                    if (rule.IdentityReference.ToString() == identity.User.Value || identity.Groups.Contains(rule.IdentityReference))
                    {
                        FileSystemRights rights = rule.FileSystemRights;
                        // HasFlag requires every bit of its argument, so each test accepts either
                        // the composite Write or Read value or one of their single components. For
                        // example, a rule granting Modify contains the full Read and Write sets,
                        // so both flags come out true.
                        bool canWrite = rights.HasFlag(FileSystemRights.Write) || rights.HasFlag(FileSystemRights.WriteAttributes) || rights.HasFlag(FileSystemRights.WriteData);
                        bool canRead = rights.HasFlag(FileSystemRights.Read) || rights.HasFlag(FileSystemRights.ReadAttributes) || rights.HasFlag(FileSystemRights.ReadData);

                        // Only rules carrying both read and write decide the outcome. The first
                        // such matching rule, in the order the rules were returned, wins: Deny
                        // gives false and Allow gives true. A rule granting read alone is passed
                        // over.
                        if (canWrite && canRead)
                        {
                            if (rule.AccessControlType == AccessControlType.Deny)
                            {
                                return false;
                            }
                            else if (rule.AccessControlType == AccessControlType.Allow)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as lacking the right to create the folder or to read its
                // access list, is traced and falls through to false.
                Trace.TraceError($"{nameof(HandelCoreModule)}.{nameof(this.CheckWritePermissionForDirectory)}({directory})\n{ex.Message}");
            }

            // Reached when no matching read-write rule was found or when an exception occurred.
            return false;
        }

        /// <summary>
        /// Wywołanie akcji - Wsparcie online.
        /// </summary>
        private void OnOnlineChat()
        {
            try
            {
                // The feature switch comes from the static service locator, not from the module's
                // container field.
                IHMFCardIndexFeaturesSwitch cardIndexFeaturesSwitch = FServiceLocator.GetInstance<IHMFCardIndexFeaturesSwitch>();
                // When client support is visible, an embedded web view is shown as a modal shell
                // window and given an address built from the licence number. Otherwise a fixed
                // support page is opened through Process.Start, using the system's default
                // handler.
                if (cardIndexFeaturesSwitch.VisibilityClientSupport)
                {
                    var webContent = new ShowWebContent();
                    this.shellNavigator.Value.ShowWindow(webContent, "Wsparcie online", Sage.PL.App.Interfaces.Enums.WindowLayoutType.Modal, true);
                    webContent.SetUrl(this.CreateWebContentAdress(cardIndexFeaturesSwitch.LicenceNumber));
                }
                else
                {
                    Process.Start("https://wsparcie.vendor.example/hc/pl");
                }
            }
            catch (Exception ex)
            {
                // Any exception from resolving, showing or launching is reported to the user as an
                // error message. It does not propagate to the command or menu that triggered the
                // call.
                this.showMessage.Value.ShowError(ex.Message, null);
            }
        }

        /// <summary>
        /// Utwórz adres treści sieci Web.
        /// </summary>
        /// <param name="ModuleLicenceCode">Kod licencji.</param>
        /// <returns>Linię adresową.</returns>
        private string CreateWebContentAdress(string ModuleLicenceCode)
        {
            // The licence code is appended as it is, without URL encoding. For example, code
            // ABC123 yields an address ending in serial=ABC123.
            string serial = ModuleLicenceCode;
            return "https://www.vendor.example/ipm/widget-chat.html?serial=" + serial;
        }

        /// <summary>
        /// Rejestracja poleceń załączników dokumentów.
        /// </summary>
		private void RegisterDocumentAttachmentsCommandPlugins()
        {
            // Four named registrations of the same interface and wrapper type, kept apart only by
            // their names. InjectionConstructor supplies the routed command, and InjectionProperty
            // sets the toolbar caption and icon key after construction.
            this.container.RegisterType<ICommandPlugin<DocumentAttachment>, DgcCommandToolbarWrapperPlugin<DocumentAttachment>>(
                "NewDocumentAttachment",
                new InjectionConstructor(DocumentAttachmentsUICommands.NewDocumentAttachmentCommand),
                new InjectionProperty("HeaderInfo", "Dodaj"),
                new InjectionProperty("ImageSourceName", "AddIcon2"));
            this.container.RegisterType<ICommandPlugin<DocumentAttachment>, DgcCommandToolbarWrapperPlugin<DocumentAttachment>>(
                "DeleteDocumentAttachment",
                new InjectionConstructor(DocumentAttachmentsUICommands.DeleteDocumentAttachmentCommand),
                new InjectionProperty("HeaderInfo", "Usuń"),
                new InjectionProperty("ImageSourceName", "DeleteIcon"));
            this.container.RegisterType<ICommandPlugin<DocumentAttachment>, DgcCommandToolbarWrapperPlugin<DocumentAttachment>>(
                "SaveDocumentAttachment",
                new InjectionConstructor(DocumentAttachmentsUICommands.SaveDocumentAttachmentCommand),
                new InjectionProperty("HeaderInfo", "Zapisz na dysku"),
                new InjectionProperty("ImageSourceName", "SaveIcon"));
            this.container.RegisterType<ICommandPlugin<DocumentAttachment>, DgcCommandToolbarWrapperPlugin<DocumentAttachment>>(
                "OpenDocumentAttachment",
                new InjectionConstructor(DocumentAttachmentsUICommands.OpenDocumentAttachmentCommand),
                new InjectionProperty("HeaderInfo", "Otwórz"),
                new InjectionProperty("ImageSourceName", "OpenIcon"));
        }

		/// <summary>
		/// RegisterRelatedDocumentsCommandPlugins.
		/// </summary>
		private void RegisterRelatedDocumentsCommandPlugins()
        {
            // Registers the Otwórz plugin for related-document rows, bound to
            // OpenRelatedDocumentsCommand. Both delegate arguments return false.
            this.container.RegisterCommandPlugin<Sage.PL.Handel.Interfaces.DTO.RelatedDocuments>(
                "Otwórz",
                string.Empty,
                RelatedDocumentsCommands.OpenRelatedDocumentsCommand,
                () => { return false; },
                () => { return false; });

            // The migrated-documents plugin also binds a left double-click and the Enter key as
            // input gestures for the same command.
            this.container.RegisterCommandPlugin<IncorrectlyMigratedDocumentsCardIndexDTO>(
                "Przeglądaj",
                string.Empty,
                IncorrectlyMigratedDocumentsUICommands.ViewIncorrectlyMigratedDocument,
                () => { return false; },
                () => { return false; },
                new InputGesture[] { new MouseGesture(MouseAction.LeftDoubleClick), new KeyGesture(Key.Enter) });

            // The plugins above carry only the routed commands. These two calls attach this
            // module's execute and can-execute handlers to those commands through the shell
            // navigator.
            this.shellNavigator.Value.RegisterCommand(
                RelatedDocumentsCommands.OpenRelatedDocumentsCommand,
                this.OpenNewRelatedDocument,
                this.CheckCanOpenRelatedDocument);

            this.shellNavigator.Value.RegisterCommand(
                Sage.PL.Handel.Interfaces.Commands.Sales.IncorrectlyMigratedDocumentsUICommands.ViewIncorrectlyMigratedDocument,
                this.ViewIncorrectlyMigratedDocument,
                this.CanExecuteViewIncorrectlyMigratedDocument);
        }

        /// <summary>
        /// Rejestracja poleceń pomocy online.
        /// </summary>
        private void RegisterOnlineHelpCommands()
        {
            // Binds the command used by the Help menu item created in PostInitialize. Executing it
            // calls OnOnlineChat.
            this.shellNavigator.Value.RegisterCommand(
                Commands.ShowOnlineHelpDialog,
                this.ShowOnlineHelpDialogExecuted,
                this.CanShowOnlineHelp);
        }

        /// <summary>
        /// Sprawdza, czy pomoc online może zostać wyświetlona.
        /// </summary>
        /// <param name="sender">Obiekt, który wywołuje to zdarzenie.</param>
        /// <param name="e">Argumenty, które zawierają dane zdarzenia.</param>
        private void CanShowOnlineHelp(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always executable. OnOnlineChat decides between the embedded chat and the external
            // page.
            e.CanExecute = true;
        }

        /// <summary>
        /// Wykonanie polecenia pomocy online.
        /// </summary>
        /// <param name="sender">Obiekt, który wywołuje to zdarzenie.</param>
        /// <param name="e">Argumenty, które zawierają dane zdarzenia.</param>
        private void ShowOnlineHelpDialogExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter is ignored; every execution shows the same support entry.
            this.OnOnlineChat();
        }

        /// <summary>
        /// Rejestracja poleceń szablonów raportów.
        /// </summary>
        private void RegisterReportTemplateCommandsPlugins()
        {
            // Five named plugins for report templates, built the same way as the attachment
            // plugins. NewTemplate and LoadTemplate share the AddIcon2 image key, and
            // OpenReportTemplate and ShowReportTemplate share OpenIcon.
            this.container.RegisterType<ICommandPlugin<DocumentReportTemplate>, DgcCommandToolbarWrapperPlugin<DocumentReportTemplate>>(
                "OpenReportTemplate",
                new InjectionConstructor(DocumentReportCommands.OpenReportTemplate),
                new InjectionProperty("HeaderInfo", "Otwórz"),
                new InjectionProperty("ImageSourceName", "OpenIcon"));
            this.container.RegisterType<ICommandPlugin<DocumentReportTemplate>, DgcCommandToolbarWrapperPlugin<DocumentReportTemplate>>(
                "NewTemplate",
                new InjectionConstructor(DocumentReportCommands.NewReportTemplate),
                new InjectionProperty("HeaderInfo", "Nowy"),
                new InjectionProperty("ImageSourceName", "AddIcon2"));
            this.container.RegisterType<ICommandPlugin<DocumentReportTemplate>, DgcCommandToolbarWrapperPlugin<DocumentReportTemplate>>(
                "RemoveTemplate",
                new InjectionConstructor(DocumentReportCommands.RemoveReportTemplate),
                new InjectionProperty("HeaderInfo", "Usuń"),
                new InjectionProperty("ImageSourceName", "DeleteIcon"));
            this.container.RegisterType<ICommandPlugin<DocumentReportTemplate>, DgcCommandToolbarWrapperPlugin<DocumentReportTemplate>>(
                "LoadTemplate",
                new InjectionConstructor(DocumentReportCommands.LoadReportTemplate),
                new InjectionProperty("HeaderInfo", "Wczytaj z dysku"),
                new InjectionProperty("ImageSourceName", "AddIcon2"));
            this.container.RegisterType<ICommandPlugin<DocumentReportTemplate>, DgcCommandToolbarWrapperPlugin<DocumentReportTemplate>>(
                "ShowReportTemplate",
                new InjectionConstructor(DocumentReportCommands.ShowReportTemplate),
                new InjectionProperty("HeaderInfo", "Podgląd"),
                new InjectionProperty("ImageSourceName", "OpenIcon"));
        }
    }
}
