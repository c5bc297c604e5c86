/*
 * Wires a Prism module's services directly into the Unity container it receives in its
 * constructor, mapping repositories, factories, navigators, and calculation and document services
 * to their implementations. The constructor keeps the container and registers the module with the
 * modules container. RegisterTypes does nothing, so all work happens in OnInitialized and later in
 * PostInitialize. Both phases resolve a UserLogOffCacheReset and pass it to every
 * ExplicitLifetimeManager they create, alongside container-controlled singletons, transient
 * defaults and a few named registrations. PostInitialize registers eight metadata repositories a
 * second time and adds tag repositories with quick tag choosers for three DTO types. Any code that
 * resolves these interfaces must run after OnInitialized has finished.
 */
using Prism.Ioc;
using Prism.Modularity;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.App.Interfaces.Navigation;
using Sage.PL.Common.Application;
using Sage.PL.Common.Application.LifetimeManagement;
using Sage.PL.Common.Business.Interfaces.Common;
using Sage.PL.Common.Business.Interfaces.Settings.Repositories;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.Module.Helpers;
using Sage.PL.Forte.Handel.Core.Module.LifetimeCacheReset;
using Sage.PL.Forte.Handel.Core.Module.Mocks;
using Sage.PL.Forte.Handel.Core.Module.Pools;
using Sage.PL.Forte.Handel.Core.Module.Services;
using Sage.PL.Forte.Handel.Reservations.Services;
using Sage.PL.Handel.ApplicationLayer.Documents.Services;
using Sage.PL.Handel.ApplicationLayer.Documents.Services.Commons;
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.Handel.ApplicationLayer.Ports;
using Sage.PL.Handel.ApplicationLayer.Providers;
using Sage.PL.Handel.ApplicationLayer.Services;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.BusinessLayer.DTO;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Inventories;
using Sage.PL.Handel.Core.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Core.Interfaces.Repositories.VatRegisters;
using Sage.PL.Handel.Core.Interfaces.Services.Documents;
using Sage.PL.Handel.Core.Interfaces.Services.Inventories;
using Sage.PL.Handel.Dal;
using Sage.PL.Handel.Dal.Metadata;
using Sage.PL.Handel.Dal.Metadata.Repositories.BaseDocuments;
using Sage.PL.Handel.Dal.Metadata.Repositories.Inventory;
using Sage.PL.Handel.Dal.Metadata.Repositories.Products;
using Sage.PL.Handel.Dal.Metadata.Repositories.Release;
using Sage.PL.Handel.Dal.Metadata.Repositories.Reservations;
using Sage.PL.Handel.Dal.Repositories;
using Sage.PL.Handel.Dal.Repositories.Pricing;
using Sage.PL.Handel.Dal.Repositories.Tags;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.PricesList;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Metadata.Repositories;
using Sage.PL.Handel.Interfaces.Metadata.Services;
using Sage.PL.Handel.Interfaces.Providers;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Interfaces.Repositories.Departments;
using Sage.PL.Handel.Interfaces.Repositories.Inventories;
using Sage.PL.Handel.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Interfaces.Repositories.Pricing;
using Sage.PL.Handel.Interfaces.Repositories.Sales;
using Sage.PL.Handel.Interfaces.Services;
using Sage.PL.Handel.Interfaces.Services.Documents;
using Sage.PL.Handel.Interfaces.Services.Reservations;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.Handel.ViewLayer.Adapters;
using Sage.PL.Handel.ViewLayer.Commands;
using Sage.PL.Handel.ViewLayer.Services;
using Sage.PL.SaleDocuments.ApplicationLayer.Services;
using Lorvomex.PL.Common.eArchive.API.Interfaces;
using Lorvomex.PL.Common.eArchive.API.Verifications;
using System.Collections.Generic;
using Unity;
using Unity.Lifetime;
using UnityModularity = Prism.Modularity;

namespace Sage.PL.Handel.Core.Module
{
   /// <summary> 
   /// Modu³ testów jednostkowych dla funkcjonalności modu³u Forte.Handel:Core
   /// </summary>
   [UnityModularity.Module(ModuleName = "HandelCoreTestModule")]
   public class HandelCoreTestModule : UnityModularity.IModule, IPostInitializableModule
   {
      /// <summary>
      /// Unity container received through the constructor. Every registration in OnInitialized and
      /// PostInitialize goes straight into it, and the IContainerRegistry and IContainerProvider
      /// arguments that Prism passes in are never used.
      /// </summary>
      private readonly IUnityContainer container;

