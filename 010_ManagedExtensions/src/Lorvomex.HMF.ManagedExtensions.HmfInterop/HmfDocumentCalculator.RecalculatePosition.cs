/*
 * Recalculates one document line's VAT rate, unit, base price, price, discount and price after
 * discount. For a non-zero ProductId it reads the product, picks the VAT rate, tries the price
 * list, and falls back to the product-card price with its discounts. With no product it uses the
 * request's price and discount, plus the default VAT rate for the operation date. Both branches
 * then share one tail: currency and net/gross conversion into the request currency, discounts, a
 * floor at zero, request overrides, and RecalculateValues for the totals.
 */
using System;
using Sage.PL.Handel.Interfaces.DTO.Pricings;
using Sage.PL.Handel.Interfaces.HmfInterop;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
    public partial class HmfDocumentCalculator : IHmfDocumentCalculator
    {

        /// <summary>
        /// Helpers receive result by ref and fill it in stages, so later steps overwrite what
        /// earlier helpers set.
        /// </summary>
        public PositionRecalculationResult RecalculatePosition(Sage.PL.Handel.Interfaces.DTO.Pricings.PositionRecalculationRequest request)
        {
            var result = new PositionRecalculationResult();
            // These defaults apply to lines without a product: 0 VAT, 0 base price, 2 digits, and
            // a converter of 1 so the unit multiplication later leaves the price unchanged.
            decimal stawkaVAT = 0;
            decimal cenaZKartotekiTowaru = 0;
            string walutaCeny = "";
            int roundDigits = 2;
            ProductUnitOfMeasure jednostkaMiary = new ProductUnitOfMeasure() { Name = "szt", Type = 0, UnitConverter = 1 };
            QuantityDiscount discount = null;
            // This flag drives the rounding of PriceWithDiscount after the percent discount; the
            // amount-discount step below calls CalculateDiscountToPrice again instead.
            bool roundValues = CalculateDiscountToPrice();

            bool ceneZmienionoRecznie = false;

            // Fetched for every line because priceType.IsGross is read in the conversion step
            // whenever the price was not entered by hand.
            var priceType = this.sellingPriceTypesRepository.GetById(request.PriceGroup);
            result.UnitOfMeasurement = request.UnitOfMeasure;

            dynamic xVatRate = null;
            if (request.VatRateId.HasValue)
            {
                result.VatRateId = request.VatRateId.Value;
                xVatRate = GetXVatRateById(request.VatRateId.Value);
                // The rate is used as a fraction in 1 + stawkaVAT, e.g. 0.23 gives a factor of
                // 1.23.
                stawkaVAT = Convert.ToDecimal((double)xVatRate.wartosc);
            }

            // This reduces to a ProductId that is present and non-zero; a ProductId of 0 goes to
            // the no-product branch.
            if (request.ProductId.HasValue && (request.ProductId.HasValue && request.ProductId != 0))
            {
                dynamic productInfo = GetXProductById(request.ProductId.Value);
                result.ProductInfo = GetProductInfo(productInfo);
                if (result.ProductInfo.ProductType == Sage.PL.HandelBusinessLayer.Enums.ProductType.Service)
                {
                    RecalculateSetWithoutPricePositions(productInfo, request, ref result);
                }
                else if (result.ProductInfo.ProductType == Sage.PL.HandelBusinessLayer.Enums.ProductType.ServiceSet)
                {
                    RecalculateSetWithPricePositions(productInfo, request, ref result);
                }

                // Stays null when no ContractorId is given, which makes the NP rate choice below
                // impossible.
                dynamic xContractor = request.ContractorId != null ? GetXContractorById(request.ContractorId.Value) : null;

                if (!request.VatRateId.HasValue)
                {
                    // GetXVatRateNP is used only when the contractor's PodatnikVAT and the
                    // product's odwrotneObciazenie both equal 1; otherwise the product's own stVAT
                    // is used.
                    xVatRate = xContractor != null && xContractor.PodatnikVAT == 1 && productInfo.odwrotneObciazenie == 1
                        ? GetXVatRateNP()
                        : productInfo.stVAT;

                    result.VatRateId = xVatRate.id;
                    stawkaVAT = Convert.ToDecimal((double)xVatRate.wartosc);
                }

                cenaZKartotekiTowaru = Convert.ToDecimal((double)productInfo.CenaBaz.Cena);
                walutaCeny = productInfo.CenaBaz.Waluta;

                jednostkaMiary = GetProductUnitOfMeasure(productInfo, request.UnitOfMeasure);
                result.UnitOfMeasurement = jednostkaMiary.Name;
                roundDigits = GetRound(productInfo);
                // A typ of 2, or a typ of 3 with czyKomplSuma set to 1, skips all price-list and
                // product-card pricing.
                if (productInfo.typ != 2 && !(productInfo.typ == 3 && productInfo.czyKomplSuma == 1))
                {
                    // The price list is tried first. Only when it returns false are the
                    // product-card price and its discounts used.
                    if (!GetPriceFromPriceList(request.PriceGroup, productInfo, request.Quantity, xContractor, request.DepartmentId,
                            request.OperationDate, jednostkaMiary.UnitConverter, true, ref result))
                    {
                        GetPriceFromProduct(request.PriceGroup, productInfo, jednostkaMiary.UnitConverter, ref result);
                        CalculateDiscountToProductPrice(priceType, productInfo, xContractor, jednostkaMiary.UnitConverter, ref result);

                        if (request.Discount == null)
                        {
                            // Quantity is converted to base units first, e.g. 3 units × converter
                            // 10 = 30, and the lookup is skipped when the request carries its own
                            // discount.
                            discount = GetQuantityDiscount(productInfo, request.Quantity * jednostkaMiary.UnitConverter);
                        }
                    }

                    // Records the price as found, before any currency or net/gross conversion.
                    result.PriceListPrice = result.Price;
                }

                if (request.Discount.HasValue)
                {
                    result.Discount = request.Discount.Value;
                }

                //Kiedy cena na poszczególnych pozycjach sumy komplementarnej jest 0 to należy traktowac je tak jak zwykłe usługi bez ceny w których cenę w żaden mądry sposób nie da się ustalić
                if (result.PriceListPrice == 0)
                {
                    // A request price is accepted only when the list price is 0. It is marked as
                    // entered by hand, so the conversion step below is skipped.
                    if (request.Price.HasValue)
                    {
                        result.Price = request.Price.Value;
                        result.Currency = request.Currency;
                        ceneZmienionoRecznie = true;
                    }
                }
            }
            else
            {
                if (!request.VatRateId.HasValue)
                {
                    // If no default rate exists, VatRateId is left unset and stawkaVAT stays 0.
                    var vatRate = this.vatRateRepository.GetDefault(request.OperationDate);
                    if (vatRate != null)
                    {
                        result.VatRateId = vatRate.Id;
                        xVatRate = GetXVatRateById(result.VatRateId);
                        stawkaVAT = Convert.ToDecimal((double)xVatRate.wartosc);
                    }
                }

                if (request.Price.HasValue)
                {
                    result.Price = request.Price.Value;
                    result.Currency = request.Currency;
                    ceneZmienionoRecznie = true;
                }

                if (request.Discount.HasValue)
                {
                    result.Discount = request.Discount.Value;
                }
            }

            // These are, in order, the rates for the product-card currency, the currency the price
            // is currently in, and the document currency.
            decimal kursWalutyCeny = GetCurrencyRate(walutaCeny, request.CurrencyRates, request.OperationDate);
            decimal kursWalutyWBazie = GetCurrencyRate(result.Currency, request.CurrencyRates, request.OperationDate);
            decimal kursWalutyDokumentu = GetCurrencyRate(request.Currency, request.CurrencyRates, request.OperationDate);


            // Only the document rate is checked, because it is the one used as a divisor.
            if (kursWalutyDokumentu == 0)
            {
                throw new Exception("Zły kurs");
            }


            if (request.Gross)
            {
                // Card price is converted to the base currency, rounded, gross-ed up if needed,
                // divided into the document currency and rounded. Example: 100 × 4 = 400, × 1.23 =
                // 492, ÷ 4 = 123.00.
                result.BasePrice = cenaZKartotekiTowaru * kursWalutyCeny;
                result.BasePrice = Math.Round(result.BasePrice, roundDigits, MidpointRounding.AwayFromZero);
                result.BasePrice = result.BasePrice * (1 + stawkaVAT);
                result.BasePrice = result.BasePrice / kursWalutyDokumentu;
                result.BasePrice = Math.Round(result.BasePrice, roundDigits, MidpointRounding.AwayFromZero);
            }
            else
            {
                result.BasePrice = cenaZKartotekiTowaru * kursWalutyCeny;
                result.BasePrice = result.BasePrice / kursWalutyDokumentu;
                result.BasePrice = Math.Round(result.BasePrice, roundDigits, MidpointRounding.AwayFromZero);
            }

            if (!ceneZmienionoRecznie)
            {
                // VAT is added or removed only when the price type's gross flag differs from the
                // request's. Example: net 100 at rate 1 with 23% VAT on a gross request gives
                // 123.00.
                if (!priceType.IsGross && request.Gross)
                {
                    result.Price = result.Price * kursWalutyWBazie;
                    result.Price = Math.Round(result.Price, roundDigits, MidpointRounding.AwayFromZero);
                    result.Price = result.Price * (1 + stawkaVAT);
                    result.Price = result.Price / kursWalutyDokumentu;
                    result.Price = Math.Round(result.Price, roundDigits, MidpointRounding.AwayFromZero);
                }
                else if (priceType.IsGross && !request.Gross)
                {
                    result.Price = result.Price * kursWalutyWBazie;
                    result.Price = Math.Round(result.Price, roundDigits, MidpointRounding.AwayFromZero);
                    result.Price = result.Price / (1 + stawkaVAT);
                    result.Price = result.Price / kursWalutyDokumentu;
                    result.Price = Math.Round(result.Price, roundDigits, MidpointRounding.AwayFromZero);
                }
                else
                {
                    result.Price = result.Price * kursWalutyWBazie;
                    result.Price = result.Price / kursWalutyDokumentu;
                    result.Price = Math.Round(result.Price, roundDigits, MidpointRounding.AwayFromZero);
                }

                result.Currency = request.Currency;
                // The per-base-unit price is scaled to the chosen unit after rounding. A
                // hand-entered price never reaches this step, so it is not scaled.
                result.Price = result.Price * jednostkaMiary.UnitConverter;
            }


            if (discount != null && discount.Currency == "%")
            {
                // A percent quantity discount adds percentage points, e.g. 5 + 3 = 8.
                result.Discount += discount.Value;
            }

            //Cena po rabacie

            result.PriceWithDiscount = result.Price * (1 - result.Discount / 100);
            // Discount is a percentage, so Price 200 with Discount 10 gives 180.
            if (roundValues)
            {
                result.PriceWithDiscount = Math.Round(result.PriceWithDiscount, roundDigits, MidpointRounding.AwayFromZero);
            }

            if (discount != null && discount.Currency != "%")
            {
                // An amount discount is converted from its own currency into document currency,
                // e.g. 10 × 4 ÷ 1 = 40. It is subtracted after the percent discount.
                decimal discountCurrencyRate = GetCurrencyRate(discount.Currency, request.CurrencyRates, request.OperationDate);
                decimal discountInCurrentCurrency = discount.Value * discountCurrencyRate / kursWalutyDokumentu;
                result.PriceWithDiscount -= discountInCurrentCurrency;

                if (CalculateDiscountToPrice())
                {
                    result.PriceWithDiscount = Math.Round(result.PriceWithDiscount, roundDigits, MidpointRounding.AwayFromZero);
                }
            }

            // A large amount discount can push the price below zero, so it is clamped to 0.
            if (result.PriceWithDiscount < 0)
            {
                result.PriceWithDiscount = 0;
            }

            if (request.PriceWithDiscount.HasValue)
            {
                // A price after discount given in the request overrides everything computed above;
                // the discount percentage is then derived from it.
                result.PriceWithDiscount = request.PriceWithDiscount.Value;
            }

            if (result.Price != 0)
            {
                // Discount is back-computed and rounded to 2 places, e.g. (200 − 170) × 100 ÷ 200
                // = 15.00. A zero Price keeps the earlier discount to avoid dividing by zero.
                result.Discount = Math.Round((result.Price - result.PriceWithDiscount) * 100 / result.Price, 2, MidpointRounding.AwayFromZero);
            }

            // Totals are computed from the final price fields, with the document rate and rounding
            // digits used above.
            RecalculateValues(request.Quantity, stawkaVAT, kursWalutyDokumentu, roundDigits, request.Gross, ref result);
            return result;
        }
    }
}
