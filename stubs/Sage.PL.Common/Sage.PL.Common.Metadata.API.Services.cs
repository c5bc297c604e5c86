// Stand-in for the suite's Sage.PL.Common.Metadata.API.Services: declarations that the first commit uses.

namespace Sage.PL.Common.Metadata.API.Services
{
    public interface IServiceFactory
    {
        object ConstructService(global::System.Type serviceType);
    }
}

namespace Sage.PL.Common.Metadata.API.Services
{
    public interface IMainDataOperationsService
    {
        void RegisterDataOperationsService<T>(global::System.Collections.Generic.IEnumerable<string> dataXPaths);
    }

    /// <summary>Keeps the data-operations service of each data XPath.</summary>
    public class MainDataOperationsService : IMainDataOperationsService
    {
        private readonly global::System.Collections.Generic.Dictionary<string, global::System.Type> services = new global::System.Collections.Generic.Dictionary<string, global::System.Type>();

        public void RegisterDataOperationsService<T>(global::System.Collections.Generic.IEnumerable<string> dataXPaths)
        {
            foreach (var xPath in dataXPaths)
                services[xPath] = typeof(T);
        }
    }

    public class ProductUIMetadataService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ProductUIMetadataService) };
    }

    public class BaseDocumentUIMetadataService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(BaseDocumentUIMetadataService) };
    }

    public class TradeBaseDocumentUIMetadataService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(TradeBaseDocumentUIMetadataService) };
    }

    public class SaleDocumentUIMetadataService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(SaleDocumentUIMetadataService) };
    }

    public class ForeignOrderDocumentUIMetadataService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ForeignOrderDocumentUIMetadataService) };
    }

    public class AdvanceInvoiceParametersUIMetadataService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(AdvanceInvoiceParametersUIMetadataService) };
    }

    public class InventoryDocumentUIMetadataService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(InventoryDocumentUIMetadataService) };
    }

    public class PurchaseDocumentUIMetadataService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(PurchaseDocumentUIMetadataService) };
    }

    public interface IDataNotificationsService
    {
        void RegisterDataNotificationsPlugin<T>(global::System.Collections.Generic.IEnumerable<string> dataNames);
    }

    /// <summary>The data notifications: the plugin type that is notified of each data name.</summary>
    public class DataNotificationsService : IDataNotificationsService
    {
        private readonly global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<global::System.Type>> plugins = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<global::System.Type>>();

        public void RegisterDataNotificationsPlugin<T>(global::System.Collections.Generic.IEnumerable<string> dataNames)
        {
            foreach (var dataName in dataNames)
            {
                if (!plugins.TryGetValue(dataName, out var types))
                    plugins[dataName] = types = new global::System.Collections.Generic.List<global::System.Type>();
                types.Add(typeof(T));
            }
        }
    }

    public interface ICanExecuteChecker
    {
        void CheckIfServiceHaveCanExecutes(IDataOperationsService service);
    }

    public interface IDataOperationsService
    {
    }
}
