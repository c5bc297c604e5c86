// Stand-in for the suite's Sage.PL.Handel.Core.Interfaces.Services.Documents: declarations that the first commit uses.

namespace Sage.PL.Handel.Core.Interfaces.Services.Documents
{
    public interface IRelatedDocumentsViewer
    {
    }

    public interface IRelatedDocumentsService
    {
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

    public interface IDocumentPositionPermissionsProvider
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
    }

    public class CustomRelatedDocumentsOpener : ICustomRelatedDocumentsOpener
    {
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
