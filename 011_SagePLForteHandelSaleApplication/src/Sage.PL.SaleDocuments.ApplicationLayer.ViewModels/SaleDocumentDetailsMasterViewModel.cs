/*
 * Backs the details window of a sale document: it loads a document DTO into bindable header
 * properties, edits them, and copies them back into a DTO for saving, issuing or serializing
 * through the sale document service. Most changes to the header lead to a recalculation of the
 * positions. Date, currency, rate, department, price type, price kind, contractor and receiver
 * changes all end in PositionsViewModel.FireRecalculatePositionsTask, and IsRecalculatingHeader
 * stops nested header changes from starting extra runs. Database update notifications on channels
 * "PN", "CN" and "DK" refresh the amount to pay, prices and status while the window is open.
 * Application locks are taken before edit or issue and released after save, issue or cancel.
 * Reservation cleanup runs when editing, cancelling and closing.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.BasUpdate;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.App.Interfaces.DTO;
using Sage.PL.App.Interfaces.Services;
using Sage.PL.Common.Application.ViewModels;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.Interfaces.ViewModels;
using Sage.PL.Common.Wpf.Attributes;
using Sage.PL.Common.Wpf.Validation.ErrorInformation;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Forte.Dictionaries.Interfaces.Services;
using Sage.PL.Forte.Handel.Sale.Adapters;
using Sage.PL.Forte.Handel.Sale.ViewModels.Common;
using Sage.PL.Forte.Handel.Sale.ViewModels.SaleDocuments.Details;
using Sage.PL.Forte.Handel.Sale.ViewModels.Validation;
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.Handel.ApplicationLayer.Providers;
using Sage.PL.Handel.ApplicationLayer.Validation.Attributes;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.BusinessLayer.DTO.Report;
using Sage.PL.Handel.BusinessLayer.Entities;
using Sage.PL.Handel.BusinessLayer.Entities.Pricing;
using Sage.PL.Handel.BusinessLayer.Enums;
using Sage.PL.Handel.Core.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Core.Interfaces.Services.Sale;
using Sage.PL.Handel.Interfaces.DBO.Documents;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Interfaces.DTO.DbLocks;
using Sage.PL.Handel.Interfaces.DTO.DynamicHelperXML;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.Handel.Interfaces.Enums;
using Sage.PL.Handel.Interfaces.Exceptions;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Repositories.Pricing;
using Sage.PL.Handel.Interfaces.Repositories.Sales;
using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
using Sage.PL.Handel.Interfaces.Services.Reservations;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.Handel.Interfaces.ViewModels.Documents.Plugins;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Enums;
using Sage.PL.Users.Interfaces.DTO;
using Sage.PL.Users.Interfaces.Services;
using Lorvomex.Common.Defs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Sage.PL.SaleDocuments.ApplicationLayer.ViewModels
{
  public class SaleDocumentDetailsMasterViewModel : SaleDocumentBaseViewModel<ISaleDocumentDTO, SaleDocumentPositionsViewModel, SaleDocumentPositionViewModel>, ICommonSaleMasterViewModel<ISaleDocumentDTO>, IDocumentBaseViewModel<ISaleDocumentDTO>, IDocumentPartViewModel<ISaleDocumentDTO>, IDisposable, ICardIndexDetailsViewModel, IClosingAware, IAskBeforeClose, IClosingFrame, IProgressIndicator, ICurrentItemTracking, ISetDocumentDiscountViewModel, IIssuableDocument, ILockAndReadOnlyCheck, ISettlementCheck, IRepositoryValidationViewModel
  {
    /// <summary>
    /// Declared but never read in this class.
    /// </summary>
    private const string SaleDocsTagGuid = "8D3C2002-08DA-4C43-AE0E-FAAA7B6959BA";
    /// <summary>
    /// Builds the window header as type name and number separated by a space, so a type named
    /// "Faktura" and number "FV/1" give "Faktura FV/1".
    /// </summary>
    private const string IssuedHeaderFormat = "{0} {1}";
    private readonly IDocumentsTypesDescriptionsRepository documentsTypesDescriptionsRepository;
    private readonly IContractorPostOfficeAddressesRepository contractorPostOfficeAddressesRepository;
    private readonly IContractorRepository contractorRepository;
    private readonly IUnityContainer unityContainer;
    private readonly ICurrenciesRepository currencyRepository;
    private readonly IProductRepository productRepository;
    private readonly IUoMRepository uomRepository;
    private readonly ISaleDocumentRepository saleDocumentRepository;
    private readonly IHmfSaleDocFactory saleDocFactory;
    private readonly ICountryRepository countryRepository;
    private readonly ICityRepository cityRepository;
    private readonly ICatalogLookupRepository catalogLookupRepository;
    private readonly IFieldLookupRepository fieldLookupRepository;
    private readonly IHmfNavigator hmfNavigator;
    private readonly IShellNavigator shellNavigator;
    private readonly IPermissionsManager permissionsManager;
    /// <summary>
    /// Public, unlike the other repositories, so code holding the view model can call the sale
    /// service directly.
    /// </summary>
    public readonly ISaleDocumentsService saleDocumentsService;
    private readonly IPositionRecalculationChooser<SaleDocumentPositionViewModel> recalculationChooser;
    private readonly IHmfAmountToWordsConverter hmfAmountToWordsConverter;
    private readonly IEnumerable<ICommandPlugin<SaleDocument>> saleDocumentCommands;
    private readonly IAdditionalFieldsRepository additionalFieldsRepository;
    private readonly IHmfCurrencyManager currencyManager;
    private readonly IDocumentTypeRepository documentTypeRepository;
    private readonly IDocumentsKindsRepository documentsKindsRepository;
    private readonly IRelatedDocumentsRepository relatedDocumentsRepository;
    private readonly IBankAccountsRepository bankAccountsRepository;
    private readonly IDictionaryUIService dictionaryUiService;
    /// <summary>
    /// Created lazily by GetRecalculationContext and then reused for every recalculation decision.
    /// </summary>
    private IPositionRecalculationContext<SaleDocumentPositionViewModel> recalculationContext;
    private EventPubSubService EventPubSub { get; set; }
    /// <summary>
    /// Keyed by each plugin's PluginUniqueKeyName; RegisterPlugins fills it once in the
    /// constructor.
    /// </summary>
    public IDictionary<string, ISaleDocumentViewModelPlugin> Plugins { get; } = new Dictionary<string, ISaleDocumentViewModelPlugin>();
    /// <summary>
    /// Fixed source for the gross/net price kind selector: one entry with IsGross true and one with
    /// IsGross false.
    /// </summary>
    private List<PriceKind> priceKindsSource = new List<PriceKind>
      {
        new PriceKind
        {
          IsGross = true,
          Name = "BRUTTO"
        },
        new PriceKind
        {
          IsGross = false,
          Name = "NETTO"
        }
      };
    /// <summary>
    /// Backing field for the injected contractor and delivery part; its setter wires the contractor
    /// and receiver event handlers.
    /// </summary>
    private IDocumentContractorAndDeliveryDataViewModel<ISaleDocumentDTO> contractorData;
    private IQueryable<ContractorPostOfficeAddresses> contractorPostOfficeAddressesSourceOC;
    /// <summary>
    /// Filled once in the constructor with the titles of all cities; it is not refreshed later.
    /// </summary>
    public ObservableCollection<string> CitySource;
    /// <summary>
    /// Holds IsCurrencyDocument as it was just before DocumentTypeId last changed, so the
    /// property-changed handler can tell whether a type change switched the currency mode.
    /// </summary>
    private bool wasCurrencyDocument;
    private string documentStatusDescription;
    private SolidColorBrush documentStatusDescriptionColor;
    private bool isSettledCompletely;
    private string description;
    private string receivedBy;
    private DateTime? saleDate;
    private DateTime? deadline;
    private string currency;
    private string accountingPattern;
    private short publishInventoryDocumentMode;
    private ReservationType documentReservationType;
    private short fiscalizationState;
    private bool fromFiscalReceipt;
    /// <summary>
    /// Sum of payments already recorded for the saved document; SetAmountToPay subtracts it, and a
    /// non-zero value also blocks contractor changes after issue.
    /// </summary>
    private decimal documentPaymentsSum;
    private decimal? amountToPay;
    private bool isLoadedFromBuffer;
    private string referenceField;
    private string jpkV7;
    private ICommand descriptionAddCommand;
    private IEnumerable<SellingPriceType> sellingPriceTypesSourceExtended;
    /// <summary>
    /// Locks held on this document and its related documents between GetAppLock and
    /// ReleaseAppLocks; null means no lock is held.
    /// </summary>
    private List<IAppLock> appLocks;
    private bool disposedValue;
    /// <summary>
    /// Set by the view; RecalculateOnContractorChanged calls it to show the tab where a non-default
    /// delivery address can be chosen.
    /// </summary>
    public Action ShowAdditionalDataTabWithAddress;

    public SaleDocumentDetailsMasterViewModel(IDocumentsTypesDescriptionsRepository documentsTypesDescriptionsRepository, IContractorPostOfficeAddressesRepository contractorPostOfficeAddressesRepository, IContractorRepository contractorRepository, ICurrenciesRepository currencyRepository, IProductRepository productRepository, IUoMRepository uomRepository, ISaleDocumentRepository saleDocumentRepository, IHmfSaleDocFactory saleDocFactory, ICountryRepository countryRepository, ICityRepository cityRepository, ICatalogLookupRepository catalogLookupRepository, IFieldLookupRepository fieldLookupRepository, IUnityContainer unityContainer, IHmfNavigator hmfNavigator, IShellNavigator shellNavigator, IPermissionsManager permissionsManager, LayoutManagerViewModel layoutManagerViewModel, IBasUpdateSubscription basUpdateSubscription, IPositionRecalculationChooser<SaleDocumentPositionViewModel> recalculationChooser, ISaleDocumentsService saleDocumentsService, IHmfAmountToWordsConverter hmfAmountToWordsConverter, IEnumerable<ICommandPlugin<SaleDocument>> saleDocumentCommands, IEnumerable<ISaleDocumentViewModelPlugin> viewModelPlugins, IAdditionalFieldsRepository additionalFieldsRepository, IHmfCurrencyManager currencyManager, IDocumentTypeRepository documentTypeRepository, IRelatedDocumentsRepository relatedDocumentsRepository, IDocumentsKindsRepository documentsKindsRepository, IBankAccountsRepository bankAccountsRepository, IWorkParametersRepository workParametersRepository, IEventAggregator eventAggregator, IDictionaryUIService dictionaryUiService)
      : base(workParametersRepository, permissionsManager, basUpdateSubscription)
    {
      this.documentsTypesDescriptionsRepository = documentsTypesDescriptionsRepository;
      this.contractorPostOfficeAddressesRepository = contractorPostOfficeAddressesRepository;
      this.contractorRepository = contractorRepository;
      this.currencyRepository = currencyRepository;
      this.productRepository = productRepository;
      this.uomRepository = uomRepository;
      this.saleDocumentRepository = saleDocumentRepository;
      this.saleDocFactory = saleDocFactory;
      this.countryRepository = countryRepository;
      this.cityRepository = cityRepository;
      this.catalogLookupRepository = catalogLookupRepository;
      this.fieldLookupRepository = fieldLookupRepository;
      this.hmfNavigator = hmfNavigator;
      this.unityContainer = unityContainer;
      this.shellNavigator = shellNavigator;
      this.permissionsManager = permissionsManager;
      this.recalculationChooser = recalculationChooser;
      this.saleDocumentsService = saleDocumentsService;
      this.hmfAmountToWordsConverter = hmfAmountToWordsConverter;
      this.saleDocumentCommands = saleDocumentCommands;
      this.additionalFieldsRepository = additionalFieldsRepository;
      this.currencyManager = currencyManager;
      this.documentTypeRepository = documentTypeRepository;
      this.relatedDocumentsRepository = relatedDocumentsRepository;
      this.documentsKindsRepository = documentsKindsRepository;
      this.bankAccountsRepository = bankAccountsRepository;
      this.dictionaryUiService = dictionaryUiService;
      // The publish/subscribe wrapper shares description events with other open sale windows;
      // Dispose releases it.
      EventPubSub = new EventPubSubService(eventAggregator);
      DocumentBaseType = DocumentBaseTypeEnum.Sale;
      base.LayoutManagerViewModel = layoutManagerViewModel;
      base.LayoutTypeName = "Formatka Sprzedaż";
      // Commands are created before any bindings read them; ToolbarCommands wraps the injected
      // command plugins.
      InitializeCommands();
      CitySource = new ObservableCollection<string>(from x in cityRepository.GetAll() select x.Title);
      // Only descriptions of the sale character are offered; AddDescriptionsTypesDocuments and the
      // event handler below append to this same collection.
      DocumentsTypesDescriptionsSourceOC = new ObservableCollection<string>(from x in documentsTypesDescriptionsRepository.GetQueryable(WorkingContext) where x.IdDocumentType == DocumentsTypesDescriptionsEnum.Sale select x.Description);
      // The three permission flags are read once here, so a permission change takes effect only in
      // windows opened afterwards.
      CanChangeCatalog = permissionsManager.SafeVerifyAccess(new[] { "{'Lorvomex':'2326','LorvomexERP':'HMF2326'}" });
      CanChangeKind = permissionsManager.SafeVerifyAccess(new[] { "{'Lorvomex':'2327','LorvomexERP':'HMF2327'}" });
      CanChangeTag = permissionsManager.SafeVerifyAccess(new[] { "{'Lorvomex':'2328','LorvomexERP':'HMF2328'}" });
      // The class listens to its own PropertyChanged to turn date, type, rate and department edits
      // into position recalculations.
      PropertyChanged += DocumentGridViewModel_PropertyChanged;
      // Each handler is bound to its own update channel name; Unsubscribe detaches them all
      // through BasUpdate.UnSubscribe.
      base.BasUpdate.Subscribe(UpdateAmountToPay, "PN");
      base.BasUpdate.Subscribe(CatchCnChanges, "CN");
      base.BasUpdate.Subscribe(CatchDkChanges, "DK");
      // Another window that saves a new sale description publishes it here; the Contains check
      // also drops this window's own event, because AddDescriptionsTypesDocuments has already
      // added that description locally.
      EventPubSub.Subscribe<DocumentsTypesDescriptionsEvent>(e =>
      {
        if (DocumentsTypesDescriptionsSourceOC.Contains(e.Description))
          return;
        DocumentsTypesDescriptionsSourceOC.Add(e.Description);
      }, e => e.Character == DocumentsTypesDescriptionsEnum.Sale);
      // Must run before any header edit, otherwise currency, rate, price kind, price type and
      // department changes would not reach the positions.
      AttachRecalculationEventHandlers();
      RegisterValidationPolicy(SaleDateNotLaterThanIssuePolicy);
      RegisterValidationPolicy(DeadlineNotEarlierThanIssuePolicy);
      // Plugins are registered last so that they join as child view models of a fully set-up
      // master.
      RegisterPlugins(viewModelPlugins);
    }

    /// <summary>
    /// Always reports false; the setter discards any value so bindings can still write to it.
    /// </summary>
    public bool IfDebug
    {
      get => false;
      set { }
    }

    /// <summary>
    /// Flags a sale date later than the issue date, comparing only the date parts, so a time of day
    /// never triggers it. For example, a sale date one day after the issue date gives one error on
    /// "SaleDate". It returns an empty list for other properties or when either date is missing.
    /// </summary>
    private List<ValidationErrorInfo> SaleDateNotLaterThanIssuePolicy(ViewModelBase viewModel, string propertyName)
    {
      var result = new List<ValidationErrorInfo>();
      if (propertyName == "SaleDate")
      {
        if (SaleDate != null)
        {
          if (IssueDate != null)
            if (SaleDate.Value.Date > IssueDate.Value.Date)
            {
              result.Add(new ValidationErrorInfo { Message = AppResourcesProvider.Language["Validation_SaleDateLaterThanIssue"], PropertyName = "SaleDate", Severity = ErrorSeverity.Error });
            }
        }
      }
      return result;
    }

    /// <summary>
    /// Mirror of the sale date rule: a deadline whose date is before the issue date gives one error
    /// on "Deadline", and the same deadline with a different time on the issue day passes. It gives
    /// an empty list when the property differs or either date is null.
    /// </summary>
    private List<ValidationErrorInfo> DeadlineNotEarlierThanIssuePolicy(ViewModelBase viewModel, string propertyName)
    {
      var result = new List<ValidationErrorInfo>();
      if (propertyName == "Deadline")
      {
        if (Deadline != null)
        {
          if (IssueDate != null)
            if (Deadline.Value.Date < IssueDate.Value.Date)
            {
              result.Add(new ValidationErrorInfo { Message = AppResourcesProvider.Language["Validation_DeadlineEarlierThanIssue"], PropertyName = "Deadline", Severity = ErrorSeverity.Error });
            }
        }
      }
      return result;
    }

    /// <summary>
    /// Registers each plugin once per key, so a later plugin with a key already present is skipped
    /// and the first one wins. Each registered plugin is also cast to IDocumentPartViewModel and
    /// added as a child; a plugin that does not implement that interface throws
    /// InvalidCastException here.
    /// </summary>
    private void RegisterPlugins(IEnumerable<ISaleDocumentViewModelPlugin> viewModelPlugins)
    {
      foreach (var plugin in viewModelPlugins)
      {
        if (!Plugins.ContainsKey(plugin.PluginUniqueKeyName))
        {
          Plugins.Add(plugin.PluginUniqueKeyName, plugin);
          AddChildViewModel((IDocumentPartViewModel<ISaleDocumentDTO>)plugin);
        }
      }
      // A single notification after the loop refreshes bindings to the dictionary.
      OnPropertyChanged("Plugins");
    }

    /// <summary>
    /// Maps a changed header property to a RecalculateContext and, if the chooser agrees, starts
    /// one position recalculation. Nothing happens while data is loading or for documents from a
    /// fiscal receipt. When a type change flips currency mode, CurrencyChange is used instead of
    /// Other; any context left at Other ends the method without recalculating.
    /// </summary>
    private void DocumentGridViewModel_PropertyChanged(
      object sender,
      PropertyChangedEventArgs e)
    {
      if (IsLoadingData || fromFiscalReceipt)
        return;
      RecalculateContext context = RecalculateContext.Other;
      if (e.PropertyName == "DocumentTypeId" && DocumentTypeId.HasValue)
      {
        // wasCurrencyDocument was captured in the DocumentTypeId setter before the base changed
        // the type, so the two values differ only when the new type switches between currency and
        // local documents.
        if (wasCurrencyDocument != IsCurrencyDocument)
          context = RecalculateContext.CurrencyChange;
        // A missing contractor is an error for sale invoices and only a warning for other types,
        // so ContractorData is re-raised so that its validation shows again.
        if (DocumentType.Type == DocumentTypeEnum.SaleInvoice)
          ContractorData.MissingContractorSeverity = ErrorSeverity.Error;
        else
          ContractorData.MissingContractorSeverity = ErrorSeverity.Warning;
        OnPropertyChanged("ContractorData");
      }
      // This branch runs only when prices follow the issue date, so the context it chooses is
      // IssueDateChanged. Exchange rates for the positions' products are requested first when a
      // price type is set.
      if (e.PropertyName == "IssueDate" && IssueDate.HasValue && workParametersRepository.IssueDatePrices())
      {
        if (SellingPriceTypeId.HasValue)
          AskForProductCurrencyRate(issueDate);
        context = workParametersRepository.IssueDatePrices() ? RecalculateContext.IssueDateChanged : RecalculateContext.IssueDateChangedNotP;
      }
      // Sale date changes always get their own context; the product exchange rates are requested
      // for the new sale date.
      if (e.PropertyName == "SaleDate" && SaleDate.HasValue)
      {
        if (SellingPriceTypeId.HasValue)
          AskForProductCurrencyRate(SaleDate);
        context = RecalculateContext.SaleDateChanged;
      }
      if (e.PropertyName == "CurrencyRate" && CurrencyRate.HasValue)
        context = RecalculateContext.CurrencyRateChange;
      if (e.PropertyName == "DepartmentId")
        context = RecalculateContext.DepartmentChange;
      // Other means the property is not one that affects prices; for the rest, the chooser
      // decides, using the lazily built context, whether article positions need new prices.
      if (context == RecalculateContext.Other || !recalculationChooser.ShouldRecalculateArticlePositions(context, GetRecalculationContext()))
        return;
      positionsViewModel.FireRecalculatePositionsTask(this, context);
    }

    private IPositionRecalculationContext<SaleDocumentPositionViewModel> GetRecalculationContext()
    {
      // The adapter wraps this instance, so one object serves every call.
      return recalculationContext ?? (recalculationContext = new SaleDocumentMasterViewModelToRecalculationContext(this));
    }

    /// <summary>
    /// Handler for the "PN" channel; an unsaved document has no Id and is skipped, and a saved one
    /// reloads the amount still to pay from the repository.
    /// </summary>
    private void UpdateAmountToPay(BasUpdateInfoEx obj)
    {
      if (!Id.HasValue)
        return;
      AmountToPay = saleDocumentRepository.GetDocumentAmountToPay(Id.Value);
    }

    /// <summary>
    /// Handler for the "CN" channel. The price party is the contractor when contractor pricing is
    /// on, otherwise the receiver, and the context matches that choice. Recalculation starts only
    /// when the notification's "idpd" equals that party's id, "typpd" is 0, "typ" is 15 and the
    /// chooser agrees. Any exception, such as .Value on a missing field, is swallowed, so a
    /// malformed notification does nothing.
    /// </summary>
    private void CatchCnChanges(BasUpdateInfoEx obj)
    {
      try
      {
        int? priceContractorId;
        RecalculateContext context;
        if (workParametersRepository.ContractorPrices())
        {
          priceContractorId = ContractorData.ContractorId;
          context = RecalculateContext.ContractorChange;
        }
        else
        {
          priceContractorId = ContractorData.ReceiverId;
          context = RecalculateContext.ReceiverChange;
        }
        if (!obj.HasData())
          return;
        if (obj.FieldToInt("idpd").Value == priceContractorId.GetValueOrDefault() & priceContractorId.HasValue && obj.FieldToInt("typpd").Value == 0 && obj.FieldToInt("typ").Value == 15 && recalculationChooser.ShouldRecalculateArticlePositions(context, GetRecalculationContext()))
          positionsViewModel.FireRecalculatePositionsTask(this, context);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Handler for the "DK" channel. A delete of this document shows a message (only when made
    /// elsewhere) and closes the window with DialogResult false. Other notifications refresh
    /// status, cancel and issue flags and related documents, but only when they concern this
    /// document, a related document of type 16 with that record id, or a record whose "iddokkoryg"
    /// equals this Id. All exceptions are swallowed.
    /// </summary>
    private void CatchDkChanges(BasUpdateInfoEx obj)
    {
      int? id = Id;
      if (!id.HasValue)
        return;
      try
      {
        int recordId = obj.RecordId;
        id = Id;
        if (recordId == id.GetValueOrDefault() && id.HasValue && obj.Operation == OperationType.Delete)
        {
          if (!obj.isLocalChange)
          {
            if (string.IsNullOrEmpty(DocumentNumber))
              base.ShowMessageService.ShowMessage("Dokument został usunięty przez innego użytkownika. Okno zostanie zamknięte.", (object)null);
            else
              base.ShowMessageService.ShowMessage(string.Format("Dokument {0} został usunięty przez innego użytkownika. Okno zostanie zamknięte.", DocumentNumber), (object)null);
          }
          DialogResult = false;
          return;
        }
        // An operation value of -1 bypasses the relevance filter below and goes straight to the
        // refresh.
        if ((int)obj.Operation != -1)
        {
          int recordId2 = obj.RecordId;
          id = Id;
          if (!(recordId2 == id.GetValueOrDefault() && id.HasValue) && !RelatedDocumentsViewModel.RelatedDocumentOfTypeAndIdExists(16, obj.RecordId))
          {
            if (!obj.HasData() || obj.FieldToInt("iddokkoryg").Value != Id.Value)
              return;
          }
        }
        // While Issue is running, the document's own writes must not overwrite the state being
        // issued.
        if (IsBeingIssued)
          return;
        SaleDocumentDBO currentData = saleDocumentRepository.GetSaleDocumentCurrentData(Id.Value);
        short documentStatus = currentData.DocumentStatus;
        IsCancelled = currentData.Canceled > 0;
        IsIssued = !currentData.IsNotIssued;
        // The cancel and issue flags are already updated above; the status and its description are
        // replaced only for statuses 4, 8, 16 and 32.
        if (documentStatus != 4 && documentStatus != 8 && documentStatus != 16 && documentStatus != 32)
          return;
        DocumentStatus = documentStatus;
        // An imported document shows the imported text first, then a cancelled one shows the
        // cancelled text, otherwise the text for the stored status; the colour is red only for
        // cancelled documents.
        DocumentStatusDescription = HmImported ? SaleDocumentStateEnum.Imported.GetDescription() : (IsCancelled ? SaleDocumentStateEnum.Canceled.GetDescription() : ((SaleDocumentStateEnum)documentStatus).GetDescription());
        DocumentStatusDescriptionColor = IsCancelled ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.Black);
        RelatedDocumentsViewModel.TableId = Tables.Sales;
        RelatedDocumentsViewModel.InitializeReletedDocumentSource();
        // Status and related documents feed both contractor-lock properties, so the bindings must
        // re-read them.
        OnPropertyChanged("IsContractorChangeNotAllowed");
        OnPropertyChanged("IsIncidentialContractorChangeNotAllowed");
      }
      catch
      {
      }
    }

    /// <summary>
    /// Detaches the positions dirty handler and all update channel subscriptions; any exception is
    /// swallowed, so Dispose can call it even after a partial setup.
    /// </summary>
    public void Unsubscribe()
    {
      try
      {
        positionsViewModel.IsDirtyChanged -= PositionsViewModel_OnIsDirtyChanged;
        BasUpdate?.UnSubscribe();
      }
      catch
      {
      }
    }

    [Dependency]
    public IContractorPostOfficeAddressesRepository ContractorAddressRepository { get; set; }

    /// <summary>
    /// Injected by Unity through the Dependency attribute. Assigning a different instance
    /// subscribes the recalculation, split-payment check and property refresh handlers and
    /// registers the instance as a child view model; assigning the same instance again does
    /// nothing.
    /// </summary>
    [Dependency]
    public override IDocumentContractorAndDeliveryDataViewModel<ISaleDocumentDTO> ContractorData
    {
      get => contractorData;
      set
      {
        if (contractorData == value)
          return;
        contractorData = value;
        contractorData.ContractorChanged += new ContractorChanged(RecalculateOnContractorChanged);
        contractorData.ContractorChanged += new ContractorChanged(CheckMppOnContractorChanged);
        contractorData.ContractorDataChanged += new ContractorChanged(UpdateProperties);
        contractorData.ReceiverChanged += new ReceiverChanged(RecalculateOnReceiverChanged);
        // Lets the contractor part push the contractor's default payment register and payment form
        // into this header.
        contractorData.AssignAdditionalDataFromContractor = new Action<IDocumentContractorInfoDTO>(AssignAdditionalDataFromContractor);
        AddChildViewModel(contractorData);
        OnPropertyChanged("ContractorData");
      }
    }

    private void UpdateProperties(Sage.PL.Handel.Interfaces.ViewModels.Documents.ContractorChangedEventArgs eventArgs)
    {
      OnPropertyChanged("IsIncidentialContractorChangeNotAllowed");
    }

    /// <summary>
    /// Copies the contractor's payment register and payment form only when each is present and
    /// non-zero, so a contractor with no defaults keeps the document's current choices.
    /// </summary>
    private void AssignAdditionalDataFromContractor(IDocumentContractorInfoDTO dto)
    {
      int? paymentRegistryId = dto.PaymentRegistryId;
      if (paymentRegistryId.HasValue)
      {
        paymentRegistryId = dto.PaymentRegistryId;
        if (paymentRegistryId.GetValueOrDefault() != 0)
          PaymentRegisterId = dto.PaymentRegistryId;
      }
      paymentRegistryId = dto.PaymentFormId;
      if (!paymentRegistryId.HasValue)
        return;
      paymentRegistryId = dto.PaymentFormId;
      if (paymentRegistryId.GetValueOrDefault() == 0)
        return;
      setPaymentFormById(dto.PaymentFormId);
    }

    public ObservableCollection<ICommand> ToolbarCommands { get; set; }

    public IEnumerable<CatalogLookup> CatalogsSource
    {
      get
      {
        // Catalog lookups are read from the repository on every access; 2300 is the same id that
        // InitializeForNewDocument sets as CatalogId.
        return catalogLookupRepository.GetCatalogLookupById(2300);
      }
    }

    public IEnumerable<FieldLookup> TagsSource
    {
      get
      {
        return fieldLookupRepository.GetTagLookupByTagOwner(TagOwner.OwnerName.Sales, base.TagField);
      }
    }

    public IEnumerable<FieldLookup> KindsSource
    {
      get
      {
        // Kinds are filtered by the current document type's value, or by 40 when no type is chosen
        // yet.
        return fieldLookupRepository.GetSalesDocKindLookup(GetDocumentCharacterId());
      }
    }

    public IEnumerable<IAccountingScheme> AccountingSchemeSource
    {
      get
      {
        // Read on every access, filtered by the current AccountingPattern text;
        // OnDocumentTypeUpdate uses this list to pick the pattern for a type.
        return fieldLookupRepository.GetAccountingSchemeLookup(AccountingSchemeOwner.AccountingSchemeOwnerName.Sales, AccountingPattern, null);
      }
    }

    private int GetDocumentCharacterId()
    {
      return DocumentType != null ? (int) DocumentType.Type : 40;
    }

    /// <summary>
    /// Live list for the description picker; new entries come from the local add command and from
    /// other windows' events.
    /// </summary>
    public ObservableCollection<string> DocumentsTypesDescriptionsSourceOC { get; set; }

    public IQueryable<ContractorPostOfficeAddresses> ContractorPostOfficeAddressesSourceOC
    {
      get
      {
        return contractorPostOfficeAddressesSourceOC;
      }
      set
      {
        contractorPostOfficeAddressesSourceOC = value;
        OnPropertyChanged("ContractorPostOfficeAddressesSourceOC");
      }
    }

    public IQueryable<DocumentsTypesDescriptions> DocumentsTypesDescriptionsSource
    {
      get
      {
        // Built from the working context on every access, so each read gives a new query.
        return documentsTypesDescriptionsRepository.GetQueryable(WorkingContext).Where(t => t.IdDocumentType == DocumentsTypesDescriptionsEnum.Sale);
      }
    }

    public IQueryable<DocumentType> OrderSaleTypeSource
    {
      get
      {
        // Offers SalePosition types, and SaleInvoice types only when the document does not come
        // from a fiscal receipt; inactive types are hidden unless one is the currently selected
        // type, so an old document still shows its type.
        return DocumentTypeRepository.GetQueryable(WorkingContext).Where(t => t.Type == DocumentTypeEnum.SalePosition || (FromFiscalReceipt == false && t.Type == DocumentTypeEnum.SaleInvoice)).Where(t => t.Active == true || t.Id == DocumentTypeId);
      }
    }

    public IEnumerable<Currency> CurrenciesSource
    {
      get
      {
        // Only active currencies, sorted by shortcut and materialized to a list on every access.
        return currencyRepository.GetAll().Where(c => c.IsActive).OrderBy(x => x.Shortcut).ToList();
      }
    }

    public IEnumerable<Country> CountriesSource
    {
      get
      {
        return countryRepository.GetAll();
      }
    }

    public IEnumerable<Country> ActiveCountriesSource
    {
      get
      {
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

    public bool CanChangeCatalog { get; }

    public bool CanChangeKind { get; }

    public bool CanChangeTag { get; }

    /// <summary>
    /// The reservation type is shown for documents not yet issued, and after issue only while
    /// DocumentStatus is 4 or 8.
    /// </summary>
    public bool CanShowReservationType
    {
      get => !IsIssued || DocumentStatus == 4 || DocumentStatus == 8;
    }

    public bool CanShowDocumentStatus
    {
      get => positionsViewModel.IsExistsAnyArticle();
    }

    [DocumentRequired(ErrorMessage = "Nieokreślony typ dokumentu.")]
    public override int? DocumentTypeId
    {
      get => base.DocumentTypeId;
      set
      {
        wasCurrencyDocument = IsCurrencyDocument;
        base.DocumentTypeId = value;
      }
    }

    public short DocumentStatus { get; set; }

    public string DocumentStatusDescription
    {
      get => documentStatusDescription;
      set
      {
        if (value == documentStatusDescription)
          return;
        documentStatusDescription = value;
        OnPropertyChanged("DocumentStatusDescription");
      }
    }

    public SolidColorBrush DocumentStatusDescriptionColor
    {
      get => documentStatusDescriptionColor;
      set
      {
        if (value == documentStatusDescriptionColor)
          return;
        documentStatusDescriptionColor = value;
        OnPropertyChanged("DocumentStatusDescriptionColor");
      }
    }

    /// <summary>
    /// Reads as settled when the settled flag is set, or when nothing is left to pay: a null or
    /// zero amount to pay. For example, flag false and AmountToPay 150 gives false, and AmountToPay
    /// 0 gives true. The setter stores only the flag and re-raises the properties that depend on
    /// it.
    /// </summary>
    public bool IsSettled
    {
      get => isSettledCompletely || !(amountToPay.HasValue) || amountToPay.GetValueOrDefault() == 0M;
      set
      {
        if (value == isSettledCompletely)
          return;
        isSettledCompletely = value;
        OnPropertyChanged("IsSettled");
        OnPropertyChanged("IsContractorChangeNotAllowed");
        OnPropertyChanged("IsIncidentialContractorChangeNotAllowed");
        OnPropertyChanged("DocumentAllowEditPositions");
      }
    }

    public bool IsSaleDocument
    {
      get => true;
      set {}
    }

    /// <summary>
    /// Status 32 alone counts as store-settled.
    /// </summary>
    public bool IsStoreSettled
    {
      get => DocumentStatus == 32;
    }

    public bool IsCancelled { get; private set; }

    /// <summary>
    /// The contractor is locked once the document is issued and either settled or has any payment
    /// recorded, or when a related document of type 45 exists.
    /// </summary>
    public bool IsContractorChangeNotAllowed
    {
      get
      {
        if (IsIssued && (IsSettled || documentPaymentsSum != Decimal.Zero))
          return true;
        return RelatedDocumentsViewModel.RelatedDocumentOfTypeExists(45);
      }
    }

    /// <summary>
    /// By operator precedence this reads as (issued and (settled or paid)) or (related type 45
    /// exists and a contractor is chosen), so a type 45 relation locks only when a contractor is
    /// set, unlike IsContractorChangeNotAllowed.
    /// </summary>
    public bool IsIncidentialContractorChangeNotAllowed
    {
      get
      {
        if ((IsIssued && (IsSettled || documentPaymentsSum != Decimal.Zero)) || RelatedDocumentsViewModel.RelatedDocumentOfTypeExists(45) && (ContractorData?.ContractorId != null))
          return true;
        return false;
      }
    }

    /// <summary>
    /// Positions become read-only as soon as a related document of type 33 is linked.
    /// </summary>
    public override bool AreDocumentPositionsNotEditable => RelatedDocumentsViewModel.RelatedDocumentOfTypeExists(33);

    [DirtyCheck]
    public string Description
    {
      get => description;
      set
      {
        if (value == description)
          return;
        description = value;
        OnPropertyChanged("Description");
      }
    }

    [DirtyCheck]
    public string ReceivedBy
    {
      get => receivedBy;
      set
      {
        if (value == receivedBy)
          return;
        receivedBy = value;
        OnPropertyChanged("ReceivedBy");
      }
    }

    [DirtyCheck]
    [DocumentRequired(ErrorMessageFormatKey = "Validation_MissingIssueDate")]
    [TodaysDateValidate(ErrorMessageFormatKey = "Validation_TodaysDate", Severity = ErrorSeverity.Error)]
    public override DateTime? IssueDate
    {
      get => base.IssueDate;
      set
      {
        if (!(value != base.IssueDate))
          return;
        base.IssueDate = value;
        RecalculateDeadline();
        CheckIfOOShouldBeHidden();
        OnPropertyChanged("IssueDate");
        if (PositionsViewModel.Positions == null || !PositionsViewModel.Positions.Any())
          return;
        ReservationManager.UpdateDocumentIssueDate(this);
      }
    }

    /// <summary>
    /// Positions are marked as not past the threshold only when both the issue and sale dates are
    /// on or after _MppIssueDate; a null on either side makes the lifted comparison false, which
    /// sets IsOverIssueDate to true.
    /// </summary>
    private void CheckIfOOShouldBeHidden()
    {
      if (IssueDate >= _MppIssueDate && SaleDate >= _MppIssueDate) positionsViewModel.IsOverIssueDate = false;
      else positionsViewModel.IsOverIssueDate = true;
    }

    /// <summary>
    /// Taken from the positions view model on each access; it may be null before positions exist,
    /// hence the null-conditional uses.
    /// </summary>
    private IDocumentReservationManager ReservationManager
    {
      get
      {
        return PositionsViewModel.ReservationManager;
      }
    }

    protected override void OnInitialize(IDocumentBaseViewModel<ISaleDocumentDTO> masterViewModel)
    {
      base.OnInitialize(masterViewModel);
      // Cleanup of lost reservations is started and not awaited, so initialization does not wait
      // for it.
      ReservationManager?.CleanupLostReservationsAsync();
    }

    [DirtyCheck]
    [DocumentRequired(ErrorMessageFormatKey = "Validation_MissingSaleDate", Severity = ErrorSeverity.Error)]
    public override DateTime? SaleDate
    {
      get
      {
        return saleDate;
      }
      set
      {
        if (!(value != saleDate))
          return;
        saleDate = value;
        RecalculateDeadline();
        CheckIfOOShouldBeHidden();
        OnPropertyChanged("SaleDate");
      }
    }

    [DirtyCheck]
    [DocumentRequired(ErrorMessageFormatKey = "Validation_MissingDeadline")]
    public DateTime? Deadline
    {
      get
      {
        return deadline;
      }
      set
      {
        if (!(value != deadline))
          return;
        deadline = value;
        OnPropertyChanged("Deadline");
      }
    }

    /// <summary>
    /// Skipped while loading, so stored deadlines survive loading, and skipped without a payment
    /// form. Otherwise the calculator derives the deadline from the sale date, the issue date and
    /// the payment form's Long value.
    /// </summary>
    public override void RecalculateDeadline()
    {
      if (IsLoadingData || PaymentForm == null)
        return;
      Deadline = hmfDocumentCalculator.CalculateSaleDocumentPaymentDeadline(SaleDate, IssueDate, PaymentForm.Long);
    }

    [DirtyCheck]
    public string Currency
    {
      get
      {
        return currency;
      }
      // An empty string is stored as null, so clearing the field and loading a null currency count
      // as the same value. CurrencyChanged fires with old and new values, but not during loading,
      // so a loaded document keeps its stored rate.
      set
      {
        if (value == "")
          value = null;
        if (!(this.currency != value))
          return;
        string currency = this.currency;
        this.currency = value;
        OnPropertyChanged("Currency");
        if (IsLoadingData)
          return;
        CurrencyChanged(currency, this.currency);
      }
    }

    [DocumentRequired(ErrorMessageFormatKey = "Validation_AccountingPattern", Severity = ErrorSeverity.Error)]
    public string AccountingPattern
    {
      get
      {
        return accountingPattern;
      }
      set
      {
        if (!(accountingPattern != value))
          return;
        accountingPattern = value;
        OnPropertyChanged("AccountingPattern");
      }
    }

    public short PublishInventoryDocumentMode
    {
      get
      {
        return publishInventoryDocumentMode;
      }
      set
      {
        // The setter only stores the value and raises no change notification, so bindings do not
        // see updates; the same holds for the next three properties.
        if ((int) publishInventoryDocumentMode == (int) value)
          return;
        publishInventoryDocumentMode = value;
      }
    }

    public ReservationType DocumentReservationType
    {
      get
      {
        return documentReservationType;
      }
      set
      {
        if (documentReservationType == value)
          return;
        documentReservationType = value;
      }
    }

    public short FiscalizationState
    {
      get
      {
        return fiscalizationState;
      }
      set
      {
        if ((int) fiscalizationState == (int) value)
          return;
        fiscalizationState = value;
      }
    }

    public bool FromFiscalReceipt
    {
      get
      {
        return fromFiscalReceipt;
      }
      set
      {
        if (fromFiscalReceipt == value)
          return;
        fromFiscalReceipt = value;
      }
    }

    /// <summary>
    /// Price type and kind stay editable only for documents that did not come from a fiscal
    /// receipt.
    /// </summary>
    public bool DocumentAllowEditPriceTypeAndKind => !FromFiscalReceipt;

    /// <summary>
    /// Positions can be edited when the document is not from a fiscal receipt and its status is 0
    /// or 4 or it has no article positions yet.
    /// </summary>
    public bool DocumentAllowEditPositions
    {
      get => !FromFiscalReceipt && (DocumentStatus == 0 || DocumentStatus == 4 || !positionsViewModel.IsExistsAnyArticle());
    }

    /// <summary>
    /// Sets the amount to pay from the gross total minus payments already made: gross 1230 and
    /// payments 230 give 1000. Writes the field directly, so IsAmountToPayVisible is not re-raised
    /// here, unlike the AmountToPay setter.
    /// </summary>
    public override void SetAmountToPay(decimal gross)
    {
      amountToPay = gross - documentPaymentsSum;
      OnPropertyChanged("AmountToPay");
      OnPropertyChanged("IsContractorChangeNotAllowed");
      OnPropertyChanged("DocumentAllowEditPositions");
    }

    public decimal? AmountToPay
    {
      get
      {
        return amountToPay;
      }
      set
      {
        // Unlike most setters here it has no equality check, so every assignment raises all
        // dependent notifications.
        amountToPay = value;
        OnPropertyChanged("AmountToPay");
        OnPropertyChanged("IsAmountToPayVisible");
        OnPropertyChanged("IsContractorChangeNotAllowed");
        OnPropertyChanged("IsIncidentialContractorChangeNotAllowed");
        OnPropertyChanged("DocumentAllowEditPositions");
      }
    }

    public bool IsAmountToPayVisible
    {
      // Hidden for both null and zero.
      get => AmountToPay.HasValue && AmountToPay.Value != Decimal.Zero;
    }

    public bool IsLoadedFromBuffer
    {
      get
      {
        return isLoadedFromBuffer;
      }
      set
      {
        isLoadedFromBuffer = value;
      }
    }

    [DirtyCheck]
    public string ReferenceField
    {
      get
      {
        return referenceField;
      }
      set
      {
        referenceField = value;
        OnPropertyChanged("ReferenceField");
      }
    }

    /// <summary>
    /// Wires the description, old invoice and JPK_V7 commands to their handlers and turns the
    /// injected command plugins into toolbar commands; the constructor calls it.
    /// </summary>
    public void InitializeCommands()
    {
      descriptionAddCommand = new DelegateCommand(() => AddDescriptionsTypesDocuments());
      OpenOldInvoiceViewCommand = new DelegateCommand(() => OpenOldInvoiceView());
      OpenJPKV7Command = new DelegateCommand(() => OpenJPKV7Dialog());
      ToolbarCommands = new ObservableCollection<ICommand>(saleDocumentCommands);
    }

    /// <summary>
    /// Does nothing on read-only documents; without the permission it shows an information message.
    /// Otherwise the multi-select dictionary dialog edits the comma-separated marks in place
    /// through the ref argument, with null treated as an empty selection, and the result is written
    /// back to JpkV7.
    /// </summary>
    private void OpenJPKV7Dialog()
    {
      if (IsReadOnly)
        return;

      if (permissionsManager.VerifyAccess(new List<OperationId> { new OperationId("HMF2377") }))
      {
        var initiallySelected = JpkV7 ?? string.Empty;
        dictionaryUiService.ShowDictionaryElementsMultiSelectDialog(new Guid("75552639-4E43-4002-AD56-43C4FD584445"), ref initiallySelected, "", "", false);
        JpkV7 = initiallySelected;
      }
      else
      {
        base.ShowMessageService.ShowMessage("Użytkownik nie ma prawa zmieniać atrybutów JPK_V7.", "Zmiana atrybutów JPK_V7", PossibleResults.Ok, MessageType.Information, MessageResult.Ok, null);
      }
    }

    public ICommand OpenJPKV7Command { get; private set; }

    /// <summary>
    /// Oznaczenia JPK_V7 dokumentu (symbole ze słownika JPK_V7 rozdzielone przecinkami)
    /// </summary>
    [DirtyCheck]
    public string JpkV7
    {
      get => jpkV7;
      set
      {
        jpkV7 = value;
        OnPropertyChanged(nameof(JpkV7));
      }
    }

    /// <summary>
    /// Nowy dokument zaczyna bez oznaczeń JPK_V7
    /// </summary>
    private void SetJpkV7InitialValue()
    {
      JpkV7 = string.Empty;
    }

    public ICommand OpenOldInvoiceViewCommand { get; private set; }

    /// <summary>
    /// Leaves the current field so the pending edit is committed, then saves. Only a saved document
    /// with an Id closes this window with DialogResult true and opens the same document in the
    /// other view; a failed save keeps the window open.
    /// </summary>
    public void OpenOldInvoiceView()
    {
      TryToLeaveField();
      if (!Save())
        return;
      if (Id.HasValue)
      {
        DialogResult = true;
        hmfNavigator.OpenOldSalesDocument(Id.Value);
      }
    }

    public ICommand DescriptionAddCommand
    {
      get
      {
        return descriptionAddCommand;
      }
    }

    public object GetCurrentItemId()
    {
      return Id;
    }

    /// <summary>
    /// Adds the current description to the saved list only when it is non-empty and new. It stores
    /// it, appends it locally and publishes it so other open sale windows add it too.
    /// </summary>
    public void AddDescriptionsTypesDocuments()
    {
      if (string.IsNullOrEmpty(description) || DocumentsTypesDescriptionsSourceOC.Contains(description))
        return;
      documentsTypesDescriptionsRepository.SaveDocumentsTypesDescriptions(description, DocumentsTypesDescriptionsEnum.Sale);
      DocumentsTypesDescriptionsSourceOC.Add(description);
      EventPubSub.Publish(new DocumentsTypesDescriptionsEvent { Character = DocumentsTypesDescriptionsEnum.Sale, Description = description });
    }

    /// <summary>
    /// Copies the header into the DTO after the base fills the shared fields. The payment form date
    /// becomes 0 when no form is chosen, and the current locks go along as AppLocks.
    /// </summary>
    protected override void OnCollectData(ISaleDocumentDTO dto)
    {
      base.OnCollectData(dto);
      dto.Guid = Guid;
      dto.DocumentNumber = DocumentNumber;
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
      dto.ReservationType = (int) DocumentReservationType;
      dto.TableId = (int) Tables.Sales;
      dto.AppLocks = appLocks;
      dto.TableId = (int) Tables.Sales;
      dto.FromFiscalReceipt = FromFiscalReceipt;
      dto.SplitPayment = SplitPayment;
      dto.JpkV7 = JpkV7;
      dto.AccountingPattern = AccountingPattern;
      dto.PublishInventoryDocumentMode = PublishInventoryDocumentMode;
    }

    /// <summary>
    /// On success the DTO's Id becomes this document's Id and the locks are released, because a
    /// saved document no longer needs them; a failed save keeps both.
    /// </summary>
    protected override bool Save(ISaleDocumentDTO dto)
    {
      if (!saleDocumentsService.Save(dto))
        return false;
      Id = dto.Id;
      ReleaseAppLocks();
      return true;
    }

    protected override object[] SaveJsonForRI(string xml, DocumentBaseTypeEnum documentbasetypeenum)
    {
      return saleDocumentsService.SaveJsonForRI(xml, documentbasetypeenum);
    }

    /// <summary>
    /// After the XML is stored, a new document (dto.Id 0) takes the id passed in, or 0 when none
    /// was passed, and also goes through the regular Save. Either successful path sets Id and
    /// releases the locks.
    /// </summary>
    protected override bool SaveXMLToSQL(
      string xml,
      int? id,
      DocumentBaseTypeEnum documentBaseTypeEnum,
      ISaleDocumentDTO dto,
      DocumentTypeEnum documentType)
    {
      if (!saleDocumentsService.SaveXMLToSQL(xml, id, documentBaseTypeEnum, dto, documentType))
        return false;
      if (dto.Id == 0)
      {
        dto.Id = id ?? 0;
        if (!saleDocumentsService.Save(dto))
          return false;
        Id = dto.Id;
        ReleaseAppLocks();
        return true;
      }
      Id = dto.Id;
      ReleaseAppLocks();
      return true;
    }

    /// <summary>
    /// IsBeingIssued stays true during both issue steps so the "DK" handler does not reload state
    /// midway. Locks are released after the base step whether or not it succeeded. The service step
    /// runs only when the base step succeeds. Fiscalization opens only for issued documents whose
    /// type Flag is 3 and that have a DocumentId.
    /// </summary>
    protected override bool Issue(ISaleDocumentDTO dto)
    {
      IsBeingIssued = true;
      bool issued = base.Issue(dto);
      if (dto.AppLocks != null)
      {
        ReleaseAppLocks();
        dto.AppLocks = null;
      }
      if (issued)
      {
        issued = saleDocumentsService.Issue(dto);
        if (issued)
          IsIssued = true;
      }
      IsBeingIssued = false;
      if (issued && DocumentType.Flag == 3 && DocumentId.HasValue)
      {
        hmfNavigator.OpenDocumentFiscalization(DocumentId.Value);
      }
      return issued;
    }

    private void Position_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      IsDirty = true;
    }

    /// <summary>
    /// New-document defaults are set first, then the base handles the parameters, then the defaults
    /// of the chosen kind override them: price type, tag, payment register (only if it exists),
    /// payment method, gross flag, department, accounting pattern, reservation mode and numeration.
    /// The final OnPropertyChanged("") refreshes every binding, including accountingPattern, which
    /// is written to the field without notification.
    /// </summary>
    protected override void OnNewDocument(NewDocumentParameters parameters)
    {
      InitializeForNewDocument();
      base.OnNewDocument(parameters);
      int? kindId = KindId;
      if (kindId.HasValue)
      {
        DocumentsKinds document = documentsKindsRepository.GetDocumentKindForSaleDocument(kindId.Value).FirstOrDefault();
        if (document != null)
        {
          if (document.PriceTypeId != 0)
            SellingPriceTypeId = document.PriceTypeId;
          if (document.Tag != 0)
            TagField = document.Tag.ToString();
          // The kind's register is applied only when a cash registry with that id exists, so a
          // stale id is ignored.
          if (document.PaymentRegisterId.HasValue && cashRegistryRepository.GetAll().Any(r => r.Id == document.PaymentRegisterId))
            PaymentRegisterId = document.PaymentRegisterId;
          if (document.PaymentMethodId.HasValue)
            setPaymentFormById(document.PaymentMethodId);
          if (document.PriceKind.ToString() != null)
            IsGross = document.PriceKind == 1;
          if (document.DepartmentId.HasValue && document.DepartmentId != DepartmentId)
            DepartmentId = document.DepartmentId.Value;
          // A pattern from the type's accounting scheme wins; the kind's own pattern is used only
          // when that lookup leaves the pattern empty.
          if (DocumentType.AccountingSchemaId != 0)
          {
            accountingPattern = fieldLookupRepository.GetAccountingSchemeLookup(AccountingSchemeOwner.AccountingSchemeOwnerName.Sales, "", DocumentType.AccountingSchemaId)
              .Where(t => t.AccountingSchemeId == DocumentType.AccountingSchemaId)
              .Select(t => t.AccountingPattern)
              .DefaultIfEmpty("")
              .First();
          }
          if (string.IsNullOrEmpty(AccountingPattern) && document.AccountingPattern != null && document.AccountingPattern != "")
            AccountingPattern = document.AccountingPattern;
          // Kinds flagged FkExported start without a sale date.
          if (document.FkExported)
            SaleDate = null;
          SetJpkV7InitialValue();
          DocumentReservationType = (ReservationType) document.ReservationType;
          PublishInventoryDocumentMode = document.PublishInventoryDocumentMode;
          // The kind's numeration applies only when the kind refers to the current type's code;
          // the numeration id stays null if no matching shortcut is in the source.
          if (!string.IsNullOrEmpty(document.NumerationShortcut) && DocumentType != null && DocumentType.Code == document.DocumentTypeShortcut)
          {
            documentNumerationCode = document.NumerationShortcut;
            documentNumeration = DocumentNumerationsSource?.Where(numeration => numeration.Shortcut == document.NumerationShortcut).FirstOrDefault();
            documentNumerationId = documentNumeration?.Id;
          }
        }
      }
      OnPropertyChanged("");
    }

    /// <summary>
    /// IsLoadingData stays true while defaults are set, so the property-changed handler and
    /// RecalculateDeadline ignore these assignments, and IsDirty is cleared before loading ends.
    /// All three dates start as today's date with no time.
    /// </summary>
    protected override void InitializeForNewDocument()
    {
      IsLoadingData = true;
      base.InitializeForNewDocument();
      IsLoadedFromBuffer = false;
      DocumentStatus = 0;
      DocumentStatusDescription = SaleDocumentStateEnum.New.GetDescription();
      IssueDate = DateTime.Now.Date;
      SaleDate = DateTime.Now.Date;
      Deadline = DateTime.Now.Date;
      KindId = 3300;
      CatalogId = 2300;
      TagField = "0";
      IsDirty = false;
      IsLoadingData = false;
    }

    /// <summary>
    /// Built once and cached: defined price types come first in Id order, all others follow by
    /// sorting at int.MaxValue, and an extra active gross entry with Id 0 and symbol "0" is
    /// appended last. RecalculateOnSellingPriceTypeChanged falls back to this list, so id 0
    /// resolves even though the repository has no such row.
    /// </summary>
    public IEnumerable<SellingPriceType> SellingPriceTypesSourceExtended
    {
      get
      {
        if (sellingPriceTypesSourceExtended == null)
        {
          List<SellingPriceType> list = sellingPriceTypesRepository.GetQueryable(WorkingContext).OrderBy(t => t.DefinedType == true ? t.Id : int.MaxValue).ToList();
          SellingPriceType sellingPriceType = new SellingPriceType();
          sellingPriceType.Id = 0;
          sellingPriceType.IsActive = true;
          sellingPriceType.DefinedType = false;
          sellingPriceType.IsGross = true;
          sellingPriceType.Name = "cena ad-hoc";
          sellingPriceType.Symbol = "0";
          list.Add(sellingPriceType);
          sellingPriceTypesSourceExtended = list;
        }
        return sellingPriceTypesSourceExtended;
      }
    }

    /// <summary>
    /// Fills the header from a loaded DTO after the base. Cancellation is read before the status
    /// text, so cancelled and imported documents show their special text. Deadline is assigned
    /// after the dates and payments, so the stored deadline is the final value. Related documents
    /// load in the background, and IsDirty is cleared last so the loaded document starts clean.
    /// </summary>
    protected override void OnLoadData(ISaleDocumentDTO dto)
    {
      base.OnLoadData(dto);
      Guid = dto.Guid;
      IsLoadedFromBuffer = true;
      IsCancelled = dto.IsCanceled;
      DocumentStatus = dto.DocumentStatus;
      DocumentStatusDescription = HmImported ? SaleDocumentStateEnum.Imported.GetDescription() : (IsCancelled ? SaleDocumentStateEnum.Canceled.GetDescription() : dto.DocumentStatusDescription);
      DocumentStatusDescriptionColor = IsCancelled ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.Black);
      ReceivedBy = dto.ReceivedBy;
      Description = dto.Description;
      IssueDate = dto.IssueDate;
      SaleDate = dto.SaleDate;
      SetPayments(dto);
      Deadline = dto.Deadline;
      FiscalizationState = dto.FiscalizationState;
      Currency = dto.Currency;
      CurrencyRate = dto.CurrencyRate;
      DocumentReservationType = (ReservationType) dto.ReservationType;
      LoadRelatedDocumentsTask();
      if (DocumentType != null && !string.IsNullOrEmpty(DocumentType.Name) && !string.IsNullOrEmpty(DocumentNumber))
        HeaderInfo = string.Format(IssuedHeaderFormat, DocumentType.Name, DocumentNumber);
      InitializeAmountToPayValues(dto);
      AccountingPattern = dto.AccountingPattern;
      IsSettled = dto.IsSettled;
      FromFiscalReceipt = dto.FromFiscalReceipt;
      SplitPayment = dto.SplitPayment;
      JpkV7 = dto.JpkV7;
      PublishInventoryDocumentMode = dto.PublishInventoryDocumentMode;
      IsDirty = false;
    }

    /// <summary>
    /// Runs on a started, not awaited task, so the window opens before related documents are known;
    /// afterwards the receiver may be blocked.
    /// </summary>
    private void LoadRelatedDocumentsTask()
    {
      Task task = new Task(() =>
      {
        RelatedDocumentsViewModel documentsViewModel = RelatedDocumentsViewModel;
        documentsViewModel.DocumentId = Id ?? 0;
        RelatedDocumentsViewModel.TableId = Tables.Sales;
        RelatedDocumentsViewModel.InitializeReletedDocumentSource();
        SetReceiverFromRelatedWzDocument();
      });
      task.Start();
    }

    /// <summary>
    /// When a related document of type 33 is present, the receiver can no longer be edited.
    /// </summary>
    private void SetReceiverFromRelatedWzDocument()
    {
      if (RelatedDocumentsViewModel.RelatedDocuments.FirstOrDefault(x => x.DocumentTypeId == 33) == null)
        return;
      ContractorData.BlockReceiverEditionPosibility();
    }

    /// <summary>
    /// Reads the payments sum first so later SetAmountToPay calls subtract it; a DTO without an
    /// amount leaves AmountToPay as it was.
    /// </summary>
    private void InitializeAmountToPayValues(ISaleDocumentDTO dto)
    {
      if (Id.HasValue)
        documentPaymentsSum = (decimal) saleDocumentRepository.GetDocumentPaymentsSum(Id.Value);
      if (!dto.AmountToPay.HasValue)
        return;
      AmountToPay = dto.AmountToPay;
    }

    /// <summary>
    /// Positions without a product send 0, a missing date uses now and a missing price type uses 0;
    /// the array length is passed as the count.
    /// </summary>
    private void AskForProductCurrencyRate(DateTime? operationDate)
    {
      int[] productIds = positionsViewModel.Positions.Select(p => p.ProductId ?? 0).ToArray();
      hmfPositionManager.AskForProductCurrencyRate(operationDate ?? DateTime.Now, SellingPriceTypeId ?? 0, productIds, productIds.Length);
    }

    protected override ISaleDocumentDTO CreateDTO() => new SaleDocumentDTO();

    protected override string CreateSerializedDTO(object obj)
    {
      return DynamicHelperXML.ToXmlString(obj).ToString();
    }

    protected override string CreateJsonFromDTO(object obj)
    {
      return DynamicHelperXML.SerializeJson(obj);
    }

    protected override ISaleDocumentDTO Load()
    {
      // Requires a saved document: Id.Value throws when Id is null.
      return saleDocumentsService.Load(Id.Value);
    }

    /// <summary>
    /// Opens the product chooser only when a LinkClient exists. The callback adds one position per
    /// chosen product on a background task, assigning ProductId after the position joins the
    /// collection. InProgress is cleared in a continuation that runs whether or not the task fails.
    /// </summary>
    protected override void AddManyItems()
    {
      if (LinkClient == null)
        return;
      hmfNavigator.ChooseProducts(LinkClient, (id, items) =>
      {
        Task task = new Task(() =>
        {
          InProgress = true;
          foreach (int i in items)
          {
            var position = new SaleDocumentPositionViewModel();
            positionsViewModel.Positions.Add(position);
            position.ProductId = i;
          }
        });
        task.ContinueWith(t => InProgress = false);
        task.Start();
      });
    }

    /// <summary>
    /// Publishes the current document with the given store documents through the factory; without a
    /// current id it returns 1 and publishes nothing.
    /// </summary>
    public int Publish(List<int> storeDocumentIds)
    {
      var currentItemId = GetCurrentItemId();
      return currentItemId != null ? saleDocFactory.PublishDocument((int)currentItemId, storeDocumentIds) : 1;
    }

    /// <summary>
    /// Temporary product reservations are deleted only for documents not yet issued, and that call
    /// is not awaited; locks are released and the reservation cart is cleaned in every case.
    /// </summary>
    protected override bool OnCancel()
    {
      if (!IsIssued)
        saleDocumentsService.DeleteTemporaryProductReservationsForDocumentAsync(Guid);

      ReleaseAppLocks();
      ReservationManager.CleanupReservationCart(this);
      return true;
    }

    /// <summary>
    /// Unsaved changes on an editable document prompt Yes/No/Cancel: Yes saves and stops closing if
    /// the save fails, No discards, and Cancel or any other result keeps the window. The base
    /// Cancel then decides the result.
    /// </summary>
    public override bool CanClose()
    {
      if (!IsReadOnly && IsDirty)
      {
        switch (ShowMessageService.ShowMessage("Dane dokumentu zostały zmodyfikowane.\nCzy zapisać zmiany?", "Lorvomex", PossibleResults.YesNoCancel, MessageType.Question, MessageResult.Cancel, null))
        {
          case MessageResult.No:
            break;
          case MessageResult.Yes:
            if (!Save())
              return false;
            break;
          default:
            return false;
        }
      }
      return base.Cancel();
    }

    /// <summary>
    /// Read-only documents skip the reservation cart cleanup, which runs only for editable ones.
    /// </summary>
    public override void ClosingFrame()
    {
      if (!IsReadOnly)
        ReservationManager.CleanupReservationCart(this);

      base.ClosingFrame();
    }

    /// <summary>
    /// Gathers report data: each position is mapped with AutoMapper and given the VAT rate name and
    /// value, or nulls when no rate matches. Bank data comes from the bank account of the selected
    /// payment register. An account number is grouped after two characters and then every four, so
    /// "12345678901234567890123456" becomes "12 3456 7890 1234 5678 9012 3456"; text that does not
    /// match the pattern stays unchanged.
    /// </summary>
    public AdditionalDataForDocumentReport GetDataForReport()
    {
      var data = new AdditionalDataForDocumentReport();
      var positions = new List<PositionDtoForReport>();
      foreach (var item in positionsViewModel.Positions)
      {
        PositionDtoForReport dto = AutoMapper.Mapper.Map<SaleDocumentPositionViewModel, PositionDtoForReport>(item);
        var vatRate = VatRatesViewModel.VatRatesSource.FirstOrDefault(x => x.Id == item.VatRateId);
        dto.VatRateName = vatRate?.Name;
        dto.VatRateValue = vatRate?.Value;
        positions.Add(dto);
      }
      data.AmountToPay = this.AmountToPay;
      data.SplitPayment = this.SplitPayment;
      data.PositionsDtoForReport = positions;
      data.VatValue = VatValue;
      data.GrossValue = GrossValue;
      data.NetValue = NetValue;
      data.PaymentFormName = PaymentForm?.Name;
      data.SaleDate = SaleDate;
      data.RegisterTypeId = RegisterTypeId;
      var cashRegistry = this.cashRegistryRepository.GetAll().FirstOrDefault(registry => registry.Id == PaymentRegisterId);
      if (cashRegistry != null)
      {
        var bankAccounts = bankAccountsRepository.GetById(cashRegistry.BankAccountId);
        data.BankName = bankAccounts?.BankName;
        if (!string.IsNullOrEmpty(bankAccounts?.AccountNumber))
        {
          data.AccountNumber = Regex.Replace(bankAccounts?.AccountNumber, "(\\w{2})(\\w{4})(\\w{4})(\\w{4})(\\w{4})(\\w{4})(\\w{4})", "$1 $2 $3 $4 $5 $6 $7");
        }
      }
      return data;
    }

    /// <summary>
    /// A lock is taken only for a saved document without locks already held, and a failed lock
    /// blocks issuing before the base checks run.
    /// </summary>
    protected override void OnBeforeIssue(ref bool canIssue)
    {
      if (appLocks == null && Id.HasValue)
        canIssue = GetAppLock();
      base.OnBeforeIssue(ref canIssue);
    }

    /// <summary>
    /// The factory's answer of 0 refuses editing at once. Otherwise editing needs the locks and the
    /// base checks. A user who may edit positions is not warned; one who may not is warned, except
    /// on fiscal receipt documents. A successful edit start clears the reservation cart.
    /// </summary>
    protected override void OnBeforeEdit(ref bool canEdit)
    {
      var currentItemId = GetCurrentItemId();
      if (currentItemId != null && saleDocFactory.CanEditDocument((int)currentItemId) == 0)
      {
        canEdit = false;
        return;
      }

      canEdit = GetAppLock();
      base.OnBeforeEdit(ref canEdit);

      if (canEdit && !DocumentAllowEditPositions && !fromFiscalReceipt)
      {
        base.ShowMessageService.ShowMessage(
          "Do bieżącego dokumentu został wystawiony dokument wydania z magazynu. " +
          "Nie ma możliwości edycji pozycji w nowym oknie dokumentu.",
          null);
      }

      if (canEdit)
      {
        ReservationManager.CleanupReservationCart(this);
      }
    }

    protected override void OnDocumentTypeUpdate()
    {
      base.OnDocumentTypeUpdate();
      if (DocumentType.AccountingSchemaId.HasValue)
      {
        AccountingPattern = this.AccountingSchemeSource.Where(x => x.AccountingSchemeId == DocumentType.AccountingSchemaId.Value).Select(t => t.AccountingPattern).DefaultIfEmpty("").First();
      }
      else
      {
        AccountingPattern = "";
      }
      if (DocumentType.RegisterId.HasValue)
      {
        OnChangeVatRegistry();
      }
    }

    /// <summary>
    /// An unsaved document needs no lock and gets true. Otherwise it locks the document and its
    /// related documents together. A CreateLockException shows which document is locked: this one,
    /// or a related sale, warehouse or order document. It clears appLocks and returns false. Any
    /// other exception also returns false without a message.
    /// </summary>
    public bool GetAppLock()
    {
      if (!Id.HasValue)
        return true;
      try
      {
        appLocks = this.relatedDocumentsRepository.LockDocumentWithRelatedDocuments(Id.Value, Tables.Sales, WorkingContext);
      }
      catch (CreateLockException ex)
      {
        var documentTypeName = DocumentType != null ? DocumentType.Name : "";
        var documentNumber = DocumentNumber ?? "";

        if (ex.ResourceId == Id.Value && ex.Table == Tables.Sales)
        {
          base.ShowMessageService.ShowError(string.Format("Nie można edytować dokumentu {0} {1}. Dokument został zablokowany przez innego użytkownika.", documentTypeName, documentNumber), null);
        }
        else
        {
          var documentText = "";
          if (ex.Table == Tables.Sales)
          {
            documentText = "sprzedaży";
          }
          if (ex.Table == Tables.WarehouseDocuments)
          {
            documentText = "magazynowy";
          }
          if (ex.Table == Tables.OrderDocuments)
          {
            documentText = "zamówienia";
          }

          base.ShowMessageService.ShowError(string.Format("Nie można edytować dokumentu {0} {1}. Dokument {2} powiązany z dokumentem został zablokowany przez innego użytkownika.", documentTypeName, documentNumber, documentText), null);
        }
        appLocks = null;
        return false;
      }
      catch
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Does nothing when no locks are held; if releasing fails, the error is shown and appLocks
    /// stays set, so a later call can try again.
    /// </summary>
    public void ReleaseAppLocks()
    {
      if (appLocks != null)
      {
        try
        {
          relatedDocumentsRepository.ReleaseDocumentsLocks(WorkingContext, appLocks);
          appLocks = null;
        }
        catch (Exception ex)
        {
          base.ShowMessageService.ShowError(ex.Message, null);
        }
      }
    }

    /// <summary>
    /// Base disposal runs first; disposedValue makes repeated calls do the cleanup once. Managed
    /// cleanup unsubscribes the update channels, disposes the event wrapper and disposes the
    /// working context.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);

      if (!disposedValue)
      {
        if (disposing)
        {
          Unsubscribe();
          EventPubSub.Dispose();
          EventPubSub = null;
          WorkingContext?.Dispose();
        }
        disposedValue = true;
      }
    }

    /// <summary>
    /// Built on every read from the command plugins visible in the context menu. A "-" header
    /// becomes a Separator. Every other entry becomes a MenuItem whose parameter names this view
    /// model as parent and has the sources this view model and null.
    /// </summary>
    public List<object> ContextMenuItems
    {
      get
      {
        List<CardIndexMenuOperation> cardIndexMenuOperationList = new List<CardIndexMenuOperation>();
        List<object> contextMenuItems = new List<object>();
        List<CardIndexMenuOperation> indexMenuOperationList = ChangeICommandPluginToCardIndexMenuOperation(saleDocumentCommands);
        cardIndexMenuOperationList.AddRange(indexMenuOperationList.ToList());
        foreach (var operation in indexMenuOperationList)
        {
          if (operation.HeaderInfo == "-")
          {
            contextMenuItems.Add(new Separator());
          }
          else
          {
            var param = new DetailsViewCommandParam { Parent = this };
            param.Sources.Clear();
            param.Sources.AddRange(new object[] { this, null });
            var menuItem = new MenuItem
            {
              Header = operation.HeaderInfo,
              Command = operation.Command,
              CommandParameter = param
            };
            contextMenuItems.Add(menuItem);
          }
        }
        return contextMenuItems;
      }
    }

    /// <summary>
    /// Reads IsVisibleInContextMenu, InputBindings and WrappedCommand by reflection, so each
    /// plugin's runtime type must have these properties or GetValue throws. When a plugin has
    /// several KeyBindings, the last one sets the hotkey and gesture text. The "_Edytuj" entry
    /// always shows "Enter" as its gesture text.
    /// </summary>
    private List<CardIndexMenuOperation> ChangeICommandPluginToCardIndexMenuOperation(IEnumerable<ICommandPlugin<SaleDocument>> commands)
    {
      var cardIndexMenuOperationList = new List<CardIndexMenuOperation>();
      foreach (var commandPlugin in commands)
      {
        if ((bool)commandPlugin.GetType().GetProperty("IsVisibleInContextMenu").GetValue(commandPlugin, null))
        {
          var cardIndexMenuOperation = new CardIndexMenuOperation();
          cardIndexMenuOperation.HeaderInfo = commandPlugin.HeaderInfo;
          cardIndexMenuOperation.SecondLevel = 0;
          cardIndexMenuOperation.CardIndexMenuOperations = null;
          foreach (var inputBinding in (IEnumerable<InputBinding>)commandPlugin.GetType().GetProperty("InputBindings").GetValue(commandPlugin, null))
          {
            if (inputBinding.GetType() == typeof(KeyBinding))
            {
              if (commandPlugin.HeaderInfo == "_Edytuj")
                cardIndexMenuOperation.InputGestureText = "Enter";
              else
                cardIndexMenuOperation.InputGestureText = ((KeyGesture)inputBinding.Gesture).GetDisplayStringForCulture(CultureInfo.CurrentUICulture);

              cardIndexMenuOperation.HotKey = (KeyGesture)inputBinding.Gesture;
            }
          }
          cardIndexMenuOperation.Command = (ICommand)commandPlugin.GetType().GetProperty("WrappedCommand").GetValue(commandPlugin, null);
          cardIndexMenuOperationList.Add(cardIndexMenuOperation);
        }
      }
      return cardIndexMenuOperationList;
    }

    public event CurrencyChanged CurrencyChanged;

    /// <summary>
    /// Re-entrancy guard: set while a header handler changes other header properties, so the
    /// handlers those changes fire return early and only one recalculation runs.
    /// </summary>
    public bool IsRecalculatingHeader { get; protected set; }

    /// <summary>
    /// Currency changes are raised by this class; the rate, price kind, price type and department
    /// events come from the base.
    /// </summary>
    private void AttachRecalculationEventHandlers()
    {
      CurrencyChanged += RecalculateOnCurrencyChanged;
      CurrencyRateChanged += RecalcualteOnCurrencyRateChanged;
      PriceKindChanged += RecalculateOnPriceKindChanged;
      SellingPriceTypeChanged += RecalculateOnSellingPriceTypeChanged;
      DepartmentChanged += RecalculateOnDepartmentChanged;
    }

    private void RecalculateOnDepartmentChanged(int oldDepartmentId, int newDepartmentId)
    {
      if (FromFiscalReceipt || IsRecalculatingHeader)
        return;
      PositionsViewModel.FireRecalculatePositionsTask(this, null, false, false);
    }

    /// <summary>
    /// Runs the split-payment automatic check on the master view model whenever the contractor
    /// changes.
    /// </summary>
    private void CheckMppOnContractorChanged(Sage.PL.Handel.Interfaces.ViewModels.Documents.ContractorChangedEventArgs eventArgs)
    {
      ((SaleDocumentDetailsMasterViewModel)MasterViewModel).CheckIfMppIsAutomatic();
    }

    /// <summary>
    /// ReceivedBy takes the new contractor's contact person before any guard, so it changes even
    /// for fiscal receipt documents. The price kind decides gross, else the contractor's price type
    /// does. With positions and contractor pricing, the user may reset discounts and apply the
    /// contractor's price type and gross flag; without positions these apply silently. Afterwards,
    /// related documents may open, and multiple delivery addresses are announced.
    /// </summary>
    private void RecalculateOnContractorChanged(Sage.PL.Handel.Interfaces.ViewModels.Documents.ContractorChangedEventArgs eventArgs)
    {
      this.ReceivedBy = eventArgs.NewContractorInfo?.ContactPerson;
      if (FromFiscalReceipt || IsRecalculatingHeader || eventArgs.NewContractorInfo == null)
        return;
      bool instantRecalculate = false;
      try
      {
        this.IsRecalculatingHeader = true;
        bool? isGross = null;
        if (eventArgs.NewContractorInfo.PriceKind != Sage.PL.HandelBusinessLayer.Enums.PriceKind.None)
        {
          isGross = eventArgs.NewContractorInfo.PriceKind == Sage.PL.HandelBusinessLayer.Enums.PriceKind.Gross;
        }
        else if (eventArgs.NewContractorInfo.PriceTypeId.HasValue && eventArgs.NewContractorInfo.PriceTypeId != 0)
        {
          SellingPriceType sellingPriceType = this.sellingPriceTypesRepository.GetById(eventArgs.NewContractorInfo.PriceTypeId.Value);
          isGross = sellingPriceType.IsGross;
        }
        if (this.PositionsViewModel.Positions.Any())
        {
          if (this.workParametersRepository.ContractorPrices() &&
              this.ShowMessageService.ShowQuestion("Czy chcesz przeliczyć ceny i rabaty dla wszystkich pozycji towarowych na podstawie warunków sprzedaży nowego kontrahenta?") == MessageResult.Yes)
          {
            instantRecalculate = true;
            foreach (var position in this.PositionsViewModel.Positions)
              position.ClearCustomDiscount();
            if (eventArgs.NewContractorInfo.PriceTypeId.HasValue && eventArgs.NewContractorInfo.PriceTypeId != 0)
            {
              this.SellingPriceTypeId = eventArgs.NewContractorInfo.PriceTypeId.Value;
              foreach (var position in this.PositionsViewModel.Positions)
                position.PositionSellingPriceTypeId = eventArgs.NewContractorInfo.PriceTypeId.Value;
            }
            if (isGross.HasValue)
              this.IsGross = isGross;
          }
          // Reservations follow the new contractor whenever positions exist, whether or not the
          // user agreed to reprice.
          this.ReservationManager.UpdateContractor(this, ContractorData.ContractorId);
        }
        else
        {
          if (eventArgs.NewContractorInfo.PriceTypeId.HasValue && eventArgs.NewContractorInfo.PriceTypeId != 0)
            this.SellingPriceTypeId = eventArgs.NewContractorInfo.PriceTypeId.Value;
          if (isGross.HasValue)
            this.IsGross = isGross;
        }
      }
      finally
      {
        this.IsRecalculatingHeader = false;
      }
      // One recalculation runs after the guard is cleared, so the header changes made inside the
      // try did not each start their own.
      if (instantRecalculate)
      {
        PositionsViewModel.FireRecalculatePositionsTask(this, null, false, true);
      }

      // For an empty document with a contractor, the navigator is asked about related documents of
      // type 16. A negative result saves this document, creates a related form for it and reopens
      // it for edit; a positive result is an id that is opened for edit; 0 does nothing.
      if (this.PositionsViewModel.Positions.Count == 0 && ContractorData?.ContractorId != null)
      {
        int openRelatedDocuments = this.hmfNavigator.OpenRelatedDocuments(ContractorData.ContractorId.Value, 16, this.DepartmentId, false, Id ?? 0);
        if (openRelatedDocuments < 0)
        {
          base.SaveRelated();
          this.hmfNavigator.CreateFormRelated(Id.Value, 16);
          this.Edit(Id.Value);
        }
        else if (openRelatedDocuments > 0)
        {
          this.Edit(openRelatedDocuments);
        }
      }

      var canGetDefaultAddress = this.workParametersRepository.CanGetDefaultAddress();
      // Only contractors with more than one delivery address are announced; when a default address
      // can be taken, the user is asked whether to pick another, and otherwise the status bar
      // shows a note.
      if (this.ContractorAddressRepository.GetQueryable(base.MasterViewModel.WorkingContext).Where(a => a.Khid == eventArgs.NewContractorInfo.Id).ToList().Count > 1)
      {
        if (canGetDefaultAddress)
        {
          if (this.ShowMessageService.ShowQuestion("Kontrahent posiada zdefiniowane adresy dostaw.\nCzy chcesz wybrać adres inny niż domyślny?") != MessageResult.Yes || this.ShowAdditionalDataTabWithAddress == null)
            return;
          this.ShowAdditionalDataTabWithAddress();
        }
        else
          this.hmfNavigator.ShowMessageOnStatusBar("Kontrahent posiada zdefiniowane adresy dostaw.");
      }
    }

    /// <summary>
    /// Receiver changes reprice only when positions exist and contractor pricing is off, which
    /// matches the receiver-based pricing used in CatchCnChanges. After the user agrees, custom
    /// discounts are cleared. The receiver's price type and gross flag are applied only when the
    /// receiver was copied from the contractor.
    /// </summary>
    private void RecalculateOnReceiverChanged(Sage.PL.Handel.Interfaces.ViewModels.Documents.ReceiverChangedEventArgs eventArgs)
    {
      if (FromFiscalReceipt || IsRecalculatingHeader || eventArgs.NewReceiverInfo == null)
        return;
      bool instantRecalculate = false;
      try
      {
        this.IsRecalculatingHeader = true;
        if (this.PositionsViewModel.Positions.Any() && !this.workParametersRepository.ContractorPrices())
        {
          bool? isGross = null;
          if (eventArgs.NewReceiverInfo.PriceKind != Sage.PL.HandelBusinessLayer.Enums.PriceKind.None)
          {
            isGross = eventArgs.NewReceiverInfo.PriceKind == Sage.PL.HandelBusinessLayer.Enums.PriceKind.Gross;
          }
          else if (eventArgs.NewReceiverInfo.PriceTypeId.HasValue && eventArgs.NewReceiverInfo.PriceTypeId != 0)
          {
            SellingPriceType sellingPriceType = this.sellingPriceTypesRepository.GetById(eventArgs.NewReceiverInfo.PriceTypeId.Value);
            isGross = sellingPriceType.IsGross;
          }
          if (this.ShowMessageService.ShowQuestion("Czy chcesz przeliczyć ceny i rabaty dla wszystkich pozycji towarowych na podstawie warunków sprzedaży nowego kontrahenta?") == MessageResult.Yes)
          {
            instantRecalculate = true;
            foreach (var position in this.PositionsViewModel.Positions)
              position.ClearCustomDiscount();
            if (eventArgs.IsReceiverCopiedFromContractor)
            {
              if (eventArgs.NewReceiverInfo.PriceTypeId.HasValue && eventArgs.NewReceiverInfo.PriceTypeId != 0)
              {
                this.SellingPriceTypeId = eventArgs.NewReceiverInfo.PriceTypeId.Value;
                foreach (SaleDocumentPositionViewModel position in this.PositionsViewModel.Positions)
                  position.PositionSellingPriceTypeId = eventArgs.NewReceiverInfo.PriceTypeId.Value;
              }
              if (isGross.HasValue)
                this.IsGross = isGross;
            }
          }
        }
      }
      finally
      {
        this.IsRecalculatingHeader = false;
      }
      if (instantRecalculate)
        PositionsViewModel.FireRecalculatePositionsTask(this, null, false, true);
    }

    /// <summary>
    /// On agreement, positions priced with the old type or with no type move to the new type, and
    /// positions using a third type keep it: for old 2 and new 5, types null, 2 and 3 become 5, 5
    /// and 3. Refusing only re-raises each position's type change. A changed gross flag
    /// recalculates every position; otherwise only positions now using the new type. The old type
    /// also resolves from the extended list, so the ad-hoc entry works.
    /// </summary>
    private void RecalculateOnSellingPriceTypeChanged(int oldSellingPriceTypeId, int newSellingPriceTypeId)
    {
      if (FromFiscalReceipt || IsRecalculatingHeader)
        return;
      SellingPriceType oldSellingPriceType = this.sellingPriceTypesRepository.GetById(oldSellingPriceTypeId) ?? SellingPriceTypesSourceExtended.FirstOrDefault(t => t.Id == oldSellingPriceTypeId);
      SellingPriceType newSellingPriceType = this.sellingPriceTypesRepository.GetById(newSellingPriceTypeId);
      bool recalculateAll = false;
      try
      {
        this.IsRecalculatingHeader = true;
        if (this.PositionsViewModel.Positions.Any() && this.ShowMessageService.ShowQuestion(string.Format("Czy chcesz uaktualnić nowy typ ceny w pozycjach wystawionych w cenie {0}?", oldSellingPriceType.Symbol)) == MessageResult.Yes)
        {
          foreach (var position in this.PositionsViewModel.Positions)
          {
            int? positionPriceTypeId = position.PositionSellingPriceTypeId;
            if (positionPriceTypeId.HasValue && positionPriceTypeId != 0 && positionPriceTypeId != oldSellingPriceTypeId)
              continue;
            position.PositionSellingPriceTypeId = newSellingPriceTypeId;
          }
        }
        else
        {
          foreach (var position in this.PositionsViewModel.Positions)
            position.RaiseSellingPriceTypeChanged();
        }
        bool? isGross = this.IsGross;
        if (isGross != newSellingPriceType.IsGross)
        {
          this.IsGross = newSellingPriceType.IsGross;
          recalculateAll = true;
        }
      }
      finally
      {
        this.IsRecalculatingHeader = false;
      }
      this.PositionsViewModel.FireRecalculatePositionsTask(this, p => recalculateAll || p.PositionSellingPriceTypeId == newSellingPriceTypeId, false, false);
    }

    /// <summary>
    /// The true argument passed for a price kind change differs from the other handlers; fiscal
    /// receipt documents and nested header changes are skipped.
    /// </summary>
    private void RecalculateOnPriceKindChanged(bool isGross)
    {
      if (FromFiscalReceipt || IsRecalculatingHeader)
        return;
      this.PositionsViewModel.FireRecalculatePositionsTask(this, null, true, false);
    }

    private void RecalcualteOnCurrencyRateChanged(decimal? oldCurrencyRate, decimal? newCurrencyRate)
    {
      if (FromFiscalReceipt || IsRecalculatingHeader)
        return;
      this.PositionsViewModel.FireRecalculatePositionsTask(this, null, false, false);
    }

    /// <summary>
    /// Reads the rate for the issue date, or now when it has none, for a non-blank currency; a
    /// cleared currency keeps the old rate. The rate is set under the guard so the rate handler
    /// does not start a second recalculation. Fiscal receipt documents get the new rate but no
    /// recalculation.
    /// </summary>
    private void RecalculateOnCurrencyChanged(string oldCurrency, string newCurrency)
    {
      if (IsRecalculatingHeader)
        return;
      try
      {
        this.IsRecalculatingHeader = true;
        if (!string.IsNullOrWhiteSpace(this.currency))
        {
          DateTime issueDateOrToday = this.IssueDate ?? DateTime.Now;
          this.CurrencyRate = (decimal) this.currencyManager.GetCurrencyRateWithoutFactorForDate(this.currency, true, issueDateOrToday, false, true);
        }
      }
      finally
      {
        this.IsRecalculatingHeader = false;
      }
      if (!this.FromFiscalReceipt)
        this.PositionsViewModel.FireRecalculatePositionsTask(this, null, false, false);
    }

    /// <summary>
    /// Uses the same price party rule as CatchCnChanges: the contractor when contractor pricing is
    /// on, otherwise the receiver. It returns false for a product id of 0 or less, or when that
    /// party is missing.
    /// </summary>
    public bool IsIndividualSelingPriceForProductActive(int ProductId)
    {
      int? contractorId = this.workParametersRepository.ContractorPrices() ? this.ContractorData.ContractorId : this.ContractorData.ReceiverId;
      return ProductId > 0 && contractorId.HasValue && this.sellingPriceTypesRepository.IsIndividualSelingPriceForContractorActive(contractorId.Value, ProductId);
    }

    /// <summary>
    /// Write-only explicit implementation that forwards progress text to the base.
    /// </summary>
    string IProgressIndicator.ProgressStatus
    {
      set
      {
        base.ProgressStatus = value;
      }
    }

    /// <summary>
    /// Explicit implementations expose the base's imported and archived flags to lock and read-only
    /// checks.
    /// </summary>
    bool ILockAndReadOnlyCheck.HmImported
    {
      get
      {
        return HmImported;
      }
    }

    bool ILockAndReadOnlyCheck.IsArchived
    {
      get
      {
        return IsArchived;
      }
    }

    /// <summary>
    /// Item type of PriceKindsSource: a display name with its gross flag.
    /// </summary>
    public class PriceKind
    {
      public bool IsGross { get; set; }

      public string Name { get; set; }
    }
  }
}
