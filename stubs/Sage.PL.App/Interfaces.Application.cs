// Stand-in for the suite's application identity and shell contracts (Sage.PL.App.Interfaces, .Enums, .Navigation, .BasUpdate, .DynamicDataAccess): product lines, distributions, the main-window handle, and the shell's command and menu registration.
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Sage.PL.App.Interfaces.Enums;

namespace Sage.PL.App.Interfaces.Enums
{
    public enum SageProductLine
    {
        Forte,
        Sage50c
    }

    public enum AppDistribution
    {
        Standard,
        Sage50CP
    }
}

namespace Sage.PL.App.Interfaces
{
    /// <summary>The identity of the running product.</summary>
    public abstract class BaseApplicationInfo : IApplicationInfo, IProductLineInfo
    {
        public abstract string ProductName { get; }
        public abstract string ModuleCode { get; }
        public abstract AppDistribution Distribution { get; }
        public abstract SageProductLine ProductLine { get; }

        ProductLine IProductLineInfo.ProductLine =>
            ProductLine == SageProductLine.Forte ? Interfaces.ProductLine.LorvomexERP : Interfaces.ProductLine.Lorvomex;
    }

    public interface IUIApplicationInfo : IApplicationInfo
    {
    }

    public interface IBusinessLine
    {
        string Line { get; }
    }

    /// <summary>The shell's command and menu registration; the WPF shell does the work.</summary>
    public static class ShellNavigatorExtensions
    {
        public static void RegisterCommand(this IShellNavigator shell, ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
        {
        }

        public static void AddMenuItem(this IShellNavigator shell, string regionName, MenuItem item, string itemName = null)
        {
        }

        public static void AddNavigationItem(this IShellNavigator shell, string name, string header, Action execute, Func<bool> canExecute, Func<bool> isVisible, int order)
        {
        }

        public static void Show(this IShellNavigator shell, object view, ShowWindowParams parameters)
        {
        }

        public static void ShowWindow(this IShellNavigator shell, object view, string title, Sage.PL.App.Interfaces.Enums.WindowLayoutType layoutType, bool isModal)
        {
        }
    }
}

namespace Sage.PL.App.Interfaces.Navigation
{
    public interface IMainWindowHandleProvider
    {
        IntPtr GetMainWindowHandle();
    }
}

namespace Sage.PL.App.Interfaces.BasUpdate
{
    public interface IBasUpdateSubscription
    {
        void Subscribe(Action<BasUpdateInfoEx> action, string tableName);
        void UnSubscribe();
    }

    public interface IBasUpdateLegacyService
    {
    }
}

namespace Sage.PL.App.Interfaces.DynamicDataAccess
{

}
