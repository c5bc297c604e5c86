/*
 * Performs document calculations with fixed results. Payment deadlines echo the sale date, while
 * VAT, product info and position recalculation come back as freshly constructed objects.
 */
using System;
using Sage.PL.Handel.Interfaces.DTO.Pricings;
using Sage.PL.Handel.Interfaces.DTO.Products;
using Sage.PL.Handel.Interfaces.HmfInterop;

namespace Sage.PL.Forte.Handel.Core.Module.Mocks
{
    public class HmfDocumentCalculator : IHmfDocumentCalculator
    {
        /// <summary>
        /// issueDate and PaymentDelay are ignored: a delay of 14 still returns saleDate unchanged,
        /// and a null saleDate yields the current local time.
        /// </summary>
        public DateTime CalculateSaleDocumentPaymentDeadline(DateTime? saleDate, DateTime? issueDate, int PaymentDelay)
        {
            return saleDate ?? DateTime.Now;
        }

        public Sage.PL.Handel.Interfaces.DTO.VAT.VatCalculationResult CalculateVate(Sage.PL.Handel.Interfaces.DTO.VAT.VatCalculationRequest request)
        {
            return new Sage.PL.Handel.Interfaces.DTO.VAT.VatCalculationResult();
        }

        public DocumentProductInfoDTO GetPositionProductInfo(int productId)
        {
            return new DocumentProductInfoDTO(); // Return some mock data, as required
        }

        public PositionRecalculationResult RecalculatePosition(PositionRecalculationRequest request)
        {
            return new PositionRecalculationResult(); // Return some mock data, as required
        }        
    }
}
