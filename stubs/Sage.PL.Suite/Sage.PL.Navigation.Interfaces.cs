// Stand-in for the suite's Sage.PL.Navigation.Interfaces: declarations that the first commit uses.

namespace Sage.PL.Navigation.Interfaces
{

}

namespace Sage.PL.Navigation.Interfaces
{
    public interface ICardIndexPositionsNavigator
    {
    }

    public class OpenViewParams
    {
        public bool OpenNewIfExists { get; set; }
        public string ViewType { get; set; }
        public object ContentId { get; set; }
        public bool OpenUsingLastFrameParams { get; set; }
        public System.Windows.Size Size { get; set; }
        public System.Windows.Point Position { get; set; }
        public int ProgressDelay { get; set; }
        public bool ShowProgressControl { get; set; }
        public bool OpenFullScreen { get; set; }
        public string Title { get; set; }
    }
}
