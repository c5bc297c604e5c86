// Stand-in for the trade business layer's products, prices, VAT rates, work parameters and order positions (Sage.PL.HandelBusinessLayer.*, Sage.PL.Handel.BusinessLayer.*).
using System;
using System.Collections.Generic;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Enums;

namespace Sage.PL.HandelBusinessLayer.Enums
{

    public enum ProductUnitOfMeasure
    {
        Undefined,
        DefaultUoM,
        FirstAdditionalUoM,
        SecondAdditionalUoM
    }
}


namespace Sage.PL.HandelBusinessLayer.Entities
{
    public class Price
    {
        public double Value { get; set; }
        public string Currency { get; set; }
    }

    /// <summary>A product of an order position with its units of measure.</summary>
    public class OrderPositionProduct
    {
        public int OrderPositionId { get; set; }
        public int? ProductId { get; set; }
        public double Amount { get; set; }
        public string UnitOfMeasureName { get; set; }
        public string DefaultUnitOfMeasure { get; set; }
        public string AdditionalUnitOfMeasure1 { get; set; }
        public double? AdditionalUnitOfMeasure1ConversionFactor { get; set; }
        public string AdditionalUnitOfMeasure2 { get; set; }
        public double? AdditionalUnitOfMeasure2ConversionFactor { get; set; }
    }
}

namespace Sage.PL.HandelBusinessLayer.Entities.Products
{
    public class AdditionalUoM
    {
        public string Symbol { get; set; }
        public double ConversionFactor { get; set; }
    }

    public interface IProductVat
    {
        int? VatRateId { get; }
        short ReverseCharge { get; }
        object BasePrice { get; }
        string UnitOfMeassure { get; }
        ProductUnitOfMeasure DefaultUnitOfMeassure { get; }
        List<AdditionalUoM> AdditionalUoMs { get; }
        short? Rounding { get; }
    }

    public interface IProductPriceEditPermissionsInfo
    {
        short IsPriceNegotiable { get; }
    }

    public abstract class Product
    {
        public int Id { get; set; }
        public int? KindId { get; set; }
        public string Name { get; set; }
        public string Shortcut { get; set; }
        public bool IsActive { get; set; }
        public bool Mpp { get; set; }
        public string JPK_V7 { get; set; }
    }

    /// <summary>A product with a price, a VAT rate and units of measure.</summary>
    public abstract class PricedProduct : Product, IProductVat, IProductPriceEditPermissionsInfo
    {
        public int? VatRateId { get; set; }
        public short ReverseCharge { get; set; }
        public object BasePrice { get; set; }
        public string UnitOfMeassure { get; set; }
        public ProductUnitOfMeasure DefaultUnitOfMeassure { get; set; }
        public List<AdditionalUoM> AdditionalUoMs { get; set; } = new List<AdditionalUoM>();
        public short? Rounding { get; set; }
        public short IsPriceNegotiable { get; set; }
    }

    public class Article : PricedProduct
    {
    }

    public class Service : PricedProduct
    {
    }

    public class MarginService : PricedProduct
    {
    }

    public class ProductElement
    {
        public int? ElementId { get; set; }
        public double Count { get; set; }
    }

    public class ProductSetWithoutPrice : Product
    {
        public List<ProductElement> Elements { get; set; } = new List<ProductElement>();
    }

    public class ProductsSetWithPrice : PricedProduct
    {
        public List<ProductElement> Elements { get; set; } = new List<ProductElement>();
        public bool IsPriceCalculatedFromElements { get; set; }
    }
}

namespace Sage.PL.Handel.BusinessLayer.Entities.Pricing
{
    public class SellingPriceType : Sage.PL.HandelBusinessLayer.Entities.Prices.SellingPriceType
    {
        public bool IsGross { get; set; }
    }
}

namespace Sage.PL.Handel.Core.Interfaces.Repositories.Products
{
    using Sage.PL.HandelBusinessLayer.Entities.Products;

    public interface IProductRepository
    {
        Product GetProduct(int productId);
        System.Linq.IQueryable<ProductShort> GetProductsShortIQueryable();
    }

    /// <summary>A product's id and name.</summary>
    public class ProductShort
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}

namespace Sage.PL.Handel.Interfaces.HmfInterop
{
    using Sage.PL.Handel.Core.Interfaces.Repositories.Products;

    public static class SellingPriceTypesRepositoryExtensions
    {
        /// <summary>The price type of the given id among the active ones.</summary>
        public static Sage.PL.Handel.BusinessLayer.Entities.Pricing.SellingPriceType GetById(this ISellingPriceTypesRepository repository, int id) =>
            System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<Sage.PL.Handel.BusinessLayer.Entities.Pricing.SellingPriceType>(repository.GetActiveSellingPriceTypes()), t => t.Id == id);
    }
}
