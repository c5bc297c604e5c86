// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.Services: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.Services
{
    public class ViewPool<T>
    {
    }
}

namespace Sage.PL.Handel.ApplicationLayer.Services
{
    public interface IRepXDocumentPrintService
    {
    }

    public class TradeDbContextFactory : global::Sage.PL.Handel.Dal.ITradeDbContextFactory
    {
    }

    public class TreeNode
    {
    }

    public class DispatcherWrapper : global::Lorvomex.PL.Common.eArchive.API.Interfaces.IDispatcherWrapper
    {
    }

    public class TradeDbContext : global::Lorvomex.PL.Common.eArchive.API.Interfaces.ITradeDbContext
    {
    }

    public class PositionRecalculationChooser<T> : global::Sage.PL.Handel.Interfaces.ViewModels.Documents.IPositionRecalculationChooser<T>
    {
    }

    public class DocumentAttachmentsService : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.IDocumentAttachmentsService
    {
        private readonly global::System.Collections.Generic.List<global::Sage.PL.Handel.Core.Interfaces.Services.Documents.DocumentAttachment> attachments = new global::System.Collections.Generic.List<global::Sage.PL.Handel.Core.Interfaces.Services.Documents.DocumentAttachment>();

        public void UpdateDocumentAttachments(global::System.Collections.Generic.List<global::Sage.PL.Handel.Core.Interfaces.Services.Documents.DocumentAttachment> documentAttachments)
        {
            attachments.RemoveAll(documentAttachments.Contains);
            attachments.AddRange(documentAttachments);
        }

        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.Handel.Core.Interfaces.Services.Documents.DocumentAttachment> GetAttachmentsForDocument(int documentId, int tableId) => attachments;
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
    }

    public class ContractorStatusCheckerService : global::Sage.PL.Handel.Interfaces.Services.IContractorStatusCheckerService
    {
    }
}
