// Stand-in for the suite's Sage.PL.Handel.Interfaces.Views: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Views
{
    public interface IPositionsDimensionsViewer
    {
    }

    public interface IPositionsDimensioningView
    {
    }

    public interface IRelatedElementsViewer
    {
    }
}

namespace Sage.PL.Handel.Interfaces.Views
{
    public interface IMetadataViewPool
    {
    }
}
