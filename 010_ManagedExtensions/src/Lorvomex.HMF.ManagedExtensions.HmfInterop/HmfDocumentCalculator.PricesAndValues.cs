/*
 * Computes a document position's prices and values: net, gross and VAT values in the position's
 * currency and in PL terms, the rounding precision from a product's zaokrCen setting, and
 * set-product totals. Set totals come from recalculating each component through
 * RecalculatePosition and summing the results. Every result is written into a
 * PositionRecalculationResult passed by ref.
 */
using Lorvomex.HMOI.ManagedExtensions.UmmOperations;
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.Handel.BusinessLayer.InteropObject;
using Sage.PL.Handel.Interfaces.Sales.DocumentPositionKind;
using Sage.PL.Handel.Interfaces.DTO.Pricings;
using Sage.PL.Handel.Interfaces.DTO.Currency;
using Sage.PL.Handel.Interfaces.DTO.Taxes;
using Sage.PL.Common.Tools.Maths;
using Lorvomex.HMF.ManagedExtensions.HMFOperations;
using Sage.PL.HMF.ManagedExtensions.HMFOperations.Documents;
using Sage.PL.Handel.Interfaces.GoodsWayBill.DocumentPositionKind;
using Sage.PL.Common.Interfaces.DTO.Warehouses;
using Sage.PL.Database.Interfaces;
using Sage.PL.Common.Interfaces.DAL;
using Lorvomex.HMF.ManagedExtensions.HMFOperations.BusinessKindsAndProcesses;
using Sage.PL.Handel.Interfaces.HMF;
using Lorvomex.HMF.ManagedExtensions.HmfInterop.BOTypes;
using Sage.PL.Handel.Interfaces;
using Lorvomex.Common.BusinessLogic.ClientServer.Controls.BindableCombobox;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.DTO.GoodsWayBill.Stocks.Selection;
namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
    public partial class HmfDocumentCalculator : IHmfDocumentCalculator
    {

        private void RecalculatePricesInCurrency(string currency, List<CurrencyRate> currencyRates,  ref PositionRecalculationResult result)
        {
        }

        private void RecalculatePriceToGross(ref PositionRecalculationResult result)
        {
        }

        /// <summary>
        /// PL prices are the currency prices multiplied by currencyRate. In gross mode the gross
        /// value comes first and net is derived from it; in net mode it is the reverse. Example in
        /// net mode: PriceWithDiscount 10, quantity 3, VAT 0.23, round 2 gives ValueNet 30.00 and
        /// ValueGross 36.90.
        /// </summary>
        private void RecalculateValues(decimal quantity, decimal vatRateValue, decimal currencyRate, int round, bool isGross, ref PositionRecalculationResult result)
        {
            result.PricePL = result.Price * currencyRate;
            result.PriceWithDiscountPL = result.PriceWithDiscount * currencyRate;
            if (isGross)
            {
                result.ValueGross = decimal.Round(result.PriceWithDiscount * quantity, round, MidpointRounding.AwayFromZero);
                
                // Strips VAT from the rounded gross value. For example, 123.00 at rate 0.23 gives
                // 100.00.
                result.ValueNet = decimal.Round((result.ValueGross / (1 + vatRateValue)), round, MidpointRounding.AwayFromZero);

                // Takes the VAT share out of a gross amount as gross × rate / (1 + rate), using
                // the PL price.
                result.ValueVatPL = decimal.Round((result.PriceWithDiscountPL * quantity * vatRateValue / (1 + vatRateValue)), round, MidpointRounding.AwayFromZero); ;

                // Unlike the other values, this one is rounded to a fixed two places rather than
                // to round.
                result.ValueNetPL = decimal.Round(result.ValueNet * currencyRate, 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                result.ValueNet = decimal.Round(result.PriceWithDiscount * quantity, round, MidpointRounding.AwayFromZero);
                result.ValueGross = decimal.Round((result.ValueNet * (1 + vatRateValue)), round, MidpointRounding.AwayFromZero);

                result.ValueVatPL = decimal.Round((result.PriceWithDiscountPL  * quantity * vatRateValue), round, MidpointRounding.AwayFromZero);

                result.ValueNetPL = decimal.Round(result.PriceWithDiscountPL * quantity, round, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Maps the product's zaokrCen code to a number of decimal places. For example, 0 gives 2
        /// and 6 gives 4.
        /// </summary>
        private int GetRound(dynamic xProduct)
        {
            int roundValue = xProduct.zaokrCen;
            if (roundValue > 4)
                roundValue = -(roundValue - 4);
            roundValue -= 2;
            return -roundValue;
        }


        /// <summary>
        /// For a set product, each component is recalculated as its own position, and the set price
        /// is the sum of each component's unit price multiplied by its per-set quantity. Example:
        /// components priced 10 (quantity 2, discounted to 9) and 5 (quantity 1) give Price 25,
        /// PriceWithDiscount 23 and Discount 8.
        /// </summary>
        private void RecalculateSetWithPricePositions(dynamic xProduct, PositionRecalculationRequest request, ref PositionRecalculationResult result)
        {
            result.ElementsCalculationResult = new List<PositionRecalculationResult>();
            decimal sumPrice = 0;
            decimal sumPriceWithDiscount = 0;
            int n = 1;
            // KompletTw is read with 1-based indexes, and Count() is evaluated again on every
            // pass.
            while (n <= xProduct.KompletTw.Count())
            {
                PositionRecalculationRequest req = request.Copy();

                dynamic xIlosc = xProduct.KompletTw.Item(n);
                req.ProductId = (int?)xIlosc.towar.id;

                decimal qty = Convert.ToDecimal((double)xIlosc.Ilosc);
                // Scales the component quantity by the number of sets ordered.
                req.Quantity = qty * request.Quantity;
                // Clears the set-level pricing so it is not carried over to the component request.
                req.Price = null;
                req.Discount = null;
                req.PriceWithDiscount = null;

                PositionRecalculationResult partialResult = RecalculatePosition(req);
                result.ElementsCalculationResult.Add(partialResult);
                sumPrice += (partialResult.Price * qty);
                sumPriceWithDiscount += (partialResult.PriceWithDiscount * qty);
                n++;
            }
            result.Price = sumPrice;
            // Guards the percentage calculation against division by zero; when sumPrice is zero,
            // Discount keeps whatever value it already had.
            if (sumPrice != 0.00m)
            {
                result.Discount =  ((sumPrice-sumPriceWithDiscount) * 100)/(sumPrice);
            }
            result.PriceWithDiscount = sumPriceWithDiscount;
        }
    }
}
