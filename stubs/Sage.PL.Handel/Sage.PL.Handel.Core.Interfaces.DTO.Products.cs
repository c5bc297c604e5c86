// Stand-in for the suite's Sage.PL.Handel.Core.Interfaces.DTO.Products: declarations that the first commit uses.

namespace Sage.PL.Handel.Core.Interfaces.DTO.Products
{
    public class ProductsShort
    {
    }
}
