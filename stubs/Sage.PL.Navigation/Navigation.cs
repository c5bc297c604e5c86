// Stand-in for the suite's navigation (Sage.PL.Navigation.*): navigation items kept by group, status items, and the WPF shell's navigation services.
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.Navigation.Services;

namespace Sage.PL.Navigation.Services
{
    /// <summary>A command in the navigation panel.</summary>
    public class NavigationItem
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute, isVisible;
        private readonly Func<bool> showOldTitle;

        public NavigationItem(string name, object parameter, Action<object> execute, Func<object, bool> canExecute, Func<object, bool> isVisible, double order)
            : this(name, null, null, parameter, execute, canExecute, isVisible, order)
        {
        }

        public NavigationItem(string name, string oldName, Func<bool> showOldTitle, object parameter, Action<object> execute, Func<object, bool> canExecute, Func<object, bool> isVisible, double order)
        {
            Name = name;
            OldName = oldName;
            this.showOldTitle = showOldTitle;
            Parameter = parameter;
            this.execute = execute;
            this.canExecute = canExecute;
            this.isVisible = isVisible;
            Order = order;
        }

        public string Name { get; }
        public string OldName { get; }
        public object Parameter { get; }
        public double Order { get; }
        public string Title => showOldTitle != null && showOldTitle() ? OldName : Name;
        public bool IsVisible => isVisible == null || isVisible(Parameter);
        public bool CanExecute => canExecute == null || canExecute(Parameter);

        public void Execute() => execute?.Invoke(Parameter);
    }

    /// <summary>The navigation panel's items, by group (null: the top level), each group in order.</summary>
    public class NavigationRegistry : Interfaces.INavigationRegistry
    {
        private readonly List<KeyValuePair<string, NavigationItem>> items = new List<KeyValuePair<string, NavigationItem>>();

        public void AddNavigationItem(NavigationItem item, string group) => items.Add(new KeyValuePair<string, NavigationItem>(group, item));

        public IEnumerable<NavigationItem> GetItems(string group) =>
            items.Where(i => i.Key == group && i.Value != null).Select(i => i.Value).OrderBy(i => i.Order);

        public void RefreshNavigation()
        {
        }
    }

    /// <summary>The status bar's items, in the order they were added.</summary>
    public class StatusItemsRegistry : Interfaces.IStatusItemsRegistry
    {
        private readonly List<object> items = new List<object>();

        public IEnumerable<object> StatusItems => items;

        public void AddStatusItem(object item) => items.Add(item);

        public void AddStatusItemDirect(object item, Interfaces.StatusBarItemAlignment alignment) => items.Add(item);

        public void RefreshStatusItem(object item)
        {
        }
    }
}

namespace Sage.PL.Navigation.Services.StatusItems
{
    public class StatusProgressItem
    {
        public double Value { get; private set; }
        public string Text { get; private set; }
        public bool IsVisible { get; set; }

        public void SetProgress(double value, string text)
        {
            Value = value;
            Text = text;
        }
    }
}

namespace Sage.PL.Navigation.Interfaces
{
    public interface INavigationRegistry
    {
        void AddNavigationItem(NavigationItem item, string group);
        void RefreshNavigation();
    }

    public interface IAppNavigator
    {
        System.Threading.Tasks.Task<T> ShowViewAsync<T>(System.Func<T> createView, Sage.PL.Navigation.Interfaces.OpenViewParams openViewParams) where T : class;
    }
    public interface IMdiWpfViewsManager { }
}
