/*
 * Plugs sale documents and foreign orders into the application as a Prism module. The constructor
 * stores the injected services, hooks CardIndexOpenFormExecuted into the card index forms
 * navigator and subscribes to user logon, which registers two print template settings views.
 * Initialize, called later by the module manager, runs the command, plugin and menu registrations.
 * It also prepares the SQL views that the query interceptor redirects to and registers that
 * interceptor. CardIndexOpenFormExecuted then decides, per form-open request, whether this module
 * shows its own view, checking form name, feature switches, view visibility, permissions and the
 * stored document's state.
 */
using DevExpress.Xpf.Core;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces;
using Sage.PL.Common.Application;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.SQL.DAL;
using Sage.PL.Common.Wpf.Services;
using Sage.PL.Forte.Handel.Sale.Commands;
using Sage.PL.Forte.Handel.Sale.Controllers.Forms.CardIndex;
using Sage.PL.Forte.Handel.Sale.DbInterceptors;
using Sage.PL.Forte.Handel.Sale.Services;
using Sage.PL.Forte.Handel.Sale.Services.Forms.CardIndex;
using Sage.PL.Forte.Handel.Sale.SQL.DAL;
using Sage.PL.Forte.Handel.Sale.Views.ForeignOrders;
using Sage.PL.Forte.Handel.Sale.Views.ForeignOrders.Calendar;
using Sage.PL.Forte.Handel.Sale.Views.ForeignOrders.Controls;
using Sage.PL.Forte.Handel.Sale.Views.ForeignOrders.Reports;
using Sage.PL.Forte.Handel.Sale.Views.SaleDocuments;
using Sage.PL.Forte.Handel.Sale.Views.SaleDocuments.Controls;
using Sage.PL.Forte.Handel.Sale.Views.SaleDocuments.Reports;
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.Handel.ApplicationLayer.Services;
using Sage.PL.Handel.Core.Interfaces.Repositories.Inventories;
using Sage.PL.Handel.Core.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Interfaces.Consts;
using Sage.PL.Handel.Interfaces.DBO.Documents.CardIndex;
using Sage.PL.Handel.Interfaces.DTO.CardIndex;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Providers;
using Sage.PL.Handel.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Interfaces.Repositories.Reports;
using Sage.PL.Handel.Interfaces.Repositories.Sales;
using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Enums;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.Orders.ViewLayer.Views.List;
using Sage.PL.Users.Interfaces.Helpers;
using Sage.PL.Users.Interfaces.Services;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Caching;
using System.Windows;

namespace Sage.PL.Forte.Handel.Sale
{
    public partial class SaleModule : IModule
    {
        private readonly IUnityContainer container;

        private readonly IAppNavigator appNavigator;

        private readonly IShellNavigator shellNavigator;

        private readonly ILoginService loginService;

        /// <summary>
        /// Not readonly because it is resolved lazily from the container on the first handled form
        /// request rather than injected.
        /// </summary>
        private IHMFCardIndexFeaturesSwitch cardIndexFeaturesSwitch;

        private readonly IHmfContextManager hmfContextManager;

        private readonly IHmfPositionManager hmfPositionManager;

        private readonly IInventoryRepository inventoryRepository;

        private readonly IHmfNavigator hmfNavigator;

        private readonly ICardIndexMenuOperationsRegister cardIndexMenuOperationsRegister;

        private readonly IShowMessage showMessage;

        private readonly IPermissionsManager permissionsManager;

        private readonly IHmfViewRegistry hmfViewRegistry;

        private readonly ICardIndexFormsNavigator cardIndexFormsNavigator;

        private readonly IHmfLicenceManager hmfLicenceManager;

        private readonly NewDocumentHelper newDocumentHelper;

        private readonly CardIndexSQLViewRefresher cardIndexSQLViewRefresher;

        private readonly IDocumentTypeRepository documentTypeRepository;

        private readonly ISaleDocumentRepository saleDocumentRepository;

        private readonly IForeignOrderRepository foreignOrderRepository;

        private readonly IOrderRepository orderRepository;

        private readonly ICardIndexViewSelector viewSelector;

