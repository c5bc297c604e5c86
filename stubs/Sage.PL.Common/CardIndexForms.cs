// Stand-in for the suite's card-index forms and menus (Sage.PL.Common.Interfaces.CardIndex, Sage.PL.Common.SQL.DAL, Sage.PL.Common.Wpf.Services): form handlers, menu operations, SQL-view refreshers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Sage.PL.Common.Interfaces.CardIndex
{
    /// <summary>What a form handler answers: opened, not handled (false), or a message.</summary>
    public class CardIndexViewOpenResult
    {
        public bool Opened { get; private set; }
        public string Message { get; private set; }

        public static implicit operator CardIndexViewOpenResult(bool opened) => new CardIndexViewOpenResult { Opened = opened };
        public static implicit operator CardIndexViewOpenResult(string message) => new CardIndexViewOpenResult { Message = message };
    }

    /// <summary>Opens forms by name: the handlers are asked by priority until one answers.</summary>
    public interface ICardIndexFormsNavigator
    {
        void RegisterHandler(Func<OpenEditFormArgs, CardIndexViewOpenResult> handler, int priority);
        CardIndexViewOpenResult OpenForm(OpenEditFormArgs args);
    }

    /// <summary>Keeps the modules' form handlers and asks them, highest priority first, until one answers; a handler that answers null
    /// (after its own warning) has handled the form with nothing opened.</summary>
    public class CardIndexFormsNavigator : ICardIndexFormsNavigator
    {
        private readonly List<KeyValuePair<int, Func<OpenEditFormArgs, CardIndexViewOpenResult>>> handlers = new List<KeyValuePair<int, Func<OpenEditFormArgs, CardIndexViewOpenResult>>>();

        public void RegisterHandler(Func<OpenEditFormArgs, CardIndexViewOpenResult> handler, int priority) =>
            handlers.Add(new KeyValuePair<int, Func<OpenEditFormArgs, CardIndexViewOpenResult>>(priority, handler));

        public CardIndexViewOpenResult OpenForm(OpenEditFormArgs args) =>
            handlers.OrderByDescending(h => h.Key).Select(h => h.Value(args)).FirstOrDefault(r => r == null || r.Opened || r.Message != null) ?? false;
    }

    public enum PreferredViewVisibility
    {
        Default,
        New,
        Open = Default,
        Hide = New
    }

    public class MenuOperationsNeededEventArgs : EventArgs
    {
        public MenuOperationsNeededEventArgs(string cardIndexName)
        {
            CardIndexName = cardIndexName;
        }

        public string CardIndexName { get; }
        public List<CardIndexMenuOperation> MenuOperations { get; } = new List<CardIndexMenuOperation>();
    }

    /// <summary>Collects the menu operations of a card index from the modules that add them.</summary>
    public interface ICardIndexMenuOperationsRegister
    {
        event EventHandler<MenuOperationsNeededEventArgs> MenuOperationsNeeded;

        IEnumerable<CardIndexMenuOperation> GetMenuOperations(string cardIndexName);
    }

    /// <summary>Asks the modules that subscribed for the menu operations of a card index.</summary>
    public class CardIndexMenuOperationsRegister : ICardIndexMenuOperationsRegister
    {
        public event EventHandler<MenuOperationsNeededEventArgs> MenuOperationsNeeded;

        public IEnumerable<CardIndexMenuOperation> GetMenuOperations(string cardIndexName)
        {
            var args = new MenuOperationsNeededEventArgs(cardIndexName);
            MenuOperationsNeeded?.Invoke(this, args);
            return args.MenuOperations;
        }
    }

    public interface ICardIndexQueryableSource<T>
    {
        IQueryable Query { get; }
        void SetParams(IDictionary<string, object> dictParams);
    }

    /// <summary>Opens the card index of a view.</summary>
    public interface ICardIndexNavigator
    {
    }

    public interface ICardIndexNavigator<TView> : ICardIndexNavigator
    {
    }

    /// <summary>A card index's export of its grid.</summary>
    public interface IExport
    {
        void ExportGridDataToExcel();
    }
}

namespace Sage.PL.Common.Interfaces.CardIndex
{
    public class CardIndexOperationCommandParam : Sage.PL.App.Interfaces.DTO.CardIndexCommandParam
    {
    }
}

