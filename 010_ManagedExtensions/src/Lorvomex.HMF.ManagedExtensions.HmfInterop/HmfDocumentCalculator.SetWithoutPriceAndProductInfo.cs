/*
 * Prices a set product by pricing each component as its own position and summing the results into
 * the set's price, discount and discounted price. Each component request is a copy of the set's
 * request with the price fields cleared, so RecalculatePosition prices it from scratch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CSharp.RuntimeBinder;
using Sage.PL.Handel.Interfaces.DTO.Pricings;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
    public partial class HmfDocumentCalculator : Sage.PL.Handel.Interfaces.HmfInterop.IHmfDocumentCalculator
    {

        public void RecalculateSetWithoutPricePositions(dynamic xProduct, PositionRecalculationRequest request, ref PositionRecalculationResult result)
        {
            result.ElementsCalculationResult = new List<PositionRecalculationResult>();

            decimal sumNetto = 0, sumGross = 0;

            int i = 1;
            // Components are indexed from 1, so the loop runs up to and including Count.
            while (i <= xProduct.ZestawTw.Count())
            {
                var newRequest = request.Copy();

                var item = xProduct.ZestawTw.Item(i);
                int? productId = (int?)item.towar.id;
                decimal quantity = Convert.ToDecimal((double)item.Ilosc);

                newRequest.ProductId = productId;
                newRequest.Quantity = quantity * request.Quantity;
                newRequest.Price = null;
                newRequest.Discount = null;
                newRequest.PriceWithDiscount = null;

                var componentResult = RecalculatePosition(newRequest);

                result.ElementsCalculationResult.Add(componentResult);

                sumNetto += componentResult.Price * quantity;
                sumGross += componentResult.PriceWithDiscount * quantity;
                i++;
            }

            result.Price = sumNetto;
            // With a zero net sum, Discount keeps its incoming value instead of dividing by zero.
            if (sumNetto != 0)
            {
                // Gives the discount as a percentage, e.g. net 200 and discounted 150 give (50 *
                // 100) / 200 = 25.
                result.Discount = (sumNetto - sumGross) * 100 / sumNetto;
            }
            result.PriceWithDiscount = sumGross;
        }

        public Sage.PL.Handel.Interfaces.DTO.Products.DocumentProductInfoDTO GetPositionProductInfo(int productId)
        {
            var xProduct = GetXProductById(productId);
            return GetProductInfo(xProduct);
        }
    }
}
