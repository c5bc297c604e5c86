/*
 * Prism module that plugs the inventory document, delivery, reservation, Intrastat and position
 * card indexes into the shell. It registers services, side bars and command plugins in the Unity
 * container, adds navigation items and context-menu operations, and binds routed UI commands to
 * the handlers in this class. OnInitialized does all of this in one pass and also registers
 * CardIndexOpenFormExecuted with the form navigator, which decides per form name whether this
 * module opens the view, declines it, or refuses it with a warning. Most handlers check
 * VerifyAccess before opening, printing or exporting. The print handlers share state with
 * OnViewCreated, which stores each created view's print menu operation in a field; until that
 * field is filled, the matching print command does nothing.
 */
namespace Sage.PL.InventoryDocuments.Module;

using Prism.Modularity;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.App.Interfaces.DTO;
using Sage.PL.Common.Application;
using Sage.PL.Common.Controls.Commands;
using Sage.PL.Common.Controls.Helpers;
using Sage.PL.Common.Controls.Views;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.Interfaces.UserSettings;
using Sage.PL.Common.Interfaces.ViewModels;
using Sage.PL.Common.Module.Helpers;
using Sage.PL.Common.SQL.DAL;
using Sage.PL.Common.Wpf.Services;
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.Handel.ApplicationLayer.Interfaces.Reports;
using Sage.PL.Handel.ApplicationLayer.Services;
using Sage.PL.Handel.ApplicationLayer.Services.Reports;
using Sage.PL.Handel.BusinessLayer.DTO.Report;
using Sage.PL.Handel.BusinessLayer.Entities.Documents;
using Sage.PL.Handel.Core.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Dal;
using Sage.PL.Handel.Dal.Repositories;
using Sage.PL.Handel.Interfaces.Commands.Documents;
using Sage.PL.Handel.Interfaces.Commands.InventoryDocuments;
using Sage.PL.Handel.Interfaces.Consts;
using Sage.PL.Handel.Interfaces.DTO.InventoryDocuments;
using Sage.PL.Handel.Interfaces.Repositories.Inventories;
using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
using Sage.PL.Handel.Interfaces.Services.InventoryDocuments;
using Sage.PL.Handel.Interfaces.Services.RepX;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.Handel.Interfaces.ViewModels.Documents.Plugins;
using Sage.PL.Handel.Interfaces.Views.Documents.Plugins;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.InventoryDocuments.ApplicationLayer.Services;
using Sage.PL.InventoryDocuments.ApplicationLayer.Services.Reports;
using Sage.PL.InventoryDocuments.ApplicationLayer.ViewModels.Documents;
using Sage.PL.InventoryDocuments.Module.DbInterceptors;
using Sage.PL.InventoryDocuments.Module.Helpers;
using Sage.PL.InventoryDocuments.Module.Sources;
using Sage.PL.InventoryDocuments.ViewLayer.Helpers;
using Sage.PL.InventoryDocuments.ViewLayer.Views;
using Sage.PL.InventoryDocuments.ViewLayer.Views.CardIndex;
using Sage.PL.InventoryDocuments.ViewLayer.Views.Documents;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.Users.Interfaces.Services;
using Lorvomex.Common.PrismLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

/// <summary>
/// PostInitialize is empty, so all setup happens in OnInitialized; the container is passed to the
/// PrismBaseModule base as well as kept in its own field.
/// </summary>
public class InventoryDocumentsModule : PrismBaseModule, IPostInitializableModule
{
    private readonly IUnityContainer container;
    private readonly ICardIndexMenuOperationsRegister cardIndexMenuOperationsRegister;
    private readonly ICardIndexFormsNavigator cardIndexFormsNavigator;
    /// <summary>
    /// Three refreshers of the same type are injected separately, and OnInitialized gives each one
    /// a different SQL view name and classification GUID; the field names alone do not say which
    /// view each one serves.
    /// </summary>
    private readonly CardIndexSQLViewRefresher cardIndexSQLViewRefresher;
    private readonly CardIndexSQLViewRefresher secondCardIndexSQLViewRefresher;
    private readonly CardIndexSQLViewRefresher cardIndexSQLViewRefresher1;
    /// <summary>
    /// Dependencies wrapped in Lazy are resolved on the first .Value access, not at construction,
    /// so building the module does not build these services; every handler reaches them through
    /// .Value.
    /// </summary>
    private readonly Lazy<IAppNavigator> appNavigator;
    private readonly Lazy<Handel.Interfaces.Services.IPermissionsCacheManager> permissionsManager;
    private readonly Lazy<Handel.Interfaces.HmfInterop.IHmfNavigator> hmfNavigator;
    private readonly Lazy<Handel.Interfaces.HmfInterop.IHmfLicenceManager> hmfLicenceManager;
    private readonly Lazy<IShowMessage> showMessageService;
    private readonly Lazy<IDocumentTypeRepository> documentTypeRepository;
    private readonly Lazy<ICardIndexViewSelector> viewSelector;
    private readonly Lazy<Handel.Interfaces.HmfInterop.IHmfViewRegistry> hmfViewRegistry;
    private readonly Lazy<IInventoryDocumentsRepository> inventoryDocumentsRepository;
    private readonly Lazy<IProductRepository> productRepository;
    private readonly Lazy<Handel.Interfaces.HmfInterop.IHmfContextManager> hmfContextManager;
    private readonly Lazy<Handel.Interfaces.Providers.IHMFCardIndexFeaturesSwitch> cardIndexFeaturesSwitch;
    /// <summary>
    /// Pool from which CardIndexOpenFormExecuted acquires document master views;
    /// TempNewInventoryDocumentExecuted resolves a fresh view from the container instead.
    /// </summary>
    private readonly Lazy<IObjectPool<Forte.Handel.InventoryDocuments.Views.Documents.InventoryDocumentMasterView>> inventoryDocumentViewPool;
    private readonly Lazy<ICardIndexLastViewedItemsRepository> lastViewedItemsRepository;
    private readonly Lazy<Handel.Interfaces.Repositories.IContractorGroupPermissionRepository> contractorGroupPermissionRepository;
    private readonly Lazy<IWorkParametersRepository> workParametersRepository;
    private readonly Lazy<IRepXDocumentPrintService> repXPrintService;
    private readonly Lazy<NewDocumentHelper> newDocumentHelper;
    private readonly Lazy<ICardIndexPositionsNavigator> cardIndexPositionsNavigator;
    private readonly Lazy<ILoginService> loginService;
    private readonly Lazy<IShellNavigator> shellNavigator;

    /// <summary>
    /// OnViewCreated fills these three fields from the print menu item of the view just created;
    /// they stay null until a view of the matching kind exists, and the print handlers check for
    /// that null.
    /// </summary>
    private CardIndexMenuOperation printInventoryDocumentOperation;
    private CardIndexMenuOperation printInventoryOperation;
    private CardIndexMenuOperation printDeliveryOperation;

    /// <summary>
    /// The body only copies arguments into fields and reads no Lazy value, so nothing is resolved
    /// or registered until OnInitialized runs.
    /// </summary>
    public InventoryDocumentsModule(
        IUnityContainer container,
        ICardIndexMenuOperationsRegister cardIndexMenuOperationsRegister,
        ICardIndexFormsNavigator cardIndexFormsNavigator,
        CardIndexSQLViewRefresher cardIndexSQLViewRefresher,
        CardIndexSQLViewRefresher secondCardIndexSQLViewRefresher,
        CardIndexSQLViewRefresher cardIndexSQLViewRefresher1,
        Lazy<IAppNavigator> appNavigator,
        Lazy<Handel.Interfaces.Services.IPermissionsCacheManager> permissionsManager,
        Lazy<Handel.Interfaces.HmfInterop.IHmfNavigator> hmfNavigator,
        Lazy<Handel.Interfaces.HmfInterop.IHmfLicenceManager> hmfLicenceManager,
        Lazy<IShowMessage> showMessageService,
        Lazy<IDocumentTypeRepository> documentTypeRepository,
        Lazy<ICardIndexViewSelector> viewSelector,
        Lazy<Handel.Interfaces.HmfInterop.IHmfViewRegistry> hmfViewRegistry,
        Lazy<IInventoryDocumentsRepository> inventoryDocumentsRepository,
        Lazy<IProductRepository> productRepository,
        Lazy<Handel.Interfaces.HmfInterop.IHmfContextManager> hmfContextManager,
        Lazy<Handel.Interfaces.Providers.IHMFCardIndexFeaturesSwitch> cardIndexFeaturesSwitch,
        Lazy<IObjectPool<Forte.Handel.InventoryDocuments.Views.Documents.InventoryDocumentMasterView>> inventoryDocumentViewPool,
        Lazy<ICardIndexLastViewedItemsRepository> lastViewedItemsRepository,
        Lazy<Handel.Interfaces.Repositories.IContractorGroupPermissionRepository> contractorGroupPermissionRepository,
        Lazy<IWorkParametersRepository> workParametersRepository,
        Lazy<IRepXDocumentPrintService> repXPrintService,
        Lazy<NewDocumentHelper> newDocumentHelper,
        Lazy<ICardIndexPositionsNavigator> cardIndexPositionsNavigator,
        Lazy<ILoginService> loginService,
        Lazy<IShellNavigator> shellNavigator)
        : base(container)
    {
        this.container = container;
        this.cardIndexMenuOperationsRegister = cardIndexMenuOperationsRegister;
        this.cardIndexFormsNavigator = cardIndexFormsNavigator;
        this.cardIndexSQLViewRefresher = cardIndexSQLViewRefresher;
        this.cardIndexSQLViewRefresher1 = cardIndexSQLViewRefresher1;
        this.secondCardIndexSQLViewRefresher = secondCardIndexSQLViewRefresher;
        this.appNavigator = appNavigator;
        this.hmfNavigator = hmfNavigator;
        this.permissionsManager = permissionsManager;
        this.hmfLicenceManager = hmfLicenceManager;
        this.showMessageService = showMessageService;
        this.documentTypeRepository = documentTypeRepository;
        this.productRepository = productRepository;
        this.viewSelector = viewSelector;
        this.hmfViewRegistry = hmfViewRegistry;
        this.inventoryDocumentsRepository = inventoryDocumentsRepository;
        this.cardIndexFeaturesSwitch = cardIndexFeaturesSwitch;
        this.inventoryDocumentViewPool = inventoryDocumentViewPool;
        this.lastViewedItemsRepository = lastViewedItemsRepository;
        this.contractorGroupPermissionRepository = contractorGroupPermissionRepository;
        this.workParametersRepository = workParametersRepository;
        this.repXPrintService = repXPrintService;
        this.hmfContextManager = hmfContextManager;
        this.newDocumentHelper = newDocumentHelper;
        this.cardIndexPositionsNavigator = cardIndexPositionsNavigator;
        this.shellNavigator = shellNavigator;
        this.loginService = loginService;
    }

    /// <summary>
    /// Shows the message as a warning and returns the same string as the open result; returning a
    /// string here relies on CardIndexViewOpenResult converting implicitly from string, just as the
    /// bool returns elsewhere rely on a conversion from bool.
    /// </summary>
    private CardIndexViewOpenResult Warning(string message)
    {
        this.showMessageService.Value.ShowWarning(message);
        return message;
    }

