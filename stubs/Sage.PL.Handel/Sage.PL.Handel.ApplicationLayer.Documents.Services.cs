// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.Documents.Services: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.Documents.Services
{
    public class RelatedDocumentService : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.IRelatedDocumentsService
    {
        private readonly global::Sage.PL.Handel.Interfaces.Repositories.IRelatedDocumentsRepository relatedDocumentsRepository;

        public RelatedDocumentService(global::Sage.PL.Handel.Interfaces.Repositories.IRelatedDocumentsRepository relatedDocumentsRepository)
        {
            this.relatedDocumentsRepository = relatedDocumentsRepository;
        }

        /// <summary>The documents related to a document: the repository's rows.</summary>
        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.Handel.Interfaces.DTO.RelatedDocuments> GetRelatedDocumentsForDocument(int documentId, global::Sage.PL.Handel.Interfaces.Enums.Tables table) =>
            relatedDocumentsRepository.GetRelatedDocumentsForDocument(documentId, table);
    }

    public class GridItemsService : global::Sage.PL.Handel.Interfaces.Services.IGridItemsService
    {
    }

    public class DoubleProductInfoWithGui : global::Sage.PL.Handel.Interfaces.Services.Documents.IDoubleProductInfoWithGui
    {
    }

    public class InventoryDocumentIORecService : global::Sage.PL.Handel.Interfaces.Services.Documents.IInventoryDocumentIORecService
    {
    }

    public class PurchaseDocumentIORecService : global::Sage.PL.Handel.Interfaces.Services.Documents.IPurchaseDocumentIORecService
    {
    }

    public class BufferDataServiceWithGui : global::Sage.PL.Handel.Interfaces.Services.Documents.IBufferDataServiceWithGui
    {
    }

    public class IssueSaleDocumentService : global::Sage.PL.Handel.Interfaces.Services.Documents.IIssueSaleDocumentService
    {
    }

    public class IssueInventoryDocumentService : global::Sage.PL.Handel.Interfaces.Services.Documents.IIssueDocumentService
    {
    }

    public class IssuePurchaseDocumentService : global::Sage.PL.Handel.Interfaces.Services.Documents.IIssueDocumentService
    {
    }

    public class CancelTradeDocumentService : global::Sage.PL.Handel.Interfaces.Services.Documents.ICancelDocService
    {
    }

    public class CancelSaleDocumentService : global::Sage.PL.Handel.Interfaces.Services.Documents.ICancelDocService, global::Sage.PL.Handel.Interfaces.Services.Documents.IFiscalizedDocumentHelperService
    {
    }

    public class CancelInventoryDocumentService : global::Sage.PL.Handel.Interfaces.Services.Documents.ICancelDocService
    {
    }

    public class InventoryPositionCalculationService : global::Sage.PL.Handel.Interfaces.Services.Documents.IInventoryPositionCalculationService
    {
    }

    public class PurchasePositionCalculationService : global::Sage.PL.Handel.Interfaces.Services.Documents.IPurchasePositionCalculationService
    {
    }

    public class SalePositionCalculationService : global::Sage.PL.Handel.Interfaces.Services.Documents.ISalePositionCalculationService
    {
    }

    public class TradeBasePositionCalculationService : global::Sage.PL.Handel.Interfaces.Services.Documents.ITradeBasePositionCalculationService
    {
    }

    public class VatCalculationService : global::Sage.PL.Handel.Interfaces.Services.Documents.IVatCalculationService
    {
    }

    public class PositionCalculatorService : global::Sage.PL.Handel.Interfaces.Services.Documents.IPositionCalculatorService
    {
    }

    public class DiscountCalculationService : global::Sage.PL.Handel.Interfaces.Services.Documents.IDiscountCalculationService
    {
    }

    public class QuantityCalculationService : global::Sage.PL.Handel.Interfaces.Services.Documents.IQuantityCalculationService
    {
    }

    public class PriceCalculationService : global::Sage.PL.Handel.Interfaces.Services.Documents.IPriceCalculationService
    {
    }

    public class PriceRoundService : global::Sage.PL.Handel.Interfaces.Services.Documents.IPriceRoundService
    {
    }

    public class BaseDocumentHelperService : global::Sage.PL.Handel.Interfaces.Services.Documents.IBaseDocumentHelperService
    {
    }

    public class SaleBasePositionUpdateService : global::Sage.PL.Handel.Interfaces.Services.Documents.ISaleBasePositionUpdateService
    {
    }

    public class InventoryPositionUpdateService : global::Sage.PL.Handel.Interfaces.Services.Documents.IInventoryPositionUpdateService
    {
    }

    public class ProductSetHelperService : global::Sage.PL.Handel.Interfaces.Services.Documents.IProductSetHelperService
    {
    }

    public class ProductSetService : global::Sage.PL.Handel.Interfaces.Services.Documents.IProductSetService
    {
    }

    public class SaleDocumentCorrectionService : global::Sage.PL.Handel.Interfaces.Services.Documents.ISaleDocumentCorrectionService
    {
    }

    public class PurchaseDocumentCorrectionService : global::Sage.PL.Handel.Interfaces.Services.Documents.IPurchaseDocumentCorrectionService
    {
    }

    public class BaseDocumentCorrectionService : global::Sage.PL.Handel.Interfaces.Services.Documents.IBaseDocumentCorrectionService
    {
    }

    public class InventoryDocumentCorrectionService : global::Sage.PL.Handel.Interfaces.Services.Documents.IInventoryDocumentCorrectionService
    {
    }

    public class DocumentTypeService : global::Sage.PL.Handel.Interfaces.Services.Documents.IDocumentTypeService
    {
    }

    public class MarkerSelectionServiceWithGui : global::Sage.PL.Handel.Interfaces.Services.IMarkerSelectionService
    {
    }

    public class PublishDocDataOperationService : global::Sage.PL.Handel.Interfaces.Services.IPublishDocDataOperationService
    {
    }

    public class EditDocumentServiceWithGui : global::Sage.PL.Handel.Interfaces.Services.IEditDocumentServiceWithGui
    {
    }

    public class DocumentsInFkProtectionServiceWithGui : global::Sage.PL.Handel.Interfaces.Services.IDocumentsInFkProtectionServiceWithGui
    {
    }

    public class ForeignCodeService : global::Sage.PL.Handel.Interfaces.Services.IForeignCodeService
    {
    }

    public class PaymentService : global::Sage.PL.Handel.Interfaces.Services.IPaymentService
    {
    }

    public class InventoryDocumentRemainingQuantityServiceWithGui : global::Sage.PL.Handel.Interfaces.Services.IInventoryDocumentRemainingQuantityService
    {
    }

    public class RecalculateCostService : global::Sage.PL.Handel.Interfaces.Services.IRecalculateCostService
    {
    }

    public class PositionQuantityChangeService : global::Sage.PL.Handel.Interfaces.Services.IPositionQuantityChangeService
    {
    }

    public class ChangeDocCharacterService : global::Sage.PL.Handel.Interfaces.Services.IChangeDocCharacterService
    {
    }

    public class PurchaseDocumentVATModificationService : global::Sage.PL.Handel.Interfaces.Services.IPurchaseDocumentVATModificationService
    {
    }

    public class XsltHandelExtension : global::Sage.PL.Common.Metadata.API.Interfaces.IXslTransformExtension
    {
    }

    public class AmBasicDocumentService : global::Sage.PL.Handel.Interfaces.Services.IAmBasicDocumentService
    {
    }

    public class SaleDocumentConditionalConfirmationService : global::Sage.PL.Handel.Interfaces.Services.ISaleDocumentConditionalConfirmationService
    {
    }

    public class DocumentNumberDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(DocumentNumberDataOperationsService) };
    }

    public class ChangeDocRealisationStateService : global::Sage.PL.Handel.Interfaces.Services.IChangeDocRealisationStateService
    {
    }

    public class DocumentPositionReplacementService : global::Sage.PL.Handel.Interfaces.Services.IDocumentPositionReplacementService
    {
    }

    public class SaleBaseDocumentDataOperationsServiceWithGUI
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(SaleBaseDocumentDataOperationsServiceWithGUI) };
    }

    public class SaleDocumentDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(SaleDocumentDataOperationsService) };
    }

    public class BaseDocumentDropOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(BaseDocumentDropOperationsService) };
    }

    public class ForeignOrderDocumentDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ForeignOrderDocumentDataOperationsService) };
    }

    public class InventoryDocumentDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(InventoryDocumentDataOperationsService) };
    }

    public class PurchaseDocumentDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(PurchaseDocumentDataOperationsService) };
    }

    public class SaleDocumentOssDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(SaleDocumentOssDataOperationsService) };
    }

    public class BaseDocumentDataOperationsServiceWithGUI
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(BaseDocumentDataOperationsServiceWithGUI) };
    }

    public class TradeBaseDocumentDataOperationsServiceWithGUI
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(TradeBaseDocumentDataOperationsServiceWithGUI) };
    }

    public class SaleDocumentDataOperationsServiceWithGUI
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(SaleDocumentDataOperationsServiceWithGUI) };
    }

    public class SaleDocumentContractorLimitDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(SaleDocumentContractorLimitDataOperationsService) };
    }

    public class ForeignOrderDocumentDataOperationsServiceWithGUI
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ForeignOrderDocumentDataOperationsServiceWithGUI) };
    }

    public class InventoryDocumentDataOperationsServiceWithGUI
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(InventoryDocumentDataOperationsServiceWithGUI) };
    }

    public class IssueDocumentDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(IssueDocumentDataOperationsService) };
    }

    public class PurchaseDocumentDataOperationsServiceWithGUI
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(PurchaseDocumentDataOperationsServiceWithGUI) };
    }

    public class OfferDocumentDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(OfferDocumentDataOperationsService) };
    }

    public class PrintDocumentDataOperationService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(PrintDocumentDataOperationService) };
    }

    public class OfferDocumentDataOperationsServiceWithGUI
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(OfferDocumentDataOperationsServiceWithGUI) };
    }

    public class AmBasicDocumentOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(AmBasicDocumentOperationsService) };
    }
}
