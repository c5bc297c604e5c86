// Stand-in for the suite's Sage.PL.Common.Business.ApplicationLayer.Attachments.Services: declarations that the first commit uses.

namespace Sage.PL.Common.Business.ApplicationLayer.Attachments.Services
{
    public class WorkParametersService : global::Sage.PL.Handel.Interfaces.Services.IWorkParametersService
    {
    }

    public class SaleBaseDocumentBusinessService : global::Sage.PL.Handel.Interfaces.Services.ISaleBaseDocumentBusinessService
    {
    }

    public class OfferDocumentBusinessService : global::Sage.PL.Handel.Interfaces.Services.IOfferDocumentBusinessService
    {
    }

    public class PurchaseBaseDocumentBusinessService : global::Sage.PL.Handel.Interfaces.Services.IPurchaseBaseDocumentBusinessService
    {
    }

    public class PurchaseDocumentBusinessService : global::Sage.PL.Handel.Interfaces.Services.IPurchaseDocumentBusinessService
    {
    }

    public class InventoryPositionsBusinessService : global::Sage.PL.Handel.Interfaces.Services.IInventoryPositionsBusinessService
    {
    }

    public class ProductBusinessService : global::Sage.PL.Handel.Interfaces.Services.IProductBusinessService
    {
    }

    public class PriceHistoryService : global::Sage.PL.Handel.Interfaces.Services.IPriceHistoryService
    {
    }

    public class SalePriceTranslationService : global::Sage.PL.Handel.Interfaces.Services.ISalePriceTranslationService
    {
    }

    public class ChangeExchangeService : global::Sage.PL.Handel.Interfaces.Services.IChangeExchangeService
    {
    }

    public class SaleValidatorService : global::Sage.PL.Handel.Interfaces.Services.ISaleValidatorService
    {
    }

    public class ForeignOrderValidatorService : global::Sage.PL.Handel.Interfaces.Services.IForeignOrderValidatorService
    {
    }

    public class PurchaseBaseValidatorService : global::Sage.PL.Handel.Interfaces.Services.IPurchaseBaseValidatorService
    {
    }

    public class PurchaseValidatorService : global::Sage.PL.Handel.Interfaces.Services.IPurchaseValidatorService
    {
    }

    public class InventoryValidatorService : global::Sage.PL.Handel.Interfaces.Services.IInventoryValidatorService
    {
    }

    public class DataOperationsMerger : global::Sage.PL.Common.Metadata.API.Interfaces.IDataOperationsMerger
    {
    }

    public class SplitPaymentService : global::Sage.PL.Handel.Interfaces.Services.Documents.ISplitPaymentService
    {
    }

    public class PaymentRegistryValidationServiceWithGUI : global::Sage.PL.Handel.Interfaces.Services.Documents.IPaymentRegistryValidationServiceWithGUI
    {
    }

    public class RefundableDepositsCalculationService : global::Sage.PL.Handel.Interfaces.Services.Documents.IRefundableDepositsCalculationService
    {
    }

    public class PurchasePositionUpdateService : global::Sage.PL.Handel.Interfaces.Services.Documents.IPurchasePositionUpdateService
    {
    }

    public class OfferPositionUpdateService : global::Sage.PL.Handel.Interfaces.Services.Documents.IOfferPositionUpdateService
    {
    }

    public class ReservationsService : global::Sage.PL.Handel.Interfaces.Services.IReservationsService
    {
    }

    public class InventoryPositionsReleasesService : global::Sage.PL.Handel.Interfaces.Services.IInventoryPositionsReleasesService
    {
    }

    public class PositionUpdaterService : global::Sage.PL.Handel.Interfaces.Services.Documents.IPositionUpdaterService
    {
    }

    public class BarCodeService : global::Sage.PL.Handel.Interfaces.Services.IBarCodeService
    {
    }

    public class NewOfferDefaultDataService : global::Sage.PL.Handel.Interfaces.Services.INewDocumentDefaultDataService
    {
    }

    public class FkStatusService : global::Sage.PL.Handel.Interfaces.Services.IFkStatusService
    {
    }

    public class JPK_V7ServiceWithGui : global::Sage.PL.Handel.Interfaces.Services.IJPK_V7ServiceWithGui
    {
    }

    public class PositionVatUeService : global::Sage.PL.Handel.Interfaces.Services.IPositionVatUeService
    {
    }

    public class PositionServiceExportService : global::Sage.PL.Handel.Interfaces.Services.IPositionServiceExportService
    {
    }