    /// <summary>
    /// Form names this handler will consider; any other name is declined at once, which keeps the
    /// later branches from running permission and database checks for forms owned by other modules.
    /// </summary>
    private static readonly string[] servicedViews = new[] { "Dostawy", "Magazyn", "Rezerwacje", "Dokument magazynowy" };
    /// <summary>
    /// Form-open handler registered with the navigator. It returns true once it has started showing
    /// a view itself, false to decline, or a warning string to refuse. The three card-index names
    /// open list views when feature switches allow. "Dokument magazynowy" goes through permission,
    /// document-type, contractor-group and document-kind checks, then either adds metadata keys to
    /// args and declines, or opens a pooled master view in new, open or edit mode. For example,
    /// "Dostawy" with Default visibility, a visible selector state and both switches on opens the
    /// delivery card index with the named params and returns true.
    /// </summary>
    private CardIndexViewOpenResult CardIndexOpenFormExecuted(OpenEditFormArgs args)
    {
        // Example: a form named "Dokument dostawy" is not in the list, so this handler returns
        // false for it before touching any service.
        if (!servicedViews.Contains(args.FormName))
        {
            return false;
        }

        // Default visibility declines when the view selector marks the form Hidden, and New always
        // declines; other PreferredVisibility values skip this gate and go on to the name checks.
        switch (args.PreferredVisibility)
        {
            case PreferredViewVisibility.Default:
                if (this.viewSelector.Value.GetViewVisibility(args.FormName) == CardIndexViewVisibility.Hidden)
                {
                    return false;
                }
                break;
            case PreferredViewVisibility.New:
                return false;
        }
        // "Dostawy" and "Rezerwacje" need both NewFormsCardIndexAvailable and
        // VisibilityCardIndexDeliveryAndReservationCardIndex; "Magazyn" needs only the first. The
        // Show calls return tasks that are not awaited, so true is returned as soon as the view
        // has been requested.
        if (args.FormName == "Dostawy")
        {
            if (this.cardIndexFeaturesSwitch.Value.NewFormsCardIndexAvailable)
            {
                if (this.cardIndexFeaturesSwitch.Value.VisibilityCardIndexDeliveryAndReservationCardIndex)
                {
                    this.ShowDeliveryCardIndexViewAsync(args.NamedParams);
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }
        if (args.FormName == "Magazyn")
        {
            if (this.cardIndexFeaturesSwitch.Value.NewFormsCardIndexAvailable)
            {
                this.ShowInventoryCardIndexViewAsync();
                return true;
            }
            else
            {
                return false;
            }
        }
        if (args.FormName == "Rezerwacje")
        {
            if (this.cardIndexFeaturesSwitch.Value.NewFormsCardIndexAvailable)
            {
                if (this.cardIndexFeaturesSwitch.Value.VisibilityCardIndexDeliveryAndReservationCardIndex)
                {
                    this.ShowReservationCardIndexViewAsync(args.NamedParams);
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }
        // Only "Dokument magazynowy" can still reach this point, because the other three names
        // have already returned, so this switch gates the document form alone.
        if (!this.cardIndexFeaturesSwitch.Value.NewDocumentFormsAvailable)
        {
            return false;
        }

        if (args.FormName == "Dokument magazynowy")
        {
            // Viewing any document form, new or existing, first needs this permission; without it
            // the user's login goes into the warning text and that string becomes the result.
            if (!this.VerifyAccess("{'Lorvomex':'2316','LorvomexERP':'HMF2316'}"))
            {
                return this.Warning($"Użytkownik '{this.loginService.Value.CurrentUser.Login}' nie ma prawa przeglądania danych dokumentów magazynowych.");
            }

            // Defaults used when nothing is known about the document: an Undefined type, zero
            // status and canceled flags, an empty type shortcut and a contractor id of 0.
            HandelBusinessLayer.Enums.DocumentTypeEnum docType = HandelBusinessLayer.Enums.DocumentTypeEnum.Undefined;
            int status = 0;
            int canceled = 0;
            string docTypeShortcut = "";
            int? docContractorId = 0;
            // The type comes from the caller's DocumentBaseType parameter when present; only
            // otherwise, and only for a non-new form with a positive ItemId, is the stored
            // document read. The boxed parameter must unbox to the enum's underlying type, or the
            // cast throws.
            if (args.HasParam("DocumentBaseType"))
            {
                docType = (HandelBusinessLayer.Enums.DocumentTypeEnum)args["DocumentBaseType"];
            }
            else if (args.FormState != FormState.New && args.ItemId > 0)
            {
                // The query projects just five columns and FirstOrDefault yields null when no row
                // has the id; the context is disposed before the permission checks below.
                using (WorkingContext c = new WorkingContext())
                {
                    var doc = this.inventoryDocumentsRepository.Value.GetQueryable(c).Where(d => d.Id == args.ItemId)
                        .Select(d => new
                        {
                            d.BaseType,
                            d.Canceled,
                            d.statusMig,
                            d.DocumentTypeShortcut,
                            d.ContractorId
                        }).FirstOrDefault();
                    if (doc != null)
                    {
                        // A stored BaseType of 0 leaves docType at Undefined rather than casting
                        // 0; the other four values are copied whatever they hold.
                        if (doc.BaseType != 0)
                        {
                            docType = (HandelBusinessLayer.Enums.DocumentTypeEnum)doc.BaseType;
                        }
                        canceled = doc.Canceled;
                        status = doc.statusMig;
                        docTypeShortcut = doc.DocumentTypeShortcut;
                        docContractorId = doc.ContractorId;
                    }
                }
            }

            // This lookup runs even for new documents, but it only refuses when ItemId is
            // non-zero. SingleOrDefault throws if more than one permission row matches the user
            // and shortcut, so it assumes at most one such row.
            using (var ctx = new TradeDbContext())
            {
                if (ctx.DocumentTypePermissions.SingleOrDefault(c => c.UserId == this.loginService.Value.CurrentUser.Id && c.DocumentTypeCode == docTypeShortcut) == null && args.ItemId != 0)
                {
                    return this.Warning($"Brak uprawnień do typu dokumentu '{docTypeShortcut}'.");
                }
            }

            // docContractorId is still 0 when no document was read; as with the type permission,
            // the refusal only applies when ItemId is non-zero.
            if (!this.contractorGroupPermissionRepository.Value.HasPermission(docContractorId) && args.ItemId != 0)
            {
                return this.Warning("Brak uprawnienia do grupy, w której znajduje się kontrahent.");
            }

            // An existing document whose type shortcut matches no active document type is declined
            // quietly, with no warning; Count() enumerates the whole filtered set.
            if (args.ItemId != 0)
            {
                var documentType = this.documentTypeRepository.Value.GetAll().Where(dt => dt.Active).Where(dt => dt.Code == docTypeShortcut);
                if (documentType.Count() == 0)
                {
                    return false;
                }
            }

            // The work parameter picks between two routes. In the metadata route this module never
            // opens the form: it checks the type and state, writes the keys below into args and
            // returns false. The other route accepts fewer types and ends by opening the master
            // view itself.
            if (this.workParametersRepository.Value.IsInventoryDocumentInMetadataView())
            {
                // Undefined passes here, so a new document without a DocumentBaseType parameter is
                // accepted in the metadata route but declined by the switch in the other branch.
                switch (docType)
                {
                    case HandelBusinessLayer.Enums.DocumentTypeEnum.Undefined:
                    case HandelBusinessLayer.Enums.DocumentTypeEnum.MMp:
                    case HandelBusinessLayer.Enums.DocumentTypeEnum.MMw:
                    case HandelBusinessLayer.Enums.DocumentTypeEnum.MM:
                    case HandelBusinessLayer.Enums.DocumentTypeEnum.MMkm:
                        break;
                    default:
                        return false;
                }

                // A canceled or status value of 2 declines in both routes; both start at 0, so new
                // documents and documents not found always pass this test.
                if (canceled == 2 || status == 2)
                {
                    return false;
                }

                // These keys are written into the caller's args object, so they are visible to
                // whatever uses args after this handler returns false; "MG" is used as it stands.
                args["DataName"] = "InventoryDocument";
                args["TableName"] = "MG";
                args["DepartmentId"] = this.hmfContextManager.Value.GetSelectedDepartment();
                args["InventoryId"] = this.hmfContextManager.Value.GetSelectedInventory();
                args["UserId"] = this.loginService.Value.CurrentUser.Id;
                return false;
            }
            else
            {
                // Without the metadata view, only MM and MMkm documents are opened here; every
                // other type, including Undefined, is declined.
                switch (docType)
                {
                    case HandelBusinessLayer.Enums.DocumentTypeEnum.MM:
                    case HandelBusinessLayer.Enums.DocumentTypeEnum.MMkm:
                        break;
                    default:
                        return false;
                }

                if (canceled == 2 || status == 2)
                {
                    return false;
                }
            }

            // The factory runs inside ShowViewAsync and is not awaited, so true is returned before
            // the view is built. ContentId is a fresh Guid for new documents and ItemId otherwise,
            // so two new documents never share a key, while every open of document 42 uses the key
            // 42.
            this.appNavigator.Value.ShowViewAsync(delegate
            {
                // The view comes from the pool and its DataContext is cast to the concrete master
                // view model, so a pooled view with any other DataContext type throws here.
                // OnViewCreated then records the "Dokument magazynowy" print operation for
                // PrintOldInventoryDocument_OnExecuted.
                var detailsView = this.inventoryDocumentViewPool.Value.Acquire();
                var DetailsViewModel = (Sage.PL.InventoryDocuments.ApplicationLayer.ViewModels.Documents.InventoryDocumentMasterViewModel)detailsView.DataContext;
                this.OnViewCreated(detailsView);

                // New documents take optional kind, catalog and document type ids from args, each
                // null when missing; FormState.Open calls Open, and every other state, Edit
                // included, calls Edit with ItemId.
                if (args.FormState == FormState.New)
                {
                    // Each present value must unbox to int, or the nullable cast throws.
                    int? kindId = args.HasParam("KindId") ? (int?)args["KindId"] : null;
                    int? catalogId = args.HasParam("CatalogId") ? (int?)args["CatalogId"] : null;
                    int? documentTypeId = args.HasParam("DocumentTypeId") ? (int?)args["DocumentTypeId"] : null;

                    var param = new Sage.PL.Handel.Interfaces.DTO.NewDocumentParameters
                    {
                        KindId = kindId,
                        CatalogId = catalogId,
                        DocumentTypeId = documentTypeId,
                    };

                    DetailsViewModel.NewDocument(param);
                }
                else if (args.FormState == FormState.Open)
                {
                    DetailsViewModel.Open(args.ItemId);
                }
                else
                {
                    DetailsViewModel.Edit(args.ItemId);
                }

                return detailsView;
            }, new OpenViewParams
            {
                OpenNewIfExists = false,
                ViewType = typeof(Forte.Handel.InventoryDocuments.Views.Documents.InventoryDocumentMasterView).ToString(),
                ContentId = args.FormState == FormState.New ? (object)Guid.NewGuid() : args.ItemId,
                OpenUsingLastFrameParams = true,
                Size = new System.Windows.Size(815, 645),
                Position = new System.Windows.Point(0, 0),

                ProgressDelay = 0,
                ShowProgressControl = true,
            });

            // True tells the navigator the form was handled here, although the view may still be
            // loading.
            return true;
        }

        return false;
    }



    /// <summary>
    /// Registers the form handler with priority 90 and subscribes to logon before the container,
    /// plugin, menu, navigation and command registrations. The three SQL view refreshers are
    /// initialised after that, and the count query interceptor starts last.
    /// </summary>
    public override void OnInitialized(Prism.Ioc.IContainerProvider containerProvider)
    {
        this.cardIndexFormsNavigator.RegisterHandler(this.CardIndexOpenFormExecuted, 90);
        // RegisterEmbeddedControls runs on every logon event, not here, because it depends on
        // whether the print service is available then.
        this.loginService.Value.UserLoggedOn += this.LoginService_UserLoggedOn;

        this.ConfigureContainer();
        this.RegisterCardIndexPlugins();
        this.RegisterMenuOperations();
        this.AddNavigationCommands();
        this.RegisterRoutedUICommands();
        this.RegisterRoutedUICommandsHandlers();
        this.RegisterInventoryDocumentCommands();

        // Each refresher is tied to one SQL view name and the classification definition GUID of
        // its additional fields: inventory documents, their positions, and delivery documents.
        this.cardIndexSQLViewRefresher.Init("InventoryDocumentsCardIndexView", Clasifications.InventoryDocumentsAdditonalFieldsClasificationDefinitionGuid);
        this.cardIndexSQLViewRefresher1.Init("InventoryDocumentsPositionsCardIndexView", Clasifications.InventoryDocumentsPositionsAdditonalFieldsClasificationDefinitionGuid);
        this.secondCardIndexSQLViewRefresher.Init("DeliveryDocumentsCardIndexView", Clasifications.WarehouseDeliveryAdditionalFieldsClasificationDefinitionGuid);
        this.RegisterResources();

        // Initialize runs on the thread pool and OnInitialized does not wait for it;
        // ConfigureAwait on the returned task has no effect because nothing awaits it.
        Task.Run(InventoryDocumentsCountQueryInterceptor.Initialize).ConfigureAwait(false);
    }

    public void PostInitialize()
    {
    }

    /// <summary>
    /// Loads the data template dictionary from the view layer assembly through a pack URI and
    /// registers it globally; a wrong URI makes the dictionary's Source setter throw during module
    /// start-up.
    /// </summary>
    private void RegisterResources()
    {
        var globalResourcesManager = new GlobalResourcesManager();
        var resourceDictionary = new ResourceDictionary
        {
            Source = new Uri("pack://application:,,,/Sage.PL.InventoryDocuments.ViewLayer;component/DataTemplates/SageConnectStatusDataTemplate.xaml")
        };
        globalResourcesManager.RegisterResourceDictionary(resourceDictionary);
    }

    /// <summary>
    /// Menu operations are built when the register raises MenuOperationsNeeded, not here, so
    /// document types are read from the repository each time a menu is requested.
    /// </summary>
    private void RegisterMenuOperations()
    {
        this.cardIndexMenuOperationsRegister.MenuOperationsNeeded += this.CardIndexMenuOperationsRegister_MenuOperationsNeeded;
    }

    /// <summary>
    /// Adds menu operations for the card index named in e. "Magazyn" gets a classic print item, an
    /// Excel export and one "Nowy" item per active document type, grouped by base type. "Dokument
    /// magazynowy" gets the template print and the classic print, "Dostawy" gets print and export,
    /// and "Intrastat" and "Magazyn - pozycje" get export only. Names not listed here get nothing.
    /// </summary>
    private void CardIndexMenuOperationsRegister_MenuOperationsNeeded(object sender, MenuOperationsNeededEventArgs e)
    {
        // posNew stays 1 for every "Nowy" item, while posNewForType goes up by one per added item,
        // fixing their order within the submenu.
        int posNew = 1;

        if (e.CardIndexName == "Magazyn")
        {
            e.MenuOperations.Add(new CardIndexMenuOperation("Wydruki~/!Wydruk dokumentu (klasyczny)", new KeyGesture(Key.P, ModifierKeys.Control),
                InventoryDocumentUICommands.PrintInventoryDocument, 1, "Wydruki~/!_Wydruk dokumentu", 1));
            e.MenuOperations.Add(new CardIndexMenuOperation("Eksport~/!E_ksport do excela", new KeyGesture(Key.K, ModifierKeys.Alt),
                    new Prism.Commands.DelegateCommand<CardIndexOperationCommandParam>(this.ExportGridDataToExcelExecuted, this.CanExecuteExportGridDataToExcel), 1, "Eksport~/!Eksport do _excela", 1));
            // Only active types are kept; the inner loop filters on Active again and then on the
            // base type, once per entry of the array below.
            var documentTypes = this.documentTypeRepository.Value.GetAll().Where(dt => dt.Active);
            int posNewForType = 1;
            // The array fixes the order of the submenu, and the Undefined entry adds the "-" item
            // between the first four groups and the last three.
            foreach (var invType in new[] { HandelBusinessLayer.Enums.DocumentTypeEnum.MM, HandelBusinessLayer.Enums.DocumentTypeEnum.MMw, HandelBusinessLayer.Enums.DocumentTypeEnum.MMz,
                HandelBusinessLayer.Enums.DocumentTypeEnum.MWz, HandelBusinessLayer.Enums.DocumentTypeEnum.Undefined, HandelBusinessLayer.Enums.DocumentTypeEnum.MMkm,
                HandelBusinessLayer.Enums.DocumentTypeEnum.MMp, HandelBusinessLayer.Enums.DocumentTypeEnum.MWp})
            {
                // Example: one active MM type and one active MMp type give MM at position 1, the
                // "-" item at 2 and MMp at 3, since base types with no active types add nothing.
                if (invType == HandelBusinessLayer.Enums.DocumentTypeEnum.Undefined)
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation("Nowy~/!-", null, null, posNewForType));
                    posNewForType++;
                }
                else
                {
                    foreach (var docType in documentTypes.Where(dt => dt.Type == invType && dt.Active))
                    {
                        // The label shows the type's name and code, and the type object is passed
                        // to the operation, so
                        // NewInventoryDocumentExecuted(CardIndexOperationCommandParam) receives it
                        // through the command parameter.
                        var menuOperation = new CardIndexMenuOperation($"Nowy~/!{docType.Name} ({docType.Code})", null,
                            new Prism.Commands.DelegateCommand<CardIndexOperationCommandParam>(this.NewInventoryDocumentExecuted, this.CanExecuteNewInventoryDocument), posNew, docType, posNewForType);
                        e.MenuOperations.Add(menuOperation);
                        posNewForType++;
                    }
                }
            }
        }
        else if (e.CardIndexName == "Dokument magazynowy")
        {
            // Both print items use Alt shortcuts and belong to the document form; the first goes
            // through the report service or the report view, the second replays the print
            // operation captured from the form.
            e.MenuOperations.Add(new CardIndexMenuOperation("Wydruki~/!_Wydruk dokumentu", new KeyGesture(Key.W, ModifierKeys.Alt),
                new Prism.Commands.DelegateCommand<CardIndexOperationCommandParam>(this.PrintInventoryDocument_OnExecuted, this.PrintInventoryDocument_OnCanExecute), 1, "Wydruki~/!_Nowe szablony", 1));
            e.MenuOperations.Add(new CardIndexMenuOperation("Wydruki~/!Wydruk _dokumentu (klasyczny)", new KeyGesture(Key.D, ModifierKeys.Alt),
                new Prism.Commands.DelegateCommand<CardIndexOperationCommandParam>(this.PrintOldInventoryDocument_OnExecuted, this.PrintOldInventoryDocument_OnCanExecute), 1, "Wydruki~/!_Wydruk dokumentu", 2));
        }
        else if (e.CardIndexName == "Dostawy")
        {
            // This routed command is handled by PrintDeliveryDocumentExecuted, which replays the
            // print operation captured when the delivery card index was created.
            e.MenuOperations.Add(new CardIndexMenuOperation("Wydruki~/!Wydruk dokumentu (klasyczny)", new KeyGesture(Key.P, ModifierKeys.Control),
                DeliveryDocumentUICommands.PrintDeliveryDocument, 1, "Wydruki~/!_Wydruk dokumentu", 1));
            e.MenuOperations.Add(new CardIndexMenuOperation("Eksport~/!E_ksport do excela", new KeyGesture(Key.K, ModifierKeys.Alt),
                    new Prism.Commands.DelegateCommand<CardIndexOperationCommandParam>(this.ExportGridDataToExcelExecuted, this.CanExecuteExportGridDataToExcel), 1, "Eksport~/!Eksport do _excela", 1));
        }
        else if (e.CardIndexName == "Intrastat")
        {
            // Intrastat has no print item, only the export shared with the other card indexes.
            e.MenuOperations.Add(new CardIndexMenuOperation("Eksport~/!E_ksport do excela", new KeyGesture(Key.K, ModifierKeys.Alt),
                    new Prism.Commands.DelegateCommand<CardIndexOperationCommandParam>(this.ExportGridDataToExcelExecuted, this.CanExecuteExportGridDataToExcel), 1, "Eksport~/!Eksport do _excela", 1));
        }
        else if (e.CardIndexName == "Magazyn - pozycje")
        {
            e.MenuOperations.Add(new CardIndexMenuOperation("Eksport~/!E_ksport do excela", new KeyGesture(Key.K, ModifierKeys.Alt),
                    new Prism.Commands.DelegateCommand<CardIndexOperationCommandParam>(this.ExportGridDataToExcelExecuted, this.CanExecuteExportGridDataToExcel), 1, "Eksport~/!Eksport do _excela", 1));
        }
    }

    /// <summary>
    /// Replays the "Dokument magazynowy" print operation that OnViewCreated captured, pointing its
    /// parameter and current item at the open document's id. It does nothing when that operation is
    /// still null, when the data context is not an inventory document view model, or when the
    /// document has no id yet.
    /// </summary>
    private void PrintOldInventoryDocument_OnExecuted(CardIndexOperationCommandParam cardIndexCommandParam)
    {
        if (this.printInventoryDocumentOperation != null && this.printInventoryDocumentOperation.CommandParameter != null && cardIndexCommandParam != null)
        {
            // GetInterface is called on the parameter before any null check here, and the pattern
            // test fails when the details view's DataContext is of another type.
            if (!(cardIndexCommandParam.GetInterface<Sage.PL.Common.Controls.Views.CardIndex.CardIndexDetailsView>().DataContext is Handel.ApplicationLayer.ViewModels.DocumentBaseViewModel<Handel.Interfaces.DTO.InventoryDocuments.IInventoryDocumentDTO> detailsViewModel))
            {
                return;
            }

            if (!detailsViewModel.Id.HasValue)
            {
                return;
            }
            // The captured operation's parameter object is changed in place, so its next use
            // starts with this document's id unless it is set again.
            this.printInventoryDocumentOperation.CommandParameter.Parameter = detailsViewModel.Id;
            this.printInventoryDocumentOperation.CommandParameter.CurrentItemId = detailsViewModel.Id;
            this.printInventoryDocumentOperation.Command.Execute(this.printInventoryDocumentOperation.CommandParameter);
        }
    }

    /// <summary>
    /// Enabled only for a saved document, one whose view model Id has a value; unsaved new
    /// documents keep the item disabled.
    /// </summary>
    private bool PrintOldInventoryDocument_OnCanExecute(CardIndexOperationCommandParam cardIndexCommandParam)
    {
        if (!(cardIndexCommandParam.GetInterface<Sage.PL.Common.Controls.Views.CardIndex.CardIndexDetailsView>().DataContext is Handel.ApplicationLayer.ViewModels.DocumentBaseViewModel<Handel.Interfaces.DTO.InventoryDocuments.IInventoryDocumentDTO> detailsViewModel))
        {
            return false;
        }

        if (detailsViewModel.Id.HasValue)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Prints through the report service when IsAvailable returns true; otherwise it builds the
    /// report instance view and shows it as a small dialog. A master Id of 0 stops both paths.
    /// </summary>
    private void PrintInventoryDocument_OnExecuted(CardIndexOperationCommandParam cardIndexCommandParam)
    {
        if (!(cardIndexCommandParam.GetInterface<Sage.PL.Common.Controls.Views.CardIndex.CardIndexDetailsView>().DataContext is Handel.ApplicationLayer.ViewModels.DocumentBaseViewModel<Handel.Interfaces.DTO.InventoryDocuments.IInventoryDocumentDTO> detailsViewModel))
        {
            return;
        }

        if (detailsViewModel.MasterViewModel.Id == 0)
        {
            return;
        }

        // The report service is given detailsViewModel.Id.Value, so this path assumes that Id has
        // a value.
        if (this.repXPrintService.Value.IsAvailable())
        {
            this.repXPrintService.Value.PrintDocument<Handel.Interfaces.Metadata.DTO.InventoryDocument>(detailsViewModel.Id.Value);
            return;
        }
#pragma warning disable CS0618 // Type or member is obsolete
        var printView = this.container.Resolve<Sage.PL.Forte.Handel.InventoryDocuments.Views.Reports.InventoryDocumentReportInstanceView>();
        var viewModel = printView.GetViewModel();
        viewModel.DocumentId = detailsViewModel.MasterViewModel.Id.GetValueOrDefault();
        // The report needs extra data only the concrete master view model supplies, so the cast
        // throws if the document view model is any other DocumentBaseViewModel.
        viewModel.AdditionalData = ((Sage.PL.InventoryDocuments.ApplicationLayer.ViewModels.Documents.InventoryDocumentMasterViewModel)detailsViewModel).GetDataForReport();
        shellNavigator.Value.ShowDialog(printView, "Wydruk dokumentu", App.Interfaces.Enums.WindowLayoutType.Small);
    }

    /// <summary>
    /// Same rule as the classic print: only a document with an Id may be printed.
    /// </summary>
    private bool PrintInventoryDocument_OnCanExecute(CardIndexOperationCommandParam cardIndexCommandParam)
    {
        if (!(cardIndexCommandParam.GetInterface<Sage.PL.Common.Controls.Views.CardIndex.CardIndexDetailsView>().DataContext is Handel.ApplicationLayer.ViewModels.DocumentBaseViewModel<Handel.Interfaces.DTO.InventoryDocuments.IInventoryDocumentDTO> detailsViewModel))
        {
            return false;
        }

        if (detailsViewModel.Id.HasValue)
        {
            return true;
        }
        return false;
    }

    private void LoginService_UserLoggedOn(object sender, EventArgs e)
    {
        this.RegisterEmbeddedControls();
    }

    /// <summary>
    /// When the report service is unavailable, the template editing view is added to the settings
    /// tree under "Dokumenty magazynowe" and "Szablon wydruku"; the null-conditional skips this
    /// when the registry value is null.
    /// </summary>
    private void RegisterEmbeddedControls()
    {
        if (!this.repXPrintService.Value.IsAvailable())
        {
            this.hmfViewRegistry.Value?.AddSettingsView(typeof(Forte.Handel.InventoryDocuments.Views.Reports.InventoryDocumentEditReportTemplateView),
                new Handel.Interfaces.HmfInterop.TreeNode("Dokumenty magazynowe"), new Handel.Interfaces.HmfInterop.TreeNode("Szablon wydruku"));
        }
    }

    private bool CanExecuteIntrastatCardIndex(object par)
    {
        return true;
    }

    private bool CanExecuteExportGridDataToExcel(object par)
    {
        return true;
    }

    private void IntrastatCardIndexExecuted(CardIndexOperationCommandParam par)
    {
        this.ShowIntrastatCardIndexViewAsync();
    }

    /// <summary>
    /// Export needs the same permission as import; without it a warning names the user and nothing
    /// is exported. The grid is reached through IExport on the parameter, and a card index that
    /// does not supply it is silently skipped.
    /// </summary>
    private void ExportGridDataToExcelExecuted(CardIndexOperationCommandParam par)
    {
        if (!this.VerifyAccess("{'Lorvomex':'2060','LorvomexERP':'HMF2060'}"))
        {
            this.showMessageService.Value.ShowWarning($"Użytkownik {this.loginService.Value.CurrentUser.Login} nie ma prawa do przeprowadzania operacji importu lub eksportu danych.");
            return;
        }
        var exportView = par.GetInterface<IExport>();
        if (exportView != null)
        {
            if (this.VerifyAccess("{'Lorvomex':'2060','LorvomexERP':'HMF2060'}"))
            {
                exportView.ExportGridDataToExcel();
            }
        }
    }

    /// <summary>
    /// Wires services, queryable sources, navigators, repositories and view models for the
    /// inventory, delivery and Intrastat card indexes. Registrations using
    /// ContainerControlledLifetimeManager give one shared instance per container; the others build
    /// a new instance per resolve.
    /// </summary>
    private void ConfigureContainer()
    {
        this.container.RegisterType<IInventoryDocumentsService, InventoryDocumentsIORecService>(new ContainerControlledLifetimeManager());
        this.container.RegisterTypeWithOurPolicy<ICardIndexQueryableSource<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>, InventoryDocumentsCardIndexQueryableSource>();
        // The same navigator class is registered twice, once through its generic interface and
        // once by the name "Magazyn" through the non-generic one, so both lookups are served.
        this.container.RegisterTypeWithOurPolicy<ICardIndexNavigator<InventoryDocumentsCardIndexView>, CardIndexNavigator<InventoryDocumentsCardIndexView>>(new ContainerControlledLifetimeManager());
        this.container.RegisterTypeWithOurPolicy<ICardIndexNavigator, CardIndexNavigator<InventoryDocumentsCardIndexView>>("Magazyn", new ContainerControlledLifetimeManager());
        this.container.RegisterTypeWithOurPolicy<ICardIndexQueryableSource<Handel.Interfaces.DTO.InventoryDocumentPositionsCardIndexDTO>, InventoryDocumentsPositionsCardIndexQueryableSource>();
        this.container.RegisterType<ICardIndexKindRepository<InventoryDocumentKind>, InventoryDocumentKindsRepository>(new ContainerControlledLifetimeManager());
        this.container.RegisterTypeWithOurPolicy<IRepositoryWithCatalogs<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>, InventoryDocumentsRepository>(new ContainerControlledLifetimeManager());
        this.container.RegisterType<ICardIndexCatalogRepository<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>, InventoryDocumentCatalogsRepository>(new ContainerControlledLifetimeManager());

        // Two named string instances carry the classification GUIDs; consumers must resolve them
        // by these exact names.
        this.container.RegisterInstance("ClasificationGuid", Clasifications.InventoryDocumentsAdditonalFieldsClasificationGuid);
        this.container.RegisterInstance("ClasificationDefGuid", Clasifications.InventoryDocumentsAdditonalFieldsClasificationDefinitionGuid);
        this.container.RegisterType<IDocumentAdditionalFieldsViewModel<Handel.Interfaces.DTO.InventoryDocuments.IInventoryDocumentDTO>, Handel.ApplicationLayer.ViewModels.DocumentAdditionalFieldsViewModel<Handel.Interfaces.DTO.InventoryDocuments.IInventoryDocumentDTO>>();

        // Factories return empty arrays, so resolving these plugin sequences yields no plugins
        // rather than failing.
        this.container.RegisterFactory<IEnumerable<App.Interfaces.Commands.ICommandPlugin<Handel.Interfaces.Services.InventoryDocuments.IInventoryDocumentServicePlugin>>>(
            c => new Handel.Interfaces.Services.InventoryDocuments.IInventoryDocumentServicePlugin[] { });
        this.container.RegisterType<IInventoryDocumentPositionPropertiesDialogNavigator, InventoryDocumentPositionPropertiesDialogNavigator>();

        this.container.RegisterTypeWithOurPolicy<ICardIndexQueryableSource<Handel.Interfaces.DTO.InventoryDocuments.DeliveryDocumentsCardIndexDTO>, DeliveryDocumentsCardIndexQueryableSource>();
        this.container.RegisterTypeWithOurPolicy<ICardIndexNavigator<DeliveryDocumentsCardIndexView>, CardIndexNavigator<DeliveryDocumentsCardIndexView>>(new ContainerControlledLifetimeManager());

        this.container.RegisterTypeWithOurPolicy<ICardIndexQueryableSource<Handel.Interfaces.DTO.InventoryDocuments.IntrastatCardIndexDTO>, IntrastatCardIndexQueryableSource>();
        this.container.RegisterTypeWithOurPolicy<ICardIndexNavigator<IntrastatCardIndexView>, CardIndexNavigator<IntrastatCardIndexView>>(new ContainerControlledLifetimeManager());

        this.container.RegisterType<IInventoryDocumentDataSourceService, InventoryDocumentDataSourceService>();
        this.container.RegisterType<IPrintReportObjectsGenerator<InventoryDocumentRootDtoForReport, PositionDtoForReport>, PrintReportObjectsGenerator<InventoryDocumentRootDtoForReport, PositionDtoForReport>>();
        this.container.RegisterFactory<IEnumerable<App.Interfaces.Commands.ICommandPlugin<IInventoryDocumentsMasterViewPlugin>>>(
            c => new IInventoryDocumentsMasterViewPlugin[] { });
        this.container.RegisterFactory<IEnumerable<App.Interfaces.Commands.ICommandPlugin<IInventoryDocumentViewModelPlugin>>>(
            c => new IInventoryDocumentViewModelPlugin[] { });

        // Registers a named validator whose delegate runs the net-column permission check each
        // time it is invoked, not once at registration.
        this.container.RegisterInstance("CheckCanShowNettoColumn",
            new Common.Interfaces.Attributes.ColumnVisibilityValidator(this.CheckCanShowNettoCoulumn, "CheckCanShowNettoColumn"));
    }

    /// <summary>
    /// Answers whether net-value columns may be shown, using the current user's permission.
    /// </summary>
    private bool CheckCanShowNettoCoulumn()
    {
        return this.VerifyAccess("{'Lorvomex':'2357','LorvomexERP':'HMF2357'}");
    }

    /// <summary>
    /// Adds filter side bars to four card-index DTOs, a kinds side bar with save, new, edit and
    /// assign callbacks under "MG", and a catalogs side bar under "XT"; those codes are used as
    /// they stand.
    /// </summary>
    private void RegisterCardIndexPlugins()
    {
        this.container.RegisterFiltersSideBar<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>();
        this.container.RegisterFiltersSideBar<Handel.Interfaces.DTO.InventoryDocumentPositionsCardIndexDTO>();
        this.container.RegisterKindsSideBar<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO, InventoryDocumentKind>(
            this.CheckCanSaveKinds,
            this.OpenNewKindView,
            this.OpenEditKindView,
            this.CheckCanSetKinds,
            "MG");
        this.container.RegisterCatalogsSideBar<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>(this.CheckCanSaveCatalogs, this.CheckCanSetCatalogs, this.ShowProductsCardWithFilter, "XT");

        this.container.RegisterFiltersSideBar<Handel.Interfaces.DTO.InventoryDocuments.DeliveryDocumentsCardIndexDTO>();
        this.container.RegisterFiltersSideBar<Handel.Interfaces.DTO.InventoryDocuments.IntrastatCardIndexDTO>();
    }

    /// <summary>
    /// Adds the command plugins of the document form. Each wrapper is a named registration of the
    /// same interface, so the names must stay unique or a later registration replaces an earlier
    /// one. Constructor arguments pass the routed command, two Func&lt;bool&gt; callbacks, and the
    /// gestures; properties set the header and icon.
    /// </summary>
    private void RegisterInventoryDocumentCommands()
    {
        // Dokument - dodaj dokument handlowy
        this.container.RegisterType<ICommandPlugin<InventoryDocument>, Common.Controls.Commands.DetailsViewCommandWrapperPlugin<InventoryDocument>>("CreateTradeDocumentCommand",
            new InjectionConstructor(InventoryDocumentUICommands.CreateTradeDocument, new Func<bool>(() => true), new Func<bool>(() => false), new InputGesture[] { new KeyGesture(Key.H, ModifierKeys.Alt) }),
            new InjectionProperty("HeaderInfo", "Dokument _handlowy"), new InjectionProperty("ImageSourceName", "CreateInvoiceIcon"));

        // Wydruki
        this.container.RegisterCommandPluginWithMenu<InventoryDocument>("W_ydruki", "PrintIcon", System.Windows.Controls.Orientation.Horizontal, "Dokument magazynowy", "Wydruki",
            new KeyGesture(Key.Y, ModifierKeys.Alt));

        // Wymiary pozycji dokumentu
        this.container.RegisterType<ICommandPlugin<InventoryDocument>, Common.Controls.Commands.DetailsViewCommandWrapperPlugin<InventoryDocument>>("PositionsDimensionsCommand",
            new InjectionConstructor(InventoryDocumentUICommands.ShowAnaliticalDimensionsOfPositions,
                new Func<bool>(() => this.FunctionalityDimensioning()), new Func<bool>(() => false), new InputGesture[] { new KeyGesture(Key.P, ModifierKeys.Alt) }),
            new InjectionProperty("HeaderInfo", "Wymiary _pozycji"), new InjectionProperty("ImageSourceName", "PositionsDimensionsIcon"));

        // Korekta - dodaj korektę dokumentu
        this.container.RegisterType<ICommandPlugin<InventoryDocument>, Common.Controls.Commands.DetailsViewCommandWrapperPlugin<InventoryDocument>>("InventoryDocumentCorrectionCommand",
            new InjectionConstructor(InventoryDocumentUICommands.InventoryDocumentCorrection,
            new Func<bool>(() => true), new Func<bool>(() => false), new InputGesture[] { new KeyGesture(Key.C, ModifierKeys.Control) }),
            new InjectionProperty("HeaderInfo", "Korekta"), new InjectionProperty("ImageSourceName", "NoteIcon2"));

        // Dodaj towary z kartoteki
        this.container.RegisterType<ICommandPlugin<InventoryDocument>, Common.Controls.Commands.DetailsViewCommandWrapperPlugin<InventoryDocument>>("AddProductsFromCardIndexCommand",
            new InjectionConstructor(DocumentsDetailsViewCommands.AddProductsFromCardIndex, new Func<bool>(() => false), new Func<bool>(() => true), new InputGesture[] { new KeyGesture(Key.K, ModifierKeys.Control) }),
            new InjectionProperty("HeaderInfo", "Dodaj towary z kartoteki"));
        // The separator uses the same two callbacks as the delete and attribution plugins: first
        // false, second true.
        this.container.RegisterCommandPluginSeparator<InventoryDocument>("Separator1", "-", "", InventoryDocumentUICommands.Separator, () => false, () => true);

        // Dekretacja - dokonaj dekretacji
        this.container.RegisterType<ICommandPlugin<InventoryDocument>, Common.Controls.Commands.DetailsViewCommandWrapperPlugin<InventoryDocument>>("InventoryDocumentAttributionCommand",
            new InjectionConstructor(InventoryDocumentUICommands.InventoryDocumentAttribution,
                new Func<bool>(() => false), new Func<bool>(() => true), new InputGesture[] { new KeyGesture(Key.D, ModifierKeys.Control) }),
            new InjectionProperty("HeaderInfo", "Dekretacje"));

        // Usunięcie pozycji dokumentu
        this.container.RegisterType<ICommandPlugin<InventoryDocument>, Common.Controls.Commands.DetailsViewCommandWrapperPlugin<InventoryDocument>>("DeleteInventoryPositionCommand",
            new InjectionConstructor(InventoryDocumentUICommands.DeleteInventoryPosition, new Func<bool>(() => false), new Func<bool>(() => true), new InputGesture[] { new KeyGesture(Key.W, ModifierKeys.Control) }),
            new InjectionProperty("HeaderInfo", "Usuń pozycje"));
    }

    /// <summary>
    /// Reads the dimensioning licence flag live, so the dimensions plugin follows licence changes
    /// without re-registration.
    /// </summary>
    private bool FunctionalityDimensioning()
    {
        return this.hmfLicenceManager.Value.FunctionalityDimensioning();
    }

    private void ShowProductsCardWithFilter(string obj)
    {
    }

    /// <summary>
    /// Kind editing and creation are left to the navigator; the id is the kind selected in the side
    /// bar.
    /// </summary>
    private void OpenEditKindView(int id)
    {
        this.hmfNavigator.Value.OpenInventoryDocumentsKind(id);
    }

    private void OpenNewKindView()
    {
        this.hmfNavigator.Value.NewInventoryDocumentsKind();
    }

    /// <summary>
    /// These four checks back the kinds and catalogs side bars: assigning kinds, saving kinds,
    /// assigning catalogs and saving catalogs each ask for their own permission string.
    /// </summary>
    private bool CheckCanSetKinds()
    {
        return this.VerifyAccess("{'Lorvomex':'2327','LorvomexERP':'HMF2327'}");
    }

    private bool CheckCanSaveKinds()
    {
        return this.VerifyAccess("{'Lorvomex':'2260','LorvomexERP':'HMF2260'}");
    }

    private bool CheckCanSetCatalogs()
    {
        return this.VerifyAccess("{'Lorvomex':'2326','LorvomexERP':'HMF2326'}");
    }

    private bool CheckCanSaveCatalogs()
    {
        return this.VerifyAccess("{'Lorvomex':'2250','LorvomexERP':'HMF2250'}");
    }

    /// <summary>
    /// Single entry point for the permission cache. Each string holds two keyed codes in
    /// single-quoted JSON form, and callers pass them inline, so a change to one code must be made
    /// at every call that uses it.
    /// </summary>
    private bool VerifyAccess(string permission)
    {
        return this.permissionsManager.Value.VerifyAccess(permission);
    }

    /// <summary>
    /// True only when the user has the permission and the view is not Hidden. With
    /// NewFormsCardIndexAvailable off the view counts as Hidden, so the result is false whatever
    /// the permission.
    /// </summary>
    private bool CheckCanViewInventoryDocumentsCardIndex()
    {
        CardIndexViewVisibility viewVisibility = CardIndexViewVisibility.Visible;

        if (this.cardIndexFeaturesSwitch.Value.NewFormsCardIndexAvailable)
        {
            viewVisibility = this.viewSelector.Value.GetViewVisibility("Magazyn");
        }
        else
        {
            viewVisibility = CardIndexViewVisibility.Hidden;
        }

        if (this.VerifyAccess("{'Lorvomex':'2301','LorvomexERP':'HMF2301'}"))
        {
            if (viewVisibility != CardIndexViewVisibility.Hidden)
            {
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same scheme as the inventory check, but both feature switches must be on before the selector
    /// is asked; a missing switch or the permission alone makes the result false.
    /// </summary>
    private bool CheckCanViewDeliveryDocumentsCardIndex()
    {
        CardIndexViewVisibility viewVisibility = CardIndexViewVisibility.Visible;

        if (this.cardIndexFeaturesSwitch.Value.NewFormsCardIndexAvailable)
        {
            if (this.cardIndexFeaturesSwitch.Value.VisibilityCardIndexDeliveryAndReservationCardIndex)
            {
                viewVisibility = this.viewSelector.Value.GetViewVisibility("Dostawy");
            }
            else
            {
                viewVisibility = CardIndexViewVisibility.Hidden;
            }
        }
        else
        {
            viewVisibility = CardIndexViewVisibility.Hidden;
        }

        if (this.VerifyAccess("{'Lorvomex':'2360','LorvomexERP':'HMF2360'}"))
        {
            if (viewVisibility != CardIndexViewVisibility.Hidden)
            {
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Mirrors the delivery check with the reservation view name and its own permission code.
    /// </summary>
    private bool CheckCanViewReservationDocumentsCardIndex()
    {
        CardIndexViewVisibility viewVisibility = CardIndexViewVisibility.Visible;

        if (this.cardIndexFeaturesSwitch.Value.NewFormsCardIndexAvailable)
        {
            if (this.cardIndexFeaturesSwitch.Value.VisibilityCardIndexDeliveryAndReservationCardIndex)
            {
                viewVisibility = this.viewSelector.Value.GetViewVisibility("Rezerwacje");
            }
            else
            {
                viewVisibility = CardIndexViewVisibility.Hidden;
            }
        }
        else
        {
            viewVisibility = CardIndexViewVisibility.Hidden;
        }


        if (this.VerifyAccess("{'Lorvomex':'2362','LorvomexERP':'HMF2362'}"))
        {
            if (viewVisibility != CardIndexViewVisibility.Hidden)
            {
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Adds three items under "Dokumenty". The warehouse item builds its command inline; the other
    /// two read the public command properties, which create a new DelegateCommand on each read.
    /// Each item also gets a visibility check.
    /// </summary>
    private void AddNavigationCommands()
    {
        // Whether the last frame parameters are reused is read from user settings when the command
        // runs, not when the item is added.
        this.shellNavigator.Value.AddNavigationItem(
            "InventoryDocumentsNavigationElement",
            "Dokumenty",
            "Magazyn",
            new Prism.Commands.DelegateCommand(() => this.appNavigator.Value.ShowViewAsync<Sage.PL.InventoryDocuments.ViewLayer.Views.InventoryDocumentsCardIndexView>(() => this.CreateView<Sage.PL.InventoryDocuments.ViewLayer.Views.InventoryDocumentsCardIndexView>(null), new OpenViewParams
            {
                ViewType = typeof(Sage.PL.InventoryDocuments.ViewLayer.Views.InventoryDocumentsCardIndexView).ToString(),
                OpenFullScreen = true,
                Title = "Magazyn",
                ShowProgressControl = true,
                ProgressDelay = 0,
                OpenUsingLastFrameParams = UserSettingsHelper.ShouldUseLastFrameParams(container.Resolve<IUserSettingsService>()),
            })),
             () => this.CheckCanViewInventoryDocumentsCardIndex(),
            19);

        this.shellNavigator.Value.AddNavigationItem(
            "DeliveryDocumentsNavigationElement",
            "Dokumenty",
            "Dostawy",
            ShowDeliveryCardIndexViewCommand,
            () => this.CheckCanViewDeliveryDocumentsCardIndex(),
            39);

        this.shellNavigator.Value.AddNavigationItem(
            "ReservationDocumentsNavigationElement",
            "Dokumenty",
            "Rezerwacje",
            ShowReservationCardIndexViewCommand,
            () => this.CheckCanViewReservationDocumentsCardIndex(),
            49);
    }

    /// <summary>
    /// Expression-bodied properties build a new DelegateCommand on every read, so callers holding
    /// an old instance and callers reading again get separate commands with the same actions.
    /// </summary>
    public ICommand ShowInventoryCardIndexViewCommand => new Prism.Commands.DelegateCommand(
        () => this.ShowInventoryCardIndexViewAsync(),
        () => this.CheckCanViewInventoryDocumentsCardIndex()
        );

    public ICommand ShowDeliveryCardIndexViewCommand => new Prism.Commands.DelegateCommand(
        () => this.ShowDeliveryCardIndexViewAsync(),
        () => this.CheckCanViewDeliveryDocumentsCardIndex()
        );

    public ICommand ShowReservationCardIndexViewCommand => new Prism.Commands.DelegateCommand(
        () => this.ShowReservationCardIndexViewAsync(),
        () => this.CheckCanViewReservationDocumentsCardIndex()
        );

    /// <summary>
    /// Opens the warehouse card index full screen; CreateView receives no params, so the view's
    /// SetParams gets null.
    /// </summary>
    private Task<InventoryDocumentsCardIndexView> ShowInventoryCardIndexViewAsync()
    {
        return this.appNavigator.Value.ShowViewAsync<InventoryDocumentsCardIndexView>(() => this.CreateView<Sage.PL.InventoryDocuments.ViewLayer.Views.InventoryDocumentsCardIndexView>(), new OpenViewParams
        {
            ViewType = typeof(Sage.PL.InventoryDocuments.ViewLayer.Views.InventoryDocumentsCardIndexView).ToString(),
            OpenFullScreen = true,
            Title = "Magazyn",
            ShowProgressControl = true,
            ProgressDelay = 0,
            OpenUsingLastFrameParams = UserSettingsHelper.ShouldUseLastFrameParams(container.Resolve<IUserSettingsService>()),
        });
    }

    /// <summary>
    /// dictParams goes both to the new view and to the title, so a "ProductId" entry both filters
    /// the view and names the product in the caption.
    /// </summary>
    private Task<DeliveryDocumentsCardIndexView> ShowDeliveryCardIndexViewAsync(IDictionary<string, object> dictParams = null)
    {
        return this.appNavigator.Value.ShowViewAsync<DeliveryDocumentsCardIndexView>(() => this.CreateView<DeliveryDocumentsCardIndexView>(dictParams), new OpenViewParams
        {
            ViewType = typeof(DeliveryDocumentsCardIndexView).ToString(),
            OpenFullScreen = true,
            Title = this.GetViewTitle("Dostawy", dictParams),
            ShowProgressControl = true,
            ProgressDelay = 0,
            OpenUsingLastFrameParams = UserSettingsHelper.ShouldUseLastFrameParams(container.Resolve<IUserSettingsService>()),
        });
    }

    /// <summary>
    /// Same as the delivery version with the reservation view type and the "Rezerwacje" title base.
    /// </summary>
    private Task<Forte.Handel.Reservations.Views.CardIndex.ReservationDocumentsCardIndexView> ShowReservationCardIndexViewAsync(IDictionary<string, object> dictParams = null)
    {
        return this.appNavigator.Value.ShowViewAsync<Forte.Handel.Reservations.Views.CardIndex.ReservationDocumentsCardIndexView>(() => this.CreateView<Forte.Handel.Reservations.Views.CardIndex.ReservationDocumentsCardIndexView>(dictParams), new OpenViewParams
        {
            ViewType = typeof(Forte.Handel.Reservations.Views.CardIndex.ReservationDocumentsCardIndexView).ToString(),
            OpenFullScreen = true,
            Title = this.GetViewTitle("Rezerwacje", dictParams),
            ShowProgressControl = true,
            ProgressDelay = 0,
            OpenUsingLastFrameParams = UserSettingsHelper.ShouldUseLastFrameParams(container.Resolve<IUserSettingsService>()),
        });
    }

    private Task<IntrastatCardIndexView> ShowIntrastatCardIndexViewAsync()
    {
        return this.appNavigator.Value.ShowViewAsync<IntrastatCardIndexView>(() => this.CreateView<IntrastatCardIndexView>(null), new OpenViewParams
        {
            ViewType = typeof(IntrastatCardIndexView).ToString(),
            OpenFullScreen = true,
            Title = "Intrastat - prezentuje dokumenty, do których użytkownik ma uprawnienie",
            ShowProgressControl = true,
            ProgressDelay = 0,
            OpenUsingLastFrameParams = UserSettingsHelper.ShouldUseLastFrameParams(container.Resolve<IUserSettingsService>()),
        });
    }


    /// <summary>
    /// Resolves the view, hands it the params (null allowed) and returns it. OnViewCreated runs on
    /// the thread pool, so the print operation it stores may not be set yet when the view first
    /// appears.
    /// </summary>
    private T CreateView<T>(IDictionary<string, object> dictParams = null)
        where T : Common.Controls.Views.CardIndexView
    {
        var view = this.container.Resolve<T>();
        view.SetParams(dictParams);
        Task.Run(() => this.OnViewCreated(view));
        return view;
    }

    /// <summary>
    /// Builds the caption from an optional product. Example: "Dostawy" with ProductId 7 whose name
    /// is "Bolt" gives "Dostawy towaru: Bolt". A missing key, null params or no product name
    /// returns the base name unchanged.
    /// </summary>
    private string GetViewTitle(string generalName, IDictionary<string, object> dictParams)
    {
        if (dictParams != null && dictParams.TryGetValue("ProductId", out var productIdValue))
        {
            // The boxed value must be an int, or this cast throws; SingleOrDefault assumes at most
            // one product per id.
            var productId = (int)productIdValue;
            var name = this.productRepository.Value.GetProductsShortIQueryable().Where(p => p.Id == productId).Select(p => p.Name).SingleOrDefault();
            if (name != null)
            {
                return $"{generalName} towaru: {name}";
            }
        }

        return generalName;
    }

    /// <summary>
    /// Builds a context menu helper for the given card-index name and picks its "Toolbar~/!Print"
    /// item; the result may be null when no such item exists.
    /// </summary>
    private CardIndexMenuOperation GetPrintOperation(string viewName)
    {
        return new CardIndexContextMenu(this.cardIndexMenuOperationsRegister, viewName, "ContextMenu").GetSpecificMenuItem(viewName, "Toolbar~/!Print");
    }

    /// <summary>
    /// Stores the print operation for the view's kind; views of any other type leave all three
    /// fields unchanged. Every new view of a kind overwrites the field, so the last one created
    /// wins.
    /// </summary>
    private void OnViewCreated(System.Windows.Controls.Control view)
    {
        if (view is InventoryDocumentsCardIndexView)
        {
            this.printInventoryOperation = this.GetPrintOperation("Magazyn");
        }
        else if (view is Forte.Handel.InventoryDocuments.Views.Documents.InventoryDocumentMasterView)
        {
            this.printInventoryDocumentOperation = this.GetPrintOperation("Dokument magazynowy");
        }
        else if (view is DeliveryDocumentsCardIndexView)
        {
            this.printDeliveryOperation = this.GetPrintOperation("Dostawy");
        }
    }

    /// <summary>
    /// Registers list-level command plugins for the inventory, delivery, Intrastat and position
    /// card-index DTOs. Each call pairs a header and icon with a routed command, two
    /// Func&lt;bool&gt; callbacks and optional gestures; the routed commands are bound to handlers
    /// in RegisterRoutedUICommandsHandlers.
    /// </summary>
    private void RegisterRoutedUICommands()
    {
        // Double click and Enter both run the view command, which checks the viewing permission
        // before opening the form.
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("Przeglądaj", "", InventoryDocumentUICommands.ViewInventoryDocument,
            () => false, () => false, new MouseGesture(MouseAction.LeftDoubleClick), new KeyGesture(Key.Enter));

        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("_Edytuj", "", InventoryDocumentUICommands.EditInventoryDocument,
            () => false, () => true, new KeyGesture(Key.Enter, ModifierKeys.Control));

        this.container.RegisterCommandPluginSeparator<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("Separator1", "-", "", Handel.Interfaces.Commands.InventoryDocuments.InventoryDocumentUICommands.Separator, () => false, () => true);
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("Z_aznacz wszystkie", "", InventoryDocumentUICommands.SelectAll,
            () => false, () => true, new KeyGesture(Key.A, ModifierKeys.Control));
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("Odwróć selekcję", "", InventoryDocumentUICommands.ReverseSelection,
            () => false, () => true, new KeyGesture(Key.I, ModifierKeys.Control));

        this.container.RegisterCommandPluginSeparator<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("Separator2", "-", "", Handel.Interfaces.Commands.InventoryDocuments.InventoryDocumentUICommands.Separator, () => false, () => true);

        // Ctrl+N and Ctrl+Shift+N both reach NewInventoryDocument, handled by
        // NewInventoryDocumentExecuted.
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("_Nowy dokument", "", Handel.Interfaces.Commands.InventoryDocuments.InventoryDocumentUICommands.NewInventoryDocument,
            () => false, () => true, new KeyGesture(Key.N, ModifierKeys.Control), new KeyGesture(Key.N, ModifierKeys.Control | ModifierKeys.Shift));

        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("Kopiuj do s_chowka", "", InventoryDocumentUICommands.CopyToClipboard,
            () => false, () => true, new KeyGesture(Key.C, ModifierKeys.Control));


        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("D_ekretacje", "", Handel.Interfaces.Commands.InventoryDocuments.InventoryDocumentUICommands.InventoryDocumentAttribution,
            () => false, () => true, new KeyGesture(Key.E, ModifierKeys.Control));
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("D_ekretacje", "", Handel.Interfaces.Commands.InventoryDocuments.InventoryDocumentUICommands.InventoryDocAttribution,
            () => false, () => true, new KeyGesture(Key.E, ModifierKeys.Control));

        // Toolbar menus are keyed by card index and menu name, here "Magazyn"; the second "_Nowy"
        // registration also carries the command that runs when the button itself is pressed.
        this.container.RegisterCommandPluginWithMenu<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("_Nowy", "AddIcon2", "Magazyn", "Nowy");
        this.container.RegisterCommandPluginWithCommandAndMenu<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("_Nowy", "AddIcon2", "Magazyn", "Nowy", InventoryDocumentUICommands.NewInventoryDocumentWithMenu);
        this.container.RegisterCommandPluginWithMenu<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("_Operacje", "OperationsIcon", "Magazyn", "Operacje");
        this.container.RegisterCommandPluginWithMenu<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("_Zestawienia", "StatementsIcon", "Magazyn", "Zestawienia");
        this.container.RegisterCommandPluginWithMenu<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("Ekspor_t", "ExportIcon", "Magazyn", "Eksport");
        this.container.RegisterCommandPluginWithMenu<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("Wydruki", "PrintIcon", "Magazyn", "Wydruki");

        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("_Pozycje", "ListCheckIcon", InventoryDocumentUICommands.ShowInventoryDocumentsPositionsCardIndex);
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("Odśwież", "RefreshIcon", CardIndexGridControlCommands.Refresh);
        // The preview toggle is aligned right and bound to ShowPreviewCommand, whose handlers
        // delegate to HtmlPreviewCommandHelper with the card-index DTO type.
        this.container.RegisterCommandPluginWithToggleButton<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>("Podgląd", "", "InventoryDocument", System.Windows.HorizontalAlignment.Right, System.Windows.VerticalAlignment.Center,
            InventoryDocumentUICommands.ShowPreviewCommand, () => true, new KeyGesture(Key.F12, ModifierKeys.Control));

        // dla DeliveryDocument
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocuments.DeliveryDocumentsCardIndexDTO>("Przeglądaj", "", DeliveryDocumentUICommands.ViewDeliveryDocument,
            () => false, () => false, new MouseGesture(MouseAction.LeftDoubleClick), new KeyGesture(Key.Enter));

        // Delivery documents get the same view, edit and selection plugins as inventory documents,
        // bound to their own routed commands.
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocuments.DeliveryDocumentsCardIndexDTO>("_Edytuj", "", DeliveryDocumentUICommands.EditDeliveryDocument,
            () => false, () => true, new KeyGesture(Key.Enter, ModifierKeys.Control));

        this.container.RegisterCommandPluginSeparator<Handel.Interfaces.DTO.InventoryDocuments.DeliveryDocumentsCardIndexDTO>("Separator1", "-", "", Handel.Interfaces.Commands.InventoryDocuments.DeliveryDocumentUICommands.Separator, () => false, () => true);
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocuments.DeliveryDocumentsCardIndexDTO>("Z_aznacz wszystkie", "", DeliveryDocumentUICommands.SelectAll,
            () => false, () => true, new KeyGesture(Key.A, ModifierKeys.Control));
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocuments.DeliveryDocumentsCardIndexDTO>("Odwróć selekcję", "", DeliveryDocumentUICommands.ReverseSelection,
            () => false, () => true, new KeyGesture(Key.I, ModifierKeys.Control));

        this.container.RegisterCommandPluginWithMenu<Handel.Interfaces.DTO.InventoryDocuments.DeliveryDocumentsCardIndexDTO>("_Zestawienia", "StatementsIcon", "Dostawy", "Zestawienia");
        this.container.RegisterCommandPluginWithMenu<Handel.Interfaces.DTO.InventoryDocuments.DeliveryDocumentsCardIndexDTO>("_Operacje", "OperationsIcon", "Dostawy", "Operacje");
        this.container.RegisterCommandPluginWithMenu<Handel.Interfaces.DTO.InventoryDocuments.DeliveryDocumentsCardIndexDTO>("Wydruki", "PrintIcon", "Dostawy", "Wydruki");

        // Delivery and Intrastat exports are both handled by ExportDeliveryDocumentExecuted.
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocuments.DeliveryDocumentsCardIndexDTO>("Ekspor_t", "ExportIcon", DeliveryDocumentUICommands.ExportDeliveryDocument, () => true, () => false);
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocuments.DeliveryDocumentsCardIndexDTO>("Odśwież", "RefreshIcon", CardIndexGridControlCommands.Refresh);

        /// dla Intrastat
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocuments.IntrastatCardIndexDTO>("Ekspor_t", "ExportIcon", Handel.Interfaces.Commands.InventoryDocuments.IntrastatUICommands.ExportIntrastat, () => true, () => false);
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocuments.IntrastatCardIndexDTO>("Odśwież", "RefreshIcon", CardIndexGridControlCommands.Refresh);
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocuments.IntrastatCardIndexDTO>("Przeglądaj", "", Handel.Interfaces.Commands.InventoryDocuments.IntrastatUICommands.ViewDocument,
            () => false, () => false, new MouseGesture(MouseAction.LeftDoubleClick), new KeyGesture(Key.Enter));

        /// dla Pozycji
        this.container.RegisterCommandPluginWithMenu<Handel.Interfaces.DTO.InventoryDocumentPositionsCardIndexDTO>("Ekspor_t", "ExportIcon", "Magazyn - pozycje", "Eksport");
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocumentPositionsCardIndexDTO>("Odśwież", "RefreshIcon", CardIndexGridControlCommands.Refresh);
        this.container.RegisterCommandPlugin<Handel.Interfaces.DTO.InventoryDocumentPositionsCardIndexDTO>("Przeglądaj", "", InventoryDocumentUICommands.ViewInventoryDocumentFromPositionCardIndex,
            () => false, () => false, new MouseGesture(MouseAction.LeftDoubleClick), new KeyGesture(Key.Enter));

    }

    /// <summary>
    /// Binds each routed command to an Executed and a CanExecute handler through the shell
    /// navigator. Several handlers are shared: selection and clipboard handlers serve both card
    /// indexes, and the Intrastat export reuses the delivery export.
    /// </summary>
    private void RegisterRoutedUICommandsHandlers()
    {
        // Dokument magazynowy
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.NewInventoryDocument, this.NewInventoryDocumentExecuted, this.CanExecuteNewInventoryDocument);
        // CanExecuteNewInventoryDocument has two overloads; the routed-event signature chosen here
        // checks permission, while the object-parameter overload used by the menu DelegateCommand
        // always returns true.
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.NewInventoryDocumentWithMenu, this.NewInventoryDocumentExecutedWithMenu, this.CanExecuteNewInventoryDocumentWithMenu);
        // The temporary new-document command shares the permission check of the normal one but
        // opens the master view without the checks in CardIndexOpenFormExecuted.
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.TempNewInventoryDocument, this.TempNewInventoryDocumentExecuted, this.CanExecuteNewInventoryDocument);
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.EditTempInventoryDocument, this.TempEditInventoryDocumentExecuted, this.CanExecuteEditInventoryDocument);
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.ViewInventoryDocument, this.ViewInventoryDocumentExecuted, this.CanExecuteViewInventoryDocument);
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.EditInventoryDocument, this.EditInventoryDocumentExecuted, this.CanExecuteEditInventoryDocument);
        // Print commands on the lists replay print operations captured by OnViewCreated rather
        // than printing directly.
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.PrintInventoryDocument, this.PrintInventoryDocumentExecuted, this.CanExecutePrintInventoryDocument);

        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.SelectAll, this.SelectAllExecuted, this.CanExecuteSelectAll);
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.ReverseSelection, this.ReverseSelectionExecuted, this.CanExecuteReverseSelection);
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.CopyToClipboard, this.CopyToClipboardExecuted, this.CanExecuteCopyToClipboard);

        // Dekretacje
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.InventoryDocAttribution, this.InventoryDocAttributionExecuted, this.CanExecuteInventoryDocAttribution);

        // Rozszerzone widoki
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.ShowInventoryDocumentsPositionsCardIndex, this.InventoryDocumentsPostitionsCardIndexExecuted, this.CanExecuteInventoryDocumentsPositionsCardIndex);

        //Podgląd
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.ShowPreviewCommand,
            (sender, e) => Common.Business.ViewLayer.HtmlPreview.HtmlPreviewCommandHelper.Execute<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>(e, container),
            (sender, e) => Common.Business.ViewLayer.HtmlPreview.HtmlPreviewCommandHelper.CanExecute<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>(e, container));

