// Stand-in for the suite's application services (Sage.PL.Common.Application.*, .Interfaces, .Tools, .Cryptography, .Controls.*, .SQL.DAL.*, .ApplicationLayer.Interfaces): registered by the modules, with only what their callers use.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.Windows.Input;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.App.Interfaces.DynamicDataAccess;
using Sage.PL.Common.Interfaces;
using Unity;
using Unity.Lifetime;

namespace Sage.PL.Common.Interfaces
{
    public interface IAppStateManager { }

    public interface IHelpOnline { }

    public interface IPostInitializableModule
    {
        void PostInitialize();
    }

    public interface IModulesContainer
    {
        void Register(object module);
    }

    public interface IApplicationManager { }
    public interface IApplicationFolders { }

    public interface ILayoutSettingsService { }
    public interface ILayoutSettingsRepository { }
    public interface ISettingsRepository
    {
        void ReadSettings(string key, out string value);
    }
    public interface IModuleRightToCheck { }
    public interface IViewOpener { }

    public interface IExceptionHandler
    {
        void HandleException(Exception exception);
        void RegisterUserInfoResolver(object resolver);
    }

    public interface IExceptionsLog
    {
        void LogUnhandledException(Exception exception);
    }

    public class ModuleRightToCheck : IModuleRightToCheck
    {
        public ModuleRightToCheck(Guid permission)
        {
            Permission = permission;
        }

        public Guid Permission { get; }
    }
}

namespace Sage.PL.Common.Interfaces.Enums
{

}

namespace Sage.PL.Common.Interfaces.Attributes
{
    /// <summary>The place of a module in the load order: lower first.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PriorityAttribute : Attribute
    {
        public PriorityAttribute(int priority)
        {
            Priority = priority;
        }

        public int Priority { get; }
    }
}

namespace Sage.PL.Common.Interfaces.Cryptography
{
    public interface ISymmetricCryptographyService { }
}

namespace Sage.PL.Common.Interfaces.CardIndex
{
    public enum CardIndexViewVisibility
    {
        Hidden,
        Visible,
        OldButRecommended,
        NewButRecommended
    }

    public interface ICardIndexViewSelector
    {
        CardIndexViewVisibility GetViewVisibility(string cardIndexName);
    }
}

namespace Sage.PL.Common.Business.Interfaces.Settings.Repositories
{
    public interface ITaxPayerSettingsRepository { }
}

namespace Sage.PL.Common.Cryptography
{
    public class DefaultSymmetricCryptographyService : Interfaces.Cryptography.ISymmetricCryptographyService { }
}

namespace Sage.PL.Common.Application
{
    public class AppStateManager : IAppStateManager { }

    public class ApplicationManager : IApplicationManager { }
    public class ApplicationFolders : IApplicationFolders { }

    /// <summary>The suite's WPF application, for a host without one.</summary>
    public class CommonApplication { }

    public class TraceSourceLogger
    {
        public TraceSourceLogger(TraceSource traceSource)
        {
            TraceSource = traceSource;
        }

        public TraceSource TraceSource { get; }
    }

    public class ExceptionsLog : IExceptionsLog
    {
        private readonly TraceSourceLogger logger;

        public ExceptionsLog(TraceSourceLogger logger)
        {
            this.logger = logger;
        }

        public void LogUnhandledException(Exception exception) =>
            logger.TraceSource.TraceEvent(TraceEventType.Critical, 0, exception?.ToString());
    }
}

namespace Sage.PL.Common.Application.Services
{
    public class LayoutSettingsService : ILayoutSettingsService { }
    /// <summary>The company's settings, kept in memory by key.</summary>
    public class SettingsRepository : ISettingsRepository
    {
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();

        public void ReadSettings(string key, out string value) => settings.TryGetValue(key, out value);
    }
    /// <summary>The change-notice subscriptions of one editor, by table.</summary>
    public class BasUpdateSubscription : Sage.PL.App.Interfaces.BasUpdate.IBasUpdateSubscription
    {
        private readonly List<KeyValuePair<string, Action<Sage.PL.App.Interfaces.BasUpdate.BasUpdateInfoEx>>> subscriptions = new List<KeyValuePair<string, Action<Sage.PL.App.Interfaces.BasUpdate.BasUpdateInfoEx>>>();

