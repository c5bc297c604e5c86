/*
 * Recalculates a single sales document position and the VAT totals of a whole document.
 * RecalculatePosition resolves the VAT rate, reads the product's base price and unit of measure,
 * and asks the price service for a price-list price and discounts. It then converts that price
 * between currencies, between net and gross, and into the chosen unit, and applies discounts. For
 * product sets it calls itself once per element and sums the element prices. CalculateVate groups
 * or lists document positions and derives net, VAT and gross amounts per VAT rate, rounding the
 * VAT on the converted amount. Parameters read from the work parameters repository choose the
 * rounding and summing methods and the base date for payment deadlines.
 */
namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Sage.PL.Handel.Interfaces.DTO.Pricings;
  using Sage.PL.Handel.Interfaces.DTO.VAT;
  using Sage.PL.Handel.Interfaces.Repositories.Pricing;
  using ISellingPriceTypesRepository = Sage.PL.Handel.Core.Interfaces.Repositories.Products.ISellingPriceTypesRepository;
  using Sage.PL.Handel.Interfaces.HmfInterop;
  using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
  using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
  using Sage.PL.HandelBusinessLayer.Entities;
  using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
  using Sage.PL.HandelBusinessLayer.Interfaces.Navigators;
  using Sage.PL.HandelBusinessLayer.Entities.Products;
  using Sage.PL.Handel.BusinessLayer.Entities.Pricing;
  using Sage.PL.HandelBusinessLayer.Enums;
  using Sage.PL.HandelBusinessLayer.Common;
  using Sage.PL.Handel.BusinessLayer.Entities.Products;
  using Sage.PL.Handel.Interfaces.DTO.Products;
  using Sage.PL.Handel.Interfaces.Services.Pricing;
  using Sage.PL.Handel.BusinessLayer.Enums;

  /// <summary>
  /// Implements the document calculator interface. The only mutable state shared between calls is
  /// the cached contractor; every other field is an injected dependency set once by the
  /// constructor.
  /// </summary>
  public class HmfDocumentCalculator2 : IHmfDocumentCalculator
  {
    private IHmfCurrencyManager currencyManager;
    private IVatRatesRepository vatRateRepository;
    private ISellingPriceTypesRepository sellingPriceTypesRepository;
    private IPriceService priceService;
    private IProductRepository productRepository;
    private IContractorRepository contractorRepository;
    private IWorkParametersRepository parametersRepository;
    /// <summary>
    /// Holds the last contractor loaded by GetContractor, so that repeated recalculations for the
    /// same contractor, including recursive calls for set elements, reuse it instead of querying
    /// the repository again.
    /// </summary>
    private Contractor contractor;

    public HmfDocumentCalculator2(IHmfCurrencyManager currencyManager, IVatRatesRepository vatRateRepository, ISellingPriceTypesRepository sellingPriceTypesRepository, IPriceService priceService, IProductRepository productRepository, IContractorRepository contractorRepository, IWorkParametersRepository parametersRepository)
    {
      this.currencyManager = currencyManager;
      this.vatRateRepository = vatRateRepository;
      this.sellingPriceTypesRepository = sellingPriceTypesRepository;
      this.priceService = priceService;
      this.productRepository = productRepository;
      this.contractorRepository = contractorRepository;
      this.parametersRepository = parametersRepository;
    }

    /// <summary>
    /// Rounds to a number of decimal places, or to a power of ten when decimals is negative. When
    /// decimals &gt;= 0, step is 1 and this is an ordinary Math.Round. Example: d = 1234.5 and
    /// decimals = -2 give step = 100; 12.345 rounded to 0 places is 12, and 12 * 100 = 1200.
    /// </summary>
    public decimal RoundPrice(decimal d, int decimals, MidpointRounding mode)
    {
      decimal step = Math.Max(decimal.One, (decimal)(Math.Pow(10, -decimals)));

      return Math.Round(d / step, Math.Max(0, decimals), mode) * step;
    }

    /// <summary>
    /// Runs as a fixed pipeline: VAT rate, product data and price-list price, base price,
    /// conversion of the price into the request currency and unit, discounts, then line values. The
    /// request object is changed along the way (VatRateId, and Calculation for a while), and the
    /// price type loaded from the repository can be changed too.
    /// </summary>
    public PositionRecalculationResult RecalculatePosition(PositionRecalculationRequest request)
    {
      PositionRecalculationResult result = new PositionRecalculationResult { UnitOfMeasurement = request.UnitOfMeasure };
      decimal productVat = 0, basePrice = 0;
      string productCurrency = "";
      int round = 2;
      // Used when there is no product: a converter of 1 means neither the quantity sent to the
      // price service nor the final price is scaled.
      ProductUnitOfMeasure unitOfMeassure = new ProductUnitOfMeasure { Name = "szt", Type = 0, UnitConverter = decimal.One };
      QuantityDiscount quantityDiscount = null;
      bool forceCurrency = false;
      SellingPriceType priceType = sellingPriceTypesRepository.GetById(request.PriceGroup);
      bool isProductSet = false;
      // Set when a requested VAT rate is dropped. It then stops the product branch from switching
      // to the reverse-charge rate.
      bool isReverseChargeSetVatToZero = false;      
      bool isPriceCalculatedFromElements = false;

      {
        VatRate vatRate;
        // Reverse charge before the fixed cutoff date: any other requested rate is replaced by the
        // rate from GetNP, so that the check below keeps it.
        if (request.VatRateId.HasValue && (vatRateRepository.GetNP() != null) && request.IsReverseCharge && (request.VatRateId.Value != vatRateRepository.GetNP().Id) && ((request.IssueDate < new DateTime(2019, 11, 1)) || (request.SaleDate < new DateTime(2019, 11, 1)))) { request.VatRateId = vatRateRepository.GetNP().Id; }

        // A requested rate is kept only when either date is before the cutoff and the position is
        // reverse charge or the rate is not the GetNP rate. In every other case it is cleared in
        // the else branch, and the product's rate or the default rate is used later.
        if (request.VatRateId.HasValue && (request.IsReverseCharge || ((vatRateRepository.GetNP() != null) && (request.VatRateId.Value != vatRateRepository.GetNP().Id))) && ((request.IssueDate < new DateTime(2019, 11, 1)) || (request.SaleDate < new DateTime(2019, 11, 1))))
        {
          result.VatRateId = request.VatRateId.Value;
          vatRate = vatRateRepository.GetById(request.VatRateId.Value);

          productVat = Convert.ToDecimal(
            vatRate.Value
            );
          result.IsReverseCharge = request.IsReverseCharge;
        }
        else if (request.VatRateId.HasValue)
        {
          request.VatRateId = null;
          isReverseChargeSetVatToZero = true;
        }
      }

      if (request.ProductId.HasValue && request.ProductId.Value != 0)
      {
        Product product = productRepository.GetProduct(request.ProductId.Value);

        result.ProductInfo = GetProductInfo(product);

        RecalculateVariant calcType = request.Calculation;
        request.Calculation = RecalculateVariant.ChangeProduct;

        if (product is ProductSetWithoutPrice)
        {
          RecalculateSetWithoutPricePositions(product as ProductSetWithoutPrice, request, ref result);

          isProductSet = true;
        }
        else if (product is ProductsSetWithPrice)
        {
          RecalculateSetWithPricePositions(product as ProductsSetWithPrice, request, ref result);

          isProductSet = true;
        }

        request.Calculation = calcType;

        Contractor contractor = request.ContractorId.HasValue ? GetContractor(request.ContractorId.Value) : null;

        var productVatEntity = product as IProductVat;

        if (productVatEntity != null)
        {
          VatRate vatRate;
          if (!request.VatRateId.HasValue)
          {
            // Before the cutoff date, an active VAT-payer contractor buying a product flagged
            // ReverseCharge == 1 gets the GetNP rate. Otherwise the product's own rate is used,
            // which requires VatRateId to have a value.
            if (!isReverseChargeSetVatToZero && (contractor != null) && contractor.VATPayerActive && (productVatEntity != null) && productVatEntity.ReverseCharge == 1 && ((request.IssueDate < new DateTime(2019, 11, 1)) || (request.SaleDate < new DateTime(2019, 11, 1))))
            {
              vatRate = vatRateRepository.GetNP();
              result.IsReverseCharge = true;
            }
            else
            {
              vatRate = vatRateRepository.GetById(productVatEntity.VatRateId.Value);
              result.IsReverseCharge = false;
            }

            if (vatRate != null)
            {
              result.VatRateId = vatRate.Id;
              productVat = Convert.ToDecimal(
                vatRate.Value
                );
            }
          }

          basePrice = Convert.ToDecimal((productVatEntity.BasePrice as Sage.PL.HandelBusinessLayer.Entities.Price).Value);
          productCurrency = productVatEntity != null ? (productVatEntity.BasePrice as Sage.PL.HandelBusinessLayer.Entities.Price).Currency : "";
          // GetRound maps the product's Rounding code to the number of decimals used in every
          // later RoundPrice call. For example, a null code gives 2.
          round = GetRound(product);

          unitOfMeassure = GetProductUnitOfMeasure(product, request.UnitOfMeasure);
          result.UnitOfMeasurement = unitOfMeassure.Name;
        }

        // Bez obliczania ceny na podstawie elementów
        isPriceCalculatedFromElements = product is ProductsSetWithPrice || product is ProductSetWithoutPrice;
        if (product is ProductsSetWithPrice)
        {
          isPriceCalculatedFromElements = ((ProductsSetWithPrice)product).IsPriceCalculatedFromElements;
        }

        // The price service is asked only for plain products and for sets that carry their own
        // price. For other sets, Price was already built from the elements.
        if (!(product is ProductSetWithoutPrice) && !(product is ProductsSetWithPrice && ((ProductsSetWithPrice)product).IsPriceCalculatedFromElements))
        {
          GetPrice(request.PriceGroup, product, request.Quantity * unitOfMeassure.UnitConverter, contractor, request.DepartmentId, request.OperationDate, request.DocumentBaseType, request.Calculation == RecalculateVariant.ChangeDocumentBaseDocument ? request.PositionId : 0, request.Calculation.Equals(RecalculateVariant.ChangeCurrencyPrice), ref result, out quantityDiscount);

          result.PriceListPrice = result.Price;
        }

        if (request.Discount != null)
        {
          result.Discount = request.Discount.Value;
        }

        // When the price list gives nothing and the caller sent a price, the caller's price is
        // used. Outside ChangePriceGross, forceCurrency skips the whole conversion block, so that
        // price stays as entered.
        if (result.PriceListPrice == decimal.Zero && request.Price != null)
        {
          result.Price = request.Price.Value;
          result.Currency = request.Currency;
          if (request.Calculation.Equals(RecalculateVariant.ChangePriceGross))
          {
            // The price type's gross flag is set to the opposite of the requested gross flag.
            priceType.IsGross = !request.Gross;
          }
          else
          {
            forceCurrency = true;
          }
        }

        // Price group 5 is treated as net, so with ChangeProduct the price is not divided by 1 +
        // VAT.
        if (request.PriceGroup == 5)
        {
          priceType.IsGross = false;
        }
      }
      else if (!request.ProductId.HasValue || request.ProductId.Value == 0)
      {
        // A position with no product and no requested rate takes the default rate for the
        // operation date. If there is none, the VAT stays 0.
        if (!request.VatRateId.HasValue)
        {
          VatRate vatRate = vatRateRepository.GetDefault(request.OperationDate);

          if (vatRate != null)
          {
            result.VatRateId = vatRate.Id;
            productVat = Convert.ToDecimal(
              vatRate.Value
              );
          }
        }

        if (request.Price != null)
        {
          result.Price = request.Price.Value;
          result.Currency = request.Currency;
          if (request.Calculation.Equals(RecalculateVariant.ChangePriceGross))
          {
            priceType.IsGross = !request.Gross;
          }
          else
          {
            forceCurrency = true;
          }
        }

        if (request.Discount != null)
        {
          result.Discount = request.Discount.Value;
        }
      }

      // A position with no product that is being taken from a base document is priced by the
      // service with the base position id and product id 0.
      if ((!request.ProductId.HasValue || request.ProductId.Value == 0) && request.Calculation.Equals(RecalculateVariant.ChangeDocumentBaseDocument))
      {
        Contractor contractor = request.ContractorId.HasValue ? GetContractor(request.ContractorId.Value) : null;

        GetPrice(request.PriceGroup, null, request.Quantity * unitOfMeassure.UnitConverter, contractor, request.DepartmentId, request.OperationDate, request.DocumentBaseType, request.Calculation == RecalculateVariant.ChangeDocumentBaseDocument ? request.PositionId : 0, false, ref result, out quantityDiscount);

        result.PriceListPrice = result.Price;

        if (request.Discount != null)
        {
          result.Discount = request.Discount.Value;
        }

        if (result.PriceListPrice == decimal.Zero && request.Price != null)
        {
          result.Price = request.Price.Value;
          result.Currency = request.Currency;

          forceCurrency = true;
        }
      }

      // Each rate turns an amount in its currency into the base currency. A null or blank currency
      // gives 1, so a position with no product uses rate 1 for its empty productCurrency.
      decimal currencyRate = GetCurrencyRate(productCurrency, request.CurrencyRates, request.OperationDate);
      decimal priceCurrencyRate = GetCurrencyRate(result.Currency, request.CurrencyRates, request.OperationDate);
      decimal requestCurrencyRate = GetCurrencyRate(request.Currency, request.CurrencyRates, request.OperationDate);

      // Only the request rate is checked, because it is the divisor below and in the amount
      // discount. The other rates are used as multipliers.
      if (requestCurrencyRate == decimal.Zero)
      {
        throw new Exception("Zły kurs");
      }

      // The caller typed a price in ChangePriceGross mode, and BasePrice is derived from it.
      // Example: price 100 and VAT 0.23 give 123 when Gross is true, and 100 / 1.23 = 81.30 when
      // it is false.
      if (request.Price != null && request.Calculation.Equals(RecalculateVariant.ChangePriceGross))
      {
        result.Price = result.BasePrice = request.Price != null ? request.Price.GetValueOrDefault() : decimal.Zero;
        result.BasePrice = this.RoundPrice(result.BasePrice, round, MidpointRounding.AwayFromZero);

        if (request.Gross)
        {
          result.BasePrice *= decimal.One + productVat;
        }
        else
        {
          result.BasePrice /= decimal.One + productVat;
        }

        result.BasePrice = this.RoundPrice(result.BasePrice, round, MidpointRounding.AwayFromZero);
      }
      else
      {
        // The product's base price is converted to the base currency, taxed if gross, then
        // converted to the request currency. Example: 10 at rate 4.5 gives 45, then 55.35 with VAT
        // 0.23, and 55.35 at request rate 1.
        if (request.Gross)
        {
          result.BasePrice = basePrice * currencyRate;
          result.BasePrice = RoundPrice(result.BasePrice, round, MidpointRounding.AwayFromZero);
          result.BasePrice *= decimal.One + productVat;
          result.BasePrice /= requestCurrencyRate;
          result.BasePrice = RoundPrice(result.BasePrice, round, MidpointRounding.AwayFromZero);
        }
        else
        {
          result.BasePrice = basePrice * currencyRate;
          result.BasePrice /= requestCurrencyRate;
          result.BasePrice = RoundPrice(result.BasePrice, round, MidpointRounding.AwayFromZero);
        }
      }

      if (!forceCurrency)
      {
        // In ChangePriceGross both conditions below depend only on request.Gross, so the price
        // type's own flag has no effect there.
        bool priceTypeGrossTheSame = request.Calculation.Equals(RecalculateVariant.ChangePriceGross);

        Compute compute;

        // The order of checks matters: ChangeProduct goes first, then sets, then the price type.
        // Base-document positions always fall through to JustComputed.
        if (request.Calculation.Equals(RecalculateVariant.ChangeProduct))
        {
          compute = priceType.IsGross ? Compute.BruttoToNetto : Compute.JustComputed;
        }
        else if (isProductSet)
        {
          compute = request.Gross ? Compute.NettoToBrutto : Compute.JustComputed;
        }
        else if (priceType != null && !request.Calculation.Equals(Sage.PL.Handel.BusinessLayer.Enums.RecalculateVariant.ChangeDocumentBaseDocument))
        {
          if ((!priceType.IsGross || priceTypeGrossTheSame) && request.Gross)
          {
            compute = Compute.NettoToBrutto;
          }
          else if ((priceType.IsGross || priceTypeGrossTheSame) && !request.Gross)
          {
            compute = Compute.BruttoToNetto;
          }
          else
          {
            compute = Compute.JustComputed;
          }
        }
        else
        {
          compute = Compute.JustComputed;
        }

        // Price goes from the price-list currency to the base currency, is rounded, is moved
        // between net and gross, and is then divided by the request rate. Example: 10 net, target
        // gross, request rate 4: 10 becomes 12.30, then 3.075, rounded to 3.08.
        if (!(request.Price != null && request.Calculation.Equals(RecalculateVariant.ChangePriceGross)))
        {
          result.Price *= priceCurrencyRate;
        }
        result.Price = RoundPrice(result.Price, round, MidpointRounding.AwayFromZero);

        switch (compute)
        {
          case Compute.BruttoToNetto:
            result.Price /= decimal.One + productVat;
            break;
          case Compute.NettoToBrutto:
            result.Price *= decimal.One + productVat;
            break;
          case Compute.JustComputed:
            break;
        }

        if (!(request.Price != null && request.Calculation.Equals(RecalculateVariant.ChangePriceGross)))
        {
          // Sets priced from their elements already hold a sum of element prices in the request
          // currency, so dividing again would convert twice.
          if (!(isProductSet && isPriceCalculatedFromElements))
          {
            result.Price /= requestCurrencyRate;
          }
        }

        result.Price = RoundPrice(result.Price, round, MidpointRounding.AwayFromZero);
        result.Currency = request.Currency;

        // The price per base unit is scaled to the selected unit. Example: 3.08 with a converter
        // of 6 gives 18.48.
        if (!request.Calculation.Equals(RecalculateVariant.ChangeDocumentBaseDocument) && !request.Calculation.Equals(Sage.PL.Handel.BusinessLayer.Enums.RecalculateVariant.ChangePriceGross))
        {
          result.Price *= unitOfMeassure.UnitConverter;
        }
      }

      // A quantity discount whose currency is "%" is a percentage and is added to the price-list
      // discount. Any other currency means an amount per unit, handled below.
      if (quantityDiscount != null && quantityDiscount.Currency == "%")
      {
        result.Discount += quantityDiscount.Value;
      }

      if (!request.Calculation.Equals(Sage.PL.Handel.BusinessLayer.Enums.RecalculateVariant.ChangePriceGross))
      {
        // Example: price 50 with a 10% discount gives 45. In ChangePriceGross the entered price is
        // taken as already discounted.
        result.PriceWithDiscount = result.Price * (decimal.One - result.Discount / 100);
      }
      else
      {
        result.PriceWithDiscount = result.Price;
      }

      if (this.CalculateDiscountToPrice())
      {
        result.PriceWithDiscount = RoundPrice(result.PriceWithDiscount, round, MidpointRounding.AwayFromZero);
      }

      if (quantityDiscount != null && quantityDiscount.Currency != "%")
      {
        decimal quantityDiscountCurrency = GetCurrencyRate(quantityDiscount.Currency, request.CurrencyRates, request.OperationDate);

        // The amount discount is converted from its own currency to the request currency. Example:
        // 5 at rate 1 with request rate 4 gives 1.25, so 45 becomes 43.75.
        var priceDiscountForQuantity = quantityDiscount.Value * quantityDiscountCurrency / requestCurrencyRate;

        result.PriceWithDiscount -= priceDiscountForQuantity;

        if (this.CalculateDiscountToPrice())
        {
          result.PriceWithDiscount = RoundPrice(result.PriceWithDiscount, round, MidpointRounding.AwayFromZero);
        }
      }

      // Amount discounts larger than the price are capped so the price never goes negative.
      if (result.PriceWithDiscount < decimal.Zero)
      {
        result.PriceWithDiscount = decimal.Zero;
      }

      if (result.Price != decimal.Zero)
      {
        if (!request.Calculation.Equals(Sage.PL.Handel.BusinessLayer.Enums.RecalculateVariant.ChangePriceGross))
        {
          // The discount is restated as the effective percentage after all discounts. Example: (50
          // - 43.75) * 100 / 50 = 12.50. A zero price keeps the previous discount and avoids
          // dividing by zero.
          result.Discount = Math.Round((result.Price - result.PriceWithDiscount) * 100m / result.Price, 2, MidpointRounding.AwayFromZero);
        }
      }

      result.PriceWithDiscount = RoundPrice(result.PriceWithDiscount, round, MidpointRounding.AwayFromZero);

      // Line values are always rounded to 2 decimals, whatever the product's price rounding.
      this.RecalculateValues(request.Quantity, productVat, requestCurrencyRate, 2, request.Gross, ref result);

      return result;
    }

    /// <summary>
    /// Says how RecalculatePosition moves the price between net and gross: divide by 1 + VAT,
    /// multiply by it, or leave it.
    /// </summary>
    private enum Compute
    {
      BruttoToNetto,
      NettoToBrutto,
      JustComputed
    }

    /// <summary>
    /// Reloads only when the id differs from the cached contractor.
    /// </summary>
    private Contractor GetContractor(int id)
    {
      if (contractor == null || contractor.Id != id)
      {
        contractor = this.contractorRepository.GetContractor(id);
      }

      return contractor;
    }

    private DocumentProductInfoDTO GetProductInfo(Product product)
    {
      DocumentProductInfoDTO result = new DocumentProductInfoDTO
      {
        Id = product.Id,
        Name = product.Name,
        Shortcut = product.Shortcut,
        ProductTypeExt = GetProductType(product),
        IsActive = product.IsActive,
        Mpp = product.Mpp,
        JPK_V7 = product.JPK_V7
      };

      // ProductTypeExt keeps MarginService, while ProductType reports it as Article.
      result.ProductType = result.ProductTypeExt == ProductType.MarginService ? ProductType.Article : result.ProductTypeExt;

      // Sets without their own price skip the unit, VAT and price-edit fields. Every other product
      // is read through IProductVat and IProductPriceEditPermissionsInfo.
      if (result.ProductType != ProductType.ProductSetWithoutPrice)
      {
        result.DefaultUnitOfMeasurement = GetDefaultUnitOfMeasure(product as IProductVat).Name;
        result.UnitsOfMeasurement = GetUnitsOfMeasurement(product as IProductVat);
        result.ConversionFactors = GetConversionFactors(product as IProductVat);
        result.VatRateId = ((IProductVat)product).VatRateId.Value;
        result.IsReverseCharge = ((IProductVat)product).ReverseCharge != 0;
        result.IsPriceNegotiable = (product as IProductPriceEditPermissionsInfo).IsPriceNegotiable != 0;
        result.RecordUnitOfMeasurement = ((IProductVat)product).UnitOfMeassure;
      }

      return result;
    }

    /// <summary>
    /// Types are tested in a fixed order. Any product matching none of them is reported as Service.
    /// </summary>
    private ProductType GetProductType(Product product)
    {
      if (product is Article)
      {
        return ProductType.Article;
      }

      if (product is Service)
      {
        return ProductType.Service;
      }

      if (product is ProductSetWithoutPrice)
      {
        return ProductType.ProductSetWithoutPrice;
      }

      if (product is ProductsSetWithPrice)
      {
        return ProductType.ProductsSetWithPrice;
      }

      if (product is MarginService)
      {
        return ProductType.MarginService;
      }

      return ProductType.Service;
    }

    /// <summary>
    /// The lookup order is: a blank currency gives 1, then the first matching rate in the request
    /// list, then the currency manager. If the first manager call returns zero, it is called again
    /// with its second argument set to true. The result can still be zero, and callers must handle
    /// that.
    /// </summary>
    private decimal GetCurrencyRate(string currency, List<Sage.PL.Handel.Interfaces.DTO.Currency.CurrencyRate> currencyRates, DateTime date)
    {
      if (string.IsNullOrWhiteSpace(currency))
      {
        return decimal.One;
      }

      if (currencyRates != null)
      {
        var rate = currencyRates.Where(c => c.Currency == currency).FirstOrDefault();

        if (rate != null)
        {
          return rate.Rate;
        }
      }

      decimal result = Convert.ToDecimal(currencyManager.GetCurrencyRateWithoutFactorForDate(currency, false, date, true, true));

      if (result == decimal.Zero)
      {
        result = Convert.ToDecimal(currencyManager.GetCurrencyRateWithoutFactorForDate(currency, true, date, true, true));
      }

      return result;
    }

    /// <summary>
    /// The main unit has Type 1 and converter 1. A matching additional unit has Type 2 and its
    /// conversion factor; if several match, the last one wins. An unknown symbol falls back to the
    /// product's default unit.
    /// </summary>
    private ProductUnitOfMeasure GetProductUnitOfMeasure(Product product, string unitOfMeasure)
    {
      ProductUnitOfMeasure result = new ProductUnitOfMeasure();

      IProductVat productVat = product as IProductVat;

      if (productVat.UnitOfMeassure == unitOfMeasure)
      {
        result.Name = productVat.UnitOfMeassure;
        result.Type = 1;
        result.UnitConverter = decimal.One;
      }
      else if (productVat.AdditionalUoMs.Exists(u => u.Symbol == unitOfMeasure))
      {
        foreach (AdditionalUoM uoM in productVat.AdditionalUoMs)
        {
          if (uoM.Symbol == unitOfMeasure)
          {
            result.Name = uoM.Symbol;
            result.Type = 2;
            result.UnitConverter = Convert.ToDecimal(uoM.ConversionFactor);
          }
        }
      }
      else
      {
        return GetDefaultUnitOfMeasure(productVat);
      }

      // A zero or negative factor would zero or flip the quantity and price, so it is replaced by
      // 1.
      if (result.UnitConverter <= decimal.Zero)
      {
        result.UnitConverter = decimal.One;
      }

      return result;
    }

    private ProductUnitOfMeasure GetDefaultUnitOfMeasure(IProductVat product)
    {
      ProductUnitOfMeasure result = new ProductUnitOfMeasure();

      string unitOfMeassure = product.UnitOfMeassure;

      // The two enums are compared by name, not by value. DefaultUoM and Undefined mean the main
      // unit. FirstAdditionalUoM reads AdditionalUoMs[0], and any other value reads
      // AdditionalUoMs[1], which needs at least two entries.
      if (product.DefaultUnitOfMeassure.ToString() == Sage.PL.HandelBusinessLayer.Enums.ProductUnitOfMeasure.DefaultUoM.ToString()
        || product.DefaultUnitOfMeassure.ToString() == Sage.PL.HandelBusinessLayer.Enums.ProductUnitOfMeasure.Undefined.ToString())
      {
        result.Name = unitOfMeassure;
        result.Type = 1;
        result.UnitConverter = decimal.One;
      }
      else if (product.DefaultUnitOfMeassure.ToString() == Sage.PL.HandelBusinessLayer.Enums.ProductUnitOfMeasure.FirstAdditionalUoM.ToString())
      {
        result.Name = product.AdditionalUoMs[0].Symbol;
        result.Type = 2;
        result.UnitConverter = Convert.ToDecimal(product.AdditionalUoMs[0].ConversionFactor);
      }
      else
      {
        result.Name = product.AdditionalUoMs[1].Symbol;
        result.Type = 3;
        result.UnitConverter = Convert.ToDecimal(product.AdditionalUoMs[1].ConversionFactor);
      }

      if (result.UnitConverter <= decimal.Zero)
      {
        result.UnitConverter = decimal.One;
      }

      return result;
    }

    /// <summary>
    /// Builds a list that lines up with GetConversionFactors: both apply the same filters in the
    /// same order, so index i of one belongs to index i of the other.
    /// </summary>
    private List<string> GetUnitsOfMeasurement(IProductVat productVat)
    {
      List<string> result = new List<string>();
      string unitOfMeassure = productVat.UnitOfMeassure;

      if (!string.IsNullOrWhiteSpace(unitOfMeassure))
      {
        result.Add(unitOfMeassure);
      }

      if (productVat.AdditionalUoMs.Count > 0)
      {
        result.AddRange(productVat.AdditionalUoMs
            .Where(u => !string.IsNullOrEmpty(u.Symbol))
            .Select(u => u.Symbol));
      }

      return result;
    }

    /// <summary>
    /// The main unit's factor is always 1, matching its place at the front of the unit list.
    /// </summary>
    private List<decimal> GetConversionFactors(IProductVat productVat)
    {
      List<decimal> result = new List<decimal>();
      string unitOfMeassure = productVat.UnitOfMeassure;

      if (!string.IsNullOrWhiteSpace(unitOfMeassure))
      {
        result.Add(decimal.One);
      }

      if (productVat.AdditionalUoMs.Count > 0)
      {
        result.AddRange(productVat.AdditionalUoMs
            .Where(u => !string.IsNullOrEmpty(u.Symbol))
            .Select(u => (decimal)u.ConversionFactor));
      }

      return result;
    }

    /// <summary>
    /// Missing product or contractor ids are sent as 0, but a product must have a KindId. The
    /// method overwrites Price, Currency and Discount on the result. quantityDiscount is set only
    /// when the service reports a quantity-discount currency; otherwise it is null.
    /// </summary>
    private void GetPrice(int priceType, Product product, decimal quantity, Contractor contractor, int departmentId, DateTime date, DocumentBaseTypeEnum documentBaseType, int positionId, bool productRegularPriceOnly, ref PositionRecalculationResult result, out QuantityDiscount quantityDiscount)
    {
      PriceCalculationParameters priceParameters = new PriceCalculationParameters
      {
        PriceTypeId = (short)priceType,
        ProductId = product != null ? product.Id : 0,
        ProductKindId = product != null ? product.KindId.Value : 0,
        ContractorId = contractor != null ? contractor.Id : 0,
        ContractorKindId = contractor != null ? contractor.ContractorKindId : 0,
        DepartmentId = departmentId,
        Date = date,
        IncludeProductPrice = true,
        Amount = quantity,
        UsePeriodPricing = true,
        DocumentBaseType = documentBaseType,
        PositionId = positionId,
        ProductRegularPriceOnly = productRegularPriceOnly
      };

      PriceCalculationResult calculationResult = priceService.GetPrice(priceParameters);

      result.Price = calculationResult.Price;
      result.Currency = calculationResult.Currency;
      result.Discount = calculationResult.Discount;

      if (calculationResult.AmountDiscountCurrency != null)
      {
        quantityDiscount = new QuantityDiscount
        {
          Currency = calculationResult.AmountDiscountCurrency,
          Value = calculationResult.AmountDiscountPrice
        };
      }
      else
      {
        quantityDiscount = null;
      }
    }

    /// <summary>
    /// Reads the parameter on every call. A value of 1 rounds the discounted price straight after
    /// each discount step.
    /// </summary>
    private bool CalculateDiscountToPrice()
    {
      return this.parametersRepository.GetParameterById(1189).NumericValue == 1;
    }

    /// <summary>
    /// Values in the base currency come from the request-currency prices times currencyRate. Gross
    /// example: discounted price 12.30, quantity 2, VAT 0.23, rate 1 give ValueGross 24.60,
    /// ValueNet 20.00 and ValueVatPL 4.60.
    /// </summary>
    private void RecalculateValues(decimal quantity, decimal vatRateValue, decimal currencyRate, int round, bool isGross, ref PositionRecalculationResult result)
    {
      result.PricePL = result.Price * currencyRate;
      result.PriceWithDiscountPL = result.PriceWithDiscount * currencyRate;

      if (isGross)
      {
        result.ValueGross = Math.Round(result.PriceWithDiscount * quantity, round, MidpointRounding.AwayFromZero);
        result.ValueNet = Math.Round(result.ValueGross / (1 + vatRateValue), round, MidpointRounding.AwayFromZero);

        result.ValueVatPL = Math.Round(result.PriceWithDiscountPL * quantity * vatRateValue / (1 + vatRateValue), round, MidpointRounding.AwayFromZero);
        // This value is always rounded to 2 places, whatever the round argument.
        result.ValueNetPL = Math.Round(result.ValueNet * currencyRate, 2, MidpointRounding.AwayFromZero);
      }
      else
      {
        result.ValueNet = Math.Round(result.PriceWithDiscount * quantity, round, MidpointRounding.AwayFromZero);
        result.ValueGross = Math.Round(result.ValueNet * (1 + vatRateValue), round, MidpointRounding.AwayFromZero);

        result.ValueVatPL = Math.Round(result.PriceWithDiscountPL * quantity * vatRateValue, round, MidpointRounding.AwayFromZero);
        result.ValueNetPL = Math.Round(result.PriceWithDiscountPL * quantity, round, MidpointRounding.AwayFromZero);
      }
    }

    private delegate int computeGetRound(short? i);

    /// <summary>
    /// Codes of 51 and above map to code - 48; lower codes map to 2 - code, and null maps to 2.
    /// Examples: 52 gives 4, 0 gives 2, and 3 gives -1, which makes RoundPrice round to tens.
    /// </summary>
    private computeGetRound resultGetRound = (short? x) => 
      ((((x >= 51) ? x - 48 : -x + 2) ?? 2));    

    private int GetRound(Product product)
    {
      return this.resultGetRound(((IProductVat)product).Rounding);
    }

    /// <summary>
    /// Gives the unit chosen for a position. Type is 1 for the main unit, 2 for the first
    /// additional unit (or any matching additional unit), and 3 for the second additional unit as
    /// default. UnitConverter is the number of base units per unit.
    /// </summary>
    internal class ProductUnitOfMeasure
    {
      public string Name { get; set; }
      public int Type { get; set; }
      public decimal UnitConverter { get; set; }
    }

    /// <summary>
    /// Holds a quantity discount. Currency is "%" for a percentage; any other value is the currency
    /// of an amount per unit.
    /// </summary>
    internal class QuantityDiscount
    {
      public string Currency { get; set; }
      public decimal Value { get; set; }
    }

    /// <summary>
    /// Each element is recalculated as a separate position: its quantity is element count times set
    /// quantity, and caller price and discounts are cleared. Elements that are sets recurse
    /// further. Example: prices 10 (count 2) and 5 (count 1) with discounted prices 9 and 5 give
    /// Price 25, PriceWithDiscount 23 and Discount 8.
    /// </summary>
    private void RecalculateSetWithPricePositions(ProductsSetWithPrice productsSet, PositionRecalculationRequest request, ref PositionRecalculationResult result)
    {
      result.ElementsCalculationResult = new List<PositionRecalculationResult>();

      decimal price = decimal.Zero;
      decimal priceWithDiscount = decimal.Zero;

      foreach (ProductElement element in productsSet.Elements)
      {
        PositionRecalculationRequest recalculationRequest = request.Copy();

        recalculationRequest.ProductId = element.ElementId;

        decimal count = Convert.ToDecimal(element.Count);

        recalculationRequest.Quantity = count * request.Quantity;

        recalculationRequest.Price = null;
        recalculationRequest.Discount = null;
        recalculationRequest.PriceWithDiscount = null;

        PositionRecalculationResult recalculationResult = RecalculatePosition(recalculationRequest);

        result.ElementsCalculationResult.Add(recalculationResult);

        price += recalculationResult.Price * count;
        priceWithDiscount += recalculationResult.PriceWithDiscount * count;
      }

      result.Price = price;

      if (price != decimal.Zero)
      {
        // This discount is not rounded here; RecalculatePosition later restates it to 2 places.
        result.Discount = (price - priceWithDiscount) * 100 / price;
      }

      result.PriceWithDiscount = priceWithDiscount;
    }

    /// <summary>
    /// Uses the same element-by-element summing as RecalculateSetWithPricePositions. The caller
    /// always takes the result from the elements, because these sets never ask the price service.
    /// </summary>
    public void RecalculateSetWithoutPricePositions(ProductSetWithoutPrice productSet, PositionRecalculationRequest request, ref PositionRecalculationResult result)
    {
      result.ElementsCalculationResult = new List<PositionRecalculationResult>();

      decimal price = decimal.Zero;
      decimal priceWithDiscount = decimal.Zero;

      foreach (ProductElement element in productSet.Elements)
      {
        PositionRecalculationRequest recalculationRequest = request.Copy();

        decimal count = Convert.ToDecimal(element.Count);

        recalculationRequest.ProductId = element.ElementId;
        recalculationRequest.Quantity = count * request.Quantity;

        recalculationRequest.Price = null;
        recalculationRequest.Discount = null;
        recalculationRequest.PriceWithDiscount = null;

        PositionRecalculationResult recalculationResult = RecalculatePosition(recalculationRequest);

        result.ElementsCalculationResult.Add(recalculationResult);

        price += recalculationResult.Price * count;
        priceWithDiscount += recalculationResult.PriceWithDiscount * count;
      }

      result.Price = price;

      if (price != decimal.Zero)
      {
        result.Discount = (price - priceWithDiscount) * 100 / price;
      }

      result.PriceWithDiscount = priceWithDiscount;
    }

    public DocumentProductInfoDTO GetPositionProductInfo(int productId)
    {
      return GetProductInfo(this.productRepository.GetProduct(productId));
    }

    public VatCalculationResult CalculateVate(VatCalculationRequest request)
    {
      // A null position list gives an empty result and no VAT lookups.
      if (request.Positions == null)
      {
        return new VatCalculationResult();
      }

      // An explicit request flag wins: false selects the aggregate method. Without the flag, the
      // parameter value 1 selects it.
      bool useAggregate = request.SumOfPositionsCalculationMethod != null ? !request.SumOfPositionsCalculationMethod.Value :
        this.parametersRepository.GetParameterById(1050).NumericValue == 1;

      if (useAggregate)
      {
        return CalculateVatByAggregateMethod(request);
      }

      return CalculateVatByPositionSumMethod(request);
    }

    /// <summary>
    /// Positions are summed per VAT rate before VAT is computed and rounded once per rate. Example:
    /// two net positions of 0.10 at 23% give 0.20 and VAT 0.05, where the position-sum method gives
    /// 0.02 + 0.02 = 0.04.
    /// </summary>
    private VatCalculationResult CalculateVatByAggregateMethod(VatCalculationRequest request)
    {
      VatCalculationResult result = new VatCalculationResult();

      if (request.IsGross == true)
      {
        result.Positions = request.Positions.GroupBy(p => p.VatRateId).
          Select(g => new VatCalculationResultPosition() { VatRateId = g.Key, ValueGross = g.Sum(p => p.Value) }).ToList();
      }
      else
      {
        result.Positions = request.Positions.GroupBy(p => p.VatRateId).
          Select(g => new VatCalculationResultPosition() { VatRateId = g.Key, ValueNet = g.Sum(p => p.Value) }).ToList();
      }

      foreach (VatCalculationResultPosition position in result.Positions)
      {
        CalculateVatPosition(position, request.IsGross, request.CurrencyRate);
      }

      result.VatValue = result.Positions.Sum(p => p.ValueVat);
      result.ValueGross = result.Positions.Sum(p => p.ValueGross);
      result.ValueNet = result.Positions.Sum(p => p.ValueNet);

      return result;
    }

    /// <summary>
    /// VAT is computed and rounded for each position separately, then summed, so the result can
    /// differ by rounding from the aggregate method.
    /// </summary>
    private VatCalculationResult CalculateVatByPositionSumMethod(VatCalculationRequest request)
    {

      VatCalculationResult result = new VatCalculationResult();

      if (request.IsGross == true)
      {
        result.Positions = request.Positions.Select(p => new VatCalculationResultPosition() { VatRateId = p.VatRateId, ValueGross = p.Value }).ToList();
      }
      else
      {
        result.Positions = request.Positions.Select(p => new VatCalculationResultPosition() { VatRateId = p.VatRateId, ValueNet = p.Value }).ToList();
      }

      foreach (VatCalculationResultPosition position in result.Positions)
      {
        CalculateVatPosition(position, request.IsGross, request.CurrencyRate);
      }

      result.VatValue = result.Positions.Sum(p => p.ValueVat);
      result.ValueGross = result.Positions.Sum(p => p.ValueGross);
      result.ValueNet = result.Positions.Sum(p => p.ValueNet);

      return result;
    }

    private void CalculateVatPosition(VatCalculationResultPosition position, bool gross, decimal currencyRate)
    {
      // The rate is used as a divisor when converting back from the base currency.
      if (currencyRate == decimal.Zero)
      {
        throw new Exception("Zły kurs");
      }

      decimal vatRateValue = 0;
      // A rate id of zero or less means no VAT. A positive id that the repository does not know
      // throws.
      if (position.VatRateId > 0)
      {
        VatRate vtaRate = vatRateRepository.GetById(position.VatRateId);
        if (vtaRate == null)
        {
          throw new Exception("Niepoprawna stawka VAT");
        }

        vatRateValue = Convert.ToDecimal(vtaRate.Value);
      }

      // VAT is computed on the base-currency amount, and the other side of the pair is derived by
      // subtraction or addition. Gross example: 123 at rate 1 and VAT 0.23 gives VAT 23.00 and
      // ValueNetPL 100.00. With zero VAT, the foreign net equals the gross exactly, with no
      // conversion back and forth.
      if (gross == true)
      {
        position.ValueGross = Math.Round(position.ValueGross, 2, MidpointRounding.AwayFromZero);
        position.ValueGrossPL = Math.Round(position.ValueGross * currencyRate, 2, MidpointRounding.AwayFromZero);
        position.ValueVat = Math.Round(position.ValueGrossPL * vatRateValue / (1 + vatRateValue), 2, MidpointRounding.AwayFromZero);
        position.ValueNetPL = position.ValueGrossPL - position.ValueVat;
        if (position.ValueVat == decimal.Zero) { position.ValueNet = position.ValueGross; } else { position.ValueNet = Math.Round(position.ValueNetPL / currencyRate, 2, MidpointRounding.AwayFromZero); }
      }
      else
      {
        position.ValueNet = Math.Round(position.ValueNet, 2, MidpointRounding.AwayFromZero);
        position.ValueNetPL = Math.Round(position.ValueNet * currencyRate, 2, MidpointRounding.AwayFromZero);
        position.ValueVat = Math.Round(position.ValueNetPL * vatRateValue, 2, MidpointRounding.AwayFromZero);
        position.ValueGrossPL = position.ValueNetPL + position.ValueVat;
        if (position.ValueVat == decimal.Zero) { position.ValueGross = position.ValueNet; } else { position.ValueGross = Math.Round(position.ValueGrossPL / currencyRate, 2, MidpointRounding.AwayFromZero); }
      }
    }

    public DateTime CalculateSaleDocumentPaymentDeadline(DateTime? saleDate, DateTime? issueDate, int PaymentDelay)
    {
      // When the parameter is 2, the sale date is the base, falling back to the issue date and
      // then the current time. Otherwise the issue date is the base, falling back to the current
      // time.
      DateTime BasicDay = this.parametersRepository.GetParameterById(1130).NumericValue == 2 ? saleDate ?? issueDate ?? DateTime.Now : issueDate ?? DateTime.Now;

      // A negative delay gives a deadline before the base date.
      return BasicDay.AddDays(PaymentDelay);
    }
  }
}
