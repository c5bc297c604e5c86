// Stand-in for the suite's common contracts that the contact manager uses (Sage.PL.Common.Interfaces.*, Sage.PL.Common.Application, Sage.PL.Common.Wpf.*, Sage.PL.Common.Styles, Sage.PL.Common.Logging).
using System;
using System.Collections.Generic;
using System.IO;

namespace Sage.PL.Common.Interfaces.Enums
{
    public enum SettingsLevel
    {
        Company,
        User,
        UserMachine,
        Workstation,
        LEVEL_COMPUTER
    }
}

namespace Sage.PL.Common.Interfaces
{
    using Sage.PL.Common.Interfaces.Enums;

    public enum MessageResult
    {
        None,
        OK,
        Ok = OK,
        Cancel,
        Yes,
        No
    }

    public enum PossibleResults
    {
        OK,
        Ok = OK,
        OKCancel,
        YesNo,
        YesNoCancel,
        YESNOCANCEL = YesNoCancel
    }

    public enum MessageType
    {
        Information,
        Question,
        Warning,
        Error
    }


    public interface ISettingsService
    {
        bool IsExist(SettingsLevel level, string key);
        void ReadSettings(SettingsLevel level, string key, out MemoryStream stream);
        void SaveSettings(SettingsLevel level, string key, MemoryStream stream);
    }

    public interface IShowMessage
    {
        void ShowError(string message, string caption = null);
        void ShowWarning(string message, string caption = null);
        void ShowMessage(string message, string caption = null);
        MessageResult ShowMessage(string message, string caption, PossibleResults possibleResults, MessageType messageType, MessageResult defaultResult = MessageResult.None);
        void ShowMessage(string message, object owner);
        MessageResult ShowMessage(string message, string caption, PossibleResults possibleResults, MessageType messageType, MessageResult defaultResult, object owner);
        MessageResult ShowQuestion(string message, string caption = null);
    }

    public interface ICustomZoomAreas
    {
    }

    public interface ITableChildControl
    {
        void Load(int id);
        void Open();
        void Edit();
        bool Validate();
        bool Save();
        void Cancel();
        void Close();
        bool IsChanged();
    }

    public interface IClosingFrame
    {
        void ClosingFrame();
    }
}

namespace Sage.PL.Common.Interfaces.UserSettings
{
    public interface IUserSettingsService
    {
        T GetValue<T>(string key);
    }

    /// <summary>The logged-on user's settings, kept as the trade core's user settings; one that the user has not set is the type's default.</summary>
    public class UserSettingsService : IUserSettingsService
    {
        public T GetValue<T>(string key)
        {
            new global::Sage.PL.Handel.Dal.Repositories.UserSettingsRepository().ReadSettings(key, out string value);
            return value == null ? default(T) : (T)global::System.Convert.ChangeType(value, global::System.Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), global::System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
namespace Sage.PL.Common.Application.ViewModels
{
    public class LayoutManagerViewModel { }
}
namespace Sage.PL.Common.Wpf.Helpers
{
    public static class ViewHelper
    {
        public static void SetViewType(object view, string viewType) { }
    }
}
namespace Sage.PL.Common.Styles.Generic.Behaviors
{
    public static class ValidationHelper
    {
        public static void ShowErrors(System.Windows.DependencyObject element, bool show) { }
    }
}
namespace Sage.PL.Database.Interfaces
{
    public interface IDatabaseManager
    {
        bool DatabaseProcessing { get; }
    }
}
namespace Sage.PL.Navigation.Interfaces
{
    public enum StatusBarItemAlignment
    {
        Left,
        Right
    }

    public interface IStatusItemsRegistry
    {
        void AddStatusItemDirect(object item, StatusBarItemAlignment alignment);
        void RefreshStatusItem(object item);
        IEnumerable<object> StatusItems { get; }
        void AddStatusItem(object item);
    }
}
