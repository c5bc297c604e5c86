// Stand-in for the suite's Sage.PL.Handel.Core.Interfaces.Services.Documents: declarations that the first commit uses.

namespace Sage.PL.Handel.Core.Interfaces.Services.Documents
{
    public interface IRelatedDocumentsViewer
    {
    }

    public interface IRelatedDocumentsService
    {
        global::System.Collections.Generic.IEnumerable<global::Sage.PL.Handel.Interfaces.DTO.RelatedDocuments> GetRelatedDocumentsForDocument(int documentId, global::Sage.PL.Handel.Interfaces.Enums.Tables table);
    }
}

namespace Sage.PL.Handel.Core.Interfaces.Services.Documents
{
    public interface IDocumentPositionsIndexer
    {
    }

    public class DocumentPositionsIndexer : IDocumentPositionsIndexer
    {
    }

    public interface IDocumentPositionsRemover
    {
    }

    public class DocumentPositionsRemover : IDocumentPositionsRemover
    {
    }

    public interface IDocumentDataOperationsResolver
    {
    }

    public class DocumentDataOperationsResolver : IDocumentDataOperationsResolver
    {
    }

    public interface IBaseDocumentDataOperationsResolver
    {
    }

    public class BaseDocumentDataOperationsResolver : IBaseDocumentDataOperationsResolver
    {
    }

    public interface ITradeBaseDocumentDataOperationsResolver
    {
    }

    public class TradeBaseDocumentDataOperationsResolver : ITradeBaseDocumentDataOperationsResolver
    {
    }

    public interface ISaleBaseDocumentDataOperationsResolver
    {
    }

    public class SaleBaseDocumentDataOperationsResolver : ISaleBaseDocumentDataOperationsResolver
    {
    }

    public interface ISaleDocumentDataOperationsResolver
    {
    }

    public class SaleDocumentDataOperationsResolver : ISaleDocumentDataOperationsResolver
    {
    }

    public interface IPurchaseDocumentDataOperationsResolver
    {
    }

    public class PurchaseDocumentDataOperationsResolver : IPurchaseDocumentDataOperationsResolver
    {
    }

    public interface IForeignOrderDocumentDataOperationsResolver
    {
    }

    public class ForeignOrderDocumentDataOperationsResolver : IForeignOrderDocumentDataOperationsResolver
    {
    }

    public interface IInventoryDocumentDataOperationsResolver
    {
    }

    public class InventoryDocumentDataOperationsResolver : IInventoryDocumentDataOperationsResolver
    {
    }

    public interface IDocumentAllocator
    {
    }

    public class DocumentAllocator : IDocumentAllocator
    {
    }

    public interface IDocumentPackagesRepository
    {
    }

    public interface IDocumentAttachmentsRepository
    {
    }

    public interface IVindicationDocumentValidation
    {
    }

    public class VindicationDocumentValidation : IVindicationDocumentValidation
    {
    }

    public interface IDocumentNoticesRepository
    {
    }

    public interface ICustomRelatedDocumentsOpener
    {
        void OpenRelatedDocument(global::Sage.PL.Handel.Interfaces.DTO.RelatedDocuments relatedDocument);
    }

    public class CustomRelatedDocumentsOpener : ICustomRelatedDocumentsOpener
    {
        /// <summary>Opens a related document of a table that the host does not open itself; no module adds such tables here.</summary>
        public void OpenRelatedDocument(global::Sage.PL.Handel.Interfaces.DTO.RelatedDocuments relatedDocument) =>
            throw new global::System.NotSupportedException($"Brak modułu otwierającego dokumenty tabeli {relatedDocument.DocumentTypeId}.");
    }

    public interface IDocumentTypePermissionRepository
    {
    }

    public interface IDocumentInRdfDispatcher
    {
    }

    public class DocumentInRdfDispatcher : IDocumentInRdfDispatcher
    {
    }

    public interface ISodCloudDocumentPreviewsRepository
    {
    }

    public interface IDocumentTransformationTemplatesRepository
    {
    }

}
