// Stand-in for the suite's Sage.PL.HandelBusinessLayer.Fabrics: declarations that the first commit uses.

namespace Sage.PL.HandelBusinessLayer.Fabrics
{
    public class ProductFabric : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductFabric
    {
    }
}
