// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.Metadata: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.Metadata
{
    public interface IMetadataPlugin
    {
    }

    public class MetadataPlugin : IMetadataPlugin
    {
    }
}
