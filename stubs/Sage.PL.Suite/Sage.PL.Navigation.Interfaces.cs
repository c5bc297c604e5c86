// Stand-in for the suite's Sage.PL.Navigation.Interfaces: declarations that the first commit uses.

namespace Sage.PL.Navigation.Interfaces
{

}

namespace Sage.PL.Navigation.Interfaces
{
    public interface ICardIndexPositionsNavigator
    {
        void ShowCardIndexPositionsView<TView>(string cardIndexName, Sage.PL.App.Interfaces.DTO.CardIndexCommandParam commandParam);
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

namespace Sage.PL.Navigation.Interfaces
{
    /// <summary>The shell's dialogs: a view is shown in a modal window of its own (the host's frames are not here).</summary>
    public static class ShellNavigatorDialogs
    {
        public static bool? ShowDialog(this Sage.PL.App.Interfaces.IShellNavigator navigator, System.Windows.Controls.Control view, string title, Sage.PL.App.Interfaces.Enums.WindowLayoutType layoutType) =>
            new System.Windows.Window { Content = view, Title = title, SizeToContent = System.Windows.SizeToContent.WidthAndHeight }.ShowDialog();
    }
}