        public void Subscribe(Action<Sage.PL.App.Interfaces.BasUpdate.BasUpdateInfoEx> action, string tableName) => subscriptions.Add(new KeyValuePair<string, Action<Sage.PL.App.Interfaces.BasUpdate.BasUpdateInfoEx>>(tableName, action));

        public void UnSubscribe() => subscriptions.Clear();
    }
}

namespace Sage.PL.Common.Application.LifetimeManagement
{
    /// <summary>Drops, when told, the instances that its lifetime managers keep.</summary>
    public class LifetimeControlMediator
    {
        private readonly List<ExplicitLifetimeManager> managers = new List<ExplicitLifetimeManager>();

        internal void Register(ExplicitLifetimeManager manager) => managers.Add(manager);

        public void UnloadCurrentInstances()
        {
            foreach (var manager in managers)
                manager.RemoveValue();
        }
    }

    /// <summary>Keeps one instance until its mediator unloads it; the next resolve then builds a new one.</summary>
    public class ExplicitLifetimeManager : LifetimeManager, ITypeLifetimeManager, IInstanceLifetimeManager, IFactoryLifetimeManager
    {
        private readonly LifetimeControlMediator mediator;
        private object value = NoValue;

        public override object GetValue(ILifetimeContainer container = null) => value;

        public override void SetValue(object newValue, ILifetimeContainer container = null) => value = newValue;

        public override void RemoveValue(ILifetimeContainer container = null) => value = NoValue;

        public ExplicitLifetimeManager(LifetimeControlMediator mediator)
        {
            this.mediator = mediator;
            mediator.Register(this);
        }

        protected override LifetimeManager OnCreateLifetimeManager() => new ExplicitLifetimeManager(mediator);
    }

}

namespace Sage.PL.Common.Tools
{
    /// <summary>The settings of the company, the user and the machine, kept in memory by level and key.</summary>
    public class SettingsService : ISettingsService
    {
        private readonly Dictionary<(Sage.PL.Common.Interfaces.Enums.SettingsLevel, string), byte[]> settings = new Dictionary<(Sage.PL.Common.Interfaces.Enums.SettingsLevel, string), byte[]>();

        public bool IsExist(Sage.PL.Common.Interfaces.Enums.SettingsLevel level, string key) => settings.ContainsKey((level, key));

        public void ReadSettings(Sage.PL.Common.Interfaces.Enums.SettingsLevel level, string key, out System.IO.MemoryStream stream) =>
            stream = settings.TryGetValue((level, key), out var data) ? new System.IO.MemoryStream(data) : null;

        public void SaveSettings(Sage.PL.Common.Interfaces.Enums.SettingsLevel level, string key, System.IO.MemoryStream stream) =>
            settings[(level, key)] = stream.ToArray();
    }

    /// <summary>Where the help opens: online, for this module and product line.</summary>
    public static class HelpProvider
    {
        public static bool OnlineHelp { get; set; }

        public static string ModuleCode { get; set; }

        public static string ProductLine { get; set; }
    }

    public class HelpOnlineID : Sage.PL.Common.Interfaces.IHelpOnline
    {
    }

    public class ExceptionHandler : IExceptionHandler
    {
        private readonly List<object> resolvers = new List<object>();

        public void HandleException(Exception exception) => Trace.TraceError(exception.ToString());

        public void RegisterUserInfoResolver(object resolver) => resolvers.Add(resolver);
    }

    public static class StringConversionExtensions
    {
        public static string ToStringSafeNull(this object value) => value?.ToString();

        public static SecureString ConvertToSecureString(this string value)
        {
            var secure = new SecureString();
            foreach (var c in value ?? string.Empty)
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }
    }
}

namespace Sage.PL.Common.SQL.DAL.Exceptions
{
    public class BadResultExceptionUserInfoResolver { }
}

namespace Sage.PL.Common.SQL.DAL.DynamicDataAccess
{
    /// <summary>A view's or table function's rows: the rows of the company database's table of the element type.</summary>
    public class DynamicDataRepository : IDynamicDataRepository
    {
        private global::System.Type elementType;

        public IQueryable<T> GetQuery<T>(string viewName) where T : class => global::Sage.PL.Common.CompanyDatabase.Table<T>().AsQueryable();

