// Stand-in for the suite's Sage.PL.Handel.Interfaces.Services: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Services
{
    public interface IPermissionsCacheManager
    {
        bool VerifyAccess(string permission);
    }

    public interface IHMFTelemetryService
    {
        void CollectAndSendTelemetry();
    }
}

namespace Sage.PL.Handel.Interfaces.Services
{
    public interface IWorkParametersService
    {
    }

    public interface ISaleBaseDocumentBusinessService
    {
    }

    public interface IOfferDocumentBusinessService
    {
    }

    public interface IPurchaseBaseDocumentBusinessService
    {
    }

    public interface IPurchaseDocumentBusinessService
    {
    }

    public interface IInventoryPositionsBusinessService
    {
    }

    public interface IProductBusinessService
    {
    }

    public interface IPriceHistoryService
    {
    }

    public interface ISalePriceTranslationService
    {
    }

    public interface IChangeExchangeService
    {
    }

    public interface IGridItemsService
    {
    }

    public interface ISaleValidatorService
    {
    }

    public interface IForeignOrderValidatorService
    {
    }

    public interface IPurchaseBaseValidatorService
    {
    }

    public interface IPurchaseValidatorService
    {
    }

    public interface IInventoryValidatorService
    {
    }

    public class IORecService : global::Sage.PL.Handel.Interfaces.Services.Documents.IIORecService
    {
    }

    public interface IReservationsService
    {
    }

    public interface IInventoryPositionsReleasesService
    {
    }

    public interface IBarCodeService
    {
    }

    public interface INewDocumentDefaultDataService
    {
    }

    public interface IMarkerSelectionService
    {
    }

    public interface IPublishDocDataOperationService
    {
    }

    public interface IFkStatusService
    {
    }

    public interface IJPK_V7ServiceWithGui
    {
    }

    public interface IPositionVatUeService
    {
    }

    public interface IPositionServiceExportService
    {
    }

    public interface IExchangeRateGetterAndSetterService
    {
    }

    public interface IPositionsGroupCorrectionService
    {
    }

    public interface IOOSetterService
    {
    }

    public interface IPositionsUpdateServiceWithGui
    {
    }

    public interface IEditDocumentServiceWithGui
    {
    }

    public interface IDocumentsInFkProtectionServiceWithGui
    {
    }

    public interface IIncompleteReservationsServiceWithGui
    {
    }

    public interface ITooMuchQuantityReleasedServiceWithGui
    {
    }

    public interface ILpService
    {
    }

    public interface IServiceExpenseService
    {
    }

    public interface IPriceToolsService
    {
    }

    public interface IReservationsHelperService
    {
    }

    public interface IForeignCodeService
    {
    }

    public interface IPaymentService
    {
    }

    public interface IInventoryDocumentRemainingQuantityService
    {
    }

    public interface IPrintClassicReportService
    {
    }

    public interface IRecalculateCostService
    {
    }

    public interface IPositionQuantityChangeService
    {
    }

    public interface IChangeDocCharacterService
    {
    }

    public interface IAdvanceInvoiceTypeService
    {
    }

    public interface ICustomFieldsService
    {
    }

    public interface IDimensionsService
    {
    }

    public interface IDimensioningService
    {
    }

    public interface IPurchaseDocumentVATModificationService
    {
    }

    public interface IProductPricesCalculationService
    {
    }

    public interface IXslTransformService
    {
    }

    public interface IAmBasicDocumentService
    {
    }

    public interface IPositionDetailsViewerService
    {
    }

    public interface IAdvanceInvoiceParametersViewerService
    {
    }

    public interface IAdvanceInvoiceCorrectionParametersViewerService
    {
    }

    public interface IAdvanceInvoiceService
    {
    }

    public interface IAdvanceInvoicePositionsService
    {
    }

    public interface IExternalValidationService
    {
    }

    public interface IForeignOrderPositionDivisionService
    {
    }

    public interface IForeignOrderPositionService
    {
    }

    public interface ISaleDocumentConditionalConfirmationService
    {
    }

    public interface IPositionDeliveryDetailsViewerService
    {
    }

    public interface ISplitDeliveryService
    {
    }

    public interface IDeliveryNumerationService
    {
    }

    public interface IDeliveryService
    {
    }

    public interface IAdvanceInvoiceSettlementService
    {
    }

    public interface IChangeDocRealisationStateService
    {
    }

    public interface IDocumentPositionReplacementService
    {
    }

    public interface IRegisterMethodService
    {
    }

    public interface IMainUIMetadataService
    {
        void RegisterUIMetadataService<T>(global::System.Collections.Generic.IEnumerable<string> dataXPaths);
    }

    /// <summary>Keeps the UI-metadata service of each data XPath.</summary>
    public class MainUIMetadataService : IMainUIMetadataService
    {
        private readonly global::System.Collections.Generic.Dictionary<string, global::System.Type> services = new global::System.Collections.Generic.Dictionary<string, global::System.Type>();

        public void RegisterUIMetadataService<T>(global::System.Collections.Generic.IEnumerable<string> dataXPaths)
        {
            foreach (var xPath in dataXPaths)
                services[xPath] = typeof(T);
        }
    }

    public interface ICopyPositionsFromClipboardService
    {
    }

    public interface IDocumentAttachmentFileService
    {
    }

    public interface IInvoiceDataService
    {
    }

    public interface IInvoiceStatusService
    {
    }

    public interface IKsefSendingHistoryService
    {
    }

    public interface IEArchiveInvoiceServiceFactory
    {
    }

    public interface IEArchiveInvoiceService
    {
    }

    public interface IKsefFileService
    {
    }

    public interface IKsefInvoiceExportValidationService
    {
    }

    public interface IKsefInvoiceImportEksportService
    {
    }

    public interface IKsefOperationValidationService
    {
    }

    public interface ISodCloudEventService
    {
    }

    public interface ISodCloudDocumentPreviewsService
    {
    }

    public interface ISodCloudProductSendService
    {
    }

    public interface ISodCloudInvoiceSendService
    {
    }

    public interface IExternalPlatformOperationValidationService
    {
    }

    public interface IVindicationDocumentService
    {
    }

    public interface IVindicationService
    {
    }

    public interface IKsefSettingsService
    {
    }

    public interface IKsefCustomFieldsUIService
    {
    }

    public interface IKsefSettingsReaderService
    {
    }

    public interface IContractorStatusCheckerService
    {
    }
}
