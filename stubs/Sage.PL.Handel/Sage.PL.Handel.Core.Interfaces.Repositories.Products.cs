// Stand-in for the suite's Sage.PL.Handel.Core.Interfaces.Repositories.Products: declarations that the first commit uses.

namespace Sage.PL.Handel.Core.Interfaces.Repositories.Products
{
    public interface IProductKindsRepository
    {
        global::System.Linq.IQueryable<global::Sage.PL.HandelBusinessLayer.Entities.Products.ProductKind> GetIQueryable(global::Sage.PL.Users.Interfaces.Services.WorkingContext workingContext);
    }
}

namespace Sage.PL.Handel.Core.Interfaces.Repositories.Products
{
    public interface IProductsNavigator
    {
    }

    public interface IProductBarCodeRepository
    {
    }

    public interface IDynamicProductRepository
    {
    }


    public interface IProductKindsNavigator
    {
    }

    public interface IProductImagesRepository
    {
    }

    public interface IProductImagesNavigator
    {
    }

    public interface IProductFabric
    {
    }

    public interface IProductPermissionsManager
    {
    }

    public class ProductPermissionsManager : IProductPermissionsManager
    {
    }

    public interface IProductPricingRepository
    {
    }

    public interface IProductSetCountViewNavigator
    {
    }

    public class ProductSetCountViewNavigator : IProductSetCountViewNavigator
    {
    }
}
