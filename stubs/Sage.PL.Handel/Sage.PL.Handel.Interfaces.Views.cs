// Stand-in for the suite's Sage.PL.Handel.Interfaces.Views: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Views
{
    public interface IPositionsDimensionsViewer
    {
    }

    public interface IPositionsDimensioningView
    {
        string HeaderInfo { get; }
        void Open(int documentId, bool lockObject);
    }

    public interface IRelatedElementsViewer
    {
    }
}

namespace Sage.PL.Handel.Interfaces.Views
{
}
