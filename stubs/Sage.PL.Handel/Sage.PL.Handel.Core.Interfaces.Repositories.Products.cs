// Stand-in for the suite's Sage.PL.Handel.Core.Interfaces.Repositories.Products: declarations that the first commit uses.

namespace Sage.PL.Handel.Core.Interfaces.Repositories.Products
{
    public interface IProductKindsRepository
    {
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
