// Stand-in for the suite's Sage.PL.Handel.Core.Interfaces.DTO.Products: declarations that the first commit uses.

namespace Sage.PL.Handel.Core.Interfaces.DTO.Products
{
    public class ProductsShort
    {
    }
}

namespace Sage.PL.Handel.Core.Interfaces.DTO.Products
{
    /// <summary>The quantity in which the inventory states are shown.</summary>
    public enum TitersOfQuantity
    {
        SaleQuantity,
        BaseQuantity
    }
}
