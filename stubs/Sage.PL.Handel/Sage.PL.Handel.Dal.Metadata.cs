// Stand-in for the suite's Sage.PL.Handel.Dal.Metadata: declarations that the first commit uses.

namespace Sage.PL.Handel.Dal.Metadata
{
    public interface IMetadataTradeDbContextFactory
    {
    }

    public class MetadataTradeDbContextFactory : IMetadataTradeDbContextFactory
    {
    }

    public interface IMetadataTradeDbContext
    {
    }

    public class MetadataTradeDbContext : IMetadataTradeDbContext
    {
    }
}