        // Dokumenty dostaw
        this.shellNavigator.Value.RegisterCommand(DeliveryDocumentUICommands.ShowDeliveryDocuments, this.ShowDeliveryDocumentsExecuted, this.CanExecuteShowDeliveryDocuments);
        this.shellNavigator.Value.RegisterCommand(DeliveryDocumentUICommands.ViewDeliveryDocument, this.ViewDeliveryDocumentExecuted, this.CanExecuteViewDeliveryDocument);
        this.shellNavigator.Value.RegisterCommand(DeliveryDocumentUICommands.EditDeliveryDocument, this.EditDeliveryDocumentExecuted, this.CanExecuteEditDeliveryDocument);
        this.shellNavigator.Value.RegisterCommand(DeliveryDocumentUICommands.PrintDeliveryDocument, this.PrintDeliveryDocumentExecuted, this.CanExecutePrintDeliveryDocument);
        this.shellNavigator.Value.RegisterCommand(DeliveryDocumentUICommands.SelectAll, this.SelectAllExecuted, this.CanExecuteSelectAll);
        this.shellNavigator.Value.RegisterCommand(DeliveryDocumentUICommands.ReverseSelection, this.ReverseSelectionExecuted, this.CanExecuteReverseSelection);
        this.shellNavigator.Value.RegisterCommand(DeliveryDocumentUICommands.ExportDeliveryDocument, this.ExportDeliveryDocumentExecuted, this.CanExecuteExportDeliveryDocument);

