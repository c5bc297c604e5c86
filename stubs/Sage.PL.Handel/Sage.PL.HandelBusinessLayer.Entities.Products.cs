// Stand-in for the suite's Sage.PL.HandelBusinessLayer.Entities.Products: declarations that the first commit uses.

namespace Sage.PL.HandelBusinessLayer.Entities.Products
{
    public class ProductKind
    {
    }
}
