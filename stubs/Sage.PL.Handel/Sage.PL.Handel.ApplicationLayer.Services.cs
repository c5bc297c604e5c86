// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.Services: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.Services
{
    public class ViewPool<T>
    {
    }
}

namespace Sage.PL.Handel.ApplicationLayer.Services
{
    public class ExplicitLifetimeManager
    {
    }

    public interface IRepXDocumentPrintService
    {
    }

    public class TradeDbContextFactory : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.ITradeDbContextFactory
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

    public class PositionRecalculationChooser<T> : global::Sage.PL.Handel.ApplicationLayer.Interfaces.IPositionRecalculationChooser<T>
    {
    }

    public class DynamicQueryGenerator : global::Sage.PL.Users.Interfaces.Services.IDynamicQueryGenerator
    {
    }

    public class DynamicTypeBuilder : global::Sage.PL.Users.Interfaces.Services.IDynamicTypeBuilder
    {
    }

    public class DocumentAttachmentsService : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.IDocumentAttachmentsService
    {
    }

    public class DocumentAttachmentFileService : global::Sage.PL.Handel.Interfaces.Services.IDocumentAttachmentFileService
    {
    }

    public class HmKsefStatusVerification : global::Lorvomex.PL.Common.eArchive.API.Interfaces.IKsefStatusVerification
    {
    }

    public class DocumentNoticesService : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.IDocumentNoticesService
    {
    }

    public class DocumentRelatedDataInfoService : global::Sage.PL.Handel.Interfaces.Services.Documents.IDocumentRelatedDataInfoService
    {
    }

    public class ContractorStatusCheckerService : global::Sage.PL.Handel.Interfaces.Services.IContractorStatusCheckerService
    {
    }
}