        private readonly IObjectPool<SaleDocumentDetailsMasterView> saleDocumentViewPool;

        private readonly IObjectPool<ForeignOrderDetailsMasterView> foreignOrderViewPool;

        private readonly IWorkParametersRepository workParametersRepository;

        /// <summary>
        /// Form names this module may answer; any other name makes CardIndexOpenFormExecuted return
        /// false at once. The comparison is exact and case-sensitive.
        /// </summary>
        private string[] servicedViews = { "Sprzedaż", "Zamówienia obce", "Zamówienia własne", "Dokument sprzedaży", "Zamówienie obce", "Raporty okresowe", "Błędne dokumenty z Lorvomex 2.0" };

        private MemoryCache permisionsCache = new MemoryCache("SaleModule.PermisionsCache", null);

        private CacheItemPolicy cachePolicy = new CacheItemPolicy();

        CardIndexMenuOperation printForeignOrderOperation;

        CardIndexMenuOperation printSaleDocumentOperation;

        CardIndexMenuOperation printOperation;

        private const string _missingEditOrdersPermission = "Użytkownik nie ma prawa 'Obsługa\u00A0zamówień własnych i obcych'";

        /// <summary>
        /// All dependencies arrive through constructor injection; only newDocumentHelper is built
        /// here, from the same document type repository and forms navigator.
        /// </summary>
        public SaleModule(
            IUnityContainer container,
            IAppNavigator appNavigator,
            IHmfNavigator hmfNavigator,
            IShellNavigator shellNavigator,
            IHmfContextManager hmfContextManager,
            IHmfPositionManager hmfPositionManager,
            IInventoryRepository inventoryRepository,
            ICardIndexMenuOperationsRegister cardIndexMenuOperationsRegister,
            ILoginService loginService,
            IShowMessage showMessage,
            IPermissionsManager permissionsManager,
            IHmfViewRegistry hmfViewRegistry,
            ICardIndexFormsNavigator cardIndexFormsNavigator,
            IHmfLicenceManager hmfLicenceManager,
            IDocumentTypeRepository documentTypeRepository,
            CardIndexSQLViewRefresher cardIndexSQLViewRefresher,
            ISaleDocumentRepository saleDocumentRepository,
            IForeignOrderRepository foreignOrderRepository,
            IOrderRepository orderRepository,
            ICardIndexViewSelector viewSelector,
            IObjectPool<SaleDocumentDetailsMasterView> saleDocumentViewPool,
            IObjectPool<ForeignOrderDetailsMasterView> foreignOrderViewPool,
            IWorkParametersRepository workParametersRepository)
        {
            this.appNavigator = appNavigator;
            this.shellNavigator = shellNavigator;
            this.container = container;
            this.hmfNavigator = hmfNavigator;
            this.loginService = loginService;
            this.hmfContextManager = hmfContextManager;
            this.hmfPositionManager = hmfPositionManager;
            this.inventoryRepository = inventoryRepository;
            this.cardIndexMenuOperationsRegister = cardIndexMenuOperationsRegister;
            this.showMessage = showMessage;
            this.permissionsManager = permissionsManager;
            this.hmfViewRegistry = hmfViewRegistry;
            this.cardIndexFormsNavigator = cardIndexFormsNavigator;
            this.hmfLicenceManager = hmfLicenceManager;
            this.cardIndexSQLViewRefresher = cardIndexSQLViewRefresher;
            this.documentTypeRepository = documentTypeRepository;
            this.cardIndexFormsNavigator.RegisterHandler(args => CardIndexOpenFormExecuted(args), 90);
            this.saleDocumentRepository = saleDocumentRepository;
            this.foreignOrderRepository = foreignOrderRepository;
            this.orderRepository = orderRepository;
            this.viewSelector = viewSelector;
            this.workParametersRepository = workParametersRepository;
            this.saleDocumentViewPool = saleDocumentViewPool;
            this.foreignOrderViewPool = foreignOrderViewPool;
            this.newDocumentHelper = new NewDocumentHelper(documentTypeRepository, cardIndexFormsNavigator);
            // Registration of the two settings views is tied to logon rather than to Initialize,
            // so it runs again each time UserLoggedOn is raised.
            loginService.UserLoggedOn += LoginService_UserLoggedOn;
            // A static DevExpress flag: it turns off threading-problem detection for every grid
            // data controller in the process, not only for this module's views.
            DXGridDataController.DisableThreadingProblemsDetection = true;
        }

