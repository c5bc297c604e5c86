// Stand-in for the suite's application contracts (Sage.PL.App.Interfaces.*): shell, product line, change notices, filters, grid layouts and commands.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Sage.PL.App.Interfaces.Navigation;

namespace Sage.PL.App.Interfaces
{
    public interface IApplicationInfo
    {
        string ModuleCode { get; }
    }

    public enum ProductLine
    {
        Lorvomex,
        LorvomexStart,
        LorvomexERP
    }

    public static class ProductLineExtensions
    {
        public static bool IsLorvomexOrLorvomexStart(this ProductLine productLine) =>
            productLine == ProductLine.Lorvomex || productLine == ProductLine.LorvomexStart;
    }

    public interface IProductLineInfo
    {
        ProductLine ProductLine { get; }
    }

    public interface IShellNavigator
    {
        void ShowError(string message);

        void AddNavigationItem(string id, string group, string name, System.Windows.Input.ICommand command, Func<bool> canExecute, int position);
    }

    public interface IDialogResultInform
    {
        event Action<bool?> DialogResultSet;
    }

    public interface IInformClose
    {
        bool CanClose();
    }
}

namespace Sage.PL.App.Interfaces.BasUpdate
{
    public enum OperationType
    {
        Insert,
        Update,
        Delete
    }

    /// <summary>A change notice of one table row.</summary>
    public class BasUpdateInfo
    {
        public BasUpdateInfo(string tableName, OperationType operation, int recordId, bool isLocalChange)
        {
            TableName = tableName;
            Operation = operation;
            RecordId = recordId;
            this.isLocalChange = isLocalChange;
        }

        public string TableName { get; }
        public OperationType Operation { get; }
        public int RecordId { get; }
        public bool isLocalChange { get; }
    }

    public class BasUpdateInfo<T> : BasUpdateInfo
    {
        public BasUpdateInfo(BasUpdateInfo info, T item)
            : base(info.TableName, info.Operation, info.RecordId, info.isLocalChange)
        {
            Item = item;
        }

        public T Item { get; }
    }

    public interface IBasUpdatePlugin
    {
        void PublishBasUpdateInfo(BasUpdateInfo info);
    }
}

namespace Sage.PL.App.Interfaces.Navigation
{
    public interface IFilter
    {
        string Name { get; set; }
    }
}

namespace Sage.PL.App.Interfaces.Repositories
{
    using Sage.PL.App.Interfaces.DynamicDataAccess;

    public interface IFilterRepository<T> where T : IFilter
    {
        void CreateFilter(T filter);
        void DeleteFilter(T filter);
    }

    public interface IFilterNavigator<T> where T : IFilter
    {
        IEnumerable<T> GetFilters();
    }

    public interface IColumnDescriptionNavigator
    {
        GridDescriptionDTO GetDescription(string keyName);
        void SaveDesciption(string keyName, GridDescriptionDTO gridDescription);
    }
}

namespace Sage.PL.App.Interfaces.DynamicDataAccess
{
    using System.Linq;

    public interface IDynamicDataRepository
    {
        IQueryable<T> GetQuery<T>(string viewName) where T : class;

        void Initialize(string dataSourceName, string dataSourceSchema, global::System.Data.Entity.Core.Objects.ObjectParameter[] parameters, global::Sage.PL.App.Interfaces.DynamicDataAccess.ColumnDescriptionDTO[] columns, global::System.Type elementType);
        global::System.Linq.IQueryable GetDataQueryable();
    }

    /// <summary>A grid layout: its columns.</summary>
    public class GridDescriptionDTO
    {
        public List<ColumnDescription> Columns { get; set; } = new List<ColumnDescription>();
    }

    public class ColumnDescription
    {
        public string FieldName { get; set; }
        public Type FieldType { get; set; }
        public object ContentConverter { get; set; }
        public object HeaderConverter { get; set; }
    }
}

namespace Sage.PL.App.Interfaces.Commands
{
    public interface ICommandPlugin : ICommand
    {
        string HeaderInfo { get; }
    }

    public interface ICommandPlugin<T> : ICommandPlugin
    {
    }
}

namespace Sage.PL.App.Interfaces.DTO
{

}

namespace Sage.PL.App.Interfaces.BasUpdate
{
    /// <summary>A change notice with the changed record's fields.</summary>
    public class BasUpdateInfoEx
    {
        public OperationType Operation { get; set; }
        public int RecordId { get; set; }
        public bool isLocalChange { get; set; }
        public IDictionary<string, string> Fields { get; } = new Dictionary<string, string>();

        public bool HasData() => Fields.Count > 0;

        public int? FieldToInt(string name) => Fields.TryGetValue(name, out var value) && int.TryParse(value, out var result) ? result : (int?)null;
    }

}

namespace Sage.PL.App.Interfaces.Services
{
    /// <summary>A lock taken on a resource (a document of a host table) while it is edited or issued.</summary>
    public interface IAppLock
    {
        int ResourceType { get; }
        int ResourceId { get; }
    }
    /// <summary>Publishes messages through the event aggregator to the subscribers whose filter takes them; disposing ends its subscriptions.</summary>
    public class EventPubSubService : System.IDisposable
    {
        private readonly Prism.Events.IEventAggregator eventAggregator;
        private readonly List<Action> unsubscribes = new List<Action>();

        public EventPubSubService(Prism.Events.IEventAggregator eventAggregator) => this.eventAggregator = eventAggregator;

        public void Publish<T>(T message) => eventAggregator.GetEvent<Prism.Events.PubSubEvent<T>>().Publish(message);

        public void Subscribe<T>(Action<T> action, Func<T, bool> filter = null)
        {
            var pubSubEvent = eventAggregator.GetEvent<Prism.Events.PubSubEvent<T>>();
            var token = pubSubEvent.Subscribe(m => { if (filter == null || filter(m)) action(m); });
            unsubscribes.Add(() => pubSubEvent.Unsubscribe(token));
        }

        public void Dispose()
        {
            unsubscribes.ForEach(u => u());
            unsubscribes.Clear();
        }
    }
}
