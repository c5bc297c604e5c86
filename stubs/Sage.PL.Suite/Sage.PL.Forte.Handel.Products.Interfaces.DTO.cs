// Stand-in for the suite's Sage.PL.Forte.Handel.Products.Interfaces.DTO: declarations that the first commit uses.

namespace Sage.PL.Forte.Handel.Products.Interfaces.DTO
{
    public class ProductCardIndexDTO
    {
    }
}
