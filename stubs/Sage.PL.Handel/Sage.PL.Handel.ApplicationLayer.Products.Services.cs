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
    }

    public class ProductsDropOperationsService
    {
    }

    public class ProductsUIDataOperationsService
    {
    }

    public class ProductEventsDataOperationsService
    {
    }

    public class ProductPackagesEventsDataOperationsService
    {
    }
}