    public class ExchangeRateGetterAndSetterService : global::Sage.PL.Handel.Interfaces.Services.IExchangeRateGetterAndSetterService
    {
    }

    public class PositionsGroupCorrectionService : global::Sage.PL.Handel.Interfaces.Services.IPositionsGroupCorrectionService
    {
    }

    public class OOSetterService : global::Sage.PL.Handel.Interfaces.Services.IOOSetterService
    {
    }

    public class PositionsUpdateServiceWithGui : global::Sage.PL.Handel.Interfaces.Services.IPositionsUpdateServiceWithGui
    {
    }

    public class IncompleteReservationsServiceWithGui : global::Sage.PL.Handel.Interfaces.Services.IIncompleteReservationsServiceWithGui
    {
    }

    public class TooMuchQuantityReleasedServiceWithGui : global::Sage.PL.Handel.Interfaces.Services.ITooMuchQuantityReleasedServiceWithGui
    {
    }

    public class LpService : global::Sage.PL.Handel.Interfaces.Services.ILpService
    {
    }

    public class ServiceExpenseService : global::Sage.PL.Handel.Interfaces.Services.IServiceExpenseService
    {
    }

    public class PriceToolsService : global::Sage.PL.Handel.Interfaces.Services.IPriceToolsService
    {
    }

    public class ReservationsHelperService : global::Sage.PL.Handel.Interfaces.Services.IReservationsHelperService
    {
    }

    public class PrintClassicReportService : global::Sage.PL.Handel.Interfaces.Services.IPrintClassicReportService
    {
    }

    public class AdvanceInvoiceTypeService : global::Sage.PL.Handel.Interfaces.Services.IAdvanceInvoiceTypeService
    {
    }

    public class CustomFieldsService : global::Sage.PL.Handel.Interfaces.Services.ICustomFieldsService
    {
    }

    public class DimensionsService : global::Sage.PL.Handel.Interfaces.Services.IDimensionsService
    {
    }

    public class DimensioningService : global::Sage.PL.Handel.Interfaces.Services.IDimensioningService
    {
    }

    public class XslTransformService : global::Sage.PL.Handel.Interfaces.Services.IXslTransformService
    {
    }

    public class PositionDetailsViewerService : global::Sage.PL.Handel.Interfaces.Services.IPositionDetailsViewerService
    {
    }

    public class AdvanceInvoiceParametersViewerService : global::Sage.PL.Handel.Interfaces.Services.IAdvanceInvoiceParametersViewerService
    {
    }

    public class AdvanceInvoiceCorrectionParametersViewerService : global::Sage.PL.Handel.Interfaces.Services.IAdvanceInvoiceCorrectionParametersViewerService
    {
    }

    public class AdvanceInvoiceService : global::Sage.PL.Handel.Interfaces.Services.IAdvanceInvoiceService
    {
    }

    public class AdvanceInvoicePositionsService : global::Sage.PL.Handel.Interfaces.Services.IAdvanceInvoicePositionsService
    {
    }

    public class ContractorServiceWithUI : global::Sage.PL.Common.Interfaces.IContractorService
    {
        /// <summary>The discount that the contractors' data keep for the contractor.</summary>
        public decimal GetContractorDiscount(int contractorId) =>
            (decimal)(global::System.Linq.Enumerable.FirstOrDefault(global::Sage.PL.Common.CompanyDatabase.Table<global::Sage.PL.HandelBusinessLayer.Entities.Contractor>(), c => c.Id == contractorId)?.Discount ?? 0);
    }

    public class ExternalValidationService : global::Sage.PL.Handel.Interfaces.Services.IExternalValidationService
    {
    }

    public class ForeignOrderPositionDivisionService : global::Sage.PL.Handel.Interfaces.Services.IForeignOrderPositionDivisionService
    {
    }

    public class ForeignOrderPositionService : global::Sage.PL.Handel.Interfaces.Services.IForeignOrderPositionService
    {
    }

    public class PositionDeliveryDetailsViewerService : global::Sage.PL.Handel.Interfaces.Services.IPositionDeliveryDetailsViewerService
    {
    }

    public class SplitDeliveryService : global::Sage.PL.Handel.Interfaces.Services.ISplitDeliveryService
    {
    }

    public class DeliveryNumerationService : global::Sage.PL.Handel.Interfaces.Services.IDeliveryNumerationService
    {
    }

    public class DeliveryService : global::Sage.PL.Handel.Interfaces.Services.IDeliveryService
    {
    }