      /// <summary>
      /// Besides keeping the container, the constructor hands this instance to modulesContainer,
      /// the only place the module passes itself on. PostInitialize belongs to
      /// IPostInitializableModule, and nothing in this class calls it.
      /// </summary>
      public HandelCoreTestModule(IUnityContainer container, IModulesContainer modulesContainer)
      {
         this.container = container;
         // The field is assigned before this call, so the instance is fully set up by the time
         // modulesContainer holds a reference to it and could call back into it.
         modulesContainer.Register(this);
      }

      /// <summary>
      /// Registers this module’s types and other classes that serve the module functionality.
      /// </summary>
      /// <param name="containerRegistry">Module container.</param>
      public void RegisterTypes(IContainerRegistry containerRegistry)
      {
      }

      /// <summary>
      /// Hook for after the module gets loaded into the application.
      /// </summary>
      /// <param name="containerProvider">Container provider (parent container).</param>
      public void OnInitialized(IContainerProvider containerProvider)
      {
         // Resolves a concrete class, which Unity can build even without a registration. The
         // result is captured once and passed to every ExplicitLifetimeManager below, so all those
         // registrations share this one object while each still gets its own lifetime manager
         // instance.
         var logOffCacheReset = container.Resolve<UserLogOffCacheReset>();

         // ContainerControlledLifetimeManager makes each of these a per-container singleton: the
         // first Resolve builds the implementation, and every later Resolve on this container
         // returns that same object.
         container.RegisterType<IHmfNavigator, HmfNavigator>(new ContainerControlledLifetimeManager());
         container.RegisterType<IHMFCardIndexFeaturesSwitch, HMFCardIndexFeaturesSwitch>(new ContainerControlledLifetimeManager());
         container.RegisterType<ITaxPayerSettingsRepository, TaxPayerSettingsRepository>(new ContainerControlledLifetimeManager());
         container.RegisterType<IHmfContextManager, HmfContextManager>(new ContainerControlledLifetimeManager());
         container.RegisterType<IHmfPositionManager, HmfPositionManager>(new ContainerControlledLifetimeManager());
         container.RegisterType<IHmfViewRegistry, HmfViewRegistry>(new ContainerControlledLifetimeManager());
         container.RegisterType<IHmfLicenceManager, HmfLicenceManager>(new ContainerControlledLifetimeManager());
         container.RegisterType<IMainWindowHandleProvider, MainWindowHandleProvider>(new ContainerControlledLifetimeManager());
         container.RegisterType<ICalculateVat, HmfCalculateVatManager>(new ContainerControlledLifetimeManager());
         // Named registration: only Resolve<IHmfDocumentCalculator>("DocumentCalculatorMetadata")
         // finds it. A plain Resolve without a name needs a default mapping, which this method
         // does not add.
         container.RegisterType<IHmfDocumentCalculator, HmfDocumentCalculator>("DocumentCalculatorMetadata", new ContainerControlledLifetimeManager());
         container.RegisterType<IHmfSaleDocFactory, HmfSaleDocFactory>(new ContainerControlledLifetimeManager());
         container.RegisterType<IHmfAmountToWordsConverter, HmfAmountToWordsConverter>(new ContainerControlledLifetimeManager());
         container.RegisterType<IHmfCurrencyManager, HmfCurrencyManager>(new ContainerControlledLifetimeManager());
         container.RegisterType<IHmfOrderFactory, HmfOrderFactory>(new ContainerControlledLifetimeManager());
         container.RegisterType<IXFactoryResolver, XFactoryResolver>(new ContainerControlledLifetimeManager());
         container.RegisterType<IHmfInventoryDocumentFactory, HmfInventoryDocumentFactory>(new ContainerControlledLifetimeManager());

         // RegisterTypeWithOurPolicy is called both with and without a lifetime manager; where
         // none is given, the lifetime is whatever that extension applies.
         container.RegisterTypeWithOurPolicy<ITradeDbContextFactory, TradeDbContextFactory>();
         container.RegisterTypeWithOurPolicy<IDispatcherWrapper, DispatcherWrapper>();
         // Each call creates a fresh ExplicitLifetimeManager, so two interfaces registered this
         // way never share one lifetime manager, even though all of them wrap the same
         // logOffCacheReset object.
         container.RegisterTypeWithOurPolicy<IDocumentTypeRepository, DocumentTypeRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<ISaleDocumentRepository, SaleDocumentRepository>();
         container.RegisterTypeWithOurPolicy<ISalePositionRepository, SalePositionRepository>();
         container.RegisterTypeWithOurPolicy<IForeignOrderRepository, ForeignOrderRepository>();
         container.RegisterTypeWithOurPolicy<IOrderRepository, OrderRepository>();
         // Fully qualified because two IProductRepository interfaces and two ProductRepository
         // classes are in scope through the using directives. This line pairs the Core.Interfaces
         // interface with the Dal.Repositories class, while the Metadata pair is registered
         // further down.
         container.RegisterTypeWithOurPolicy<Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductRepository, Sage.PL.Handel.Dal.Repositories.ProductRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterType<Sage.PL.HandelBusinessLayer.Fabrics.IProductFabric, Sage.PL.HandelBusinessLayer.Fabrics.ProductFabric>(new ExplicitLifetimeManager(logOffCacheReset));
         // ProductKindsRepository is mapped here to the navigator interface and again to
         // IProductKindsRepository further down. Each mapping has its own lifetime manager, so the
         // two interfaces do not resolve to one shared instance through the container.
         container.RegisterType<Sage.PL.HandelBusinessLayer.Interfaces.Navigators.IProductKindsNavigator, ProductKindsRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterType<Sage.PL.HandelBusinessLayer.Interfaces.Navigators.ISellingPriceTypesNavigator, SellingPriceTypesRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterType<IVatRatesRepository, VatRatesRepository>(new ContainerControlledLifetimeManager());
         // Chained: the policy extension returns the container, and the second call maps
         // IContractorsNavigator to the same ContractorRepository class with no lifetime manager.
         // In Unity that means transient, so each navigator resolve gets a new object, separate
         // from whatever the IContractorRepository registration yields.
         container.RegisterTypeWithOurPolicy<IContractorRepository, ContractorRepository>().RegisterType<Sage.PL.HandelBusinessLayer.Interfaces.Navigators.IContractorsNavigator, ContractorRepository>();
         container.RegisterType<IClassificationsDependentSqlViewsRefresher, Sage.PL.Common.SQL.DAL.ClassificationsDependentSqlViewsRefresher>(new ContainerControlledLifetimeManager());
         // Open generic mapping: any closed IObjectPool<T> resolves to StandardViewPool<T>. The
         // container-controlled lifetime is kept per closed type, so IObjectPool<A> and
         // IObjectPool<B> are two different singletons.
         container.RegisterType(typeof(IObjectPool<>), typeof(StandardViewPool<>), new ContainerControlledLifetimeManager());

         // As with the product repository, the fully qualified name separates this Core.Interfaces
         // IInventoryStateRepository from the Metadata interface of the same name registered
         // later.
         container.RegisterTypeWithOurPolicy<Sage.PL.Handel.Core.Interfaces.Repositories.Inventories.IInventoryStateRepository, Sage.PL.Handel.Dal.Repositories.InventoryStateRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IInventoryRepository, InventoryRepository>(new ExplicitLifetimeManager(logOffCacheReset));

         // Registrations with no lifetime manager use Unity's default transient lifetime: every
         // Resolve, including each constructor injection, builds a new instance.
         container.RegisterType<IProductBarCodeRepository, ProductBarCodeRepository>();
         container.RegisterType<IBarCodeService, Sage.PL.Handel.ApplicationLayer.Documents.Services.Commons.BarCodeService>();
         container.RegisterType<IMarkerSelectionService, MarkerSelectionServiceWithGui>();
         container.RegisterTypeWithOurPolicy<IDocumentsTypesDescriptionsRepository, DocumentsTypesDescriptionsRepository>();
         container.RegisterType<IUoMRepository, UnitOfMeasurementRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterType<ICurrenciesRepository, CurrenciesRepository>(new ExplicitLifetimeManager(logOffCacheReset));

         container.RegisterType<ICityRepository, Sage.PL.Handel.Dal.Repositories.CityRepository>();
         container.RegisterType<IFieldLookupRepository, FieldLookupRepository>();
         container.RegisterType<ICatalogLookupRepository, CatalogLookupRepository>();

         container.RegisterType<IAccountingSchemeRepository, AccountingSchemeRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterType<IKindSaleRepository, KindSaleRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterType<IKindOrderRepository, KindOrderRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterType<IKindInventoryRepository, KindInventoryRepository>(new ExplicitLifetimeManager(logOffCacheReset));

         // Open generic without a lifetime manager: for any T, IPositionRecalculationChooser<T>
         // resolves to a new PositionRecalculationChooser<T> each time. The same holds for the
         // contractor and delivery view model mapping below.
         container.RegisterType(typeof(IPositionRecalculationChooser<>), typeof(PositionRecalculationChooser<>));
         container.RegisterType<IDocumentAttachmentsService, DocumentAttachmentsService>();
         container.RegisterTypeWithOurPolicy<IDocumentAttachmentsRepository, DocumentAttachmentsRepository>();
         container.RegisterType<IDocumentNoticesService, DocumentNoticesService>();
         container.RegisterTypeWithOurPolicy<IDocumentNoticesRepository, DocumentNoticesRepository>();
         container.RegisterType<IAdditionalFieldsRepository, AdditionalFieldsRepository>(new ExplicitLifetimeManager(logOffCacheReset));

         container.RegisterType<IProductReservationService, ProductReservationService>();
         container.RegisterType<IBankAccountsRepository, BankAccountsRepository>();
         container.RegisterType(typeof(IDocumentContractorAndDeliveryDataViewModel<>), typeof(DocumentContractorAndDeliveryDataViewModel<>));
         container.RegisterType<IIncidentalContractorNavigator, IncidentalContractorNavigator>();
         container.RegisterType<ISaleDocumentPositionPropertiesDialogNavigator, Sage.PL.SaleDocuments.Module.SaleDocumentPositionPropertiesDialogNavigator>();
         container.RegisterType<IDocumentRelatedDataInfoService, DocumentRelatedDataInfoService>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterType<IDocumentPositionPermissionsProvider, DocumentPositionPermissionsProvider>();
         container.RegisterType<IProductSetCountViewNavigator, ProductSetCountViewNavigator>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterType<IInventorySettlementsService, InventorySettlementsService>(new ContainerControlledLifetimeManager());

         container.RegisterTypeWithOurPolicy<IInventorySettlementsRepository, InventorySettlementsRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterType<IDocumentReservationManager, DocumentReservationManager>();

         container.RegisterType<IProductKindsRepository, ProductKindsRepository>(new ExplicitLifetimeManager(logOffCacheReset));

         container.RegisterType<ILicenceFunctionalitiesHelper, LicenceFunctionalitiesHelper>();
         container.RegisterType<IVatRegistersRepository, SaleVatRegistersRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IPricingDbContextFactory, PricingDbContextFactory>();
         container.RegisterType<IPriceListRepository, PriceListRepository>();
         container.RegisterType<IProductPricingRepository, ProductPricingInfoRepository>();
         container.RegisterType<IPriceRepository, PriceRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterType<IPriceHistoryRepository, PriceHistoryRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterType<IKsefStatusVerification, HmKsefStatusVerification>(new ContainerControlledLifetimeManager());
         container.RegisterType<IOperationProgressService, OperationProgressService>(new ContainerControlledLifetimeManager());
         container.RegisterType<IForeignCodeRepository, ForeignCodeRepository>();
         container.RegisterType<IForeignCodeService, ForeignCodeService>();
         // Registers a command plugin for RelatedDocuments that is bound to
         // RelatedDocumentsCommands.OpenRelatedDocumentsCommand. Both trailing delegates are
         // constant lambdas that always return false.
         container.RegisterCommandPlugin<RelatedDocuments>("Otwórz", "", RelatedDocumentsCommands.OpenRelatedDocumentsCommand, () => false, () => false);
         container.RegisterType<IContractorBankAccountRepository, ContractorBankAccountRepository>();
         container.RegisterType<IVatRatesViewModel, Sage.PL.Forte.Handel.Sale.ViewModels.SaleDocuments.Details.VatRatesViewModel>(new ExplicitLifetimeManager(logOffCacheReset));
         // TransientLifetimeManager is stated explicitly here, but it behaves the same as the bare
         // registrations: a new calculator for each Resolve.
         container.RegisterType<IVatRatesSequentialCalculator, Sage.PL.Forte.Handel.Sale.Services.VatRatesSequentialCalculator>(new TransientLifetimeManager());


         // Registering an instance for the enumerable type makes
         // IEnumerable<ICommandPlugin<DocumentAttachment>> resolve to this empty array instead of
         // Unity collecting registered plugins. Consumers therefore receive zero attachment
         // command plugins, whatever else is registered for ICommandPlugin<DocumentAttachment>.
         container.RegisterInstance<IEnumerable<ICommandPlugin<DocumentAttachment>>>(new ICommandPlugin<DocumentAttachment>[] { });

         container.RegisterType<IDocumentAttachmentFileService, DocumentAttachmentFileService>();
         container.RegisterType<IPaymentService, PaymentService>();

         container.RegisterTypeWithOurPolicy<IMetadataTradeDbContextFactory, MetadataTradeDbContextFactory>();
         container.RegisterTypeWithOurPolicy<IMetadataTradeDbContext, MetadataTradeDbContext>();
         // The same eight registrations, from here through the metadata inventory state
         // repository, are made again in PostInitialize with new ExplicitLifetimeManager instances
         // over a freshly resolved UserLogOffCacheReset.
         container.RegisterTypeWithOurPolicy<Sage.PL.Handel.Interfaces.Metadata.Repositories.IProductRepository, Sage.PL.Handel.Dal.Metadata.Repositories.Products.ProductRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IRelatedElementsRepository, RelatedElementsRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IRelatedAdvanceInvoiceRepository, RelatedAdvanceInvoiceRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IRelatedForeignOrderRepository, RelatedForeignOrderRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IAdvanceInvoiceSettlementForeignOrderRepository, AdvanceInvoiceSettlementForeignOrderRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IAdvanceInvoiceSettlementPositionsRepository, AdvanceInvoiceSettlementPositionsRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IParametersAdvanceInvoiceRepository, ParametersAdvanceInvoiceRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<Sage.PL.Handel.Interfaces.Metadata.Repositories.IInventoryStateRepository, Sage.PL.Handel.Dal.Metadata.Repositories.Inventory.InventoryStateRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IReservationRepository, ReservationRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IContractorPostOfficeAddressesRepository, ContractorPostOfficeAddressesRepository>();
         container.RegisterTypeWithOurPolicy<IReleaseRepository, ReleaseRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IInventoryStateElementRepository, InventoryStateElementRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IDepartmentRepository, DepartmentRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IWaybillsRepository, WaybillsRepository>();

         // RuntimeContext is constructed by hand and given the container itself plus a false flag.
         // Registering the instance with a container-controlled lifetime makes every
         // Resolve<IRuntimeContext>() return this exact object.
         RuntimeContext context = new RuntimeContext(container, false);
         container.RegisterInstance<IRuntimeContext>(context, new ContainerControlledLifetimeManager());
         container.RegisterType<IDocumentTypePermissionRepository, DocumentTypePermissionRepository>();
         container.RegisterType<IContractorGroupPermissionRepository, ContractorGroupPermissionRepository>();
         container.RegisterType<IDoubleProductInfoWithGui, DoubleProductInfoWithGui>();
         container.RegisterType<IContractorAddressInfoWithGui, ContractorAddressInfoWithGui>();

         container.RegisterType<IBufferDataServiceWithGui, BufferDataServiceWithGui>();
         container.RegisterType<IIssueSaleDocumentService, IssueSaleDocumentService>();
         // IIssueDocumentService has only named registrations, "InventoryDocument" and
         // "PurchaseDocument". A Resolve without a name fails unless a default mapping exists
         // elsewhere, while ResolveAll returns both named ones.
         container.RegisterType<IIssueDocumentService, IssueInventoryDocumentService>("InventoryDocument");
         container.RegisterType<IIssueDocumentService, IssuePurchaseDocumentService>("PurchaseDocument");
         // ICancelDocService has a default mapping to CancelTradeDocumentService and a named
         // "InventoryDocument" one, which uses the same key string as the inventory issue service
         // above.
         container.RegisterType<ICancelDocService, CancelTradeDocumentService>();
         container.RegisterType<ICancelDocService, CancelInventoryDocumentService>("InventoryDocument");
         container.RegisterType<IInventoryPositionCalculationService, InventoryPositionCalculationService>();
         container.RegisterType<IPurchasePositionCalculationService, PurchasePositionCalculationService>();
         container.RegisterType<ISalePositionCalculationService, SalePositionCalculationService>();
         container.RegisterType<ITradeBasePositionCalculationService, TradeBasePositionCalculationService>();

         container.RegisterType<IVatCalculationService, VatCalculationService>();
         container.RegisterType<IPositionCalculatorService, PositionCalculatorService>();
         container.RegisterType<IDiscountCalculationService, DiscountCalculationService>();
         container.RegisterType<IQuantityCalculationService, QuantityCalculationService>();
         container.RegisterType<IPriceCalculationService, PriceCalculationService>();
         container.RegisterType<IPriceRoundService, PriceRoundService>();

         container.RegisterType<ISaleBasePositionUpdateService, SaleBasePositionUpdateService>();
         container.RegisterType<IInventoryPositionUpdateService, InventoryPositionUpdateService>();
         container.RegisterType<IBaseDocumentHelperService, BaseDocumentHelperService>();
         container.RegisterType<IProductSetHelperService, ProductSetHelperService>();
         container.RegisterType<IProductSetService, ProductSetService>();
         container.RegisterType<ISaleDocumentCorrectionService, SaleDocumentCorrectionService>();
         container.RegisterType<IPurchaseDocumentCorrectionService, PurchaseDocumentCorrectionService>();
         container.RegisterType<IBaseDocumentCorrectionService, BaseDocumentCorrectionService>();
         container.RegisterType<IInventoryDocumentCorrectionService, InventoryDocumentCorrectionService>();

         container.RegisterType<IGridItemsService, GridItemsService>();
         container.RegisterType<IDocumentTypeService, DocumentTypeService>();
         container.RegisterType<IDocTypeRepository, DocTypeRepository>();
         container.RegisterType<IContractorService, ContractorService>();
         container.RegisterType<IChangeDocRealisationStateService, ChangeDocRealisationStateService>();
         container.RegisterType<IDocumentInRdfDispatcher, DocumentInRdfDispatcher>();
         container.RegisterType<IContractorStatusCheckerService, ContractorStatusCheckerService>();
         container.RegisterType<IRecalculateCostService, RecalculateCostService>();
         container.RegisterType<IPositionQuantityChangeService, PositionQuantityChangeService>();
         container.RegisterType<IPurchaseDocumentVATModificationService, PurchaseDocumentVATModificationService>();
      }

