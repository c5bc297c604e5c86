// Stand-in for the suite's Sage.PL.Handel.Dal.Metadata.Repositories.Products: declarations that the first commit uses.

namespace Sage.PL.Handel.Dal.Metadata.Repositories.Products
{
    public class ProductRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IProductRepository
    {
    }

    public class ProductBarCodeRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductBarCodeRepository
    {
    }
}
