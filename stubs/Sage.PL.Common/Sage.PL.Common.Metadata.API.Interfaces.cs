// Stand-in for the suite's Sage.PL.Common.Metadata.API.Interfaces: declarations that the first commit uses.

namespace Sage.PL.Common.Metadata.API.Interfaces
{
    public interface IDataOperationsMerger
    {
    }

    public interface IXslTransformExtension
    {
    }

    public interface IDeliveryNumeration
    {
    }
}