      /// <summary>
      /// Runs after initialization. It registers the metadata repositories from OnInitialized
      /// again, using lifetime managers built on a newly resolved UserLogOffCacheReset. It then
      /// wires tag repositories and quick tag choosers for products, price lists and sale
      /// documents.
      /// </summary>
      public void PostInitialize()
      {
         // Resolved afresh rather than kept from OnInitialized. It is the same object only if
         // UserLogOffCacheReset has a shared lifetime registration in the container; otherwise
         // Unity builds a new one here.
         var logOffCacheReset = container.Resolve<UserLogOffCacheReset>();

         container.RegisterTypeWithOurPolicy<Sage.PL.Handel.Interfaces.Metadata.Repositories.IProductRepository, Sage.PL.Handel.Dal.Metadata.Repositories.Products.ProductRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IRelatedElementsRepository, RelatedElementsRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IRelatedAdvanceInvoiceRepository, RelatedAdvanceInvoiceRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IRelatedForeignOrderRepository, RelatedForeignOrderRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IAdvanceInvoiceSettlementForeignOrderRepository, AdvanceInvoiceSettlementForeignOrderRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IAdvanceInvoiceSettlementPositionsRepository, AdvanceInvoiceSettlementPositionsRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<IParametersAdvanceInvoiceRepository, ParametersAdvanceInvoiceRepository>(new ExplicitLifetimeManager(logOffCacheReset));
         container.RegisterTypeWithOurPolicy<Sage.PL.Handel.Interfaces.Metadata.Repositories.IInventoryStateRepository, Sage.PL.Handel.Dal.Metadata.Repositories.Inventory.InventoryStateRepository>(new ExplicitLifetimeManager(logOffCacheReset));

         // Each DTO type gets a tag repository registration followed by a quick tag chooser for
         // the same type. The chooser receives two strings, a key and a column template name, and
         // the pair differs for each of the three types.
         container.RegisterTypeWithOurPolicy<ICardIndexTagRepository<Sage.PL.Forte.Handel.Products.Interfaces.DTO.ProductCardIndexDTO>, ProductTagsRepository>();
         container.RegisterQuickTagChooser<Sage.PL.Forte.Handel.Products.Interfaces.DTO.ProductCardIndexDTO>("Products", "ProductsCardIndexTagColumnTemplate");
         container.RegisterTypeWithOurPolicy<ICardIndexTagRepository<PricesListCardIndexDTO>, PricesListTagsRepository>();
         container.RegisterQuickTagChooser<PricesListCardIndexDTO>("PricesList", "PricesListCardIndexTagColumnTemplate");
         container.RegisterTypeWithOurPolicy<ICardIndexTagRepository<SaleDocumentListDto>, SaleTagsRepository>();
         container.RegisterQuickTagChooser<SaleDocumentListDto>("Sale", "SaleCardIndexTagColumnTemplate");
      }
   }
}
