// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.Services: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.Services
{
    /// <summary>A pool of views: a view is taken from the container when one is asked for.</summary>
    public class ViewPool<T> : global::Sage.PL.Handel.ApplicationLayer.Interfaces.IObjectPool<T> where T : class
    {
        private readonly global::Unity.IUnityContainer container;

        public ViewPool(global::Prism.Events.IEventAggregator aggregator, global::Unity.IUnityContainer container, global::Sage.PL.Common.Interfaces.IRuntimeContext runtimeContext)
        {
            this.container = container;
        }

        public T Acquire() => global::Unity.UnityContainerExtensions.Resolve<T>(container);
    }
}

namespace Sage.PL.Handel.ApplicationLayer.Services
{
    public interface IRepXDocumentPrintService
    {
        bool IsAvailable();
        void PrintDocument<T>(int documentId);
    }

    public class TradeDbContextFactory : global::Sage.PL.Handel.Dal.ITradeDbContextFactory
    {
    }

    public class DispatcherWrapper : global::Lorvomex.PL.Common.eArchive.API.Interfaces.IDispatcherWrapper
    {
    }

    public class TradeDbContext : global::Lorvomex.PL.Common.eArchive.API.Interfaces.ITradeDbContext, global::System.IDisposable
    {
        public static string ViewsCacheFilePath { get; set; }

        public global::System.Linq.IQueryable<global::Sage.PL.Handel.BusinessLayer.Entities.DocumentTypePermission> DocumentTypePermissions =>
            global::System.Linq.Queryable.AsQueryable(global::Sage.PL.Common.CompanyDatabase.Table<global::Sage.PL.Handel.BusinessLayer.Entities.DocumentTypePermission>());

        public void Dispose()
        {
        }
    }

    /// <summary>After a change of the document its article positions are recalculated when it has any.</summary>
    public class PositionRecalculationChooser<T> : global::Sage.PL.Handel.Interfaces.ViewModels.Documents.IPositionRecalculationChooser<T>
    {
        public bool ShouldRecalculateArticlePositions(Sage.PL.Handel.ApplicationLayer.Interfaces.RecalculateContext context, Sage.PL.Handel.ApplicationLayer.Interfaces.IPositionRecalculationContext<T> recalculationContext) =>
            recalculationContext.Positions.Count > 0;
    }

    /// <summary>The documents' attachments, kept in the company database: a save replaces the attachments of the document (by its id and table).</summary>
    public class DocumentAttachmentsService : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.IDocumentAttachmentsService
    {
        private readonly global::System.Collections.Generic.List<global::Sage.PL.Handel.Core.Interfaces.Services.Documents.DocumentAttachment> attachments = global::Sage.PL.Common.CompanyDatabase.Table<global::Sage.PL.Handel.Core.Interfaces.Services.Documents.DocumentAttachment>();

        public void UpdateDocumentAttachments(global::System.Collections.Generic.List<global::Sage.PL.Handel.Core.Interfaces.Services.Documents.DocumentAttachment> documentAttachments)
        {
            attachments.RemoveAll(a => documentAttachments.Exists(d => d.DocumentId == a.DocumentId && d.TableId == a.TableId));
            attachments.AddRange(documentAttachments);
        }

        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.Handel.Core.Interfaces.Services.Documents.DocumentAttachment> GetAttachmentsForDocument(int documentId, int tableId) =>
            attachments.FindAll(a => a.DocumentId == documentId && a.TableId == tableId);
    }

    public class DocumentAttachmentFileService : global::Sage.PL.Handel.Interfaces.Services.IDocumentAttachmentFileService
    {
    }

    public class HmKsefStatusVerification : global::Lorvomex.PL.Common.eArchive.API.Interfaces.IKsefStatusVerification
    {
    }

    public class DocumentNoticesService : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.IDocumentNoticesService
    {
        private readonly global::System.Collections.Generic.Dictionary<(int, int), string> notes = new global::System.Collections.Generic.Dictionary<(int, int), string>();

        public void UpdateDocumentNote(int documentId, int tableId, string noteText) => notes[(documentId, tableId)] = noteText;

        public string GetNoteForDocument(int documentId, int tableId) => notes.TryGetValue((documentId, tableId), out var note) ? note : null;
    }

    public class DocumentRelatedDataInfoService : global::Sage.PL.Handel.Interfaces.Services.Documents.IDocumentRelatedDataInfoService
    {
        public Sage.PL.Handel.Interfaces.DTO.Products.DocumentProductInfoDTO GetDocumentProductInfoDTO(int productId) =>
            global::System.Linq.Enumerable.FirstOrDefault(global::Sage.PL.Common.CompanyDatabase.Table<Sage.PL.Handel.Interfaces.DTO.Products.DocumentProductInfoDTO>(), p => p.Id == productId);
    }

    public class ContractorStatusCheckerService : global::Sage.PL.Handel.Interfaces.Services.IContractorStatusCheckerService
    {
    }
}
