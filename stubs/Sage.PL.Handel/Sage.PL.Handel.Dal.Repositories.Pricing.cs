// Stand-in for the suite's Sage.PL.Handel.Dal.Repositories.Pricing: declarations that the first commit uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.App.Interfaces.Navigation;
using Sage.PL.Handel.Core.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Core.Interfaces.DTO.Products;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Inventories;
using Sage.PL.Handel.Core.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Core.Interfaces.ViewModels.Contractors;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Repositories.Departments;
using Sage.PL.Handel.Interfaces.Repositories.Pricing;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Entities.Prices;
using System;
using System.Collections.Generic;
using System.Linq;
using static Sage.PL.Common.CompanyDatabase;

namespace Sage.PL.Handel.Dal.Repositories.Pricing
{
    public class PricesListCardIndexDTO
    {
    }

    public class SellingPriceTypesRepository : global::Sage.PL.Handel.Interfaces.Repositories.Pricing.ISellingPriceTypesRepository
    {
        public IQueryable<Sage.PL.Handel.BusinessLayer.Entities.Pricing.SellingPriceType> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext) => Table<Sage.PL.Handel.BusinessLayer.Entities.Pricing.SellingPriceType>().AsQueryable();
        public Sage.PL.Handel.BusinessLayer.Entities.Pricing.SellingPriceType GetById(int id) => Table<Sage.PL.Handel.BusinessLayer.Entities.Pricing.SellingPriceType>().FirstOrDefault(t => t.Id == id);
        public bool IsIndividualSelingPriceForContractorActive(int contractorId, int productId) =>
            Table<(int ContractorId, int ProductId, bool Active)>().Any(r => r.ContractorId == contractorId && r.ProductId == productId && r.Active);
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
