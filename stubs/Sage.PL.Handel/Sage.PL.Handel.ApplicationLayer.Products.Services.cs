// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.Products.Services: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.Products.Services
{
    public class SaleBasePositionProductIdService : global::Sage.PL.Handel.Interfaces.Services.Documents.IPositionProductIdService
    {
    }

    public class PurchasePositionProductIdService : global::Sage.PL.Handel.Interfaces.Services.Documents.IPurchasePositionProductIdService
    {
    }

    public class InventoryPositionProductIdService : global::Sage.PL.Handel.Interfaces.Services.Documents.IInventoryPositionProductIdService
    {
    }

    public class ProductPricesCalculationService : global::Sage.PL.Handel.Interfaces.Services.IProductPricesCalculationService
    {
    }

    public class ProductsDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ProductsDataOperationsService) };
    }

    public class ProductsDropOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ProductsDropOperationsService) };
    }

    public class ProductsUIDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ProductsUIDataOperationsService) };
    }

    public class ProductEventsDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ProductEventsDataOperationsService) };
    }

    public class ProductPackagesEventsDataOperationsService
    {
        /// <summary>The XPaths of the data that the service handles.</summary>
        public static readonly global::System.Collections.Generic.IList<string> DataXPaths = new[] { "/" + nameof(ProductPackagesEventsDataOperationsService) };
    }
}