namespace Sage.PL.Common.Interfaces.CardIndex
{
    /// <summary>An operation of a card index's menu: its path in the menu, shortcut, command and place.</summary>
    public class CardIndexMenuOperation
    {
        public CardIndexMenuOperation()
        {
        }

        public CardIndexMenuOperation(string menuPath, KeyGesture gesture, ICommand command, int position, string groupPath = null, int groupPosition = 0)
        {
            MenuPath = menuPath;
            Command = command;
            Position = position;
        }

        public CardIndexMenuOperation(string menuPath, KeyGesture gesture, ICommand command, int position, object parameter, int groupPosition)
            : this(menuPath, gesture, command, position, null, groupPosition)
        {
            CommandParameter.Parameter = parameter;
        }

        public string MenuPath { get; }
        public ICommand Command { get; set; }
        public int Position { get; }
        public CardIndexOperationCommandParam CommandParameter { get; } = new CardIndexOperationCommandParam();
        public string HeaderInfo { get; set; }
        public int SecondLevel { get; set; }
        public List<CardIndexMenuOperation> CardIndexMenuOperations { get; set; }
        public string InputGestureText { get; set; }
        public object HotKey { get; set; }
    }
}

namespace Sage.PL.Common.SQL.DAL
{
    /// <summary>Rebuilds a card index's SQL view when the additional fields of its classification change (the view lives on the server).</summary>
    public class CardIndexSQLViewRefresher
    {
        public int Kind { get; private set; }

        public void Init(string viewName, Guid classificationDefinitionGuid)
        {
            Init(viewName, classificationDefinitionGuid, 0);
        }

        public void Init(string viewName, Guid classificationDefinitionGuid, int kind)
        {
            Kind = kind;
        }
    }
}

namespace Lorvomex.Common.PrismLayer
{
    /// <summary>The platform's Prism 7 module over the Unity container.</summary>
    public abstract class PrismBaseModule : Prism.Modularity.IModule
    {
        protected PrismBaseModule(Unity.IUnityContainer container)
        {
            Container = container;
        }

        protected Unity.IUnityContainer Container { get; }

        public virtual void RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry)
        {
        }

        public virtual void OnInitialized(Prism.Ioc.IContainerProvider containerProvider)
        {
        }
    }
}

namespace Sage.PL.Dimensioning.UI
{
    public class StartEditingDocumentEventArgs : EventArgs
    {
        public bool LockDocument { get; set; }
    }

    public class StopEditingDocumentEventArgs : EventArgs
    {
    }
}

namespace Sage.PL.Common.Application
{
    /// <summary>The navigator of a card-index view.</summary>
    public class CardIndexNavigator<TView> : Sage.PL.Common.Interfaces.CardIndex.ICardIndexNavigator<TView>
    {
    }

    /// <summary>The shell's messages (WPF message boxes).</summary>
    /// <summary>The suite's message service: DevExpress's message box.</summary>
    public class MessageService : Sage.PL.Common.Wpf.DXShowMessage
    {
    }

    public static class ReflectionHelper
    {
        private const System.Reflection.BindingFlags Members = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

        public static System.Reflection.FieldInfo GetFieldInfo(Type type, string name) => type.GetField(name, Members);
        public static object GetFieldValue(object item, string name) => GetFieldInfo(item.GetType(), name).GetValue(item);
        public static System.Reflection.PropertyInfo GetPropertyInfo(Type type, string name) => type.GetProperty(name, Members);
        public static object GetPropertyValue(object item, string name) => GetPropertyInfo(item.GetType(), name).GetValue(item);
    }
}

namespace Sage.PL.Common.Interfaces.Attributes
{
    /// <summary>Decides whether a column may be shown.</summary>
    public class ColumnVisibilityValidator
    {
        public ColumnVisibilityValidator(Func<bool> canShow, string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace Sage.PL.Common.Business.ViewLayer.HtmlPreview
{
    /// <summary>The HTML preview of a card index's current row (a WPF panel).</summary>
    public static class HtmlPreviewCommandHelper
    {
        public static void Execute<T>(ExecutedRoutedEventArgs e, Unity.IUnityContainer container)
        {
        }

        public static void CanExecute<T>(CanExecuteRoutedEventArgs e, Unity.IUnityContainer container)
        {
        }
    }
}
