// Stand-in for the suite's Sage.PL.Common.SQL.DAL.Repositories: declarations that the first commit uses.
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

namespace Sage.PL.Common.SQL.DAL.Repositories
{
    public class CardIndexIdentifiersRepository : global::Sage.PL.Common.Interfaces.CardIndex.ICardIndexIdentifiersRepository
    {
    }

    public class ProfileRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IProfileRepository
    {
    }

    public class DocumentPackagesRepository : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.IDocumentPackagesRepository
    {
    }

    public class DynamicProductRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IDynamicProductRepository
    {
    }

    public class PKWiUCodesRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IPKWiUCodesRepository
    {
    }

    public class CnCodesRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.ICnCodesRepository
    {
    }

    public class AgriculturePromotionFundRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IAgriculturePromotionFundRepository
    {
    }

    public class ProductImagesRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductImagesNavigator, global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductImagesRepository
    {
    }

    public class CurrencyRateRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.ICurrencyRateRepository
    {
    }

    public class HmfSettingsRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IHmfSettingsRepository
    {
    }

    public class OwnOrderRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IOwnOrderRepository
    {
    }

    public class DynamicContractorsRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IDynamicContractorsRepository
    {
    }

    public class ProvinceRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IProvinceRepository
    {
        public global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.Province> GetAll() => Table<global::Sage.PL.HandelBusinessLayer.Entities.Province>();
    }

    public class CityRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.ICityRepository
    {
        public IEnumerable<Sage.PL.HandelBusinessLayer.Entities.City> GetAll() => Table<Sage.PL.HandelBusinessLayer.Entities.City>();
    }

    public class UserLoginWithNamesRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IUserLoginWithNamesRepository
    {
    }

    public class UserTeleContactWithNamesRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IUserTeleContactWithNamesRepository
    {
    }

    public class SaleDocumentKsefElementsRepository : global::Sage.PL.Handel.Interfaces.Repositories.Sales.IKsefSaleDocumentRepository
    {
    }

    public class VindicationSaleDocumentRepository : global::Sage.PL.Handel.Interfaces.Repositories.Sales.IVindicationSaleDocumentRepository
    {
    }

    public class ReportTemplateRepository : global::Sage.PL.Handel.Interfaces.Repositories.Reports.IReportTemplateRepository
    {
    }

    public class KSefDepartmentsRepository : global::Sage.PL.Handel.Interfaces.Repositories.Departments.IKSefDepartmentsRepository
    {
    }

    public class PurchaseDocumentRepository : global::Sage.PL.Handel.Interfaces.Repositories.Purchases.IPurchaseDocumentRepository
    {
    }

    public class RepXReportsRepository : global::Sage.PL.Handel.Interfaces.Repositories.Reports.IRepXReportsRepository
    {
    }

    public class AmBasicReportsRepository : global::Sage.PL.Handel.Interfaces.Repositories.Reports.IAmBasicReportsRepository
    {
    }

    public class SodCloudEventRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.ISodCloudEventRepository
    {
    }

    public class SodCloudDocumentPreviewsRepository : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.ISodCloudDocumentPreviewsRepository
    {
    }

    public class DocumentTransformationTemplatesRepository : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.IDocumentTransformationTemplatesRepository
    {
    }
}
