// Stand-in for the suite's application contracts that the contact manager uses (Sage.PL.App.Interfaces.*): views, navigation and their parameters.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Sage.PL.App.Interfaces.Enums;

namespace Sage.PL.App.Interfaces.Enums
{
    public enum WindowLayoutType
    {
        Default,
        Small,
        Normal,
        Dialog,
        DialogWithCloseButton,
        FloatingSingle,
        FormWindow,
        Modal,
        InsetDialog
    }
}

namespace Sage.PL.App.Interfaces
{
    /// <summary>How an edit form opens (the files use both spellings).</summary>
    public enum FormState
    {
        NEW,
        EDIT,
        VIEW,
        New = NEW,
        Edit = EDIT,
        Open = VIEW
    }

    public interface IAskBeforeClose
    {
        bool CanClose();
    }


    public class OpenEditFormArgs
    {
        public OpenEditFormArgs(string title, FormState formState, object itemId)
        {
            Title = title;
            FormState = formState;
            ItemId = itemId;
        }

        public string Title { get; }
        public FormState FormState { get; }
        public object ItemId { get; }
        public Dictionary<string, object> NamedParams { get; } = new Dictionary<string, object>();
    }

    /// <summary>The shell's windows: a view is shown in a window of its own (the host's frames are not here).</summary>
    public static class ShellNavigatorWindows
    {
        public static FrameworkElement ShowView(this IShellNavigator navigator, Func<FrameworkElement> createView)
        {
            var view = createView();
            new Window { Content = view }.Show();
            return view;
        }

        public static bool? ShowDialog(this IShellNavigator navigator, FrameworkElement view, string title = null, WindowLayoutType layoutType = WindowLayoutType.Default) =>
            new Window { Content = view, Title = title, SizeToContent = SizeToContent.WidthAndHeight }.ShowDialog();
    }
}
