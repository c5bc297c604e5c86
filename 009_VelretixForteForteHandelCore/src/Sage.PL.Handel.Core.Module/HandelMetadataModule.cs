/*
 * Wires the trade module's metadata layer into the application. It fills the Unity container with
 * repositories, document business services, position calculators, validators and GUI helpers. It
 * then registers data-operation and UI-metadata service types with the shared metadata services,
 * each keyed by the data XPaths that type declares. The constructor stores the container and the
 * types provider and hands the module to IModulesContainer; OnInitialized does nearly all the
 * registrations and ends by configuring the metadata form view pool from app settings.
 * PostInitialize adds tag support for nine card indexes and two data-notification plugins, while
 * RegisterTypes stays empty because every registration goes straight through the injected
 * IUnityContainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Ioc;
using Prism.Modularity;
using Sage.PL.Common.Application;
using Sage.PL.Common.Application.LifetimeManagement;
using Sage.PL.Common.Business.ApplicationLayer.Attachments.Services;
using Sage.PL.Common.Business.Interfaces;
using Sage.PL.Common.Business.Interfaces.Tags.Repositories;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.Metadata.API.Extensions;
using Sage.PL.Common.Metadata.API.Interfaces;
using Sage.PL.Common.Metadata.API.Repositories;
using Sage.PL.Common.Metadata.API.Services;
using Sage.PL.Common.Metadata.ApplicationLayer.Services;
using Sage.PL.Common.Module.Helpers;
using Sage.PL.Handel.ApplicationLayer.Documents.Services;
using Sage.PL.Handel.ApplicationLayer.Documents.Services.Commons;
using Sage.PL.Handel.ApplicationLayer.Documents.Services.Validators;
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.Handel.ApplicationLayer.Interfaces.Validators;
using Sage.PL.Handel.ApplicationLayer.Metadata;
using Sage.PL.Handel.ApplicationLayer.Metadata.Interfaces;
using Sage.PL.Handel.ApplicationLayer.Products.Services;
using Sage.PL.Handel.ApplicationLayer.Services;
using Sage.PL.Handel.ApplicationLayer.Services.Reports;
using Sage.PL.Handel.ApplicationLayer.Validators.Interfaces;
using Sage.PL.Handel.BusinessLayer.DTO;
using Sage.PL.Handel.BusinessLayer.Interfaces.Documents;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.Services.Documents;
using Sage.PL.Forte.Handel.Core.Module.Services;
using Sage.PL.Handel.Dal.Metadata.Repositories.Inventory;
using Sage.PL.Handel.Dal;
using Sage.PL.Handel.Dal.Metadata;
using Sage.PL.Handel.Dal.Repositories;
using Sage.PL.Handel.Dal.Repositories.Pricing;
using Sage.PL.Handel.Dal.Repositories.Tags;
using Sage.PL.Handel.DALCommon.Repositories;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.Offer;
using Sage.PL.Handel.Interfaces.DTO.Orders;
using Sage.PL.Handel.Interfaces.DTO.Payments;
using Sage.PL.Handel.Interfaces.DTO.PricesList;
using Sage.PL.Handel.Interfaces.Metadata.Repositories;
using Sage.PL.Handel.Interfaces.Metadata.Services;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Repositories.Inventories;
using Sage.PL.Handel.Interfaces.Repositories.Pricing;
using Sage.PL.Handel.Interfaces.Services;
using Sage.PL.Handel.Interfaces.Services.Documents;
using Sage.PL.Handel.Interfaces.Services.InventoryDocuments;
using Sage.PL.Handel.Interfaces.Services.Products;
using Sage.PL.Handel.Interfaces.Services.RepX;
using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
using Sage.PL.Handel.Interfaces.Views;
using Lorvomex.Common.PrismLayer;
using Sage.PL.Forte.Handel.Core.Module;
using Sage.PL.Forte.Handel.Core.Module.LifetimeCacheReset;
using Sage.PL.Handel.Core.Module;
using Unity;
using Unity.Lifetime;
using Sage.PL.Common.Wpf;

namespace Sage.PL.Handel.Core.Module
{
  /// <summary>
  /// Prism loads this module under the name HandelMetadataModule, and ModuleDependency makes Prism
  /// initialize the module named HandelCoreModule before this one. IPostInitializableModule adds a
  /// PostInitialize step on top of the Prism IModule contract.
  /// </summary>
  [Module(ModuleName = "HandelMetadataModule")]
  [ModuleDependency("HandelCoreModule")]
  public class HandelMetadataModule : IPostInitializableModule, IModule
  {
    /// <summary>
    /// Unity container used directly for every registration and resolve in this class; the
    /// IContainerProvider passed to OnInitialized is never read.
    /// </summary>
    private readonly IUnityContainer container;
    /// <summary>
    /// Supplies the data names that drive three separate expansions: attachment XPaths, supported
    /// customization XPaths and view pool entries.
    /// </summary>
    private readonly HandelMetadataTypesProvider handelMetadataTypesProvider;

    /// <summary>
    /// Prism creates the module before calling OnInitialized, so both fields are already set by the
    /// time any registration runs.
    /// </summary>
    public HandelMetadataModule(
      IUnityContainer container,
      IModulesContainer modulesContainer,
      HandelMetadataTypesProvider handelMetadataTypesProvider)
    {
      this.container = container;
      this.handelMetadataTypesProvider = handelMetadataTypesProvider;
      // Passes this instance to IModulesContainer; the module keeps no reference to that container
      // afterwards.
      modulesContainer.Register(this);
    }

    /// <summary>
    /// Registrations come first: repositories, business services, calculators, validators and
    /// viewers go into the container. Then the main data-operations and UI-metadata services are
    /// resolved and given service types with their XPaths. The view pool is configured last.
    /// </summary>
    public void OnInitialized(IContainerProvider containerProvider)
    {
      // Resolved once so that the same UserLogOffCacheReset object goes into every
      // ExplicitLifetimeManager below, and all those registrations share one reset mediator.
      // ContainerControlledLifetimeManager registrations, by contrast, keep a single instance for
      // the life of the container.
      UserLogOffCacheReset cacheResetMediatorLogOff = container.Resolve<UserLogOffCacheReset>();

      // A registration with no lifetime manager uses Unity's default transient lifetime, so each
      // resolve builds a new instance; this holds for every such registration in this method.
      container.RegisterType<IDocumentAllocator, DocumentAllocator>();
      container.RegisterType<ICopyPositionsFromClipboardService, CopyPositionsFromClipboardService>(new ContainerControlledLifetimeManager());
      // No lifetime manager is passed here, so the lifetime is left to
      // CommonRegistration.RegisterTypeWithOurPolicy, unlike the helper calls further down that
      // pass an ExplicitLifetimeManager.
      CommonRegistration.RegisterTypeWithOurPolicy<ITradeDbContextFactory, TradeDbContextFactory>(this.container);

      // Inventory registers and positions, product trade data and work parameters are container
      // singletons, while price types, parameter definitions, cash registries and payment forms
      // use the shared log-off lifetime.
      container.RegisterType<IInventoryRegistersRepository, InventoryRegistersRepository>(new ContainerControlledLifetimeManager());
      container.RegisterType<IInventoryPositionsRepository, InventoryPositionsRepository>(new ContainerControlledLifetimeManager());
      container.RegisterType<IProductTradeDataRepository, ProductTradeDataRepository>(new ContainerControlledLifetimeManager());
      // There are two ISellingPriceTypesRepository interfaces in different namespaces, and both
      // imported Dal namespaces contain a SellingPriceTypesRepository. The full names keep the
      // pricing mapping and the products mapping apart, and both use the log-off lifetime.
      container.RegisterType<ISellingPriceTypesRepository, Sage.PL.Handel.Dal.Repositories.Pricing.SellingPriceTypesRepository>(new ExplicitLifetimeManager(cacheResetMediatorLogOff));
      container.RegisterType<Sage.PL.Handel.Core.Interfaces.Repositories.Products.ISellingPriceTypesRepository, Sage.PL.Handel.Dal.Repositories.SellingPriceTypesRepository>(new ExplicitLifetimeManager(cacheResetMediatorLogOff));
      // Named registration under the string HMFTradeDictionaryElementsRepository. An unnamed
      // resolve of ITradeDictionaryElementsRepository does not reach it; a caller must pass that
      // name.
      container.RegisterType<ITradeDictionaryElementsRepository, HMFTradeDictionaryElementsRepository>(nameof(HMFTradeDictionaryElementsRepository), new ContainerControlledLifetimeManager());
      container.RegisterType<IWorkParameterDefinitionsRepository, WorkParameterDefinitionsRepository>(new ExplicitLifetimeManager(cacheResetMediatorLogOff));
      container.RegisterType<IWorkParametersRepository, WorkParametersRepository>(new ContainerControlledLifetimeManager());
      container.RegisterType<IWorkParametersService, WorkParametersService>(new ContainerControlledLifetimeManager());
      container.RegisterType<IDocumentsKindsRepository, DocumentsKindsRepository>();
      container.RegisterType<ICashRegistryRepository, RegistryRepository>(new ExplicitLifetimeManager(cacheResetMediatorLogOff));
      container.RegisterType<IPaymentFormRepository, PaymentFormRepository>(new ExplicitLifetimeManager(cacheResetMediatorLogOff));
      // The sale base, offer and purchase document business services and the inventory positions
      // business service are container singletons, so every consumer shares one instance of each.
      container.RegisterType<ISaleBaseDocumentBusinessService, SaleBaseDocumentBusinessService>(new ContainerControlledLifetimeManager());

      container.RegisterType<IOfferDocumentBusinessService, OfferDocumentBusinessService>(new ContainerControlledLifetimeManager());
      container.RegisterType<IPurchaseBaseDocumentBusinessService, PurchaseBaseDocumentBusinessService>(new ContainerControlledLifetimeManager());
      container.RegisterType<IPurchaseDocumentBusinessService, PurchaseDocumentBusinessService>(new ContainerControlledLifetimeManager());
      container.RegisterType<IInventoryPositionsBusinessService, InventoryPositionsBusinessService>(new ContainerControlledLifetimeManager());
      container.RegisterType<IDocumentContractorDataViewer, DocumentContractorDataViewer>();
      // The policy helper receives the log-off lifetime manager here, so the related-documents
      // repository and service are tied to the same reset object as the other explicit
      // registrations.
      CommonRegistration.RegisterTypeWithOurPolicy<IRelatedDocumentsRepository, RelatedDocumentsRepository>(this.container, new ExplicitLifetimeManager(cacheResetMediatorLogOff));

      CommonRegistration.RegisterTypeWithOurPolicy<IRelatedDocumentsService, RelatedDocumentService>(this.container, new ExplicitLifetimeManager(cacheResetMediatorLogOff));
      // RelatedDocumentsViewer backs both viewer interfaces, and each of the two registrations
      // carries its own ContainerControlledLifetimeManager object.
      container.RegisterType<IRelatedDocumentsViewer, RelatedDocumentsViewer>(new ContainerControlledLifetimeManager());
      container.RegisterType<IRelatedElementsViewer, RelatedDocumentsViewer>(new ContainerControlledLifetimeManager());
      container.RegisterType<IProductBusinessService, ProductBusinessService>(new ContainerControlledLifetimeManager());
      container.RegisterType<IPriceHistoryService, PriceHistoryService>(new ContainerControlledLifetimeManager());
      container.RegisterType<ISalePriceTranslationService, SalePriceTranslationService>(new ContainerControlledLifetimeManager());
      container.RegisterType<IChangeExchangeService, ChangeExchangeService>(new ContainerControlledLifetimeManager());
      container.RegisterType<Sage.PL.Common.Business.Interfaces.Metadata.Repositories.IDefaultContractorParameters, DefaultContractorParameters>(new ExplicitLifetimeManager(cacheResetMediatorLogOff));

      container.RegisterType<IFkIntegrationSettingsRepository, FkIntegrationSettingsRepository>(new ContainerControlledLifetimeManager());
      // WorkParametersRepository is also mapped to IParametersRepository, as a second registration
      // with its own lifetime manager object.
      container.RegisterType<IParametersRepository, WorkParametersRepository>(new ContainerControlledLifetimeManager());
      container.RegisterType<IContractorKindRepository, ContractorTypeRepository>(new ExplicitLifetimeManager(cacheResetMediatorLogOff));


      container.RegisterType<IContractorCatalogsRepository, ContractorCatalogsRepository>(new ExplicitLifetimeManager(cacheResetMediatorLogOff));
      // The grid items service, validators, dimensions viewer and operations merger are all
      // transient.
      container.RegisterType<IGridItemsService, GridItemsService>();
      container.RegisterType<ISaleValidatorService, SaleValidatorService>();
      container.RegisterType<IForeignOrderValidatorService, ForeignOrderValidatorService>();
      container.RegisterType<IPurchaseBaseValidatorService, PurchaseBaseValidatorService>();
      container.RegisterType<IPurchaseValidatorService, PurchaseValidatorService>();
      container.RegisterType<IInventoryValidatorService, InventoryValidatorService>();
      container.RegisterType<IPositionsDimensionsViewer, DocumentPositionsDimensionsViewer>();
      container.RegisterType<IDataOperationsMerger, DataOperationsMerger>();


      container.RegisterType<ITradePositionsRepository, TradePositionsRepository>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.ISplitPaymentService, SplitPaymentService>();
      // Both metadata context types go through the policy helper without an explicit lifetime, as
      // the trade context factory does above.
      CommonRegistration.RegisterTypeWithOurPolicy<IMetadataTradeDbContextFactory, MetadataTradeDbContextFactory>(this.container);
      CommonRegistration.RegisterTypeWithOurPolicy<IMetadataTradeDbContext, MetadataTradeDbContext>(this.container);

      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IContractorIdNipNameActivity, ContractorIdNipNameActivity>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IDoubleProductInfoWithGui, DoubleProductInfoWithGui>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IPaymentRegistryValidationServiceWithGUI, PaymentRegistryValidationServiceWithGUI>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IIORecService, IORecService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IInventoryDocumentIORecService, InventoryDocumentIORecService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IPurchaseDocumentIORecService, PurchaseDocumentIORecService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IContractorAddressInfoWithGui, ContractorAddressInfoWithGui>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IBufferDataServiceWithGui, BufferDataServiceWithGui>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IIssueSaleDocumentService, IssueSaleDocumentService>();
      // IIssueDocumentService has only named registrations in this method, InventoryDocument and
      // PurchaseDocument, so callers choose the implementation by name. Sale issuing uses the
      // separate IIssueSaleDocumentService mapping.
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IIssueDocumentService, IssueInventoryDocumentService>("InventoryDocument");
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IIssueDocumentService, IssuePurchaseDocumentService>("PurchaseDocument");
      // ICancelDocService has one unnamed default, CancelTradeDocumentService, plus named variants
      // for SaleDocument and InventoryDocument. An unnamed resolve yields the default; the named
      // ones need their exact name.
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.ICancelDocService, CancelTradeDocumentService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.ICancelDocService, CancelSaleDocumentService>("SaleDocument");
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.ICancelDocService, CancelInventoryDocumentService>("InventoryDocument");
      // CancelSaleDocumentService also serves IFiscalizedDocumentHelperService. Both registrations
      // are transient, so each resolve builds a separate object.
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IFiscalizedDocumentHelperService, CancelSaleDocumentService>();
      // Position calculation, product id and update services exist per document family, next to
      // shared VAT, discount, quantity, price and rounding services; none of them gets a lifetime
      // manager.
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IInventoryPositionCalculationService, InventoryPositionCalculationService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IPurchasePositionCalculationService, PurchasePositionCalculationService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.ISalePositionCalculationService, SalePositionCalculationService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IRefundableDepositsCalculationService, RefundableDepositsCalculationService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.ITradeBasePositionCalculationService, TradeBasePositionCalculationService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IVatCalculationService, VatCalculationService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IPositionCalculatorService, PositionCalculatorService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IDiscountCalculationService, DiscountCalculationService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IQuantityCalculationService, QuantityCalculationService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IPriceCalculationService, PriceCalculationService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IPriceRoundService, PriceRoundService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IBaseDocumentHelperService, BaseDocumentHelperService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.ISaleBasePositionUpdateService, SaleBasePositionUpdateService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IInventoryPositionUpdateService, InventoryPositionUpdateService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IPurchasePositionUpdateService, PurchasePositionUpdateService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IOfferPositionUpdateService, OfferPositionUpdateService>();
      container.RegisterType<IReservationsService, ReservationsService>();
      container.RegisterType<IInventoryPositionsReleasesService, InventoryPositionsReleasesService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IProductSetHelperService, ProductSetHelperService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IProductSetService, ProductSetService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IPositionProductIdService, SaleBasePositionProductIdService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IPurchasePositionProductIdService, PurchasePositionProductIdService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IInventoryPositionProductIdService, InventoryPositionProductIdService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IPositionUpdaterService, PositionUpdaterService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.ISaleDocumentCorrectionService, SaleDocumentCorrectionService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IPurchaseDocumentCorrectionService, PurchaseDocumentCorrectionService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IBaseDocumentCorrectionService, BaseDocumentCorrectionService>();
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IInventoryDocumentCorrectionService, InventoryDocumentCorrectionService>();
      // Like the other ExplicitLifetimeManager registrations, the country repository is tied to
      // the shared UserLogOffCacheReset object.
      container.RegisterType<ICountryRepository, CountryRepository>(new ExplicitLifetimeManager(cacheResetMediatorLogOff));
      container.RegisterType<Sage.PL.Handel.Interfaces.Services.Documents.IDocumentTypeService, DocumentTypeService>();
      container.RegisterType<IDocumentContractorClearer, DocumentContractorClearer>();
      container.RegisterType<IBarCodeService, BarCodeService>();
      // An unnamed resolve of INewDocumentDefaultDataService yields the offer implementation, the
      // only mapping for that interface registered here.
      container.RegisterType<INewDocumentDefaultDataService, NewOfferDefaultDataService>();
      container.RegisterType<IMarkerSelectionService, MarkerSelectionServiceWithGui>();

      container.RegisterType<IPublishDocDataOperationService, PublishDocDataOperationService>();
      container.RegisterType<IFkStatusService, FkStatusService>();
      container.RegisterType<IJPK_V7ServiceWithGui, JPK_V7ServiceWithGui>();
      container.RegisterType<IPositionVatUeService, PositionVatUeService>();
      container.RegisterType<IPositionServiceExportService, PositionServiceExportService>();
      container.RegisterType<IDocumentPositionsIndexer, DocumentPositionsIndexer>();
      container.RegisterType<IDocumentPositionsRemover, DocumentPositionsRemover>();
      container.RegisterType<IExchangeRateGetterAndSetterService, ExchangeRateGetterAndSetterService>();
      container.RegisterType<IPositionsGroupCorrectionService, PositionsGroupCorrectionService>();
      container.RegisterType<IOOSetterService, OOSetterService>();
      container.RegisterType<IPositionsUpdateServiceWithGui, PositionsUpdateServiceWithGui>();
      container.RegisterType<IEditDocumentServiceWithGui, EditDocumentServiceWithGui>();
      container.RegisterType<IDocumentsInFkProtectionServiceWithGui, DocumentsInFkProtectionServiceWithGui>();
      container.RegisterType<IIncompleteReservationsServiceWithGui, IncompleteReservationsServiceWithGui>();
      container.RegisterType<ITooMuchQuantityReleasedServiceWithGui, TooMuchQuantityReleasedServiceWithGui>();
      container.RegisterType<ILpService, LpService>();
      container.RegisterType<IServiceExpenseService, ServiceExpenseService>();
      container.RegisterType<IPriceToolsService, PriceToolsService>();
      container.RegisterType<IReservationsHelperService, ReservationsHelperService>();
      container.RegisterType<INotesRepository, NotesRepository>();
      container.RegisterType<IDocumentNumberRepository, DocumentNumberRepository>();
      container.RegisterType<IForeignCodeRepository, ForeignCodeRepository>();
      container.RegisterType<IForeignCodeService, ForeignCodeService>();
      container.RegisterType<IPaymentService, PaymentService>();
      container.RegisterType<IInventoryDocumentRemainingQuantityService, InventoryDocumentRemainingQuantityServiceWithGui>();
      container.RegisterType<IPrintClassicReportService, PrintClassicReportService>();
      container.RegisterType<IRecalculateCostService, RecalculateCostService>();
      container.RegisterType<IPositionQuantityChangeService, PositionQuantityChangeService>();
      container.RegisterType<IDocTypeRepository, DocTypeRepository>();
      container.RegisterType<IChangeDocCharacterService, ChangeDocCharacterService>();
      container.RegisterType<IAdvanceInvoiceTypeService, AdvanceInvoiceTypeService>();
      container.RegisterType<ICustomFieldsService, CustomFieldsService>();
      container.RegisterType<IDimensionsService, DimensionsService>();
      container.RegisterType<IDimensioningService, DimensioningService>();
      container.RegisterType<IForeignOrderVersionsRepository, ForeignOrderVersionsRepository>();
      container.RegisterType<IPurchaseDocumentVATModificationService, PurchaseDocumentVATModificationService>();
      container.RegisterType<IProductPricesCalculationService, ProductPricesCalculationService>();
      // The XSLT transform service is a container singleton, while its Handel extension below is
      // transient.
      container.RegisterType<IXslTransformService, XslTransformService>(new ContainerControlledLifetimeManager());
      // Named registration, so an unnamed resolve of IXslTransformExtension does not return it;
      // Unity's ResolveAll does include named registrations.
      container.RegisterType<IXslTransformExtension, XsltHandelExtension>("XsltHandelExtension");
      // One data-operations resolver interface per document level, each mapped to its own
      // transient class.
      container.RegisterType<IDocumentDataOperationsResolver, DocumentDataOperationsResolver>();
      container.RegisterType<IBaseDocumentDataOperationsResolver, BaseDocumentDataOperationsResolver>();
      container.RegisterType<ITradeBaseDocumentDataOperationsResolver, TradeBaseDocumentDataOperationsResolver>();
      container.RegisterType<ISaleBaseDocumentDataOperationsResolver, SaleBaseDocumentDataOperationsResolver>();
      container.RegisterType<ISaleDocumentDataOperationsResolver, SaleDocumentDataOperationsResolver>();
      container.RegisterType<IPurchaseDocumentDataOperationsResolver, PurchaseDocumentDataOperationsResolver>();
      container.RegisterType<IForeignOrderDocumentDataOperationsResolver, ForeignOrderDocumentDataOperationsResolver>();
      container.RegisterType<IInventoryDocumentDataOperationsResolver, InventoryDocumentDataOperationsResolver>();
      container.RegisterType<IAmBasicDocumentService, AmBasicDocumentService>(new ContainerControlledLifetimeManager());
      container.RegisterType<IPositionDetailsViewerService, PositionDetailsViewerService>();
      container.RegisterType<IAdvanceInvoiceParametersViewerService, AdvanceInvoiceParametersViewerService>();
      container.RegisterType<IAdvanceInvoiceCorrectionParametersViewerService, AdvanceInvoiceCorrectionParametersViewerService>();
      container.RegisterType<IAdvanceInvoiceService, AdvanceInvoiceService>();
      container.RegisterType<IAdvanceInvoicePositionsService, AdvanceInvoicePositionsService>();
      container.RegisterType<IContractorService, ContractorServiceWithUI>();
      container.RegisterType<IExternalValidationService, ExternalValidationService>();
      container.RegisterType<IForeignOrderPositionDivisionService, ForeignOrderPositionDivisionService>();
      container.RegisterType<IForeignOrderPositionService, ForeignOrderPositionService>();
      container.RegisterType<ISaleDocumentConditionalConfirmationService, SaleDocumentConditionalConfirmationService>();
      // MetadataPlugin is kept as a single container-wide instance.
      container.RegisterType<IMetadataPlugin, MetadataPlugin>(new ContainerControlledLifetimeManager());
      container.RegisterType<IPositionDeliveryDetailsViewerService, PositionDeliveryDetailsViewerService>();
      container.RegisterType<IDeliveryNumeration, DeliveryRepository>();
      container.RegisterType<ISplitDeliveryService, SplitDeliveryService>();
      container.RegisterType<IDeliveryNumerationService, DeliveryNumerationService>();
      container.RegisterType<IDeliveryService, DeliveryService>();


      // Concrete self-registration as a singleton, so every container resolve of
      // DocumentNumberDataOperationsService returns the same object. It is the only type handed to
      // the main data-operations service below that also gets its own container registration in
      // this method.
      container.RegisterType<DocumentNumberDataOperationsService>(new ContainerControlledLifetimeManager());
      container.RegisterType<IRepXDocumentPrintService, RepXPrintService>();
      container.RegisterType<IAdvanceInvoiceSettlementService, AdvanceInvoiceSettlementService>();
      container.RegisterType<IChangeDocRealisationStateService, ChangeDocRealisationStateService>();
      container.RegisterType<IDocumentPositionReplacementService, DocumentPositionReplacementService>();
      container.RegisterType<IRegisterMethodService, RegisterMethodService>();
      // The types provider is exposed under ICustomizationTypesProvider as a container singleton.
      container.RegisterType<ICustomizationTypesProvider, HandelMetadataTypesProvider>(new ContainerControlledLifetimeManager());
      // Both main services are resolved only after all the container registrations above. Each
      // Register call below takes a service type as its type argument, together with the XPaths
      // that type exposes through its static DataXPaths member.
      IMainDataOperationsService dataOperationsService = this.container.Resolve<IMainDataOperationsService>();
      IMainUIMetadataService uiMetadataService = this.container.Resolve<IMainUIMetadataService>();
      // Product-side data operations are registered first: products, drops, UI, events, set
      // elements, units of measure, packages and bar codes.
      dataOperationsService.RegisterDataOperationsService<ProductsDataOperationsService>(ProductsDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<ProductsDropOperationsService>(ProductsDropOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<ProductsUIDataOperationsService>(ProductsUIDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<ProductEventsDataOperationsService>(ProductEventsDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<SetElementsDataOperationService>(SetElementsDataOperationService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<UoMEventsDataOperationsService>(UoMEventsDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<ProductPackagesEventsDataOperationsService>(ProductPackagesEventsDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<BarCodesEventsDataOperationsService>(BarCodesEventsDataOperationsService.DataXPaths);
      // Each attachment data name from the types provider is passed to
      // AttachmentUIDataOperationsService.DataXPaths, and SelectMany flattens the per-name
      // sequences into one. Two names yielding two paths each give four paths. The projection is
      // deferred and runs when the sequence is enumerated.
      IEnumerable<string> attachmentDataXPaths = this.handelMetadataTypesProvider.GetAttachmentsDataNames().Select(x => AttachmentUIDataOperationsService.DataXPaths(x)).SelectMany(x => x);
      dataOperationsService.RegisterDataOperationsService<AttachmentUIDataOperationsService>(attachmentDataXPaths);
      // Each supported data name is joined with the root XPath. The same deferred sequence feeds
      // two services, so JoinWithRoot runs again on every enumeration, and both services receive
      // the same set of paths.
      IEnumerable<string> supportedDataXPaths = this.handelMetadataTypesProvider.GetSupportedDataNames().Select(x => XPathExtensions.JoinWithRoot(x));
      dataOperationsService.RegisterDataOperationsService<CustomizationUIDataOperationsService>(supportedDataXPaths);
      dataOperationsService.RegisterDataOperationsService<KeyGestureUIDataOperationsService>(supportedDataXPaths);
      // UI metadata services follow the same pattern through IMainUIMetadataService, one for
      // products and one per document level.
      uiMetadataService.RegisterUIMetadataService<ProductUIMetadataService>(ProductUIMetadataService.DataXPaths);
      uiMetadataService.RegisterUIMetadataService<BaseDocumentUIMetadataService>(BaseDocumentUIMetadataService.DataXPaths);
      uiMetadataService.RegisterUIMetadataService<TradeBaseDocumentUIMetadataService>(TradeBaseDocumentUIMetadataService.DataXPaths);
      uiMetadataService.RegisterUIMetadataService<SaleDocumentUIMetadataService>(SaleDocumentUIMetadataService.DataXPaths);
      uiMetadataService.RegisterUIMetadataService<ForeignOrderDocumentUIMetadataService>(ForeignOrderDocumentUIMetadataService.DataXPaths);
      uiMetadataService.RegisterUIMetadataService<AdvanceInvoiceParametersUIMetadataService>(AdvanceInvoiceParametersUIMetadataService.DataXPaths);
      uiMetadataService.RegisterUIMetadataService<InventoryDocumentUIMetadataService>(InventoryDocumentUIMetadataService.DataXPaths);
      uiMetadataService.RegisterUIMetadataService<PurchaseDocumentUIMetadataService>(PurchaseDocumentUIMetadataService.DataXPaths);
      // Position-level and document-level data operations for the document families follow. Plain
      // and GUI variants are registered separately, each with its own XPaths.
      dataOperationsService.RegisterDataOperationsService<BasePositionsDataOperationServiceWithGui>(BasePositionsDataOperationServiceWithGui.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<SalePositionsDataOperationService>(SalePositionsDataOperationService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<SaleBasePositionsDataOperationService>(SaleBasePositionsDataOperationService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<PurchasePositionsDataOperationService>(PurchasePositionsDataOperationService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<TradeBasePositionsDataOperationService>(TradeBasePositionsDataOperationService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<SaleBaseDocumentDataOperationsServiceWithGUI>(SaleBaseDocumentDataOperationsServiceWithGUI.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<SaleDocumentDataOperationsService>(SaleDocumentDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<DocumentNumberDataOperationsService>(DocumentNumberDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<ChangeDiscountDataOperationsService>(ChangeDiscountDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<DimensioningDataOperationsService>(DimensioningDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<PositionDetailsViewerDataOperationsService>(PositionDetailsViewerDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<ContractorsDropOperationsService>(ContractorsDropOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<BaseDocumentDropOperationsService>(BaseDocumentDropOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<ForeignOrderDocumentDataOperationsService>(ForeignOrderDocumentDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<AdvanceInvoiceParametersDataOperationsService>(AdvanceInvoiceParametersDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<AdvanceInvoiceSettlementAdvancePositionsDataOperationsService>(AdvanceInvoiceSettlementAdvancePositionsDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<AdvanceInvoiceCorrectionParametersDataOperationsService>(AdvanceInvoiceCorrectionParametersDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<InventoryDocumentDataOperationsService>(InventoryDocumentDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<InventoryPositionsDataOperationService>(InventoryPositionsDataOperationService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<ForeignOrderVersionsDataOperationsService>(ForeignOrderVersionsDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<AdvanceInvoiceSettlementDataOperationsService>(AdvanceInvoiceSettlementDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<PurchaseDocumentDataOperationsService>(PurchaseDocumentDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<SaleDocumentOssDataOperationsService>(SaleDocumentOssDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<BaseDocumentDataOperationsServiceWithGUI>(BaseDocumentDataOperationsServiceWithGUI.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<TradeBaseDocumentDataOperationsServiceWithGUI>(TradeBaseDocumentDataOperationsServiceWithGUI.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<SaleDocumentDataOperationsServiceWithGUI>(SaleDocumentDataOperationsServiceWithGUI.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<SaleDocumentContractorLimitDataOperationsService>(SaleDocumentContractorLimitDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<RelatedElementsDataOperationServiceWithGUI>(RelatedElementsDataOperationServiceWithGUI.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<ForeignOrderDocumentDataOperationsServiceWithGUI>(ForeignOrderDocumentDataOperationsServiceWithGUI.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<InventoryDocumentDataOperationsServiceWithGUI>(InventoryDocumentDataOperationsServiceWithGUI.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<ForeignOrderPositionsDataOperationServiceWithGUI>(ForeignOrderPositionsDataOperationServiceWithGUI.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<NoteDataOperationsServiceWithGui>(NoteDataOperationsServiceWithGui.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<ForeignOrderPositionsDataOperationService>(ForeignOrderPositionsDataOperationService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<IssueDocumentDataOperationsService>(IssueDocumentDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<PurchaseDocumentDataOperationsServiceWithGUI>(PurchaseDocumentDataOperationsServiceWithGUI.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<ContactPersonDataOperationsServiceWithGUI>(ContactPersonDataOperationsServiceWithGUI.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<OfferDocumentDataOperationsService>(OfferDocumentDataOperationsService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<PaymentsDataOperationService>(PaymentsDataOperationService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<NotSavedSetDataOperationService>(NotSavedSetDataOperationService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<PrintDocumentDataOperationService>(PrintDocumentDataOperationService.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<OfferDocumentDataOperationsServiceWithGUI>(OfferDocumentDataOperationsServiceWithGUI.DataXPaths);
      dataOperationsService.RegisterDataOperationsService<AmBasicDocumentOperationsService>(AmBasicDocumentOperationsService.DataXPaths);
      // The view pool is configured after every service registration in this method.
      this.RegisterViewPool();
    }

    /// <summary>
    /// Registers metadata form data names with the view pool according to app settings. Nothing is
    /// registered if the settings provider or the pool resolves to null, or if UseMetadataFormCache
    /// is off. For each data name, the setting UseMetadataFormCache_ followed by that name holds a
    /// comma-separated option list.
    /// </summary>
    private void RegisterViewPool()
    {
      IAppSettingsProvider appSettingsProvider = this.container.Resolve<IAppSettingsProvider>();
      IMetadataViewPool metadataViewPool = this.container.Resolve<IMetadataViewPool>();
      if (appSettingsProvider == null || !appSettingsProvider.UseMetadataFormCache || metadataViewPool == null)
        return;
      foreach (string viewPoolDataName in this.handelMetadataTypesProvider.GetViewPoolDataNames())
      {
        // A missing setting gives null through the null-conditional, and the checks below treat
        // that as enabled with no flags. Split keeps tokens exactly as written, so option names
        // must match in case and carry no spaces around the commas.
        string[] cacheOptions = appSettingsProvider.Get<string>("UseMetadataFormCache_" + viewPoolDataName)?.Split(',');
        // A Disabled token anywhere in the list leaves the data name out of the pool, while a
        // missing setting still registers it.
        if (cacheOptions == null || !cacheOptions.Contains("Disabled"))
        {
          // Flags accumulate with bitwise OR. For PreallocateOnLogon,RevertOnClose the value
          // becomes PreallocateOnLogon | RevertOnClose; tokens other than the three names are
          // ignored.
          PreallocateKind preallocateKind = PreallocateKind.None;
          if (cacheOptions != null && cacheOptions.Contains("PreallocateOnLogon"))
            preallocateKind |= PreallocateKind.PreallocateOnLogon;
          if (cacheOptions != null && cacheOptions.Contains("PreallocateOnCardIndexOpen"))
            preallocateKind |= PreallocateKind.PreallocateOnCardIndexOpen;
          if (cacheOptions != null && cacheOptions.Contains("RevertOnClose"))
            preallocateKind |= PreallocateKind.RevertOnClose;
          // The null and the three numeric arguments are passed as the same fixed values for every
          // data name.
          metadataViewPool.RegisterDataName(viewPoolDataName, preallocateKind, null, 1, 1, 1);
        }
      }
    }

    /// <summary>
    /// Second registration stage. It resolves the main data-operations service again for the trade
    /// dictionary UI service. Then, for each of nine card-index kinds, it registers a tag group
    /// under a fixed GUID, a card-index tag repository for the list DTO and a quick tag chooser.
    /// Finally it attaches two data-notification plugins.
    /// </summary>
    public void PostInitialize()
    {
      (this.container.Resolve<Sage.PL.Common.Metadata.API.Services.IMainDataOperationsService>()).RegisterDataOperationsService<TradeDictionaryUIDataOperationsService>(TradeDictionaryUIDataOperationsService.DataXPaths);
      // One tags repository instance serves all nine RegisterTags calls.
      var tagsRepository = this.container.Resolve<Sage.PL.Common.Business.Interfaces.Tags.Repositories.ICachedTagsRepository>();
      // Each kind repeats three steps in this order: tags for the entity name with its GUID, an
      // ICardIndexTagRepository for that card index's DTO, and a quick tag chooser with a
      // card-index key and a column template name. The chooser key can differ from the tag name,
      // as with Product here against Products.
      tagsRepository.RegisterTags("Product", new Guid("52F63814-C0B7-48DA-86BA-B6AAB7EFACAA"));
      // No lifetime manager is passed for any tag repository, so their lifetime is left to
      // CommonRegistration.
      CommonRegistration.RegisterTypeWithOurPolicy<ICardIndexTagRepository<Sage.PL.Forte.Handel.Products.Interfaces.DTO.ProductCardIndexDTO>, ProductTagsRepository>(this.container);
      // The third chooser argument is the same string for all nine card indexes.
      this.container.RegisterQuickTagChooser<Sage.PL.Forte.Handel.Products.Interfaces.DTO.ProductCardIndexDTO>("Products", "ProductsCardIndexTagColumnTemplate", "{'Lorvomex':'2328','LorvomexERP':'HMF2328'}");
      
      tagsRepository.RegisterTags("PricesList", new Guid("9432B4FB-A1AC-4229-8453-0988413E092C"));
      CommonRegistration.RegisterTypeWithOurPolicy<ICardIndexTagRepository<PricesListCardIndexDTO>, PricesListTagsRepository>(this.container);
      this.container.RegisterQuickTagChooser<PricesListCardIndexDTO>("PricesList", "PricesListCardIndexTagColumnTemplate", "{'Lorvomex':'2328','LorvomexERP':'HMF2328'}");
      // For sale documents the tag name is SaleDocument but the chooser key is Sale.
      tagsRepository.RegisterTags("SaleDocument", new Guid("8D3C2002-08DA-4C43-AE0E-FAAA7B6959BA"));
      CommonRegistration.RegisterTypeWithOurPolicy<ICardIndexTagRepository<SaleDocumentListDto>, SaleTagsRepository>(this.container);
      this.container.RegisterQuickTagChooser<SaleDocumentListDto>("Sale", "SaleCardIndexTagColumnTemplate", "{'Lorvomex':'2328','LorvomexERP':'HMF2328'}");
      tagsRepository.RegisterTags("PurchaseDocument", new Guid("BAA96808-20C7-4AA4-9320-C41D0D574A64"));
      CommonRegistration.RegisterTypeWithOurPolicy<ICardIndexTagRepository<Sage.PL.Forte.Handel.Purchase.Interfaces.DTO.PurchaseCardIndexDTO>, PurchaseTagsRepository>(this.container);
      this.container.RegisterQuickTagChooser<Sage.PL.Forte.Handel.Purchase.Interfaces.DTO.PurchaseCardIndexDTO>("Purchase", "PurchaseCardIndexTagColumnTemplate", "{'Lorvomex':'2328','LorvomexERP':'HMF2328'}");
      tagsRepository.RegisterTags("InventoryDocument", new Guid("6F811E2E-1725-4AD4-A56B-92B910AA2F12"));
      CommonRegistration.RegisterTypeWithOurPolicy<ICardIndexTagRepository<InventoryDocumentCardIndexDTO>, InventoryTagsRepository>(this.container);
      this.container.RegisterQuickTagChooser<InventoryDocumentCardIndexDTO>("Inventory", "InventoryCardIndexTagColumnTemplate", "{'Lorvomex':'2328','LorvomexERP':'HMF2328'}");
      tagsRepository.RegisterTags("Payment", new Guid("D40B113A-140D-4EE1-9831-5E6B2B74374A"));
      CommonRegistration.RegisterTypeWithOurPolicy<ICardIndexTagRepository<PaymentCardIndexDTO>, PaymentTagsRepository>(this.container);
      this.container.RegisterQuickTagChooser<PaymentCardIndexDTO>("Payment", "PaymentCardIndexTagColumnTemplate", "{'Lorvomex':'2328','LorvomexERP':'HMF2328'}");
      tagsRepository.RegisterTags("ForeignOrder", new Guid("8EB53934-43EE-4C0E-A5A2-DF1D3D2F9AB4"));
      CommonRegistration.RegisterTypeWithOurPolicy<ICardIndexTagRepository<ForeignOrderCardIndexDTO>, ForeignOrderTagsRepository>(this.container);
      this.container.RegisterQuickTagChooser<ForeignOrderCardIndexDTO>("ForeignOrder", "ForeignOrderCardIndexTagColumnTemplate", "{'Lorvomex':'2328','LorvomexERP':'HMF2328'}");
      tagsRepository.RegisterTags("OwnOrder", new Guid("B6CE9445-196F-464D-A9A0-5839FB01ED18"));
      CommonRegistration.RegisterTypeWithOurPolicy<ICardIndexTagRepository<OwnOrderCardIndexDTO>, OwnOrderTagsRepository>(this.container);
      this.container.RegisterQuickTagChooser<OwnOrderCardIndexDTO>("OwnOrder", "OwnOrderCardIndexTagColumnTemplate", "{'Lorvomex':'2328','LorvomexERP':'HMF2328'}");
      tagsRepository.RegisterTags("Offer", new Guid("186D4775-52E5-4DE5-B590-C13CB7426737"));
      CommonRegistration.RegisterTypeWithOurPolicy<ICardIndexTagRepository<HmOfferCardIndexDTO>, OfferTagsRepository>(this.container);
      // The offer chooser uses the key HmOffers, while its tag name is Offer and its column
      // template is OffersCardIndexTagColumnTemplate.
      this.container.RegisterQuickTagChooser<HmOfferCardIndexDTO>("HmOffers", "OffersCardIndexTagColumnTemplate", "{'Lorvomex':'2328','LorvomexERP':'HMF2328'}");
      // Each plugin is registered with the data names it declares in its static DataNames member.
      var dataNotificationsService = this.container.Resolve<Sage.PL.Common.Metadata.API.Services.IDataNotificationsService>();
      dataNotificationsService.RegisterDataNotificationsPlugin<WorkParametersNotificationServicePlugin>(WorkParametersNotificationServicePlugin.DataNames);
      dataNotificationsService.RegisterDataNotificationsPlugin<ClasificationDefinitionNotificationServicePlugin>(ClasificationDefinitionNotificationServicePlugin.DataNames);
    }

    /// <summary>
    /// Required by the Prism IModule contract; it is left empty because registrations go through
    /// IUnityContainer in OnInitialized and PostInitialize.
    /// </summary>
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
    }
  }
}