        public void Initialize(string dataSourceName, string dataSourceSchema, global::System.Data.Entity.Core.Objects.ObjectParameter[] parameters, global::Sage.PL.App.Interfaces.DynamicDataAccess.ColumnDescriptionDTO[] columns, global::System.Type elementType) =>
            this.elementType = elementType;

        public IQueryable GetDataQueryable() => global::Sage.PL.Common.CompanyDatabase.Table(elementType).AsQueryable();
    }

    public class DynamicQueryGenerator : Sage.PL.Users.Interfaces.Services.IDynamicQueryGenerator { }
    public class DynamicTypeBuilder : Sage.PL.Users.Interfaces.Services.IDynamicTypeBuilder { }
}

namespace Sage.PL.Common.ApplicationLayer.Interfaces
{
    public interface IMessageStore { }
    public interface IMessagesListQueryableSource { }
    public class MessageInstance { }
}

namespace Sage.PL.Common.Controls
{
    using System.Windows.Input;
    using Sage.PL.Common.ApplicationLayer.Interfaces;

    public class MessageStoreForSession : IMessageStore { }

    public static class MessageStoreViewCommands
    {
        public static readonly ICommand ClearMessageStore = new RoutedUICommand();
    }

}

namespace Sage.PL.Common.Controls.Sources
{
    public class MessagesListQueryableSource : ApplicationLayer.Interfaces.IMessagesListQueryableSource { }
}

namespace Sage.PL.Common.Controls.Commands
{
    using System.Windows.Input;

    public class DgcCommandWrapperPlugin<T> : ICommandPlugin<T>
    {
        private readonly ICommand command;

        public DgcCommandWrapperPlugin(ICommand command)
        {
            this.command = command;
        }

        public string HeaderInfo { get; set; }
        public string ImageSourceName { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add => command.CanExecuteChanged += value;
            remove => command.CanExecuteChanged -= value;
        }

        public bool CanExecute(object parameter) => command.CanExecute(parameter);

        public void Execute(object parameter) => command.Execute(parameter);
    }

    /// <summary>A command of a details view's toolbar: shown while isVisible answers true, default while isDefault does.</summary>
    public class DetailsViewCommandWrapperPlugin<T> : DgcCommandWrapperPlugin<T>
    {
        public DetailsViewCommandWrapperPlugin(ICommand command, Func<bool> isVisible, Func<bool> isDefault, InputGesture[] gestures) : base(command)
        {
            IsVisible = isVisible;
            IsDefault = isDefault;
        }

        public Func<bool> IsVisible { get; }
        public Func<bool> IsDefault { get; }
    }

    /// <summary>The grid commands of the suite's WPF grids.</summary>
    public static class CustomDynamicGridControlCommands
    {
        public static readonly ICommand Refresh = new RoutedUICommand(), EditFilter = new RoutedUICommand(), ShowSearchPanel = new RoutedUICommand();
        public static void RefreshExecuted(object sender, ExecutedRoutedEventArgs e) { }
        public static void CanExecuteRefresh(object sender, CanExecuteRoutedEventArgs e) { }
        public static void EditFilterExecuted(object sender, ExecutedRoutedEventArgs e) { }
        public static void CanExecuteEditFilter(object sender, CanExecuteRoutedEventArgs e) { }
        public static void ShowSearchPanelExecuted(object sender, ExecutedRoutedEventArgs e) { }
        public static void CanExecuteShowSearchPanel(object sender, CanExecuteRoutedEventArgs e) { }
    }

    public static class CardIndexGridControlCommands
    {
        public static readonly ICommand Refresh = new RoutedUICommand(), EditFilter = new RoutedUICommand(), ShowSearchPanel = new RoutedUICommand();
        public static void RefreshExecuted(object sender, ExecutedRoutedEventArgs e) { }
        public static void CanExecuteRefresh(object sender, CanExecuteRoutedEventArgs e) { }
        public static void EditFilterExecuted(object sender, ExecutedRoutedEventArgs e) { }
        public static void CanExecuteEditFilter(object sender, CanExecuteRoutedEventArgs e) { }
        public static void ShowSearchPanelExecuted(object sender, ExecutedRoutedEventArgs e) { }
        public static void CanExecuteShowSearchPanel(object sender, CanExecuteRoutedEventArgs e) { }
    }

