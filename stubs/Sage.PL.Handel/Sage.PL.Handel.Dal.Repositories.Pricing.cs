// Stand-in for the suite's Sage.PL.Handel.Dal.Repositories.Pricing: declarations that the first commit uses.

namespace Sage.PL.Handel.Dal.Repositories.Pricing
{
    public class PricesListCardIndexDTO
    {
    }

    public class SellingPriceTypesRepository : global::Sage.PL.Handel.Interfaces.Repositories.Pricing.ISellingPriceTypesRepository
    {
    }

    public class PricingDbContextFactory : global::Sage.PL.Handel.Interfaces.Repositories.Pricing.IPricingDbContextFactory
    {
    }

    public class PriceRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IPriceRepository
    {
    }

    public class PriceHistoryRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IPriceHistoryRepository
    {
    }

    public class PriceListRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IPriceListRepository
    {
    }

    public class ProductPricingInfoRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductPricingRepository
    {
    }
}
