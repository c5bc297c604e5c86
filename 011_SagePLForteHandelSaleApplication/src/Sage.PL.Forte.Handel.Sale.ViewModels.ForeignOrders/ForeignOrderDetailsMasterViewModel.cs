/*
 * Backs the content tab of a foreign order form. It loads an order DTO into bindable header
 * properties and collects them back for saving, issuing and serialization. Header edits to
 * document type, dates, currency, rate, price kind, selling price type, department, contractor or
 * receiver become recalculation tasks on the positions view model; the IsRecalculatingHeader guard
 * keeps nested header changes from starting recalculations of their own. Database change
 * notifications for price cards and orders, subscribed in the constructor, re-price positions,
 * refresh the status or close the form. Editing or issuing an existing order first takes
 * application locks on it and its related documents; the locks are held in one shared list, sent
 * with the DTO and released after a successful save or issue and on cancel.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.BasUpdate;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.App.Interfaces.Services;
using Sage.PL.App.Interfaces.Services.Notifications;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.Interfaces.ViewModels;
using Sage.PL.Common.Application.ViewModels;
using Sage.PL.Common.Wpf.Attributes;
using Sage.PL.Common.Wpf.Validation.ErrorInformation;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Users.Interfaces.Services;
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.Handel.ApplicationLayer.Services;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.ApplicationLayer.Validation.Attributes;
using Sage.PL.Forte.Handel.Sale.ViewModelMappers;
using Sage.PL.Forte.Handel.Sale.ViewModels.Common;
using Sage.PL.Handel.BusinessLayer.DTO.Report;
using Sage.PL.Handel.BusinessLayer.Enums;
using Sage.PL.Handel.Core.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.DAL.DAO.Orders;
using Sage.PL.Handel.DAL.Repositories.Pricing;

using Sage.PL.Handel.Interfaces.DataPersistence;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Interfaces.DTO.DbLocks;
using Sage.PL.Handel.Interfaces.DTO.DynamicHelperXML;
using Sage.PL.Handel.Interfaces.DTO.Orders;
using Sage.PL.Handel.Interfaces.Enums;
using Sage.PL.Handel.Interfaces.Exceptions;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.Handel.Interfaces.ViewModels.Documents.Plugins;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
using Sage.PL.Handel.Interfaces.Rules.Orders;
using Sage.PL.Handel.Interfaces.Services.Documents;
using Sage.PL.Handel.Interfaces.Services.Orders;
using Sage.PL.Handel.Interfaces.Services.Reservations;

using Lorvomex.Common.Defs;

using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Enums;
using Sage.PL.Handel.BusinessLayer.Entities.Pricing;
using System.Windows.Controls;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.ForeignOrders
{
    /// <summary>
    /// Backend dla zakładki Treść dokumentu.
    /// </summary>
    public class ForeignOrderDetailsMasterViewModel :
        SaleDocumentBaseViewModel<IForeignOrderDTO, ForeignOrderPositionsViewModel, ForeignOrderPositionViewModel>,
        ICommonSaleMasterViewModel<IForeignOrderDTO>,
        IProgressIndicator,
        ICurrentItemTracking,
        ILockAndReadOnlyCheck
    {
        #region Private constants

        /// <summary>
        /// Parsed into a Guid on every read of TagsSource to choose the dictionary that supplies
        /// the tag values.
        /// </summary>
        private const string OwnOrdersTagGuid = "8EB53934-43EE-4C0E-A5A2-DF1D3D2F9AB4";
        private const string ZOCatalogRoot = "\\Zamówienia obce\\";
        /// <summary>
        /// Two-slot header format: document type name, a space, then the document number. With an
        /// empty first slot the header starts with a space.
        /// </summary>
        private const string IssuedHeaderFormat = "{0} {1}";

        #endregion

        #region Private fields and properties

        #region Repositories
        private readonly IDocumentsTypesDescriptionsRepository documentsTypesDescriptionsRepository;
        private readonly IContractorPostOfficeAddressesRepository contractorPostOfficeAddressesRepository;
        private readonly IContractorRepository contractorRepository;
        private readonly IUnityContainer unityContainer;
        private readonly ICurrenciesRepository currencyRepository;
        private readonly IProductRepository productRepository;
        private readonly IUoMRepository uomRepository;
        private readonly IVatRatesRepository vatRatesRepository;
        private readonly IOrderRepository orderRepository;
        private readonly IHmfOrderFactory orderFactory;
        private readonly ICountryRepository countryRepository;
        private readonly ICityRepository cityRepository;
        private readonly ICatalogLookupRepository catalogLookupRepository;
        private readonly IFieldLookupRepository fieldLookupRepository;
        private readonly IHmfNavigator hmfNavigator;
        private readonly IShellNavigator shellNavigator;
        /// <summary>
        /// Command plugins for order documents. The same sequence fills ToolbarCommands in its
        /// given order and, filtered through reflection on IsVisibleInContextMenu,
        /// ContextMenuItems.
        /// </summary>
        private readonly IEnumerable<ICommandPlugin<OrderDocument>> orderDocumentCommands;
        private readonly IPermissionsManager permissionsManager;
        /// <summary>
        /// Supplies currency rates to ShowCurrency, ApplyCurrency and RecalculateOnCurrencyChanged,
        /// always for the issue date or, when that is empty, the current time.
        /// </summary>
        private IHmfCurrencyManager currencyManager;
        /// <summary>
        /// Built in the constructor from the order factory and a mapper that reads this view model.
        /// </summary>
        private readonly IDocStorageService documentStorageService;

        /// <summary>
        /// Decides, for a recalculation context, whether positions should be recalculated. The
        /// issue-date branch of the property-change handler forces recalculation without asking it.
        /// </summary>
        private IPositionRecalculationChooser<ForeignOrderPositionViewModel> recalculationChooser;
        /// <summary>
        /// Carries out persistence for this form: load, save, XML and JSON save, issue, and removal
        /// of temporary reservations on cancel.
        /// </summary>
        public readonly IForeignOrdersService foreignOrdersService;
        private readonly IHmfAmountToWordsConverter hmfAmountToWordsConverter;
        private readonly IAdditionalFieldsRepository additionalFieldsRepository;
        private readonly IDocumentsKindsRepository documentsKindsRepository;
        private readonly IRelatedDocumentsRepository relatedDocumentsRepository;
        private readonly IBankAccountsRepository bankAccountsRepository;
        #endregion


        /// <summary>
        /// Keyed by each plugin's unique key name. RegisterPlugins skips a plugin whose key is
        /// already present, so the first plugin with a given key is kept.
        /// </summary>
        private IDictionary<string, IForeignOrderViewModelPlugin> plugins = new Dictionary<string, IForeignOrderViewModelPlugin>();
        #region Events
        #region EventPubSub
        /// <summary>
        /// Wraps the event aggregator. It shares newly added description texts between open foreign
        /// order forms, and Dispose disposes it and sets it to null.
        /// </summary>
        EventPubSubService EventPubSub { get; set; }
        #endregion
        #endregion

        /// <summary>
        /// Fixed choice of two entries, gross and net, exposed unchanged through PriceKindsSource.
        /// </summary>
        private List<PriceKind> priceKindsSource = new List<PriceKind>
        {
            new PriceKind {IsGross = true, Name = "BRUTTO"},
            new PriceKind {IsGross = false, Name = "NETTO"}
        };

        /// <summary>
        /// Created lazily by GetRecalculationContext and reused on every later call.
        /// </summary>
        private IPositionRecalculationContext<ForeignOrderPositionViewModel> recalculationContext;

        private IDocumentContractorAndDeliveryDataViewModel<IForeignOrderDTO> contractorData;

        /// <summary>
        /// Lista miast używanych na zakładce plus ;)
        /// </summary>
        /// <remarks> Separator " |[" poniewaz tak są wyświetlane miasta w zakładkach Kontrahent,Dane dostawy,Dodatkowo</remarks>
        public ObservableCollection<string> CitySource;

        /// <summary>
        /// Snapshot of IsCurrencyDocument taken in the DocumentTypeId setter just before the type
        /// changes. The property-change handler compares it with the new value to detect a switch
        /// between a currency type and a non-currency type.
        /// </summary>
        private bool wasCurrencyDocument;
        /// <summary>
        /// Default header text until OnLoadData formats a header from the type and number.
        /// </summary>
        private string headerInfo = "Wprowadzanie nowego zamówienia";
        private string documentStatusDescription;
        private string description;
        private string receivedBy;
        private System.Windows.Media.SolidColorBrush documentStatusDescriptionColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        private DateTime? saleDate;
        private DateTime? deadline;
        private string currency;
        /// <summary>
        /// Copied from the document kind for new documents. The setter raises no change
        /// notification.
        /// </summary>
        private int publishInventoryDocumentMode;
        /// <summary>
        /// Sent to the DTO as an int by OnCollectData and restored by OnLoadData. The setter raises
        /// no change notification.
        /// </summary>
        private ReservationType documentReservationType;
        private decimal amountToPay;
        private bool isOrderLoadedFromBuffer;
        private string referenceField;

        private ICommand showCurrencyCommand;
        private ICommand descriptionAddCommand;

        public Action ConfirmIncidentalContractorUseAction;
        public Action ConfirmIncidentalDeliveryUseAction;

        /// <summary>
        /// Cache for SellingPriceTypesSourceExtended. It is filled on the first read and never
        /// refreshed for the life of the view model.
        /// </summary>
        private IEnumerable<SellingPriceType> sellingPriceTypesSourceExtended = null;

        /// <summary>
        /// Locks held on this order and its related documents; null means none are held. GetAppLock
        /// fills it, OnCollectData sends it with the DTO, and ReleaseAppLocks or a failed lock
        /// attempt sets it back to null.
        /// </summary>
        private List<IAppLock> appLocks;
        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Makes sure the class-specific cleanup in Dispose runs only once.
        /// </summary>
        private bool disposedValue;

        #endregion

        /// <summary>
        /// Konstruktor klasy ForeignOrderDetailsMasterViewModel.
        /// </summary>
        /// <param name="documentsTypesDescriptionsRepository"></param>
        /// <param name="contractorPostOfficeAddressesRepository"></param>
        /// <param name="contractorRepository"></param>
        /// <param name="currencyRepository"></param>
        /// <param name="productRepository"></param>
        /// <param name="uomRepository"></param>
        /// <param name="vatRatesRepository"></param>
        /// <param name="orderRepository"></param>
        /// <param name="orderFactory"></param>
        /// <param name="countryRepository"></param>
        /// <param name="cityRepository"></param>
        /// <param name="catalogLookupRepository"></param>
        /// <param name="fieldLookupRepository"></param>
        /// <param name="unityContainer"></param>
        /// <param name="hmfNavigator"></param>
        /// <param name="dynamicColumnService"></param>
        /// <param name="currencyManager"></param>
        /// <param name="shellNavigator"></param>
        /// <param name="orderDocumentCommands"></param>
        /// <param name="permissionsManager"></param>
        /// <param name="layoutManagerViewModel"></param>
        /// <param name="basUpdateSubscription"></param>
        /// <param name="recalculationChooser"></param>
        /// <param name="foreignOrdersService"></param>
        /// <param name="hmfAmountToWordsConverter"></param>
        /// <param name="additionalFieldsRepository"></param>
        /// <param name="eventPubSub"></param>
        public ForeignOrderDetailsMasterViewModel(
            IDocumentsTypesDescriptionsRepository documentsTypesDescriptionsRepository,
            IContractorPostOfficeAddressesRepository contractorPostOfficeAddressesRepository,
            IContractorRepository contractorRepository,
            ICurrenciesRepository currencyRepository,
            IProductRepository productRepository,
            IUoMRepository uomRepository,
            IVatRatesRepository vatRatesRepository,
            IOrderRepository orderRepository,
            IHmfOrderFactory orderFactory,
            ICountryRepository countryRepository,
            ICityRepository cityRepository,
            ICatalogLookupRepository catalogLookupRepository,
            IFieldLookupRepository fieldLookupRepository,
            IUnityContainer unityContainer,
            IHmfNavigator hmfNavigator,
            IDynamicColumnService dynamicColumnService,
            IHmfCurrencyManager currencyManager,
            IShellNavigator shellNavigator,
            IEnumerable<ICommandPlugin<OrderDocument>> orderDocumentCommands,
            IPermissionsManager permissionsManager,
            LayoutManagerViewModel layoutManagerViewModel,
            IBasUpdateSubscription basUpdateSubscription,
            IPositionRecalculationChooser<ForeignOrderPositionViewModel> recalculationChooser,
            IForeignOrdersService foreignOrdersService,
            IHmfAmountToWordsConverter hmfAmountToWordsConverter,
            IEnumerable<IForeignOrderViewModelPlugin> viewModelPlugins,
            IAdditionalFieldsRepository additionalFieldsRepository,
            IRelatedDocumentsRepository relatedDocumentsRepository,
            IDocumentsKindsRepository documentsKindsRepository,
            IBankAccountsRepository bankAccountsRepository,
            IWorkParametersRepository workParametersRepository,
            IEventAggregator eventAggregator)
            : base(workParametersRepository, permissionsManager, basUpdateSubscription)
        {
            // All dependencies are stored before anything else runs, because InitializeCommands
            // and the lookups below read these fields.
            this.documentsTypesDescriptionsRepository = documentsTypesDescriptionsRepository;
            this.contractorPostOfficeAddressesRepository = contractorPostOfficeAddressesRepository;
            this.contractorRepository = contractorRepository;
            this.currencyRepository = currencyRepository;
            this.productRepository = productRepository;
            this.uomRepository = uomRepository;
            this.vatRatesRepository = vatRatesRepository;
            this.orderRepository = orderRepository;
            this.orderFactory = orderFactory;
            this.countryRepository = countryRepository;
            this.cityRepository = cityRepository;
            this.catalogLookupRepository = catalogLookupRepository;
            this.fieldLookupRepository = fieldLookupRepository;
            this.hmfNavigator = hmfNavigator;
            this.orderDocumentCommands = orderDocumentCommands;
            this.currencyManager = currencyManager;
            this.unityContainer = unityContainer;
            this.shellNavigator = shellNavigator;
            this.permissionsManager = permissionsManager;
            this.recalculationChooser = recalculationChooser;
            this.foreignOrdersService = foreignOrdersService;
            this.hmfAmountToWordsConverter = hmfAmountToWordsConverter;
            this.additionalFieldsRepository = additionalFieldsRepository;
            this.relatedDocumentsRepository = relatedDocumentsRepository;
            this.documentsKindsRepository = documentsKindsRepository;
            this.bankAccountsRepository = bankAccountsRepository;
            // Created before the subscription further down, which depends on it.
            EventPubSub = new EventPubSubService(eventAggregator);
            LayoutManagerViewModel = layoutManagerViewModel;
            LayoutTypeName = "Formatka Zamówienia Obce";

            // Marks the document as a foreign order for the base class.
            DocumentBaseType = DocumentBaseTypeEnum.ZO;

            // Must follow the assignment of orderDocumentCommands, which becomes the toolbar
            // collection.
            InitializeCommands();

            // City titles are loaded once here; later changes to the city table do not reach this
            // list.
            CitySource = new ObservableCollection<string>(cityRepository.GetAll().Select(x => x.Title).ToList());
            // Descriptions for the foreign-order character, sorted alphabetically once. Later
            // additions from this form or from other forms are appended at the end without
            // re-sorting.
            DocumentsTypesDescriptionsSourceOC = new ObservableCollection<string>(documentsTypesDescriptionsRepository.GetQueryable(WorkingContext).Where(t => t.IdDocumentType == (Char)DocumentsTypesDescriptionsEnum.CharacterForeignOrders).OrderBy(t => t.Description).Select(x => x.Description).ToList());


            // Each permission is checked once at construction. The read-only flags never
            // re-evaluate, so rights changed during the session take effect only in a new form.
            CanChangeCatalog = permissionsManager.SafeVerifyAccess("{'Lorvomex':'2326','LorvomexERP':'HMF2326'}");
            CanChangeKind = permissionsManager.SafeVerifyAccess("{'Lorvomex':'2327','LorvomexERP':'HMF2327'}");
            CanChangeTag = permissionsManager.SafeVerifyAccess("{'Lorvomex':'2328','LorvomexERP':'HMF2328'}");
            CanChangeDocumentDimensions = permissionsManager.SafeVerifyAccess("{'Lorvomex':'2375','LorvomexERP':'HMF2375'}");
            
            // The mapper is given this view model, so it reads the live header state of this form.
            this.documentStorageService = new DocumentStorageService<IHmfOrderGenerator>(orderFactory,
                    new ForeignOrderDetailsMapper(this, vatRatesRepository), ShowMessageService);
             
            // Watches this view model's own notifications so that edits to the document type,
            // issue date and sale date can drive position recalculation.
            PropertyChanged += DocumentGridViewModel_PropertyChanged;

            // Change notifications from the database: a CN change may re-price positions for the
            // current contractor or receiver, and a ZO change refreshes the status of this order
            // or closes the form when the order is deleted.
            BasUpdate.Subscribe(CatchCnChanges, "CN");
            BasUpdate.Subscribe(CatchZoChanges, "ZO");

            // Another form publishing a new description adds it here, filtered to the
            // foreign-order character. The Contains check prevents duplicates, including when this
            // form added the text locally before publishing it.
            EventPubSub.Subscribe<DocumentsTypesDescriptionsEvent>(e =>
            {
                if (!DocumentsTypesDescriptionsSourceOC.Contains(e.Description))
                {
                    DocumentsTypesDescriptionsSourceOC.Add(e.Description);
                }
            }, e => (Char)e.Character == (Char)DocumentsTypesDescriptionsEnum.CharacterForeignOrders);


            // Wires header events such as currency, rate, price kind, selling price type and
            // department changes to their recalculation handlers.
            AttachRecalculationEventHandlers();
            RegisterPlugins(viewModelPlugins);
            // Adds the currency rule below to the validation run by the base view model.
            RegisterValidationPolicy(ForeignOrderCurrencyNotEmpty);
        }

        /// <summary>
        /// Validation policy. Only for the Currency property of a currency document type, a null or
        /// empty currency produces one error-severity entry. Every other property, or a
        /// non-currency type, returns an empty list.
        /// </summary>
        private List<Sage.PL.Common.Wpf.Validation.ErrorInformation.ValidationErrorInfo> ForeignOrderCurrencyNotEmpty(ViewModelBase viewModel, string propertyName)
        {
            var result = new List<Sage.PL.Common.Wpf.Validation.ErrorInformation.ValidationErrorInfo>();

            if (propertyName == "Currency" && IsCurrencyDocument && String.IsNullOrEmpty(this.Currency))
            {
                var error = new Sage.PL.Common.Wpf.Validation.ErrorInformation.ValidationErrorInfo
                {
                    Message = Sage.PL.Handel.ApplicationLayer.Providers.AppResourcesProvider.Language["Validation_MissingCurrency"],
                    PropertyName = "Currency",
                    Severity = Sage.PL.Common.Wpf.Validation.ErrorInformation.ErrorSeverity.Error
                };
                result.Add(error);
            }

            return result;
        }

        /// <summary>
        /// Always false; assignments are ignored.
        /// </summary>
        public bool IfDebug
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Always true; assignments are ignored.
        /// </summary>
        public bool IsSaleDocument
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Filled by the Unity container through the Dependency attribute.
        /// RecalculateOnContractorChanged uses it to count the delivery addresses of a newly chosen
        /// contractor.
        /// </summary>
        [Dependency]
        public IContractorPostOfficeAddressesRepository ContractorAddressRepository
        {
            get;
            set;
        }
        /// <summary>
        /// Reagowanie na zmiany w CN-ach
        /// </summary>
        /// <param name="obj"></param>
        private void CatchCnChanges(BasUpdateInfoEx obj)
        {
			// The party to match depends on the contractor-prices work parameter: when it is on,
			// the document's contractor is used, otherwise the receiver. The recalculation context
			// follows the same choice.
			int? contractorId = null;
			RecalculateContext recalculateContext;

			if (workParametersRepository.ContractorPrices())
			{
				contractorId = ContractorData.ContractorId;
				recalculateContext = RecalculateContext.Contractor;
			}
			else
			{
				contractorId = ContractorData.ReceiverId;
				recalculateContext = RecalculateContext.Receiver;
			}

			// Positions are recalculated only when the changed record refers to that party, its
			// person-type field equals the person contractor type, its card type is wholesaler,
			// and the chooser agrees. Example: with contractor prices on and ContractorId 15, a
			// change whose idpd is 15 passes the first test; one with idpd 16 is ignored.
			if (obj.HasData() && obj.FieldToInt("idpd") == contractorId
                && obj.FieldToInt("typpd") == (int)ContractorTypeEnum.ContractorTypePerson
                && (int)obj.FieldToInt("typ") == (int)CommercialCardTypeEnum.Wholesaler
                && recalculationChooser.ShouldRecalculateArticlePositions(recalculateContext, GetRecalculationContext()))
            {
                positionsViewModel.FireRecalculatePositionsTask(this, recalculateContext);
            }
        }

        /// <summary>
        /// Reagowanie na zmiany w ZO-kach.
        /// </summary>
        /// <param name="obj"></param>
        private void CatchZoChanges(BasUpdateInfoEx obj)
        {
            // Only notifications for the record shown in this form are handled.
            if (obj.RecordId == Id)
            {
                // A deletion closes the form with a false DialogResult. The message is shown only
                // when the deletion did not come from this workstation.
                if (obj.Operation == OperationType.Delete)
                {
                    if (!obj.isLocalChange)
                    {
                        ShowMessageService.ShowMessage("Zamówienie zostało usunięte przez innego użytkownika. Okno zostanie zamknięte.");
                    }
                    DialogResult = false;
                }
                else if (!IsBeingIssued)
                {
                    // Skipped while IsBeingIssued is set. Otherwise the stored state is read
                    // again, and for the Stopped, OrderAccepted, Accepted and Started states the
                    // state and its description are copied into the header and the related
                    // documents list is reloaded. Any other state leaves the header unchanged.
                    var docStatus = orderRepository.GetOrderStateById(Id.Value);

                    if (docStatus == (short)ForeignOrderDocumentStateEnum.Stopped)
                    {
                        DocumentStatus = (short)ForeignOrderDocumentStateEnum.Stopped;
                        DocumentStatusDescription = ((ForeignOrderDocumentStateEnum)ForeignOrderDocumentStateEnum.Stopped).GetDescription();
                        RelatedDocumentsViewModel.DocumentId = Id.HasValue ? Id.Value : 0;
                        RelatedDocumentsViewModel.TableId = Tables.ZO;
                        RelatedDocumentsViewModel.InitializeReletedDocumentSource();
                    }
                    if (docStatus == (short)ForeignOrderDocumentStateEnum.OrderAccepted)
                    {
                        DocumentStatus = (short)ForeignOrderDocumentStateEnum.OrderAccepted;
                        DocumentStatusDescription = ((ForeignOrderDocumentStateEnum)ForeignOrderDocumentStateEnum.OrderAccepted).GetDescription();
                        RelatedDocumentsViewModel.DocumentId = Id.HasValue ? Id.Value : 0;
                        RelatedDocumentsViewModel.TableId = Tables.ZO;
                        RelatedDocumentsViewModel.InitializeReletedDocumentSource();
                    }
                    if (docStatus == (short)ForeignOrderDocumentStateEnum.Accepted)
                    {
                        DocumentStatus = (short)ForeignOrderDocumentStateEnum.Accepted;
                        DocumentStatusDescription = ((ForeignOrderDocumentStateEnum)ForeignOrderDocumentStateEnum.Accepted).GetDescription();
                        RelatedDocumentsViewModel.DocumentId = Id.HasValue ? Id.Value : 0;
                        RelatedDocumentsViewModel.TableId = Tables.ZO;
                        RelatedDocumentsViewModel.InitializeReletedDocumentSource();
                    }
                    if (docStatus == (short)ForeignOrderDocumentStateEnum.Started)
                    {
                        DocumentStatus = (short)ForeignOrderDocumentStateEnum.Started;
                        DocumentStatusDescription = ((ForeignOrderDocumentStateEnum)ForeignOrderDocumentStateEnum.Started).GetDescription();
                        RelatedDocumentsViewModel.DocumentId = Id.HasValue ? Id.Value : 0;
                        RelatedDocumentsViewModel.TableId = Tables.ZO;
                        RelatedDocumentsViewModel.InitializeReletedDocumentSource();
                    }
                }
            }
        }

        /// <summary>
        /// Stops the database change notifications and detaches the positions dirty-state handler.
        /// Dispose calls it.
        /// </summary>
        public void Unsubscribe()
        {
            BasUpdate?.UnSubscribe();
            positionsViewModel.IsDirtyChanged -= PositionsViewModel_OnIsDirtyChanged;
        }
        #region Recalculation handling
        /// <summary>
        /// Ignored while IsLoadingData is set, so loading a DTO or resetting for a new document
        /// never starts a recalculation. Each watched property can choose a recalculation context;
        /// if none matches, the context stays None and nothing runs.
        /// </summary>
        private void DocumentGridViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!IsLoadingData)
            {
                var recalculate = RecalculateContext.None;
                bool forceRecalculate = false;
                // Only a switch between a currency type and a non-currency type, judged against
                // the snapshot taken in the setter, requests a currency recalculation. Changing
                // between two types of the same kind does nothing.
                if (e.PropertyName == "DocumentTypeId")
                {
                    if (DocumentTypeId.HasValue && wasCurrencyDocument != IsCurrencyDocument)
                    {
                        recalculate = RecalculateContext.Currency;
                    }
                }
                if (e.PropertyName == "IssueDate")
                {
                    // Acts only when prices follow the issue date. It then picks the
                    // IssueDateChanged context and sets forceRecalculate, so the positions
                    // recalculate without asking the chooser.
                    if (this.IssueDate.HasValue && workParametersRepository.IssueDatePrices())
                    {
                        // Product currency rates are requested only when a selling price type is
                        // set.
                        if (this.SellingPriceTypeId.HasValue)
                            this.AskForProductCurrencyRate(issueDate);

                        recalculate = workParametersRepository.IssueDatePrices() ? RecalculateContext.IssueDateChanged : RecalculateContext.IssueDateChangedWithForeignCurrencyRecalculate;
                        forceRecalculate = true;
                    }
                }
                if (e.PropertyName == "SaleDate")
                {
                    // Counterpart of the issue-date branch for when prices follow the sale date.
                    // Recalculation is not forced here, so the chooser decides.
                    if (this.SaleDate.HasValue && !workParametersRepository.IssueDatePrices())
                    {
                        if (this.SellingPriceTypeId.HasValue)
                            this.AskForProductCurrencyRate(saleDate);

                        recalculate = RecalculateContext.SaleDateChanged;
                    }
                }
                // Example: with issue-date prices off, a new sale date gives SaleDateChanged, and
                // positions recalculate only if the chooser returns true. With the parameter on, a
                // new issue date recalculates in every case.
                if (recalculate != RecalculateContext.None && (forceRecalculate || recalculationChooser.ShouldRecalculateArticlePositions(recalculate, GetRecalculationContext())))
                {
                    positionsViewModel.FireRecalculatePositionsTask(this, recalculate);
                }
            }
        }

        /// <summary>
        /// Wraps this view model in an adapter that exposes it as a recalculation context for the
        /// chooser.
        /// </summary>
        private IPositionRecalculationContext<ForeignOrderPositionViewModel> GetRecalculationContext()
        {
            if (recalculationContext == null)
            {
                recalculationContext = new Adapters.ForeignOrderMasterViewModelToRecalculationContext(this);
            }
            return recalculationContext;
        }

        /// <summary>
        /// Injected by Unity. A new instance receives both change handlers and the delegate that
        /// copies payment data from a chosen contractor, and it is added as a child view model. A
        /// missing contractor is then reported as a warning, not as an error.
        /// </summary>
        [Dependency]
        public override IDocumentContractorAndDeliveryDataViewModel<IForeignOrderDTO> ContractorData
        {
            get { return contractorData; }
            set
            {
                if (contractorData != value)
                {
                    contractorData = value;
                    contractorData.ContractorChanged += RecalculateOnContractorChanged;
                    contractorData.ReceiverChanged += RecalculateOnReceiverChanged;
                    contractorData.AssignAdditionalDataFromContractor = AssignAdditionalDataFromContractor;
                    AddChildViewModel(contractorData);
                    OnPropertyChanged("ContractorData");

                    contractorData.MissingContractorSeverity = ErrorSeverity.Warning;
                }
            }
        }

        /// <summary>
        /// Copies the contractor's payment register and payment form into the header. A null or
        /// zero id counts as not set and leaves the current value in place.
        /// </summary>
        private void AssignAdditionalDataFromContractor(IDocumentContractorInfoDTO dto)
        {
            if (dto.PaymentRegistryId != null && dto.PaymentRegistryId != 0)
            {
                this.PaymentRegisterId = dto.PaymentRegistryId;
            }

            if (dto.PaymentFormId != null && dto.PaymentFormId != 0)
            {
                this.setPaymentFormById(dto.PaymentFormId);
            }
        }
        #endregion

        #region Configuration info sources
        /// <summary>
        /// Pobiera z renpozytorium listę ostaniych katalogów zamówień obcych
        /// </summary>
        public IEnumerable<CatalogLookup> CatalogsSource
        {
            // Queried again on every read, starting from the fixed root id returned by
            // GetCatalogsRootId.
            get
            {
                return catalogLookupRepository.GetCatalogLookupById(GetCatalogsRootId());
            }
        }

        public IEnumerable<FieldLookup> TagsSource
        {
            get
            {
                // Parses the GUID constant and queries the dictionary on every access.
                return fieldLookupRepository.GetLookupDataFromDictionaryByGuid(new Guid(OwnOrdersTagGuid));
            }
        }

        public IEnumerable<FieldLookup> KindsSource
        {
            get
            {
                // Order kinds for the character of the current document type, falling back to the
                // plain foreign order type until a type is chosen.
                return fieldLookupRepository.GetOrderKindLookup(this.GetDocumentCharacterId());
            }
        }

        /// <summary>
        /// Returns the current type's enum value as an int, or the plain foreign order type when no
        /// type is set.
        /// </summary>
        private int GetDocumentCharacterId()
        {
            if (DocumentType != null)
            {
                return (int)DocumentType.Type;
            }

            return (int)DocumentTypeEnum.ForeignOrder;
        }

        private int GetCatalogsRootId()
        {
            // Same value that InitializeForNewDocument assigns to CatalogId for a new order.
            return 2700;
        }

        /// <summary>
        /// Replaced with a new collection each time InitializeCommands runs.
        /// </summary>
        public ObservableCollection<ICommand> ToolbarCommands { get; set; }

        public IQueryable<DocumentType> OrderSaleTypeSource
        {
            get
            {
                // Offers only the two foreign order types. Inactive types are hidden unless a type
                // is the one the document already has, so an existing order still shows its own
                // type.
                return DocumentTypeRepository.GetQueryable(WorkingContext)
                    .Where(t => t.Type == DocumentTypeEnum.ForeignOrder || t.Type == DocumentTypeEnum.ForeignOrderForexes)
                    .Where(t => t.Active == true || t.Id == DocumentTypeId);
            }
        }

        /// <summary>
        /// Bound list of descriptions. It is filled in the constructor and extended by
        /// AddDescriptionsTypesDocuments and by the pub/sub subscription.
        /// </summary>
        public ObservableCollection<string> DocumentsTypesDescriptionsSourceOC { get; set; }
        /// <summary>
        /// Unsorted query over the same descriptions, built again on every read.
        /// </summary>
        public IQueryable<DocumentsTypesDescriptions> DocumentsTypesDescriptionsSource { get { return documentsTypesDescriptionsRepository.GetQueryable(WorkingContext).Where(t => t.IdDocumentType == (Char)DocumentsTypesDescriptionsEnum.CharacterForeignOrders); } }
        public IEnumerable<Currency> CurrenciesSource
        {
            get
            {
                // Active currencies only, sorted by shortcut and loaded into a list on every read.
                return currencyRepository.GetAll().Where(c => c.IsActive).OrderBy(x => x.Shortcut).ToList();
            }
        }

        public IEnumerable<Country> CountriesSource
        {
            get
            {
                // All countries, including inactive ones, with no sorting.
                return countryRepository.GetAll();
            }
        }

        public IEnumerable<Country> ActiveCountriesSource
        {
            get
            {
                // Active countries only, sorted by name.
                return countryRepository.GetAll().Where(x => x.IsActive).OrderBy(x => x.Name);
            }
        }

        public IEnumerable<PriceKind> PriceKindsSource
        {
            get
            {
                return priceKindsSource;
            }
        }

        public IEnumerable<VatRate> VatRatesSource
        {
            get
            {
                // All VAT rates, loaded into a new list on every read.
                return vatRatesRepository.GetAll().ToList();
            }
        }

        public IEnumerable<Sage.PL.Handel.BusinessLayer.Entities.Pricing.SellingPriceType> SellingPriceTypesSourceExtended
        {
            get
            {
                // Defined types come first in id order, and all others sort after them under
                // Int32.MaxValue. A synthetic ad-hoc entry with id 0 is appended last. Example:
                // types 3 (defined), 1 (not defined) and 2 (defined) give 2, 3, 1, then the ad-hoc
                // entry.
                if (sellingPriceTypesSourceExtended == null)
                {
                    List<SellingPriceType> list = this.sellingPriceTypesRepository.GetQueryable(WorkingContext).OrderBy(t => t.DefinedType == true ? t.Id : Int32.MaxValue).ToList();
                    SellingPriceType sellingPriceAdHoc = new SellingPriceType() { Id = 0, IsActive = true, DefinedType = false, IsGross = true, Name = "cena ad-hoc", Symbol = "0" };
                    list.Add(sellingPriceAdHoc);
                    sellingPriceTypesSourceExtended = list;
                }
                return sellingPriceTypesSourceExtended;
            }
        }

        /// <summary>
        /// Not filled anywhere in this class.
        /// </summary>
        public ObservableCollection<PriceTypeDTO> PriceTypes { get; set; }

        /// <summary>
        /// Czy można wybierać katalogi z poziomu formatki Zamówienia.
        /// </summary>
        public bool CanChangeCatalog { get; }

        /// <summary>
        /// Czy można wybierać rodzaje zamówień z poziomu formatki Zamówienia
        /// </summary>
        public bool CanChangeKind { get; }

        /// <summary>
        /// Czy można edycytować pole tagi
        /// </summary>
        public bool CanChangeTag { get; }

        /// <summary>
        /// Czy można wybierać pole Wymiary
        /// </summary>
        public bool CanChangeDocumentDimensions { get; }

        /// <summary>
        /// Okresla czy można edytować typ rezerwacji.
        /// </summary>
        public bool CanShowReservationType
        {
            // True for an order that is not issued, or for an issued one still in the Started or
            // Stopped state.
            get => !IsIssued || DocumentStatus == (short)ForeignOrderDocumentStateEnum.Started || DocumentStatus == (short)ForeignOrderDocumentStateEnum.Stopped;
        }

        /// <summary>
        /// Okresla czy można edytować status dokumentu.
        /// </summary>
        public bool CanShowDocumentStatus
        {
            // Always true.
            get => true;
        }
        #endregion

        #region Properties

        public string HeaderInfo
        {
            get
            {
                return headerInfo;
            }
            set
            {
                // Notifies only on a real change.
                if (value != headerInfo)
                {
                    headerInfo = value;
                    OnPropertyChanged("HeaderInfo");
                }
            }
        }

        /// <summary>
        /// Id typu dokumentu
        /// </summary>
        [DocumentRequired(ErrorMessage = "Nieokreślony typ zamówienia.")]
        public override int? DocumentTypeId
        {
            get
            {
                return base.DocumentTypeId;
            }
            set
            {
                // The snapshot must be taken before the base setter changes the type, otherwise
                // the handler would compare the new type with itself and never see a switch.
                wasCurrencyDocument = this.IsCurrencyDocument;
                base.DocumentTypeId = value;
            }
        }

        /// <summary>
        /// Właściwość przechowuje status zamówienia.
        /// </summary>
        public short DocumentStatus { get; set; }

        /// <summary>
        /// Właściwość przechowuje opis statusu zamówienia.
        /// </summary>
        public string DocumentStatusDescription
        {
            get { return documentStatusDescription; }
            // The status and its description are set together, status first. DocumentStatus raises
            // no notification of its own, so the two extra notifications make bindings re-read the
            // properties derived from it.
            set
            {
                if (value != documentStatusDescription)
                {
                    documentStatusDescription = value;
                    OnPropertyChanged("DocumentStatusDescription");
                    OnPropertyChanged("IsContractorChangeNotAllowed");
                    OnPropertyChanged("DocumentAllowEditPositions");
                }
            }
        }

        /// <summary>
        /// Właściwość przechowuje kolor opisu statusu zamówienia.
        /// </summary>
        public System.Windows.Media.SolidColorBrush DocumentStatusDescriptionColor
        {
            get => documentStatusDescriptionColor;
            set
            {
                // Notifies only when a different brush instance is assigned.
                if (value != documentStatusDescriptionColor)
                {
                    documentStatusDescriptionColor = value;
                    OnPropertyChanged("DocumentStatusDescriptionColor");
                }
            }
        }

        /// <summary>
        /// Czy anulowany
        /// </summary>
        public bool IsCancelled { get; private set; }

        /// <summary>
        /// Czy nie można zmienić zmienić kontrahenta. 
        /// </summary>
        public bool IsContractorChangeNotAllowed
        {
            // The contractor can be changed only in the New or Started state. The same result also
            // locks price type, price kind and position editing through the properties derived
            // from it.
            get
            {
                if (DocumentStatus == (short)ForeignOrderDocumentStateEnum.New || DocumentStatus == (short)ForeignOrderDocumentStateEnum.Started)
                    return false;
                // w żadnym innym stanie nie można zmienić kontrahenta
                return true;

            }
        }

        public override bool AreDocumentPositionsNotEditable
        {
            get
            {

                // Positions become read-only once a goods issue is related to this order,
                // according to the related-documents list reloaded by OnLoadData or
                // CatchZoChanges.
                return RelatedDocumentsViewModel.RelatedDocumentOfTypeExists((int)DocumentRelatedToTypeEnum.GoodsIssue);
            }
        }
        /// <summary>
        /// auto generowany opis zamówienia
        /// </summary>
        [DirtyCheck]
        public string Description
        {
            get { return description; }
            set
            {
                // Plain change-checked property; the DirtyCheck attribute is left to the base view
                // model.
                if (value != description)
                {
                    description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Kto przyjął zamówienie od kontrahenta
        /// </summary>
        [DirtyCheck]
        public string ReceivedBy
        {
            get { return receivedBy; }
            set
            {
                if (value != receivedBy)
                {
                    receivedBy = value;
                    OnPropertyChanged("ReceivedBy");
                }
            }
        }

        /// <summary>
        /// Data wystawienia
        /// </summary>
        [DirtyCheck]
        [DocumentRequired(ErrorMessageFormatKey = "Validation_MissingIssueDate")]
        public override DateTime? IssueDate
        {
            get
            {
                return base.IssueDate;
            }
            set
            {
                // On a real change the deadline is recalculated from the new date before
                // notifying. Reservations learn the new date only when at least one position
                // exists; a null position list counts as empty.
                if (base.IssueDate != value)
                {
                    base.IssueDate = value;
                    RecalculateDeadline();
                    OnPropertyChanged("IssueDate");
                    if (((ForeignOrderPositionsViewModel)this.PositionsViewModel).Positions?.Any() == true)
                    {
                        ReservationManager.UpdateDocumentIssueDate(this);
                    }
                }
            }
        }

        /// <summary>
        /// Read from the positions view model on every access, so it always follows the manager the
        /// positions currently hold.
        /// </summary>
        private IDocumentReservationManager ReservationManager => ((ForeignOrderPositionsViewModel)this.PositionsViewModel).ReservationManager;

        protected override void OnInitialize(IDocumentBaseViewModel<IForeignOrderDTO> masterViewModel)
        {
            // Base initialization runs first. Clearing lost reservations is started asynchronously
            // and not awaited, and it is skipped when no manager is available.
            base.OnInitialize(masterViewModel);
            ReservationManager?.CleanupLostReservationsAsync();
        }

        /// <summary>
        /// Data sprzedaży
        /// </summary>
        [DirtyCheck]
        [DocumentRequired(ErrorMessage = "Nieokreślona data sprzedaży.")]
        public override DateTime? SaleDate
        {
            // Kept in its own field rather than in the base property, which this override
            // replaces.
            get { return saleDate; }
            set
            {
                if (saleDate != value)
                {
                    saleDate = value;
                    OnPropertyChanged("SaleDate");
                }
            }
        }

        /// <summary>
        /// Termin realizacji
        /// </summary>
        [DirtyCheck]
        [DocumentRequired(ErrorMessage = "Nieokreślony termin realizacji zamówienia.")]
        public DateTime? Deadline
        {
            get { return deadline; }
            set
            {
                // Notifies only on a real change. InitializeForNewDocument assigns it after
                // IssueDate, so its value there overrides the recalculated deadline.
                if (deadline != value)
                {
                    deadline = value;
                    OnPropertyChanged("Deadline");
                }
            }
        }

        /// <summary>
        /// nazwa dewiza
        /// </summary>
        [DirtyCheck]
        public string Currency
        {
            get { return currency; }
            set
            {
                // Null and empty count as equal, so switching between them raises nothing.
                // CurrencyChanged fires with the old and new values only outside data loading, so
                // a loaded currency neither fetches a rate nor recalculates positions.
                if ((currency ?? "") != (value ?? ""))
                {
                    string oldCurrency = currency;
                    this.currency = value;

                    OnPropertyChanged("Currency");

                    if (!IsLoadingData)
                    {
                        CurrencyChanged(oldCurrency, currency);
                    }
                }
            }
        }

        /// <summary>
        /// [Publish inventory document mode] trzyma int`a do którego przypisijemy wartości z magicznego enuma sprawdzającego
        /// czy wydanie pubikować od razu bez potrzeby przechodzenia dalej, czy przechodzić do listy wydań magazynowych.
        /// </summary>
        /// <remarks>Więcej w enumie PublishInventoryDocumentModeEnum</remarks>
        public int PublishInventoryDocumentMode
        {
            get => publishInventoryDocumentMode;
            set
            {
                // No change notification is raised; the value is only carried through to consumers
                // of the view model.
                if (publishInventoryDocumentMode != value)
                {
                    publishInventoryDocumentMode = value;
                }
            }
        }

        public ReservationType DocumentReservationType
        {
            get => documentReservationType;
            set
            {
                if (documentReservationType != value)
                {
                    documentReservationType = value;
                }
            }
        }

        /// <summary>
        /// Ustawia wartość pola Kwota do zapłaty.
        /// </summary>
        /// <param name="gross">Wartość brutto dokumentu.</param>
        public override void SetAmountToPay(decimal gross)
        {
            // Writes the field directly, so unlike the AmountToPay setter it doesn't notify
            // IsAmountToPayVisible.
            this.amountToPay = gross;
            this.OnPropertyChanged("AmountToPay");
        }

        /// <summary>
        /// Kwota do zapłaty
        /// </summary>
        public decimal AmountToPay
        {
            get { return amountToPay; }
            set
            {
                // Notifies on every assignment, including IsAmountToPayVisible, which depends on
                // this value.
                amountToPay = value;
                OnPropertyChanged("AmountToPay");
                OnPropertyChanged("IsAmountToPayVisible");
            }
        }

        public bool IsAmountToPayVisible
        {
            // True only when Id equals 0 and the amount is non-zero. A null Id compares unequal to
            // 0, so for a new order without an id the amount is hidden.
            get { return Id == 0 ? AmountToPay != 0 : false; }
        }

        /// <summary>
        /// Dane z formatki zamówieni RI
        /// </summary>
        public bool IsOrderLoadedFromBuffer
        {
            get => this.isOrderLoadedFromBuffer;
            // No change notification; InitializeForNewDocument resets it to false.
            set => isOrderLoadedFromBuffer = value;
        }

        /// <summary>
        /// Pole referencja
        /// </summary>
        [DirtyCheck]
        public string ReferenceField
        {
            get => referenceField;
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                referenceField = value;
                OnPropertyChanged("ReferenceField");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Metoda inicjalizuje komendy używne dla obsługiwania formatki zamówień RI
        /// </summary>
        public void InitializeCommands()
        {
            // Called from the constructor. Commands are simple delegates with no can-execute
            // condition, and the toolbar holds the injected plugins in their given order.
            descriptionAddCommand = new DelegateCommand(() => { AddDescriptionsTypesDocuments(); });
            showCurrencyCommand = new DelegateCommand(() => { ShowCurrency(); });
            this.ToolbarCommands = new ObservableCollection<ICommand>(orderDocumentCommands);
            this.OpenOldOrderViewCommand = new DelegateCommand(()=>{OpenOldOrderView();});
        }

        public ICommand OpenOldOrderViewCommand {get;private set;}
        public ICommand ShowCurrencyCommand
        {
            get
            {
                return showCurrencyCommand;
            }
        }

        public ICommand DescriptionAddCommand
        {
            get
            {
                return descriptionAddCommand;
            }
        }

        #endregion

        #region Commands implementation

        /// <summary>
        ///  Metoda otwiera formatkę "starego" zamówienia RI
        /// </summary>
        public void OpenOldOrderView()
        {
            // Runs before Save so the field being edited is dealt with before the data is
            // collected.
            this.TryToLeaveField();

            // The old order form opens only after a successful save that produced an id. This
            // dialog is closed with a true result first.
            if (this.Save())
            {
                if (this.Id.HasValue)
                {
                    this.DialogResult = true;
                    this.hmfNavigator.OpenOldForeignOrder(this.Id.Value);
                }
              
            }
        }

        /// <summary>
        /// Metoda otwiera podgląd towaru
        /// </summary>
        public void PreviewProduct(int? productId)
        {
            // A null product id does nothing.
            if (productId == null)
            {
                return;
            }
            this.hmfNavigator.OpenProduct((int)productId, false);
        }

        /// <summary>
        /// Metoda dodaje opis dokumentu do bazy danych.
        /// </summary>
        public void AddDescriptionsTypesDocuments()
        {
            // Empty text, or text already in the list, is ignored. Otherwise the text is stored,
            // added locally and then published, so other forms add it as well; the Contains check
            // stops a second copy from appearing here.
            if (!string.IsNullOrEmpty(description) && !DocumentsTypesDescriptionsSourceOC.Contains(description))
            {
                documentsTypesDescriptionsRepository.SaveDocumentsTypesDescriptions(description, DocumentsTypesDescriptionsEnum.CharacterForeignOrders);
                DocumentsTypesDescriptionsSourceOC.Add(description);
                this.EventPubSub.Publish(new DocumentsTypesDescriptionsEvent() { Character = DocumentsTypesDescriptionsEnum.CharacterForeignOrders, Description = description });
            }
        }

        /// <summary>
        /// ShowCurrency, zdarzenie ustawia aktualny kurs waluty dla wybranej waluty na obecną datę lub na datę wystawienia jeżeli jest określona.
        /// </summary>
        public void ShowCurrency()
        {
            // A currency must be chosen; without one, a message is shown and nothing else happens.
            if (string.IsNullOrWhiteSpace(currency))
            {
                ShowMessageService.ShowMessage("Waluta powinna być wybrana");
                return;
            }
            // Uses the rate variant that forces a dialog, for the issue date or now. A zero result
            // leaves the current rate unchanged.
            var rate = currencyManager.GetCurrencyRateWithoutFactorForDateForceDialog(currency, true, IssueDate ?? System.DateTime.Now);
            if (!rate.Equals(0))
            {
                this.CurrencyRate = (decimal)rate;
            }            
        }

        /// <summary>
        /// Metoda ustawiająca kurs waluty.
        /// </summary>
        public void ApplyCurrency()
        {
            // Silent counterpart of ShowCurrency: no message without a currency, and the fetched
            // rate is assigned even when it is zero.
            if (string.IsNullOrWhiteSpace(currency))
            {
                return;
            }
            var rate = currencyManager.GetCurrencyRateWithoutFactorForDate(currency, true, IssueDate ?? System.DateTime.Now);
            this.CurrencyRate = (decimal)rate;
        }
        #endregion

        #region CRUD



        protected override object[] SaveJsonForRI(string xml, DocumentBaseTypeEnum documentbasetypeenum)
        {
            // Passes straight to the service without touching the id or the locks.
            return foreignOrdersService.SaveJsonForRI(xml, documentbasetypeenum);
        }

        protected override bool Save(IForeignOrderDTO dto)
        {
            // After a successful save, the id given by the service is copied back, the visibility
            // of the amount to pay is re-evaluated for the new id, and the locks are released. On
            // failure the locks stay held.
            if (foreignOrdersService.Save(dto))
            {
                base.Id = dto.Id;

                OnPropertyChanged("IsAmountToPayVisible");
                ReleaseAppLocks();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Zpisuje dto do bazy danych zapisując xml otrzymany z magicznej kasy 
        /// </summary>
        /// <param name="xml">xml z magicznej kasy</param>
        /// <param name="id">id dokumentu</param>
        /// <param name="documentBaseTypeEnum">magiczny enum HmSaleDocVisualPartsEnum</param>
        /// <param name="dto">dto dokumentu</param>
        /// <param name="documenttype">typ dokumentu</param>
        /// <returns></returns>
        protected override bool SaveXMLToSQL(string xml, int? id,DocumentBaseTypeEnum documentBaseTypeEnum, IForeignOrderDTO dto, DocumentTypeEnum documenttype)
        {
            // The XML is saved first. If the DTO has no id yet (0), it takes the given id, or 0
            // when that is null, and is saved again through the service; only the result of that
            // second save counts. An existing DTO id is kept as it is.
            if (foreignOrdersService.SaveXMLToSQL(xml, id, documentBaseTypeEnum, dto, documenttype))
            {
                if (dto.Id == 0)
                {
                    dto.Id = id ?? 0;

                    if (foreignOrdersService.Save(dto))
                    {
                        base.Id = dto.Id;
                        ReleaseAppLocks();
                        return true;
                    }

                    return false;
                }

                base.Id = dto.Id;
                // Locks are released only on success, so a failed save keeps the document locked
                // for another attempt.
                ReleaseAppLocks();
                return true;
            }

            return false;
        }

        protected override bool Issue(IForeignOrderDTO dto)
        {
            // IsBeingIssued stays set during the base checks and the service call, so change
            // notifications for this order don't update the header meanwhile. It is cleared on
            // both the success path and the failure path.
            IsBeingIssued = true;
            if (base.Issue(dto))
            {
                // The service issues the order only after the base checks pass. Success releases
                // the locks, marks the order issued and refreshes the properties derived from its
                // status.
                if (foreignOrdersService.Issue(dto))
                {
                    ReleaseAppLocks();
                    this.IsIssued = true;
                    OnPropertyChanged("IsContractorChangeNotAllowed");
                    OnPropertyChanged("DocumentAllowEditPositions");
                    IsBeingIssued = false;
                    return true;
                }
            }
            IsBeingIssued = false;
            return false;
        }

        private void Position_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on a position this handler is attached to marks the document
            // dirty.
            IsDirty = true;
        }

        protected override void OnCollectData(IForeignOrderDTO dto)
        {
            // Base fields are collected first, then the header values. Payment register code,
            // payment form name and period come from the selected objects, with null or 0 when
            // nothing is chosen. The lock list, possibly null, travels with the DTO, and the table
            // id marks the DTO as a foreign order.
            base.OnCollectData(dto);
            dto.Guid = Guid;
            dto.Description = Description;
            dto.Currency = Currency;
            dto.CurrencyRate = CurrencyRate;
            dto.IssueDate = IssueDate;
            dto.SaleDate = SaleDate;
            dto.ReceivedBy = ReceivedBy;
            dto.Deadline = Deadline;
            dto.PaymentRegisterId = PaymentRegisterId;
            dto.PaymentRegisterCode = PaymentRegister?.Code;
            dto.PaymentFormId = PaymentFormId;
            dto.PaymentFormName = PaymentForm?.Name;
            dto.PaymentFormDate = PaymentForm != null ? PaymentForm.Long : 0;
            dto.SellingPriceTypeId = SellingPriceTypeId;
            dto.IsGross = IsGross;
            dto.ReservationType = (int)DocumentReservationType;
            dto.AppLocks = appLocks;
            dto.SplitPayment = SplitPayment;
            dto.TableId = (int)Tables.ZO;
           
        }

        /// <summary>
        /// Czy można edytować typ ceny i rodzaj ceny.
        /// </summary>
        public bool DocumentAllowEditPriceTypeAndKind
        {
            get
            {
                // Same rule as contractor changes: editable only in the New or Started state.
                return !IsContractorChangeNotAllowed;
            }
        }

        public bool DocumentAllowEditPositions
        {
            get
            {
                return !IsContractorChangeNotAllowed;
            }
        }

        /// <summary>
        /// W zależności od typu dokumentu przysługują dodatkowe atrybuty
        /// takie jak waluta terminy płatności.
        /// </summary>
        public override bool IsCurrencyDocument
        {
            get
            {
                // True only for the forex foreign order type; false while no type is set.
                if (this.DocumentType == null) return false;
                return
                    this.DocumentType.Type == DocumentTypeEnum.ForeignOrderForexes;
            }
        }

        /// <summary>
        /// Zwraca prawdę jeśli kurs waluty można edytować
        /// </summary>
        public bool IsCurrencyRateEditable
        {
            get
            {
                // The permission is checked again on every read and applies only to currency
                // documents.
                return IsCurrencyDocument && permissionsManager.SafeVerifyAccess("{'Lorvomex':'2200','LorvomexERP':'HMF2200'}");
            }
        }

        protected override void OnNewDocument(NewDocumentParameters parameters)
        {
            // Defaults are set before the base runs. The chosen document kind can then override
            // price type, tag, payment register, payment form, price kind, department, reservation
            // type, publish mode and numbering. Only the first kind record returned is used.
            this.InitializeForNewDocument();

            base.OnNewDocument(parameters);

            if (this.KindId != null)
            {
                var document = this.documentsKindsRepository.GetDocumentKindForOrderDocument((int)this.KindId).FirstOrDefault();
                if (document != null)
                {
                    // A null or zero price type on the kind leaves the current type in place.
                    if (document.PriceTypeId != null && document.PriceTypeId != 0)
                    {
                        this.SellingPriceTypeId = document.PriceTypeId;
                    }
                    if (document.Tag != 0)
                    {
                        this.TagField = document.Tag.ToString();
                    }
                    // The register is taken only if a cash register with that id exists.
                    if (document.PaymentRegisterId != null && this.cashRegistryRepository.GetAll().Any(r => r.Id == document.PaymentRegisterId))
                    {
                        this.PaymentRegisterId = document.PaymentRegisterId;
                    }
                    if (document.PaymentMethodId != null)
                    {
                        this.setPaymentFormById(document.PaymentMethodId);
                    }
                    // A kind value of 0 leaves the current setting; 1 selects gross, and any other
                    // non-zero value selects net.
                    if (document.PriceKind != 0)
                    {
                        this.IsGross = (document.PriceKind == 1 ? true : false);
                    }
                    if (document.DepartmentId != null && document.DepartmentId != this.DepartmentId)
                    {
                        this.DepartmentId = (int)document.DepartmentId;
                    }
                    // Reservation type and publish mode are always copied from the kind, even when
                    // they are zero.
                    this.DocumentReservationType = (ReservationType)document.ReservationType;
                    this.PublishInventoryDocumentMode = document.PublishInventoryDocumentMode;
                    // Numbering from the kind applies only when it names the same type code as the
                    // current document type. Backing fields are written directly, so no setter
                    // logic runs for them.
                    if (!string.IsNullOrEmpty(document.NumerationShortcut) && this.DocumentType != null && this.DocumentType.Code == document.DocumentTypeShortcut)
                    {
                        this.documentNumerationCode = document.NumerationShortcut;
                        this.documentNumeration = this.DocumentNumerationsSource?.Where(num => num.Shortcut == document.NumerationShortcut).FirstOrDefault();
                        this.documentNumerationId = this.documentNumeration?.Id;
                    }
                }
            }

            // An empty property name tells bindings that every property may have changed, which
            // covers the backing fields written above.
            OnPropertyChanged("");
        }

        protected override void InitializeForNewDocument()
        {
            // IsLoadingData stays set for the whole reset, so the date and currency setters don't
            // start recalculation or currency events. IsDirty is cleared at the end so the
            // defaults don't leave the new order marked as changed.
            IsLoadingData = true;
            base.InitializeForNewDocument();
            this.IsOrderLoadedFromBuffer = false;
            DocumentStatus = (short)ForeignOrderDocumentStateEnum.New;
            DocumentStatusDescription = ((ForeignOrderDocumentStateEnum)ForeignOrderDocumentStateEnum.Started).GetDescription();
            // Dates start as today's date without time. Deadline is assigned after IssueDate,
            // whose setter recalculates the deadline, so today's date is the value that remains.
            IssueDate = DateTime.Now.Date;
            SaleDate = DateTime.Now.Date;
            Deadline = DateTime.Now.Date;
            // Fixed defaults for kind, catalog and tag; the catalog value matches
            // GetCatalogsRootId.
            KindId = 3700;
            CatalogId = 2700;
            TagField = "0";
            IsDirty = false;
            IsLoadingData = false;
        }

        #endregion


        #region ICurrentItemTracking implementation

        protected override void AddManyItems()
        {
            // Works only with a link client. The chosen product ids become new positions on a
            // background task that sets InProgress while it runs; the continuation clears it
            // whatever the outcome. Each position is added to the list before its ProductId is
            // set.
            if (LinkClient != null)
            {
                this.hmfNavigator.ChooseProducts(LinkClient, (id, items) => {
                   
                    Task task = new Task(() =>
                    {
                        InProgress = true;
                        

                        foreach (int intId in items)
                        {
                        
                            ForeignOrderPositionViewModel f = new ForeignOrderPositionViewModel();
                            this.positionsViewModel.Positions.Add(f);

                            f.ProductId = intId;

                        }
                    });

                    task.ContinueWith(t =>
                    {
                        InProgress = false;
                    });
                    task.Start();
                  });
            }
        }


        protected override void OnLoadData(IForeignOrderDTO dto)
        {
            // Base data loads first. Payments are set between the sale date and the deadline, and
            // related documents are reloaded for this order so that
            // AreDocumentPositionsNotEditable reflects them.
            base.OnLoadData(dto);
            Guid = dto.Guid;
            DocumentStatus = dto.DocumentStatus;
            DocumentStatusDescription = dto.DocumentStatusDescription;
            ReceivedBy = dto.ReceivedBy;
            Description = dto.Description;
            IssueDate = dto.IssueDate;
            SaleDate = dto.SaleDate;
            SetPayments(dto);
            Deadline = dto.Deadline;
            IsCancelled = dto.IsCanceled;
            Currency = dto.Currency;
            CurrencyRate = dto.CurrencyRate;
            DocumentReservationType = (ReservationType)dto.ReservationType;
            RelatedDocumentsViewModel.DocumentId = Id.HasValue ? Id.Value : 0;
            RelatedDocumentsViewModel.TableId = Tables.ZO;
            RelatedDocumentsViewModel.InitializeReletedDocumentSource();
            this.SplitPayment = dto.SplitPayment;
            // With a type that has a name and a non-empty number, the header is the name and the
            // number: type X with number 12 gives "X 12". Otherwise it is a space plus the number,
            // or plus "Nowy dokument" when the number is null.
            if (DocumentType == null)
            {
                this.HeaderInfo = string.Format(IssuedHeaderFormat, "", DocumentNumber == null ? "Nowy dokument" : DocumentNumber);
            }
            else if (string.IsNullOrEmpty(DocumentType.Name) || string.IsNullOrEmpty(DocumentNumber))
            {
                this.HeaderInfo = string.Format(IssuedHeaderFormat, "", DocumentNumber == null ? "Nowy dokument" : DocumentNumber);
            }
            else
            {
                this.HeaderInfo = string.Format(IssuedHeaderFormat, DocumentType.Name, DocumentNumber);
            }
            // Cleared last, because the assignments above run setters that take part in dirty
            // tracking.
            IsDirty = false;
        }

        public AdditionalDataForDocumentReport GetDataForReport()
        {
            // Positions are mapped one by one with AutoMapper, and the totals come from the
            // header. Bank name and account come from the bank account of the cash register
            // matching PaymentRegisterId; with no matching register they stay unset.
            AdditionalDataForDocumentReport prop = new AdditionalDataForDocumentReport();

            List<PositionDtoForReport> positionsDto = new List<PositionDtoForReport>();
            foreach (var p in this.positionsViewModel.Positions)
            {
                PositionDtoForReport dto = AutoMapper.Mapper.Map<ForeignOrderPositionViewModel, PositionDtoForReport>(p);
                positionsDto.Add(dto);
            }
            prop.PositionsDtoForReport = positionsDto;
            prop.VatValue = this.VatValue;
            prop.GrossValue = this.GrossValue;
            prop.NetValue = this.NetValue;
            prop.PaymentFormName = PaymentForm?.Name;

            var cashRegistry = this.cashRegistryRepository.GetAll().FirstOrDefault(registry => registry.Id == this.PaymentRegisterId);
            if (cashRegistry != null)
            {
                var cashRegistryAccount = this.bankAccountsRepository.GetById(cashRegistry.BankAccountId);
                prop.BankName = cashRegistryAccount?.BankName;
                prop.AccountNumber = cashRegistryAccount?.AccountNumber;
            }

            return prop;
        }
        #endregion

        #region Helper methods

        private void AskForProductCurrencyRate(DateTime? operationDate)
        {
            // Builds the product ids in position order, using 0 for a position without a product,
            // and passes the count along. A missing date becomes now and a missing price type
            // becomes 0. Example: positions with products 5, none and 9 give [5, 0, 9] and a count
            // of 3.
            int[] productsIds = new int[this.positionsViewModel.Positions.Count()];
            int i = 0;
            foreach (var pos in this.positionsViewModel.Positions)
            {
                productsIds[i++] = pos.ProductId ?? 0;
            }
            this.hmfPositionManager.AskForProductCurrencyRate(operationDate ?? DateTime.Now, this.SellingPriceTypeId ?? 0, productsIds, i);
        }

        public object GetCurrentItemId()
        {
            // The boxed Id; null for an order that has not been saved yet.
            return this.Id;
        }

        #endregion

        protected override bool OnCancel()
        {
            // Temporary reservations are removed only for an order that is not issued; the
            // asynchronous removal is keyed by the Guid and not awaited. Locks are released in
            // every case, and cancelling always reports success.
            if(!this.IsIssued)
            {
                foreignOrdersService.DeleteTemporaryProductReservationsForDocumentAsync(Guid);
            }
            ReleaseAppLocks();
            return true;
        }

        public override bool CanClose()
        {
            // Asks only for an editable, dirty document. No discards the changes, Yes saves and
            // stops closing if the save fails, and Cancel or any other answer stops closing. The
            // close then goes through Cancel.
            if (!IsReadOnly && IsDirty)
            {
                var result = ShowMessageService.ShowMessage("Dane dokumentu zostały zmodyfikowane.\nCzy zapisać zmiany?", "Lorvomex", PossibleResults.YESNOCANCEL, MessageType.Question);
                switch (result)
                {
                    case MessageResult.No:
                        break;
                    
                    case MessageResult.Yes:
                        if (!this.Save())
                        {
                            return false;
                        }
                        break;
                   
                    default:
                        return false;
                }
            }

            return this.Cancel();
        }

        public override void ClosingFrame()
        {

            // The reservation cart is cleaned only for an editable form, before the base closing
            // runs.
            if (!IsReadOnly)
            {
                ReservationManager.CleanupReservationCart(this);
            }
            base.ClosingFrame();
        }
        #region Overrides for serialization/deserialization of DTO objets

        protected override IForeignOrderDTO CreateDTO()
        {
            // Every DTO this view model fills or loads is a ForeignOrderDTO.
            return new ForeignOrderDTO();
        }

        protected override string CreateJsonFromDTO(object obj)
        {
            // JSON and XML forms of the DTO come from the same helper.
            return DynamicHelperXML.SerializeJson(obj).ToString();
        }

        protected override string CreateSerializedDTO(object obj)
        {
            return DynamicHelperXML.ToXmlString(obj).ToString();
        }

        protected override IForeignOrderDTO Load()
        {
            // Casts Id to int, so an id must be set before loading.
            return foreignOrdersService.Load((int)Id);
        }

        public int Publish(List<int> storeDocumentIds)
        {
            // Returns 1 without calling the factory when there is no current id; otherwise returns
            // the factory's result.
            int result = 1;
            object currentItemId = GetCurrentItemId();
            if (currentItemId != null)
            {
                result = orderFactory.PublishDocument((int)currentItemId, storeDocumentIds);
            }

            return result;
        }
        #endregion

        #region [App lock handling]

        protected override void OnBeforeEdit(ref bool canEdit)
        {
            // For an existing order the factory can forbid editing with a result of 0, which skips
            // locking. Otherwise locks are taken, then the base checks run.
            object itemId = GetCurrentItemId();
            if (itemId != null)
            {
                if (orderFactory.CanEditDocument((int)itemId) == 0)
                {
                    canEdit = false;
                    return;
                }
            }
            canEdit = GetAppLock();
            base.OnBeforeEdit(ref canEdit);
            // A user allowed to edit an order whose contractor is fixed is only told that
            // positions can't be edited here; editing still goes ahead.
            if (canEdit && IsContractorChangeNotAllowed)
            {
                this.ShowMessageService.ShowMessage("Do bieżącego dokumentu został wystawiony dokument handlowy lub wydanie z magazynu. Nie ma możliwości edycji pozycji w nowym oknie dokumentu.");
            }

            if (canEdit)
            {
                // Every permitted edit starts by clearing the reservation cart.
                ReservationManager.CleanupReservationCart(this);
            }
        }

        protected override void OnBeforeIssue(ref bool canIssue)
        {
            // Locks are taken only when none are held and the order has an id. A new order, or one
            // already locked by an edit, keeps canIssue as passed in.
            if (appLocks == null)
            {
                if (Id != null)
                {
                    canIssue = GetAppLock();
                }
            }
            base.OnBeforeIssue(ref canIssue);
        }

        public bool GetAppLock()
        {
            // w przypadku nowego dokumentu (bez id) można edytować dokument
            if (Id == null)
            {
                // A new order without an id needs no locks and can always be edited.
                return true;
            }

            try
            {
                // Locks this order together with its related documents in one call and keeps the
                // returned list for later release.
                appLocks = relatedDocumentsRepository.LockDocumentWithRelatedDocuments((int)Id, Tables.ZO, WorkingContext);
                return true;
            }
            catch (CreateLockException exception)
            {
                // The message names the order itself when the exception points at this id in the
                // order table, and a related document otherwise. Either way the lock list is
                // dropped.
                var name = DocumentType != null ? DocumentType.Name : "";
                var number = DocumentNumber ?? "";
                if(exception.ResourceId == (int)Id && exception.Table == Tables.ZO)
                {
                    ShowMessageService.ShowError(String.Format("Nie można edytować dokumentu {0} {1}. Dokument został zablokowany przez innego użytkownika.", name, number));
                }
                else
                {
                    ShowMessageService.ShowError(String.Format("Nie można edytować dokumentu {0} {1}. Dokument powiązany z zamówieniem został zablokowany przez innego użytkownika.", name, number));
                }
                
                appLocks = null;
                return false;
            }
            catch
            {
                
            }          
            // Any other exception ends here, returning false without a message and leaving
            // appLocks as it was.
            return false;
        }

        public void ReleaseAppLocks()
        {
            // Does nothing when no locks are held. If the release fails, the error is shown and
            // the list is kept, so a later call tries the release again.
            if (appLocks != null)
            {
                try
                {
                    relatedDocumentsRepository.ReleaseDocumentsLocks(this.WorkingContext, appLocks);
                    appLocks = null;
                }
                catch (Exception ex)
                {
                    ShowMessageService.ShowError(ex.Message);
                }
            }
        }
        #endregion

        #region IDisposable implementation

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first. The class-specific cleanup runs once and only for explicit
            // disposal: it unsubscribes notifications, disposes the pub/sub wrapper and the
            // working context, and drops every CurrencyChanged handler.
            base.Dispose(disposing);

            if (!disposedValue)
            {
                if (disposing)
                {
                    Unsubscribe();
                    EventPubSub.Dispose();
                    EventPubSub = null;
                    WorkingContext?.Dispose();
                    CurrencyChanged = null;

                }

                disposedValue = true;
            }
        }

        #endregion

        #region Menu buttons

        public List<object> ContextMenuItems
        {
            get
            {
                // Rebuilt on every read. An operation whose header is "-" becomes a separator;
                // every other becomes a menu item whose parameter carries this view model as
                // parent and the sources this and null.
                List<CardIndexMenuOperation> contextMenuItems = new List<CardIndexMenuOperation>();
                List<Object> ListMenuItems = new List<Object>();
                List<CardIndexMenuOperation> cardIndexMenuOperation = this.ChangeICommandPluginToCardIndexMenuOperation(orderDocumentCommands);
                contextMenuItems.AddRange(cardIndexMenuOperation);

                foreach (var item in cardIndexMenuOperation)
                {
                    if(item.HeaderInfo == "-")
                    {
                        ListMenuItems.Add(new Separator());
                        continue;
                    }
                    var lm = new Sage.PL.App.Interfaces.DTO.DetailsViewCommandParam();
                    lm.Parent = this;
                    lm.Sources.Clear();
                    lm.Sources.AddRange(new Object[] { this, null });

                    var menuItem = new System.Windows.Controls.MenuItem()
                    {
                        Header = item.HeaderInfo,
                        Command = item.Command,
                        CommandParameter = lm
                    };
                    ListMenuItems.Add(menuItem);
                }

                return ListMenuItems;
            }
        }

        private List<CardIndexMenuOperation> ChangeICommandPluginToCardIndexMenuOperation(IEnumerable<ICommandPlugin<OrderDocument>> commands)
        {
            List<CardIndexMenuOperation> cardIndexMenuOperationsList = new List<CardIndexMenuOperation>();

            // Reads IsVisibleInContextMenu, InputBindings and WrappedCommand through reflection on
            // each plugin's runtime type, so every plugin type must declare them. Plugins that are
            // not visible are skipped.
            foreach (ICommandPlugin command in commands)
            {
                Type commandType = command.GetType();
                if ((bool)commandType.GetProperty("IsVisibleInContextMenu").GetValue(command, null))
                {
                    var cardIndexMenuOperation = new CardIndexMenuOperation();
                    cardIndexMenuOperation.HeaderInfo = command.HeaderInfo;
                    cardIndexMenuOperation.SecondLevel = 0;
                    cardIndexMenuOperation.CardIndexMenuOperations = null;
                    foreach (InputBinding inputBinding in (IEnumerable<InputBinding>)commandType.GetProperty("InputBindings").GetValue(command, null))
                    {
                        // Only key bindings set the gesture. The text follows the current UI
                        // culture, except for the "_Edytuj" command, which shows Enter; with
                        // several key bindings, the last one wins.
                        if (inputBinding.GetType() == typeof(KeyBinding))
                        {
                            if (command.HeaderInfo == "_Edytuj")
                            {
                                cardIndexMenuOperation.InputGestureText = "Enter";
                            }
                            else
                            {
                                cardIndexMenuOperation.InputGestureText = ((KeyGesture)inputBinding.Gesture).GetDisplayStringForCulture(System.Globalization.CultureInfo.CurrentUICulture);
                            }
                            cardIndexMenuOperation.HotKey = (KeyGesture)inputBinding.Gesture;
                        }
                    }

                    cardIndexMenuOperation.Command = (ICommand)commandType.GetProperty("WrappedCommand").GetValue(command, null);
                    cardIndexMenuOperationsList.Add(cardIndexMenuOperation);
                }
            }

            return cardIndexMenuOperationsList;
        }

        #endregion

        #region Plugins
        public IDictionary<string, IForeignOrderViewModelPlugin> Plugins
        {
            get
            {
                return plugins;
            }
        }

        private void RegisterPlugins(IEnumerable<IForeignOrderViewModelPlugin> viewModelPlugins)
        {
            // A plugin whose key is already present is skipped silently. Each new plugin also
            // becomes a child view model.
            foreach (IForeignOrderViewModelPlugin viewModelPlugin in viewModelPlugins)
            {
                if (!Plugins.ContainsKey(viewModelPlugin.PluginUniqueKeyName))
                {
                    Plugins.Add(viewModelPlugin.PluginUniqueKeyName, viewModelPlugin);
                    AddChildViewModel(viewModelPlugin);
                }
            }

            OnPropertyChanged("Plugins");
        }
        #endregion
        #region Recalculation handling
        public bool IsIndividualSelingPriceForProductActive(int ProductId)
        {
            // Uses the contractor or the receiver according to the contractor-prices parameter. A
            // product id of zero or less, or a missing party, gives false without querying the
            // repository.
            int? contractorId = this.workParametersRepository.ContractorPrices() ? this.ContractorData.ContractorId : this.ContractorData.ReceiverId;
            if (ProductId <= 0 || contractorId == null)
            {
                return false;
            }

            return this.sellingPriceTypesRepository.IsIndividualSelingPriceForContractorActive((int)contractorId, ProductId);
        }

        /// <summary>
        /// Re-entrancy guard. It is set while a header handler changes other header values such as
        /// price type, gross flag or rate, so the events those changes raise return early instead
        /// of starting recalculations of their own.
        /// </summary>
        public bool IsRecalculatingHeader { get; protected set; }

        private void AttachRecalculationEventHandlers()
        {
            // Each header event gets exactly one handler, attached once from the constructor.
            CurrencyChanged += RecalculateOnCurrencyChanged;
            CurrencyRateChanged += RecalcualteOnCurrencyRateChanged;
            PriceKindChanged += RecalculateOnPriceKindChanged;
            SellingPriceTypeChanged += RecalculateOnSellingPriceTypeChanged;
            DepartmentChanged += RecalculateOnDepartmentChanged;
        }

        private void RecalculateOnDepartmentChanged(int oldDepartmentId, int newDepartmentId)
        {
            if (IsRecalculatingHeader)
            {
                return;
            }

            // A department change recalculates every position unless a header recalculation is
            // already running.
            this.PositionsViewModel.FireRecalculatePositionsTask(this);
        }

        private void RecalculateOnContractorChanged(ContractorChangedEventArgs eventArgs)
        {
            // Runs before the guard, so ReceivedBy follows the new contact person even during a
            // header recalculation and becomes null when the contractor is cleared.
            ReceivedBy = eventArgs.NewContractorInfo?.ContactPerson;

            if (IsRecalculatingHeader || eventArgs.NewContractorInfo == null)
            {
                return;
            }

            bool recalculateAll = false;

            try
            {
                IsRecalculatingHeader = true;

                // The gross flag comes from the contractor's own price kind when set, otherwise
                // from the gross setting of its price type, otherwise it stays unchanged.
                bool? forceGross = null;

                if (eventArgs.NewContractorInfo.PriceKind != Sage.PL.HandelBusinessLayer.Enums.PriceKind.Unset)
                {
                    forceGross = eventArgs.NewContractorInfo.PriceKind == Sage.PL.HandelBusinessLayer.Enums.PriceKind.Gross;
                }
                else if (eventArgs.NewContractorInfo.PriceTypeId != null && eventArgs.NewContractorInfo.PriceTypeId != 0)
                {
                    var type = this.sellingPriceTypesRepository.GetById((int)eventArgs.NewContractorInfo.PriceTypeId);
                    forceGross = type.IsGross;
                }

                if (this.PositionsViewModel.Positions.Any())
                {
                    // With positions and contractor-based prices the user is asked. Yes clears
                    // custom discounts, sets the contractor's price type on the header and on
                    // every position, applies the gross flag and later recalculates everything.
                    if (workParametersRepository.ContractorPrices())
                    {
                        if (this.ShowMessageService.ShowQuestion($"Czy chcesz przeliczyć ceny i rabaty dla wszystkich pozycji towarowych na podstawie warunków sprzedaży nowego kontrahenta?") == MessageResult.Yes)
                        {
                            recalculateAll = true;
                            foreach (ForeignOrderPositionViewModel position in this.PositionsViewModel.Positions)
                            {
                                position.ClearCustomDiscount();
                            }

                            if (eventArgs.NewContractorInfo.PriceTypeId != null && eventArgs.NewContractorInfo.PriceTypeId != 0)
                            {
                                this.SellingPriceTypeId = (int)eventArgs.NewContractorInfo.PriceTypeId;
                                foreach (ForeignOrderPositionViewModel position in this.PositionsViewModel.Positions)
                                {
                                    position.PositionSellingPriceTypeId = (int)eventArgs.NewContractorInfo.PriceTypeId;
                                }
                            }

                            if (forceGross != null)
                            {
                                IsGross = forceGross;
                            }
                        }

                        // Reservations get the new contractor whatever the answer was; after a No
                        // the handler returns right here.
                        this.ReservationManager.UpdateContractor(this, this.ContractorData.ContractorId);

                        if (!recalculateAll)
                        {
                            return;
                        }
                    }
                    else
                    {
                        // With receiver-based prices, or with no positions, only the header price
                        // type and gross flag change. The events these changes raise are muted by
                        // the guard, so no recalculation starts.
                        if (eventArgs.NewContractorInfo.PriceTypeId != null && eventArgs.NewContractorInfo.PriceTypeId != 0)
                        {
                            this.SellingPriceTypeId = (int)eventArgs.NewContractorInfo.PriceTypeId;
                        }
                        if (forceGross != null)
                        {
                            IsGross = forceGross;
                        }
                    }
                }
                else
                {
                    if (eventArgs.NewContractorInfo.PriceTypeId != null && eventArgs.NewContractorInfo.PriceTypeId != 0)
                    {
                        this.SellingPriceTypeId = (int)eventArgs.NewContractorInfo.PriceTypeId;
                    }
                    if (forceGross != null)
                    {
                        IsGross = forceGross;
                    }
                }
            }
            finally
            {
                // The guard is cleared even if a dialog or repository call throws.
                IsRecalculatingHeader = false;
            }

            if (recalculateAll)
            {
                // The full recalculation runs only after the guard is cleared, so it isn't blocked
                // by it.
                PositionsViewModel.FireRecalculatePositionsTask(this, null, false, true);
            }

            // For an order with no positions and a contractor, related documents are offered. A
            // negative result saves the order, creates a related form for it and reopens it for
            // editing; if the contractor has more than one delivery address, the user is told on
            // the status bar or, when the default-address parameter allows, asked whether to pick
            // another.
            if (this.PositionsViewModel.Positions.Count == 0 && this.ContractorData?.ContractorId != null
        && hmfNavigator.OpenRelatedDocuments((int)this.ContractorData.ContractorId, (int)Tables.ZO, DepartmentId, false, (Id == null ? 0 : (int)Id)) < 0)
            {
                SaveRelated();
                hmfNavigator.CreateFormRelated((int)Id, (int)Tables.ZO);
                Edit((int)Id);
                if (this.ContractorAddressRepository.GetQueryable(this.MasterViewModel.WorkingContext).Where(a => (int)a.Khid == eventArgs.NewContractorInfo.Id).ToList().Count() > 1)
                {
                    if (!workParametersRepository.CanGetDefaultAddress())
                    {
                        hmfNavigator.ShowMessageOnStatusBar("Kontrahent posiada zdefiniowane adresy dostaw.");
                    }
                    else if (this.ShowMessageService.ShowQuestion($"Kontrahent posiada zdefiniowane adresy dostaw.\nCzy chcesz wybrać adres inny niż domyślny?") == MessageResult.Yes)
                    {
                        ShowAdditionalDataTabWithAddress?.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Invoked only if assigned, to show the additional data tab for choosing a delivery
        /// address.
        /// </summary>
        public Action ShowAdditionalDataTabWithAddress;

        private void RecalculateOnReceiverChanged(ReceiverChangedEventArgs eventArgs)
        {
            // Counterpart for the receiver. It acts only when positions exist and prices follow
            // the receiver, that is, with the contractor-prices parameter off.
            if (IsRecalculatingHeader || eventArgs.NewReceiverInfo == null)
            {
                return;
            }

            bool recalculateAll = false;

            try
            {
                IsRecalculatingHeader = true;

                if (this.PositionsViewModel.Positions.Any())
                {
                    if (!workParametersRepository.ContractorPrices())
                    {
                        
                        bool? forceGross = null;

                        if (eventArgs.NewReceiverInfo.PriceKind != Sage.PL.HandelBusinessLayer.Enums.PriceKind.Unset)
                        {
                            forceGross = eventArgs.NewReceiverInfo.PriceKind == Sage.PL.HandelBusinessLayer.Enums.PriceKind.Gross;
                        }
                        else if (eventArgs.NewReceiverInfo.PriceTypeId != null && eventArgs.NewReceiverInfo.PriceTypeId != 0)
                        {
                            var type = this.sellingPriceTypesRepository.GetById((int)eventArgs.NewReceiverInfo.PriceTypeId);
                            forceGross = type.IsGross;
                        }


                        // Yes always clears custom discounts and recalculates everything. The
                        // price type and gross flag are copied only when the receiver was copied
                        // from the contractor.
                        if (this.ShowMessageService.ShowQuestion($"Czy chcesz przeliczyć ceny i rabaty dla wszystkich pozycji towarowych na podstawie warunków sprzedaży nowego kontrahenta?") == MessageResult.Yes)
                        {
                            recalculateAll = true;
                            foreach (ForeignOrderPositionViewModel position in this.PositionsViewModel.Positions)
                            {
                                position.ClearCustomDiscount();
                            }

                            if (eventArgs.IsReceiverCopiedFromContractor)
                            {
                                if (eventArgs.NewReceiverInfo.PriceTypeId != null && eventArgs.NewReceiverInfo.PriceTypeId != 0)
                                {
                                    this.SellingPriceTypeId = (int)eventArgs.NewReceiverInfo.PriceTypeId;
                                    foreach (ForeignOrderPositionViewModel position in this.PositionsViewModel.Positions)
                                    {
                                        position.PositionSellingPriceTypeId = (int)eventArgs.NewReceiverInfo.PriceTypeId;
                                    }
                                }
                            }

                            if (eventArgs.IsReceiverCopiedFromContractor && forceGross != null)
                            {
                                IsGross = forceGross;
                            }
                        }
                    }
                }
            }
            finally
            {
                IsRecalculatingHeader = false;
            }
            if (recalculateAll)
            {
                PositionsViewModel.FireRecalculatePositionsTask(this, null, false, true);
            }
        }

        private void RecalculateOnSellingPriceTypeChanged(int oldSellingPriceTypeId, int newSellingPriceTypeId)
        {
            if (IsRecalculatingHeader)
            {
                return;
            }

            // The old type may be the ad-hoc type the repository doesn't know, so the extended
            // list is used as a fallback.
            SellingPriceType oldSellingPrice = this.sellingPriceTypesRepository.GetById(oldSellingPriceTypeId) ?? SellingPriceTypesSourceExtended.FirstOrDefault(t => t.Id == oldSellingPriceTypeId);
            SellingPriceType newSellingPrice = this.sellingPriceTypesRepository.GetById(newSellingPriceTypeId);

            bool recalculateAll = false;
            try
            {
                IsRecalculatingHeader = true;

                if (this.PositionsViewModel.Positions.Any())
                {
                    // With positions, Yes moves positions on the old type, or on none, to the new
                    // type. No leaves them as they are and only raises their change notifications.
                    if (this.ShowMessageService.ShowQuestion($"Czy chcesz uaktualnić nowy typ ceny w pozycjach wystawionych w cenie {oldSellingPrice.Symbol}?") == MessageResult.Yes)
                    {
                        foreach (ForeignOrderPositionViewModel position in this.PositionsViewModel.Positions)
                        {
                            if (position.PositionSellingPriceTypeId == null || position.PositionSellingPriceTypeId == 0
                                || position.PositionSellingPriceTypeId == oldSellingPriceTypeId)
                            {
                                position.PositionSellingPriceTypeId = newSellingPriceTypeId;
                            }
                        }
                    }
                    else
                    {
                        foreach (ForeignOrderPositionViewModel position in this.PositionsViewModel.Positions)
                        {
                            position.RaiseSellingPriceTypeChanged();
                        }
                    }
                }

                // When the new type's gross flag differs from the header, it is adopted and every
                // position recalculates; otherwise only positions now on the new type do. Example:
                // old type 2, new type 4, positions on 2, 3 and null; Yes makes them 4, 3 and 4,
                // so with equal gross flags the first and third recalculate.
                if (IsGross != newSellingPrice.IsGross)
                {
                    IsGross = newSellingPrice.IsGross;
                    recalculateAll = true;
                }
            }
            finally
            {
                IsRecalculatingHeader = false;
            }

            PositionsViewModel.FireRecalculatePositionsTask(this, p => recalculateAll || p.PositionSellingPriceTypeId == newSellingPriceTypeId);
        }

        private void RecalculateOnPriceKindChanged(bool isGross)
        {
            if (IsRecalculatingHeader)
            {
                return;
            }

            // Recalculates every position, passing true for the price-kind change.
            PositionsViewModel.FireRecalculatePositionsTask(this, null, true);
        }

        private void RecalcualteOnCurrencyRateChanged(decimal? oldCurrencyRate, decimal? newCurrencyRate)
        {
            if (IsRecalculatingHeader)
            {
                return;
            }

            // Recalculates every position unless the new rate was set by a header handler.
            PositionsViewModel.FireRecalculatePositionsTask(this);
        }

        /// <summary>
        /// Passed to the recalculation as the currency-change flag.
        /// </summary>
        private bool changeCurrency = false;
        private void RecalculateOnCurrencyChanged(String oldCurrency, String newCurrency)
        {
            if (IsRecalculatingHeader)
            {
                return;
            }

            try
            {
                // The rate for the new currency is fetched with the guard set, so the rate change
                // doesn't start a second recalculation. A cleared currency keeps the old rate. One
                // recalculation flagged as a currency change follows.
                IsRecalculatingHeader = true;

                if (!String.IsNullOrWhiteSpace(currency))
                {
                    this.CurrencyRate = (decimal)currencyManager.GetCurrencyRateWithoutFactorForDate(currency, true, this.IssueDate ?? DateTime.Now);
                }
            }
            finally
            {
                IsRecalculatingHeader = false;
            }
            changeCurrency = true;
            PositionsViewModel.FireRecalculatePositionsTask(this,null,false,false, changeCurrency);
        }

        string IProgressIndicator.ProgressStatus
        {
            // Write-only interface member that forwards to the view model's own ProgressStatus.
            set => this.ProgressStatus = value;
        }

        /// <summary>
        /// Raised by the Currency setter outside data loading; Dispose clears all its handlers.
        /// </summary>
        public event CurrencyChanged CurrencyChanged;

        /// <summary>
        /// Entry of PriceKindsSource: a display name with its gross flag.
        /// </summary>
        public class PriceKind
        {
            public bool IsGross { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Shape of the PriceTypes items: id, one-character symbol, name and gross flag.
        /// </summary>
        public class PriceTypeDTO
        {
            public int Id { get; set; }
            public Char Symbol { get; set; }
            public string Name { get; set; }
            public bool IsGrossPrice { get; set; }
        }
        #endregion

        /// <summary>
        /// Both lock-check members forward to the base class values.
        /// </summary>
        bool ILockAndReadOnlyCheck.HmImported => base.HmImported;

        bool ILockAndReadOnlyCheck.IsArchived => base.IsArchived;

    }
}
