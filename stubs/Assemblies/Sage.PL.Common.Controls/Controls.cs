// Stand-in for the suite's WPF controls (Sage.PL.Common.Controls in Sage.PL.Common.Controls): grids, card indexes, the macro combo and helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using Sage.PL.Common.Interfaces;

namespace Sage.PL.Common.Controls
{
    public class MacroComboBox : ComboBox
    {
    }

    public class CustomDynamicGridControl : GridControl
    {
        public event Action ColumnsDescriptionsUpdated;
        public void Refresh() { }
        public void Refresh(int id) { }
    }
}

namespace Sage.PL.Common.Controls.Helpers
{
    public static class KeyInputManager
    {
        public static char GetCharFromKey(Key key)
        {
            var text = new KeyConverter().ConvertToInvariantString(key);
            return string.IsNullOrEmpty(text) || text.Length != 1 ? '\0' : text[0];
        }

        public static bool IsLetterWithDiacritics(char c) => "ąćęłńóśźżĄĆĘŁŃÓŚŹŻ".IndexOf(c) >= 0;
    }

    public static class EnumerableIndexExtensions
    {
        public static int IndexOf<T>(this IEnumerable<T> source, T item)
        {
            var index = 0;
            foreach (var element in source)
            {
                if (Equals(element, item))
                    return index;
                index++;
            }
            return -1;
        }
    }

    public static class MemoryCleanupHelper
    {
        public static void Collect() => GC.Collect();
    }

    public static class DependencyObjectHelper
    {
        public static void ClearBindings(DependencyObject element) => System.Windows.Data.BindingOperations.ClearAllBindings(element);
    }
}

namespace Sage.PL.Common.Controls.Views
{
    using System;

    public static class IconsProvider
    {
        public static Func<string, System.Windows.Media.DrawingImage> Provider { get; private set; }
        public static void Initialize(Func<string, System.Windows.Media.DrawingImage> provider) => Provider = provider;
    }

    public class CardIndexControl : UserControl
    {
        public void Initialize(object viewModel, object layoutManagerViewModel, ISettingsService settingsService, object identifiersRepository,
            object layoutSettingsService, Sage.PL.App.Interfaces.IShellNavigator shellNavigator, ResourceDictionary sideBarsTemplates,
            IShowMessage showMessageService, object userSettingsService, object lastViewedItemsRepository)
        {
            DataContext = viewModel;
        }

        public void SetActiveFilter(string filter) { }

        public void SelectAll() { }

        public void ReverseSelection() { }

        public void CopyToClipboard() { }
    }

    public class CardIndexView : UserControl
    {
        public CardIndexView()
        {
        }

        public CardIndexView(object viewModel)
        {
            DataContext = viewModel;
        }

        protected void Initialize(CardIndexControl control, IShowMessage showMessageService) { }

        private Action<IDictionary<string, object>> setSourceParams;

        public IDictionary<string, object> Params { get; private set; }

        /// <summary>Joins the card index to its query source: the source is its data and takes its parameters.</summary>
        protected void SetSource<T>(Sage.PL.Common.Interfaces.CardIndex.ICardIndexQueryableSource<T> source)
        {
            DataContext = source;
            setSourceParams = source.SetParams;
        }

        public virtual void SetParams(IDictionary<string, object> dictParams)
        {
            Params = dictParams;
            setSourceParams?.Invoke(dictParams);
        }
    }
}

namespace Sage.PL.Common.Controls.Views.CardIndex
{
    public class SignalManager
    {
        public void Subscribe<T>(Action<T> handler)
        {
        }
    }

    public class CardIndexDetailsView : UserControl
    {
        public CardIndexDetailsView()
        {
        }

        public CardIndexDetailsView(object viewModel)
        {
            SubscribeSignals();
        }

        protected SignalManager SignalManager { get; } = new SignalManager();

        protected virtual void SubscribeSignals() { }
    }
}

namespace Sage.PL.Common.Controls
{
    public class CommandButton : Button
    {
    }
}

namespace Sage.PL.Common.Controls.Helpers
{
    public static class VisualTreeHelpers
    {
        public static T Ensure<T>(object element) where T : DependencyObject
        {
            var current = element as DependencyObject;
            while (current != null && !(current is T))
                current = System.Windows.Media.VisualTreeHelper.GetParent(current);
            return current as T;
        }
    }
}