    public static class WebCommands
    {
        public static readonly ICommand NavigateToUrl = new RoutedUICommand();
        public static void OnNavigateToUrl(object sender, ExecutedRoutedEventArgs e) { }
        public static void CanNavigateToUrl(object sender, CanExecuteRoutedEventArgs e) { }
    }
}

namespace Sage.PL.Common.Business.Interfaces.Settings.Repositories
{
    /// <summary>The online check of tax-payer data in GUS/KAS: not reachable here, so it refuses.</summary>
    public static class GusProvider
    {
        public static bool KasOrGusDataValidation(bool showMessages) => false;
    }
}

namespace Sage.PL.Common.Application
{
    using Unity;
    using Unity.Lifetime;

    /// <summary>The suite's registration policy: a type is registered with the lifetime it is given, transient otherwise.</summary>
    public static class CommonRegistration
    {
        public static IUnityContainer RegisterTypeWithOurPolicy<TFrom, TTo>(this IUnityContainer container, ITypeLifetimeManager lifetimeManager = null) where TTo : TFrom =>
            container.RegisterType<TFrom, TTo>(lifetimeManager ?? new TransientLifetimeManager());

        public static IUnityContainer RegisterTypeWithOurPolicy<TFrom, TTo>(this IUnityContainer container, string name, ITypeLifetimeManager lifetimeManager = null) where TTo : TFrom =>
            container.RegisterType<TFrom, TTo>(name, lifetimeManager ?? new TransientLifetimeManager());
    }
}

namespace Sage.PL.Common.Interfaces.UserSettings
{
    public static class UserSettingsHelper
    {
        /// <summary>Whether views open with the frame of their last opening: the user's setting "OpenUsingLastFrameParams".</summary>
        public static bool ShouldUseLastFrameParams(IUserSettingsService userSettingsService) =>
            userSettingsService?.GetValue<bool?>("OpenUsingLastFrameParams") ?? true;
    }
}

namespace Sage.PL.Common.Wpf
{
    using Sage.PL.Common.Controls;

    /// <summary>Shows the messages in DevExpress's message box.</summary>
    public class DXShowMessage : IShowMessage
    {
        public void ShowError(string message, string caption = null) => ShowMessage(message, caption, PossibleResults.OK, MessageType.Error);

        public void ShowWarning(string message, string caption = null) => ShowMessage(message, caption, PossibleResults.OK, MessageType.Warning);

        public void ShowMessage(string message, string caption = null) => ShowMessage(message, caption, PossibleResults.OK, MessageType.Information);

        public MessageResult ShowQuestion(string message, string caption = null) => ShowMessage(message, caption, PossibleResults.YesNo, MessageType.Question);

        public void ShowMessage(string message, object owner) => ShowMessage(message, (string)null);

        public MessageResult ShowMessage(string message, string caption, PossibleResults possibleResults, MessageType messageType, MessageResult defaultResult, object owner) =>
            ShowMessage(message, caption, possibleResults, messageType, defaultResult);

        public MessageResult ShowMessage(string message, string caption, PossibleResults possibleResults, MessageType messageType, MessageResult defaultResult = MessageResult.None)
        {
            var button = possibleResults == PossibleResults.OK ? System.Windows.MessageBoxButton.OK
                : possibleResults == PossibleResults.OKCancel ? System.Windows.MessageBoxButton.OKCancel
                : possibleResults == PossibleResults.YesNo ? System.Windows.MessageBoxButton.YesNo : System.Windows.MessageBoxButton.YesNoCancel;
            var image = messageType == MessageType.Error ? System.Windows.MessageBoxImage.Error
                : messageType == MessageType.Warning ? System.Windows.MessageBoxImage.Warning
                : messageType == MessageType.Question ? System.Windows.MessageBoxImage.Question : System.Windows.MessageBoxImage.Information;
            var result = DevExpress.Xpf.Core.DXMessageBox.Show(message, caption, button, image);
            return result == System.Windows.MessageBoxResult.Yes ? MessageResult.Yes
                : result == System.Windows.MessageBoxResult.No ? MessageResult.No
                : result == System.Windows.MessageBoxResult.Cancel ? MessageResult.Cancel
                : result == System.Windows.MessageBoxResult.OK ? MessageResult.OK : MessageResult.None;
        }
    }
}
