// Stand-in for the suite's application contracts that the contact manager uses (Sage.PL.App.Interfaces.*): views, navigation and their parameters.
using System;
using System.Collections.Generic;
using System.Linq;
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
        InsetDialog,
        Large,
        Medium,
        WindowedSize
    }
}

namespace Sage.PL.App.Interfaces
{

    public interface IAskBeforeClose
    {
        bool CanClose();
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

namespace Sage.PL.Common.Interfaces.CardIndex
{
    /// <summary>How an edit form opens (the files use both spellings).</summary>
    public enum FormState
    {
        NEW,
        EDIT,
        VIEW,
        New = NEW,
        Edit = EDIT,
        Open = VIEW,
        View = VIEW
    }

    public class OpenEditFormArgs
    {
        public OpenEditFormArgs(string title, FormState formState, object itemId)
        {
            Title = title;
            FormState = formState;
            ItemId = itemId is int id ? id : 0;
        }

        public OpenEditFormArgs(string formName) : this(formName, FormState.New, (object)null)
        {
        }

        /// <summary>A form for the current item of the card index's sources.</summary>
        public OpenEditFormArgs(string formName, FormState formState, IEnumerable<object> sources) : this(formName, formState, (object)null)
        {
            var currentItemId = sources?.OfType<Sage.PL.Common.Interfaces.ViewModels.ICurrentItemTracking>().Select(s => (object)s.GetCurrentItemId()).FirstOrDefault(id => id != null);
            ItemId = currentItemId is int id ? id : 0;
        }

        public OpenEditFormArgs(string formName, FormState formState, object[] sources) : this(formName, formState, (IEnumerable<object>)sources)
        {
        }

        public string Title { get; }
        public string FormName => Title;
        public FormState FormState { get; }
        public int ItemId { get; set; }
        public Sage.PL.Common.Interfaces.CardIndex.PreferredViewVisibility PreferredVisibility { get; set; }
        public Dictionary<string, object> NamedParams { get; } = new Dictionary<string, object>();

        public bool HasParam(string name) => NamedParams.ContainsKey(name);

        public object this[string name]
        {
            get => NamedParams[name];
            set => NamedParams[name] = value;
        }
    }
}