    public class RepXPrintService : global::Sage.PL.Handel.ApplicationLayer.Services.IRepXDocumentPrintService
    {
        /// <summary>The RepX report engine is not installed here.</summary>
        public bool IsAvailable() => false;

        public void PrintDocument<T>(int documentId) => throw new global::System.NotSupportedException("Wydruki RepX drukuje silnik raportów");
    }

    public class AdvanceInvoiceSettlementService : global::Sage.PL.Handel.Interfaces.Services.IAdvanceInvoiceSettlementService
    {
    }

    public class RegisterMethodService : global::Sage.PL.Handel.Interfaces.Services.IRegisterMethodService
    {
    }

    public class SetElementsDataOperationService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(SetElementsDataOperationService) };
    }

    public class UoMEventsDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(UoMEventsDataOperationsService) };
    }

    public class BarCodesEventsDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(BarCodesEventsDataOperationsService) };
    }

    public class AttachmentUIDataOperationsService
    {
        /// <summary>The XPaths of the attachments of one data name.</summary>
        public static global::System.Collections.Generic.IList<string> DataXPaths(string dataName) => new[] { "/" + dataName + "/Attachments" };
    }

    public class CustomizationUIDataOperationsService
    {
    }

    public class KeyGestureUIDataOperationsService
    {
    }

    public class BasePositionsDataOperationServiceWithGui
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(BasePositionsDataOperationServiceWithGui) };
    }

    public class SalePositionsDataOperationService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(SalePositionsDataOperationService) };
    }

    public class SaleBasePositionsDataOperationService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(SaleBasePositionsDataOperationService) };
    }

    public class PurchasePositionsDataOperationService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(PurchasePositionsDataOperationService) };
    }

    public class TradeBasePositionsDataOperationService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(TradeBasePositionsDataOperationService) };
    }

    public class ChangeDiscountDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ChangeDiscountDataOperationsService) };
    }

    public class DimensioningDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(DimensioningDataOperationsService) };
    }

    public class PositionDetailsViewerDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(PositionDetailsViewerDataOperationsService) };
    }

    public class ContractorsDropOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ContractorsDropOperationsService) };
    }

    public class AdvanceInvoiceParametersDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(AdvanceInvoiceParametersDataOperationsService) };
    }

    public class AdvanceInvoiceSettlementAdvancePositionsDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(AdvanceInvoiceSettlementAdvancePositionsDataOperationsService) };
    }

    public class AdvanceInvoiceCorrectionParametersDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(AdvanceInvoiceCorrectionParametersDataOperationsService) };
    }

    public class InventoryPositionsDataOperationService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(InventoryPositionsDataOperationService) };
    }

    public class ForeignOrderVersionsDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ForeignOrderVersionsDataOperationsService) };
    }

    public class AdvanceInvoiceSettlementDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(AdvanceInvoiceSettlementDataOperationsService) };
    }

    public class RelatedElementsDataOperationServiceWithGUI
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(RelatedElementsDataOperationServiceWithGUI) };
    }

    public class ForeignOrderPositionsDataOperationServiceWithGUI
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ForeignOrderPositionsDataOperationServiceWithGUI) };
    }

    public class NoteDataOperationsServiceWithGui
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(NoteDataOperationsServiceWithGui) };
    }

    public class ForeignOrderPositionsDataOperationService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ForeignOrderPositionsDataOperationService) };
    }

    public class ContactPersonDataOperationsServiceWithGUI
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ContactPersonDataOperationsServiceWithGUI) };
    }

    public class PaymentsDataOperationService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(PaymentsDataOperationService) };
    }

    public class NotSavedSetDataOperationService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(NotSavedSetDataOperationService) };
    }

    public class TradeDictionaryUIDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(TradeDictionaryUIDataOperationsService) };
    }

    public class PaymentCardIndexDTO
    {
    }

    public class HmOfferCardIndexDTO
    {
    }

    public class WorkParametersNotificationServicePlugin
    {
        /// <summary>The data names whose changes the plugin is told of.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataNames = new[] { "WorkParameters" };
    }

    public class ClasificationDefinitionNotificationServicePlugin
    {
        /// <summary>The data names whose changes the plugin is told of.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataNames = new[] { "ClasificationDefinition" };
    }

    public class CopyPositionsFromClipboardService : global::Sage.PL.Handel.Interfaces.Services.ICopyPositionsFromClipboardService
    {
    }
}