        //Intrastat
        this.shellNavigator.Value.RegisterCommand(Handel.Interfaces.Commands.InventoryDocuments.IntrastatUICommands.ExportIntrastat, this.ExportDeliveryDocumentExecuted, this.CanExecuteExportDeliveryDocument);
        // Viewing from the Intrastat list opens the document by its IdMg through the navigator,
        // not through the form handler above.
        this.shellNavigator.Value.RegisterCommand(Handel.Interfaces.Commands.InventoryDocuments.IntrastatUICommands.ViewDocument, this.ViewDocument, this.CanExecuteViewDocument);

        // Dodaj wymiary pozycji
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.ShowAnaliticalDimensionsOfPositions, this.ShowAnaliticalDimensionsOfInventoryDocumentPositions, this.CanExecuteShowAnaliticalDimensionsOfInventoryDocumentPositions);

        // Dekretacja
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.InventoryDocumentAttribution, this.InventoryDocumentAttributionExecuted, this.CanExecuteInventoryDocumentAttribution);
        // Usuń pozycję
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.DeleteInventoryPosition, this.DeleteInventoryPositionExecuted, this.CanExecuteDeleteInventoryPosition);
        // Create trade document
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.CreateTradeDocument, this.CreateTradeDocumentExecuted, this.CanExecuteCreateTradeDocument);
        //Korekta
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.InventoryDocumentCorrection, this.InventoryDocumentCorrectionExecuted, this.CanExecuteInventoryDocumentCorrection);

        // Z pozycji
        this.shellNavigator.Value.RegisterCommand(InventoryDocumentUICommands.ViewInventoryDocumentFromPositionCardIndex, this.ViewDocumentFromPositionCardIndexExecuted, this.CanExecuteViewDocumentFromPositionsCardIndex);
    }

    private void CanExecuteViewDocument(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = true;
    }

    /// <summary>
    /// Takes the current Intrastat row, unwrapping the DevExpress proxy used for rows read from
    /// another thread to its OriginalRow, or using the item itself. Any parameter or row of another
    /// type does nothing.
    /// </summary>
    private void ViewDocument(object sender, ExecutedRoutedEventArgs e)
    {
        var documentView = e.Parameter as CardIndexCommandParam;
        if (documentView != null)
        {
            var currentItem = (e.Parameter as CardIndexCommandParam)?.CurrentItem;
            var document = ((currentItem as DevExpress.Data.Async.Helpers.ReadonlyThreadSafeProxyForObjectFromAnotherThread)?.OriginalRow ?? currentItem) as
                Sage.PL.Handel.Interfaces.DTO.InventoryDocuments.IntrastatCardIndexDTO;

            if (document != null)
            {
                this.hmfNavigator.Value.OpenInventoryDocument(document.IdMg, true);
            }
        }
    }

    /// <summary>
    /// Enabled only for an issued, read-only document that is neither canceled nor flagged
    /// HmImported; missing lock information skips that last test. When any test fails, CanExecute
    /// keeps its incoming value, false by default in WPF.
    /// </summary>
    private void CanExecuteInventoryDocumentCorrection(object sender, CanExecuteRoutedEventArgs e)
    {
        var parameter = e.Parameter as Sage.PL.App.Interfaces.DTO.DetailsViewCommandParam;
        if (parameter == null)
        {
            e.CanExecute = false;
            return;
        }

        var detailsViewModel = parameter.GetInterface<IDocumentBaseViewModel<IInventoryDocumentDTO>>();
        var lockedCheckVM = parameter.GetInterface<ILockAndReadOnlyCheck>();
        // GetInterface may return null for the document view model, and its members are read here
        // without a check.
        if (!detailsViewModel.IsIssued || !detailsViewModel.IsReadOnly || (lockedCheckVM != null && (lockedCheckVM.IsCancelled || lockedCheckVM.HmImported)))
        {
            return;
        }
        e.CanExecute = true;
    }

    private void CanExecuteViewDocumentFromPositionsCardIndex(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = true;
    }

    /// <summary>
    /// Asks the navigator to create a correction for the saved document's id; a document without an
    /// id is ignored.
    /// </summary>
    private void InventoryDocumentCorrectionExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        var parameter = e.Parameter as Sage.PL.App.Interfaces.DTO.DetailsViewCommandParam;
        if (parameter == null)
        {
            return;
        }

        var detailsViewModel = parameter.GetInterface<IDocumentBaseViewModel<IInventoryDocumentDTO>>();
        if (!detailsViewModel.Id.HasValue)
        {
            return;
        }
        this.hmfNavigator.Value.CreateCorrectionInventoryDocument(detailsViewModel.Id.Value);
    }

    /// <summary>
    /// Delivery list access follows the same switch, selector and permission rules as its
    /// navigation item.
    /// </summary>
    private void CanExecuteShowDeliveryDocuments(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = this.CheckCanViewDeliveryDocumentsCardIndex();
    }

    private void ShowDeliveryDocumentsExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        this.ShowDeliveryCardIndexViewAsync();
    }

    /// <summary>
    /// Delete is enabled only for a master view model that is not issued and whose positions view
    /// model allows removing the selected positions; every other case ends with false.
    /// </summary>
    private void CanExecuteDeleteInventoryPosition(object sender, CanExecuteRoutedEventArgs e)
    {
        if (e.Parameter is Sage.PL.App.Interfaces.DTO.DetailsViewCommandParam parameter)
        {
            if (parameter.Parent is InventoryDocumentMasterViewModel detailsViewModel)
            {
                if (detailsViewModel.IsIssued == false && detailsViewModel.PositionsViewModel.RemoveSelectedPositionsCommand.CanExecute(null))
                {
                    e.CanExecute = true;
                    return;
                }
                e.CanExecute = false;
            }
        }
        e.CanExecute = false;
    }

    /// <summary>
    /// The casts assume CanExecute has already approved the parameter: a parameter or parent of
    /// another type throws here instead of being skipped.
    /// </summary>
    private void DeleteInventoryPositionExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        (((Sage.PL.App.Interfaces.DTO.CommandParameterWithParent)e.Parameter as Sage.PL.App.Interfaces.DTO.DetailsViewCommandParam).Parent as Sage.PL.InventoryDocuments.ApplicationLayer.ViewModels.Documents.InventoryDocumentMasterViewModel).PositionsViewModel.RemoveSelectedPositionsCommand.Execute(null);
    }

    /// <summary>
    /// Disabled for unissued documents, status 16 or 32, no current item, missing lock info, an
    /// editable form or a canceled document. A parameter that is not a DetailsViewCommandParam
    /// skips all checks and yields true.
    /// </summary>
    private void CanExecuteCreateTradeDocument(object sender, CanExecuteRoutedEventArgs e)
    {
        if (e.Parameter is Sage.PL.App.Interfaces.DTO.DetailsViewCommandParam parameter)
        {
            if (parameter.Parent is IIssuableDocument issuableDocument)
            {
                if (issuableDocument.IsIssued == false || issuableDocument.DocumentStatus == 16 || issuableDocument.DocumentStatus == 32)
                {
                    e.CanExecute = false;
                    return;
                }
            }

            ICurrentItemTracking currentItemTracking = parameter.GetInterface<ICurrentItemTracking>();
            if ((currentItemTracking == null || currentItemTracking.GetCurrentItemId() == null))
            {
                e.CanExecute = false;
                return;
            }

            var lockedCheckVM = parameter.GetInterface<ILockAndReadOnlyCheck>();
            if (lockedCheckVM == null || lockedCheckVM.IsReadOnly == false || lockedCheckVM.IsCancelled == true)
            {
                e.CanExecute = false;
                return;
            }
        }
        e.CanExecute = true;
    }

    /// <summary>
    /// Publishes the saved document and, when Publish returns 0 with entries in errors, opens a
    /// document from the first entry: purchase for MMkm, sales for MM. An id of 0 returns early.
    /// </summary>
    private void CreateTradeDocumentExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        var parameter = (e.Parameter as Sage.PL.App.Interfaces.DTO.DetailsViewCommandParam);

        ICurrentItemTracking currentItemTracking = parameter?.GetInterface<ICurrentItemTracking>();
        if ((currentItemTracking != null && currentItemTracking.GetCurrentItemId() != null))
        {
            if ((int)currentItemTracking.GetCurrentItemId() == 0)
            {
                return;
            }

            // The parent is cast without a type check, so it must be a CommandParameterWithParent;
            // a parent that is not IIssuableDocument makes the method do nothing.
            var issuableDocument = ((Sage.PL.App.Interfaces.DTO.CommandParameterWithParent)parameter).Parent as IIssuableDocument;
            List<int> errors = new List<int>();
            if (issuableDocument != null && issuableDocument.Publish(errors) == 0 && errors.Count > 0)
            {
                var navigator = container.Resolve<Handel.Interfaces.HmfInterop.IHmfNavigator>();
                if (issuableDocument is Sage.PL.InventoryDocuments.ApplicationLayer.ViewModels.Documents.InventoryDocumentMasterViewModel invDocumentVM)
                {
                    var trader = errors[0];
                    if (invDocumentVM.DocumentType.Type == HandelBusinessLayer.Enums.DocumentTypeEnum.MMkm)
                    {
                        navigator.OpenPurchaseDocument(trader, true);
                    }

                    if (invDocumentVM.DocumentType.Type == HandelBusinessLayer.Enums.DocumentTypeEnum.MM)
                    {
                        navigator.OpenSalesDocument(trader, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True only for a saved, read-only form. Example: id 15 with IsReadOnly true gives true; id 0,
    /// or an editable form, gives false; a null parameter or missing interfaces give false.
    /// </summary>
    private bool IsItemSaved(Sage.PL.App.Interfaces.DTO.DetailsViewCommandParam parameter)
    {
        if (parameter != null)
        {
            ICurrentItemTracking currentItemTracking = parameter.GetInterface<ICurrentItemTracking>();
            ILockAndReadOnlyCheck lockAndReadOnlyCheck = parameter.GetInterface<ILockAndReadOnlyCheck>();
            if (currentItemTracking != null && currentItemTracking.GetCurrentItemId() != null && lockAndReadOnlyCheck != null)
            {
                return ((int)currentItemTracking.GetCurrentItemId()) > 0 && lockAndReadOnlyCheck.IsReadOnly;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens attribution for the current document id with the same fixed second argument as the
    /// list variant.
    /// </summary>
    private void InventoryDocumentAttributionExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        var parameter = (e.Parameter as Sage.PL.App.Interfaces.DTO.DetailsViewCommandParam);
        if (parameter != null)
        {
            ICurrentItemTracking currentItemTracking = parameter.GetInterface<ICurrentItemTracking>();
            if ((currentItemTracking != null && currentItemTracking.GetCurrentItemId() != null))
            {
                var detailsCurrentItemId = (int)currentItemTracking.GetCurrentItemId();
                this.hmfNavigator.Value.OpenDocumentAttribution(detailsCurrentItemId, 33);
            }
        }
    }

    /// <summary>
    /// Attribution on the form requires the item to be saved and read-only, as decided by
    /// IsItemSaved.
    /// </summary>
    private void CanExecuteInventoryDocumentAttribution(object sender, CanExecuteRoutedEventArgs e)
    {
        var parameter = (e.Parameter as Sage.PL.App.Interfaces.DTO.DetailsViewCommandParam);
        e.CanExecute = this.IsItemSaved(parameter);
    }

    /// <summary>
    /// CurrentItemId &gt; 0 is false for null under lifted comparison, so .Value below is read only
    /// when an id is set.
    /// </summary>
    private void InventoryDocAttributionExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        CardIndexCommandParam parameter = (e.Parameter as Sage.PL.App.Interfaces.DTO.CardIndexCommandParam);
        if (parameter != null && parameter.CurrentItemId > 0)
        {
            int detailsCurrentItemId = (e.Parameter as Sage.PL.App.Interfaces.DTO.CardIndexCommandParam).CurrentItemId.Value;
            this.hmfNavigator.Value.OpenDocumentAttribution(detailsCurrentItemId, 33);
        }
    }

    private void CanExecuteInventoryDocAttribution(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = true;
    }

    /// <summary>
    /// Disabled without the viewing permission; the tooltip is set only when the source is exactly
    /// CommandButton, since GetType() equality excludes subclasses.
    /// </summary>
    private void CanExecuteInventoryDocumentsPositionsCardIndex(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = this.VerifyAccess("{'Lorvomex':'2316','LorvomexERP':'HMF2316'}");
        if (!e.CanExecute)
        {
            if (e.OriginalSource.GetType() == typeof(Common.Controls.CommandButton))
            {
                var button = (Common.Controls.CommandButton)e.OriginalSource;
                button.ToolTip = "Użytkownik nie ma prawa przeglądania danych dokumentów magazynowych";
            }
        }
    }

    /// <summary>
    /// Needs a current item, the document view model and dirty-checking. Read-only or clean forms
    /// pass; an issuable parent then swaps in the permission for approved or unconfirmed documents,
    /// and missing lock info or a canceled document disables the command. Example: an issued, clean
    /// document uses the approved-position permission.
    /// </summary>
    private void CanExecuteShowAnaliticalDimensionsOfInventoryDocumentPositions(object sender, CanExecuteRoutedEventArgs e)
    {
        var parameter = (e.Parameter as Sage.PL.App.Interfaces.DTO.DetailsViewCommandParam);
        if (parameter != null)
        {
            ICurrentItemTracking currentItemTracking = parameter.GetInterface<ICurrentItemTracking>();
            if ((currentItemTracking != null && currentItemTracking.GetCurrentItemId() != null))
            {
                IDirtyChecking dirtyChecking = parameter.GetInterface<IDirtyChecking>();
                var item = parameter.GetInterface<IDocumentBaseViewModel<IInventoryDocumentDTO>>();
                if (item != null && dirtyChecking != null)
                {
                    e.CanExecute = item.IsReadOnly || !dirtyChecking.IsDirty;

                    if (e.CanExecute && ((Sage.PL.App.Interfaces.DTO.CommandParameterWithParent)parameter).Parent is IIssuableDocument)
                    {
                        IIssuableDocument issuableDocument = (IIssuableDocument)((Sage.PL.App.Interfaces.DTO.CommandParameterWithParent)parameter).Parent;
                        e.CanExecute = issuableDocument.IsIssued ? this.CheckCanChangeApprovedPositionDimensioning() : this.CheckCanChangeUnconfirmedPositionDimensioning();
                        var detailsVM = parameter.GetInterface<ILockAndReadOnlyCheck>();
                        if (detailsVM == null || detailsVM.IsCancelled == true)
                        {
                            e.CanExecute = false;
                        }
                    }
                    return;
                }
            }
        }
        e.CanExecute = false;
    }

    /// <summary>
    /// Opens the dimensioning view full screen for the current document id, which also serves as
    /// its ContentId, and opens the view with the true flag.
    /// </summary>
    private void ShowAnaliticalDimensionsOfInventoryDocumentPositions(object sender, ExecutedRoutedEventArgs e)
    {
        var parameter = (e.Parameter as Sage.PL.App.Interfaces.DTO.DetailsViewCommandParam);
        if (parameter != null)
        {
            ICurrentItemTracking currentItemTracking = parameter.GetInterface<ICurrentItemTracking>();
            if ((currentItemTracking != null && currentItemTracking.GetCurrentItemId() != null))
            {
                var documentId = (int)currentItemTracking.GetCurrentItemId();
                this.appNavigator.Value.ShowViewAsync<Sage.PL.Forte.Handel.InventoryDocuments.Views.Documents.InventoryDocumentPositionsDimensioningView>(() =>
                {
                    var view = this.container.Resolve<Sage.PL.Forte.Handel.InventoryDocuments.Views.Documents.InventoryDocumentPositionsDimensioningView>();
                    view.Open(documentId, true);
                    return view;
                }, new OpenViewParams { OpenFullScreen = true, ContentId = documentId, ViewType = "DimensioningInventoryDocumentPositions", OpenNewIfExists = false, Size = new System.Windows.Size(800, 550) });
            }
        }
    }

    private bool CheckCanChangeUnconfirmedPositionDimensioning()
    {
        return this.VerifyAccess("{'Lorvomex':'2372','LorvomexERP':'HMF2372'}");
    }

    private bool CheckCanChangeApprovedPositionDimensioning()
    {
        return this.VerifyAccess("{'Lorvomex':'2373','LorvomexERP':'HMF2373'}");
    }

    /// <summary>
    /// Opens the parent document of a position row, whose Super value is the document id. The args
    /// object is built only to record that id as last viewed; the document itself opens through the
    /// navigator with the false flag.
    /// </summary>
    private void ViewDocumentFromPositionCardIndexExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        if (e.Parameter is CardIndexCommandParam parameter)
        {
            var currentItem = (e.Parameter as Sage.PL.App.Interfaces.DTO.CardIndexCommandParam)?.CurrentItem;
            // Rows coming through the DevExpress thread-safe proxy are unwrapped to OriginalRow
            // before the type test; other rows are tested directly.
            var document = ((currentItem as DevExpress.Data.Async.Helpers.ReadonlyThreadSafeProxyForObjectFromAnotherThread)?.OriginalRow ?? currentItem) as Sage.PL.Handel.Interfaces.DTO.InventoryDocumentPositionsCardIndexDTO;

            if (document != null)
            {
                var cardIndexParams = e.Parameter as Sage.PL.App.Interfaces.DTO.CardIndexCommandParam;
                var args = new OpenEditFormArgs("Dokument magazynowy", FormState.Open, cardIndexParams.Sources.ToArray())
                {
                    ItemId = document.Super
                };
                this.lastViewedItemsRepository.Value.SaveLastViewedItemsAsync("Dokument magazynowy", args.ItemId);

                this.hmfNavigator.Value.OpenInventoryDocument(document.Super, false);
            }
        }
    }

    private void CanExecuteExportDeliveryDocument(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = true;
    }

    /// <summary>
    /// Serves both the delivery and the Intrastat export; parameters that are not
    /// CardIndexCommandParam are ignored, and a missing permission shows a warning naming the user.
    /// </summary>
    private void ExportDeliveryDocumentExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        if (e.Parameter is CardIndexCommandParam)
        {
            if (!this.VerifyAccess("{'Lorvomex':'2060','LorvomexERP':'HMF2060'}"))
            {
                this.showMessageService.Value.ShowWarning($"Użytkownik {this.loginService.Value.CurrentUser.Login} nie ma prawa do przeprowadzania operacji importu lub eksportu danych.");
                return;
            }
            var exportView = (e.Parameter as CardIndexCommandParam).GetInterface<IExport>();
            if (exportView != null)
            {
                if (this.VerifyAccess("{'Lorvomex':'2060','LorvomexERP':'HMF2060'}"))
                {
                    exportView.ExportGridDataToExcel();
                }
            }
        }
    }

    /// <summary>
    /// Gets the card-index control from the event sender through VisualTreeHelpers; callers use ?.
    /// so that a null result just skips the action.
    /// </summary>
    private CardIndexControl CardIndexControlCast(object sender)
    {
        return VisualTreeHelpers.Ensure<CardIndexControl>(sender);
    }

    private void CanExecuteCopyToClipboard(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = true;
    }

    private void CopyToClipboardExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        this.CardIndexControlCast(sender)?.CopyToClipboard();
    }

    private void CanExecuteSelectAll(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = true;
    }

    private void SelectAllExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        this.CardIndexControlCast(sender)?.SelectAll();
    }

    private void CanExecuteReverseSelection(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = true;
    }

    private void ReverseSelectionExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        this.CardIndexControlCast(sender)?.ReverseSelection();
    }

    /// <summary>
    /// Enabled only when the list has a current item with a positive id; other parameter types
    /// leave CanExecute unchanged.
    /// </summary>
    private void CanExecutePrintInventoryDocument(object sender, CanExecuteRoutedEventArgs e)
    {
        if (e.Parameter is CardIndexCommandParam param)
        {
            e.CanExecute = param.CurrentItemId > 0;
        }
    }

    /// <summary>
    /// Points the captured warehouse print operation at the list's sources and runs it; nothing
    /// happens before a "Magazyn" card index has been created.
    /// </summary>
    private void PrintInventoryDocumentExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        var cardIndexParams = e.Parameter as CardIndexCommandParam;
        if (this.printInventoryOperation != null && this.printInventoryOperation.CommandParameter != null && cardIndexParams != null)
        {
            this.printInventoryOperation.CommandParameter.SetSources(cardIndexParams.Sources);
            this.printInventoryOperation.Command.Execute(this.printInventoryOperation.CommandParameter);
        }
    }

    private void CanExecuteViewDeliveryDocument(object sender, CanExecuteRoutedEventArgs e)
    {
        if (e.Parameter is CardIndexCommandParam param)
        {
            e.CanExecute = param.CurrentItemId > 0;
        }
    }

    /// <summary>
    /// Checks the delivery viewing permission first, then opens "Dokument dostawy" in Open mode and
    /// records it under "Dostawy"; that form name is not among those CardIndexOpenFormExecuted
    /// accepts.
    /// </summary>
    private void ViewDeliveryDocumentExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        if (!this.VerifyAccess("{'Lorvomex':'2361','LorvomexERP':'HMF2361'}"))
        {
            this.showMessageService.Value.ShowWarning($"Użytkownik '{this.loginService.Value.CurrentUser.Login}' nie ma prawa przeglądania danych dokumentów dostaw.");
            return;
        }

        if (e.Parameter is CardIndexCommandParam parameter)
        {
            var cardIndexParams = e.Parameter as CardIndexCommandParam;
            var args = new OpenEditFormArgs("Dokument dostawy", FormState.Open, cardIndexParams.Sources);
            this.lastViewedItemsRepository.Value.SaveLastViewedItemsAsync("Dostawy", args.ItemId);
            this.cardIndexFormsNavigator.OpenForm(args);
        }
    }

    private void CanExecuteViewInventoryDocument(object sender, CanExecuteRoutedEventArgs e)
    {
        if (e.Parameter is CardIndexCommandParam param)
        {
            e.CanExecute = param.CurrentItemId > 0;
        }
    }

    /// <summary>
    /// The form name matches the one CardIndexOpenFormExecuted serves; last viewed is recorded
    /// under "Magazyn" before the form navigator is asked to open it.
    /// </summary>
    private void ViewInventoryDocumentExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        if (!this.VerifyAccess("{'Lorvomex':'2316','LorvomexERP':'HMF2316'}"))
        {
            this.showMessageService.Value.ShowWarning($"Użytkownik '{this.loginService.Value.CurrentUser.Login}' nie ma prawa przeglądania danych dokumentów magazynowych.");
            return;
        }

        if (e.Parameter is CardIndexCommandParam parameter)
        {
            var cardIndexParams = e.Parameter as CardIndexCommandParam;
            var args = new OpenEditFormArgs("Dokument magazynowy", FormState.Open, cardIndexParams.Sources);
            this.lastViewedItemsRepository.Value.SaveLastViewedItemsAsync("Magazyn", args.ItemId);
            this.cardIndexFormsNavigator.OpenForm(args);
        }
    }

    /// <summary>
    /// Unlike the other list checks, this one also sets false when the parameter is of another
    /// type.
    /// </summary>
    private void CanExecuteEditInventoryDocument(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = e.Parameter is CardIndexCommandParam param && param.CurrentItemId > 0;
    }

    private object GetCurrentValue(CardIndexCommandParam param, string columnName)
    {
        var currentItem = param?.CurrentItem;
        if (currentItem == null)
        {
            return null;
        }

        if (ReflectionHelper.GetFieldInfo(currentItem.GetType(), "OriginalRow") == null)
        {
            return null;
        }

        var orginalRow = ReflectionHelper.GetFieldValue(currentItem, "OriginalRow");

        if (ReflectionHelper.GetPropertyInfo(orginalRow.GetType(), columnName) == null)
        {
            return null;
        }

        return ReflectionHelper.GetPropertyValue(orginalRow, columnName);
    }

    /// <summary>
    /// Without the edit permission or a card-index parameter this returns silently, with no
    /// warning.
    /// </summary>
    private void EditInventoryDocumentExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        if (e.Parameter is CardIndexCommandParam && this.VerifyAccess("{'Lorvomex':'2315','LorvomexERP':'HMF2315'}"))
        {
            var cardIndexParams = e.Parameter as CardIndexCommandParam;
            var args = new OpenEditFormArgs("Dokument magazynowy", FormState.Edit, cardIndexParams.Sources);
            this.lastViewedItemsRepository.Value.SaveLastViewedItemsAsync("Magazyn", args.ItemId);
            this.cardIndexFormsNavigator.OpenForm(args);
        }
    }

    /// <summary>
    /// Disabled without the permission for issuing inventory documents; an exact CommandButton
    /// source also gets a tooltip explaining why.
    /// </summary>
    private void CanExecuteNewInventoryDocument(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = this.VerifyAccess("{'Lorvomex':'2318','LorvomexERP':'HMF2318'}");
        if (!e.CanExecute)
        {
            if (e.OriginalSource.GetType() == typeof(Common.Controls.CommandButton))
            {
                var button = (Common.Controls.CommandButton)e.OriginalSource;
                button.ToolTip = "Użytkownik nie ma prawa do wystawiania dokumentów magazynowych";
            }
        }
    }

    private void CanExecuteNewInventoryDocumentWithMenu(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = true;
    }

    /// <summary>
    /// Used by the menu DelegateCommand; permission and inventory checks happen later in
    /// NewDocumentActionAllowed.
    /// </summary>
    private bool CanExecuteNewInventoryDocument(object param)
    {
        return true;
    }

    /// <summary>
    /// Menu path: the helper opens the new-document form from the operation parameter, calling
    /// NewDocumentActionAllowed through the VerifyAccess callback.
    /// </summary>
    private void NewInventoryDocumentExecuted(CardIndexOperationCommandParam cardIndexCommandParam)
    {
        this.newDocumentHelper.Value.ShowNewDocumentForm(cardIndexCommandParam, new Handel.ApplicationLayer.Services.NewDocumentContext("Dokument magazynowy")
        {
            VerifyAccess = () => this.NewDocumentActionAllowed(),
        });
    }

    /// <summary>
    /// Routed-command path; the helper either opens the form or shows a menu, with the same
    /// callback.
    /// </summary>
    private void NewInventoryDocumentExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        this.newDocumentHelper.Value.ShowNewDocumentFormElseMenu<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO, InventoryDocumentKind>(sender, e, new Handel.ApplicationLayer.Services.NewDocumentContext("Dokument magazynowy")
        {
            VerifyAccess = () => this.NewDocumentActionAllowed(),
        });
    }

    /// <summary>
    /// Opens the positions card index named "Magazyn - pozycje" and passes the list parameter, or
    /// null when it is of another type.
    /// </summary>
    private void InventoryDocumentsPostitionsCardIndexExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        this.cardIndexPositionsNavigator.Value.ShowCardIndexPositionsView<InventoryDocumentsPositionsCardIndexView>("Magazyn - pozycje", e.Parameter as Sage.PL.App.Interfaces.DTO.CardIndexCommandParam);
    }

    /// <summary>
    /// Identical context to the plain routed path; only the bound command differs.
    /// </summary>
    private void NewInventoryDocumentExecutedWithMenu(object sender, ExecutedRoutedEventArgs e)
    {
        this.newDocumentHelper.Value.ShowNewDocumentFormElseMenu<Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO, InventoryDocumentKind>(sender, e, new Handel.ApplicationLayer.Services.NewDocumentContext("Dokument magazynowy")
        {
            VerifyAccess = () => this.NewDocumentActionAllowed()
        });
    }

    private bool NewDocumentActionAllowed()
    {
        return this.NewDocumentActionAllowed("{'Lorvomex':'2318','LorvomexERP':'HMF2318'}", "magazynowych");
    }

    /// <summary>
    /// Returns false with a warning when the permission is missing (jakich fills the message, e.g.
    /// "magazynowych") or when no inventory is selected, i.e. GetSelectedInventory returns 0 or
    /// less.
    /// </summary>
    private bool NewDocumentActionAllowed(string operation, string jakich)
    {
        if (!this.VerifyAccess(operation))
        {
            this.showMessageService.Value.ShowWarning($"Użytkownik '{this.loginService.Value.CurrentUser.Login}' nie ma prawa do wystawiania dokumentów {jakich}.");
            return false;
        }
        if (this.hmfContextManager.Value.GetSelectedInventory() <= 0)
        {
            this.showMessageService.Value.ShowWarning("Nie wybrano magazynu");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Opens an empty master view resolved from the container, not from the pool, and skips every
    /// check in CardIndexOpenFormExecuted. args carries only the form name, so the ids below are
    /// whatever HasParam reports for it.
    /// </summary>
    private void TempNewInventoryDocumentExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        var args = new OpenEditFormArgs("Dokument magazynowy");


        this.appNavigator.Value.ShowViewAsync<Forte.Handel.InventoryDocuments.Views.Documents.InventoryDocumentMasterView>(delegate
        {
            var detailsView = this.container.Resolve<Forte.Handel.InventoryDocuments.Views.Documents.InventoryDocumentMasterView>();
            var DetailsViewModel = (Sage.PL.InventoryDocuments.ApplicationLayer.ViewModels.Documents.InventoryDocumentMasterViewModel)detailsView.DataContext;
            this.OnViewCreated(detailsView);

            int? kindId = args.HasParam("KindId") ? (int?)args["KindId"] : null;
            int? catalogId = args.HasParam("CatalogId") ? (int?)args["CatalogId"] : null;
            int? documentTypeId = args.HasParam("DocumentTypeId") ? (int?)args["DocumentTypeId"] : null;

            var param = new Sage.PL.Handel.Interfaces.DTO.NewDocumentParameters
            {
                KindId = kindId,
                CatalogId = catalogId,
                DocumentTypeId = documentTypeId,
            };

            DetailsViewModel.NewDocument(param);

            return detailsView;
        }, new OpenViewParams
        {
            ViewType = typeof(Forte.Handel.InventoryDocuments.Views.Documents.InventoryDocumentMasterView).ToString(),
            OpenUsingLastFrameParams = true,
            Size = new System.Windows.Size(800, 700),
            Position = new System.Windows.Point(10, 10),

            ProgressDelay = 0,
        });
    }

    /// <summary>
    /// Same as EditInventoryDocumentExecuted: edit permission, Edit mode and last viewed recorded
    /// under "Magazyn".
    /// </summary>
    private void TempEditInventoryDocumentExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        if (e.Parameter is CardIndexCommandParam && this.VerifyAccess("{'Lorvomex':'2315','LorvomexERP':'HMF2315'}"))
        {
            var cardIndexParams = e.Parameter as CardIndexCommandParam;
            var args = new OpenEditFormArgs("Dokument magazynowy", FormState.Edit, cardIndexParams.Sources);
            this.lastViewedItemsRepository.Value.SaveLastViewedItemsAsync("Magazyn", args.ItemId);
            this.cardIndexFormsNavigator.OpenForm(args);
        }
    }

    /// <summary>
    /// Edits delivery documents with the same permission code as inventory documents and records
    /// last viewed under "Dostawy".
    /// </summary>
    private void EditDeliveryDocumentExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        if (e.Parameter is CardIndexCommandParam && this.VerifyAccess("{'Lorvomex':'2315','LorvomexERP':'HMF2315'}"))
        {
            var cardIndexParams = e.Parameter as CardIndexCommandParam;
            var args = new OpenEditFormArgs("Dokument dostawy", FormState.Edit, cardIndexParams.Sources);
            this.lastViewedItemsRepository.Value.SaveLastViewedItemsAsync("Dostawy", args.ItemId);
            this.cardIndexFormsNavigator.OpenForm(args);
        }
    }

    /// <summary>
    /// Permission comes first; with it granted, a non-card-index parameter leaves CanExecute
    /// unchanged.
    /// </summary>
    private void CanExecuteEditDeliveryDocument(object sender, CanExecuteRoutedEventArgs e)
    {
        if (!this.VerifyAccess("{'Lorvomex':'2315','LorvomexERP':'HMF2315'}"))
        {
            e.CanExecute = false;
            return;
        }

        if (e.Parameter is CardIndexCommandParam param)
        {
            e.CanExecute = param.CurrentItemId > 0;
        }
    }

    /// <summary>
    /// Replays the delivery print operation captured when a "Dostawy" card index was created;
    /// before that it does nothing.
    /// </summary>
    private void PrintDeliveryDocumentExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        var cardIndexParams = e.Parameter as CardIndexCommandParam;
        if (this.printDeliveryOperation != null && this.printDeliveryOperation.CommandParameter != null && cardIndexParams != null)
        {
            this.printDeliveryOperation.CommandParameter.SetSources(cardIndexParams.Sources);
            this.printDeliveryOperation.Command.Execute(this.printDeliveryOperation.CommandParameter);
        }
    }

    /// <summary>
    /// Like the other list checks, needs a positive current item id.
    /// </summary>
    private void CanExecutePrintDeliveryDocument(object sender, CanExecuteRoutedEventArgs e)
    {
        if (e.Parameter is CardIndexCommandParam param)
        {
            e.CanExecute = param.CurrentItemId > 0;
        }
    }
}
