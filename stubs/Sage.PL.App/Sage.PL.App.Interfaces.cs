// Stand-in for the suite's Sage.PL.App.Interfaces: declarations that the first commit uses.

namespace Sage.PL.App.Interfaces
{
}

namespace Sage.PL.App.Interfaces
{
    public class ShowWindowParams
    {
        public bool IsDialog { get; set; }
        public string Title { get; set; }
        public Sage.PL.App.Interfaces.Enums.WindowLayoutType WindowLayoutType { get; set; }
        public global::System.Windows.Size? Size { get; set; }
    }
}