        private int DocumentTypeFlag { get; set; }

        /// <summary>
        /// Return values: false for names or document states it does not handle, null after a
        /// permission warning, and true once a view has been requested. True comes back before the
        /// asynchronous show finishes.
        /// </summary>
        private CardIndexViewOpenResult CardIndexOpenFormExecuted(OpenEditFormArgs args)
        {
            if (!servicedViews.Contains(args.FormName))
            {
                return false;
            }

            // Resolved on first use and then kept for the module's lifetime.
            if (cardIndexFeaturesSwitch == null)
            {
                cardIndexFeaturesSwitch = container.Resolve<IHMFCardIndexFeaturesSwitch>();
            }

            if (!cardIndexFeaturesSwitch.NewDocumentFormsAvailable)
            {
                return false;
            }

            // An Open preference is refused when the view selector reports the form hidden, and
            // Hide is always refused. Any other preference goes on to the name checks.
            switch (args.PreferredVisibility)
            {
                case PreferredViewVisibility.Open:
                    if (viewSelector.GetViewVisibility(args.FormName) == CardIndexViewVisibility.Hidden)
                    {
                        return false;
                    }

                    break;
                case PreferredViewVisibility.Hide:
                    return false;
                default:
                    break;
            }

            // The list forms for sale documents and for foreign and own orders also need
            // NewFormsCardIndexAvailable; the two report-style forms below open without that
            // switch.
            if (args.FormName == "Sprzedaż")
            {
                if (cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                {
                    ShowSaleCardIndexViewAsync();
                    return true;
                }

                return false;
            }

            if (args.FormName == "Raporty okresowe")
            {
                ShowPeriodicSaleReportsCardIndexViewAsync();
                return true;
            }

            if (args.FormName == "Błędne dokumenty z Lorvomex 2.0")
            {
                ShowIncorrectlyMigratedDocumentsCardIndexViewAsync();
                return true;
            }

            if (args.FormName == "Zamówienia obce")
            {
                if (cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                {
                    ShowForeignOrderCardIndexViewAsync();
                    return true;
                }

                return false;
            }

            if (args.FormName == "Zamówienia własne")
            {
                if (cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                {
                    ShowOwnOrderCardIndexViewAsync();
                    return true;
                }

                return false;
            }

            if (args.FormName == "Dokument sprzedaży")
            {
                // VerifyAccess receives a literal permission descriptor. A refusal shows a warning
                // naming the current user's login and returns null instead of false.
                if (!VerifyAccess("{'Lorvomex':'2130','LorvomexERP':'HMF2130'}"))
                {
                    showMessage.ShowWarning($"Użytkownik '{loginService.CurrentUser.Login}' nie ma prawa przeglądania danych dokumentów sprzedaży.");
                    return null;
                }

                // Defaults used for new forms and when nothing is found: a cash sale, not
                // archived, with canceled and statusMig at 0, which passes the check below.
                DocumentTypeEnum documentType = DocumentTypeEnum.CashSale;
                bool isArchived = false;
                int canceled = 0;
                int statusMig = 0;

                // A DocumentBaseType parameter wins and skips the database, so isArchived,
                // canceled and statusMig keep their defaults in that case.
                if (args.HasParam("DocumentBaseType"))
                {
                    documentType = (DocumentTypeEnum)args["DocumentBaseType"];
                }
                else if (args.FormState != FormState.New && args.ItemId > 0)
                {
                    // Four separate queries each read one column for the same id. FirstOrDefault
                    // yields 0 or false when no row matches, so a missing id leaves documentType
                    // as the enum value 0 and the flags clear.
                    using (var wc = new WorkingContext())
                    {
                        documentType = (DocumentTypeEnum)saleDocumentRepository.GetQueryable(wc).Where(d => d.Id == args.ItemId).Select(d => d.BaseType).FirstOrDefault();
                        isArchived = saleDocumentRepository.GetQueryable(wc).Where(d => d.Id == args.ItemId).Select(d => d.IsArchived).FirstOrDefault();
                        canceled = saleDocumentRepository.GetQueryable(wc).Where(d => d.Id == args.ItemId).Select(d => d.Canceled).FirstOrDefault();
                        statusMig = saleDocumentRepository.GetQueryable(wc).Where(d => d.Id == args.ItemId).Select(d => d.statusMig).FirstOrDefault();
                    }
                }

                // Accepts only the three listed types, not archived, with canceled and statusMig
                // other than 2. Example: a CashSale row with Canceled 2 returns false even though
                // its type passes.
                if (!(documentType == DocumentTypeEnum.SalesOutOfWarehouse || documentType == DocumentTypeEnum.CashSale
                    || documentType == DocumentTypeEnum.SalesRecipe) || isArchived || canceled == 2 || statusMig == 2)
                {
                    return false;
                }

                // New forms get a fresh Guid as ContentId so each is distinct. An existing
                // document uses its item id, so repeated requests for one id carry the same
                // ContentId while OpenNewIfExists is false.
                var saleParams = new OpenViewParams()
                {
                    OpenNewIfExists = false,
                    ViewType = typeof(SaleDocumentDetailsMasterView).ToString(),
                    ContentId = args.FormState == FormState.New ? (object)Guid.NewGuid() : args.ItemId,
                    OpenUsingLastFrameParams = true,
                    Size = new Size(815, 645),
                    Position = new Point(0, 0),
                    ProgressDelay = 0,
                    ShowProgressControl = true,
                };
                // The view is built by the factory lambda when the navigator invokes it, not here;
                // the method returns true without waiting for it.
                appNavigator.ShowViewAsync(() => CreateSaleDocumentDetailsMasterView(args), saleParams);
                return true;
            }

            if (args.FormName == "Zamówienie obce")
            {
                // Same permission pattern as for sale documents, with a different descriptor and
                // warning text.
                if (!VerifyAccess("{'Lorvomex':'2261','LorvomexERP':'HMF2261'}"))
                {
                    showMessage.ShowWarning($"Użytkownik '{loginService.CurrentUser.Login}' nie ma prawa przeglądania danych dokumentów zamówień obcych.");
                    return null;
                }

                int statusMig = 0;
                DocumentTypeEnum documentType = DocumentTypeEnum.SalesOrder;

                if (args.HasParam("DocumentBaseType"))
                {
                    documentType = (DocumentTypeEnum)args["DocumentBaseType"];
                }
                else if (args.FormState != FormState.New && args.ItemId > 0)
                {
                    // The type comes from the order's SubType; if no order is found, the
                    // SalesOrder default stays. statusMig is read separately through the foreign
                    // order repository and is 0 when no row matches.
                    var order = orderRepository.GetOrderWithoutPosById(args.ItemId);
                    if (order != null)
                    {
                        documentType = (DocumentTypeEnum)order.SubType;
                    }
                    using (var wc = new WorkingContext())
                    {
                        statusMig = foreignOrderRepository.GetQueryable(wc).Where(d => d.Id == args.ItemId).Select(d => d.statusMig).FirstOrDefault();
                    }
                }

                // Opens the view only for the three order types with a statusMig other than 2. For
                // example, a SalesProFormOrder with statusMig 2 returns false.
                if ((documentType == DocumentTypeEnum.SalesOrder || documentType == DocumentTypeEnum.SalesProFormOrder || documentType == DocumentTypeEnum.SalesRecipeOrder) && statusMig != 2)
                {
                    var foreignParams = new OpenViewParams()
                    {
                        OpenNewIfExists = false,
                        ViewType = typeof(ForeignOrderDetailsMasterView).ToString(),
                        ContentId = args.FormState == FormState.New ? (object)Guid.NewGuid() : args.ItemId,
                        OpenUsingLastFrameParams = true,
                        Size = new Size(815, 645),
                        Position = new Point(0, 0),
                        ProgressDelay = 0,
                        ShowProgressControl = true,
                    };
                    appNavigator.ShowViewAsync(() => CreateForeignOrderDetailsMasterView(args), foreignParams);
                    return true;
                }

                return false;
            }

            return false;
        }

        private void LoginService_UserLoggedOn(object sender, EventArgs e)
        {
            RegisterEmbeddedControls();
        }

        /// <summary>
        /// The null-conditional calls skip registration without notice when no view registry was
        /// injected. Each call adds a settings view under a two-level tree path.
        /// </summary>
        private void RegisterEmbeddedControls()
        {
            // Wydruki zamówień obcych
            hmfViewRegistry?.AddSettingsView(typeof(OrderDocumentEditReportTemplateView), new TreeNode("Dokumenty zamówienia"), new TreeNode("Szablon wydruku"));

            // Wydruki dokumetów sprzedaży
            hmfViewRegistry?.AddSettingsView(typeof(DocumentSaleEditReportTemplateView), new TreeNode("Dokumenty sprzedaży"), new TreeNode("Szablon wydruku"));
        }

        /// <summary>
        /// The two WithoutTr views registered below are the names CardIndexQueryInterceptor
        /// substitutes into card index queries. They are tied here to the classification
        /// definitions for sale documents and foreign orders.
        /// </summary>
        public void Initialize()
        {
            ConfigureContainer();
            AddNavigationCommands();
            RegisterOrderDetailsCommands();
            RegisterSaleDocCommands();
            RegisterCardIndexPlugins();
            RegisterMenuOperations();

            RegisterRoutedUICommands();
            RegisterRoutedUICommandsHandlers();

            // With a sliding expiration, an item stays cached as long as it is read at least once
            // every 5 seconds.
            cachePolicy.SlidingExpiration = TimeSpan.FromSeconds(5);

            // Only the sale documents view is initialised through the refresher; the foreign
            // orders view gets only the dependency registration below.
            cardIndexSQLViewRefresher.Init("SaleDocumentsCardIndexView", Clasifications.SaleDocumentsAdditionalFieldsClasificationDefinitionGuid, 0);
            // Resolved from the container at call time rather than injected.
            IClassificationsDependentSqlViewsRefresher ce = container.Resolve<IClassificationsDependentSqlViewsRefresher>();
            ce.RegisterSqlViewClassificationDefDependency("[HM].[SaleDocumentsCardIndexWithoutTrView]", Clasifications.SaleDocumentsAdditionalFieldsClasificationDefinitionGuid);
            ce.RegisterSqlViewClassificationDefDependency("[HM].[ForeignOrdersCardIndexWithoutTrView]", Clasifications.ForeignOrdersAdditionalFieldsClasificationDefinitionGuid);

            // Calling the empty static method runs the interceptor's static constructor, which
            // adds the interceptor to DbInterception. Later calls do nothing more, because a
            // static constructor runs once per type per application domain.
            CardIndexQueryInterceptor.Initialize();
            RegisterResources();
        }

        /// <summary>
        /// Each ResourceDictionary loads its XAML from the pack URI into the ViewLayer assembly
        /// when Source is set, and is then handed to GlobalResourcesManager.
        /// </summary>
        private void RegisterResources()
        {
            var globalResourcesManager = new GlobalResourcesManager();
            var invoiceKindResourcesDictionary = new ResourceDictionary();
            invoiceKindResourcesDictionary.Source = new System.Uri("pack://application:,,,/Sage.PL.Forte.Handel.Sale.ViewLayer;component/DataTemplates/InvoiceKindDataTemplate.xaml");
            globalResourcesManager.RegisterResourceDictionary(invoiceKindResourcesDictionary);
            var sageConnectStatusResourcesDictionary = new ResourceDictionary();
            sageConnectStatusResourcesDictionary.Source = new System.Uri("pack://application:,,,/Sage.PL.Forte.Handel.Sale.ViewLayer;component/DataTemplates/SageConnectStatusDataTemplate.xaml");
            globalResourcesManager.RegisterResourceDictionary(sageConnectStatusResourcesDictionary);
        }
    }
}
