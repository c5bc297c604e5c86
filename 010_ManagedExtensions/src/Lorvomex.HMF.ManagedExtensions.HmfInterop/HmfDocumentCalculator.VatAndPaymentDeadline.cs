/*
 * Computes VAT for a document's positions and works out a payment deadline for a sale document.
 * CalculateVate chooses between two strategies: one groups positions by VAT rate before computing,
 * and the other computes each position separately. Both strategies build result positions holding
 * either a gross or a net amount. Each then passes every position through CalculateVatPosition,
 * which fills in the other amounts in both currencies. Finally each strategy sums the rounded
 * position values into document totals.
 */
using Sage.PL.Handel.Interfaces.DTO.VAT;
using Sage.PL.Handel.Interfaces.HmfInterop;
using System;
using System.Linq;

#pragma warning disable 1591

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
    public partial class HmfDocumentCalculator : IHmfDocumentCalculator
    {
        public VatCalculationResult CalculateVate(VatCalculationRequest request)
        {
            // A missing position list yields a freshly constructed result and nothing is computed.
            if (request.Positions == null)
                return new VatCalculationResult();

            // An explicit flag in the request wins, and false selects the aggregate method. When
            // the flag is null, the choice falls back to the stored parameter "1050".
            bool aggregateMethod = request.SumOfPositionsCalculationMethod.HasValue
                ? !request.SumOfPositionsCalculationMethod.Value
                : xFactory.parametry.parametry.PobierzParametr("1050").param_dw1 == 1;

            if (aggregateMethod)
                return CalculateVateByAggregateMethod(request);
            else
                return CalculateVateByPositionSumMethod(request);
        }

        private VatCalculationResult CalculateVateByAggregateMethod(VatCalculationRequest request)
        {
            #region Init
            var result = new VatCalculationResult();
            if (request.IsGross)
            {
                // Summing values per rate before rounding means VAT is rounded once per rate. For
                // example, two net positions of 0.02 at 0.23 give 0.04 × 0.23 = 0.0092, which
                // rounds to 0.01. The per-position method would give 0.00 for each.
                result.Positions = request.Positions
                    .GroupBy(p => p.VatRateId)
                    .Select(g => new VatCalculationResultPosition()
                    {
                        VatRateId = g.Key,
                        ValueGross = g.Sum(p => p.Value)
                    }).ToList();
            }
            else
            {
                result.Positions = request.Positions
                    .GroupBy(p => p.VatRateId)
                    .Select(g => new VatCalculationResultPosition()
                    {
                        VatRateId = g.Key,
                        ValueNet = g.Sum(p => p.Value)
                    }).ToList();
            }
            #endregion

            #region CalculateVatPositions
            // With an empty position list, no position is calculated, so the zero-rate check never
            // runs and all totals are zero.
            foreach (var item in result.Positions)
            {
                CalculateVatPosition(item, request.IsGross, request.CurrencyRate);
            }
            #endregion

            #region Summaries
            // Totals add already-rounded position values, so they always equal the sum of the
            // listed positions.
            result.VatValue = result.Positions.Sum(p => p.ValueVat);
            result.ValueGross = result.Positions.Sum(p => p.ValueGross);
            result.ValueNet = result.Positions.Sum(p => p.ValueNet);
            #endregion

            return result;
        }

        private VatCalculationResult CalculateVateByPositionSumMethod(VatCalculationRequest request)
        {
            #region Init
            var result = new VatCalculationResult();
            if (request.IsGross)
            {
                result.Positions = request.Positions
                    .Select(p => new VatCalculationResultPosition()
                    {
                        VatRateId = p.VatRateId,
                        ValueGross = p.Value
                    }).ToList();
            }
            else
            {
                result.Positions = request.Positions
                    .Select(p => new VatCalculationResultPosition()
                    {
                        VatRateId = p.VatRateId,
                        ValueNet = p.Value
                    }).ToList();
            }
            #endregion

            #region CalculateVatPositions
            foreach (var item in result.Positions)
            {
                CalculateVatPosition(item, request.IsGross, request.CurrencyRate);
            }
            #endregion

            #region Summaries
            result.VatValue = result.Positions.Sum(p => p.ValueVat);
            result.ValueGross = result.Positions.Sum(p => p.ValueGross);
            result.ValueNet = result.Positions.Sum(p => p.ValueNet);
            #endregion

            return result;
        }

        private void CalculateVatPosition(VatCalculationResultPosition position, bool gross, decimal currencyRate)
        {
            // A zero rate would make the conversion back from the home currency divide by zero.
            if (currencyRate == 0) throw new Exception("Zły kurs");

            #region Init
            decimal taxRate = 0;
            // A rate id of zero or less is never looked up and leaves the tax rate at 0, so the
            // position carries no VAT.
            if (position.VatRateId > 0)
            {
                var vatRate = GetXVatRateById(position.VatRateId);
                if (vatRate == null) throw new Exception("Niepoprawna stawka VAT");
                taxRate = Convert.ToDecimal((double)vatRate.wartosc);
            }
            #endregion

            #region CalculateVat
            // VAT is always computed on the home-currency amount and then converted back. For
            // example, gross 123.00 at rate 1 and tax 0.23 gives VAT 123 × 0.23 / 1.23 = 23.00 and
            // net 100.00.
            if (gross)
            {
                position.ValueGross = Math.Round(position.ValueGross, 2);
                position.ValueGrossPL = Math.Round(position.ValueGross * currencyRate, 2);
                position.ValueVat = Math.Round((position.ValueGrossPL * taxRate) / (1 + taxRate), 2);
                position.ValueNetPL = position.ValueGrossPL - position.ValueVat;
                // With no VAT, the foreign net is copied from the foreign gross instead of being
                // converted back through the rate.
                if (position.ValueVat == 0)
                {
                    position.ValueNet = position.ValueGross;
                    return;
                }
                position.ValueNet = Math.Round(position.ValueNetPL / currencyRate, 2);
            }
            else
            {
                position.ValueNet = Math.Round(position.ValueNet, 2);
                // For example, net 100 at rate 4.5 gives a home net of 450.00, VAT of 103.50 at
                // 0.23, a home gross of 553.50 and a foreign gross of 553.50 / 4.5 = 123.00.
                position.ValueNetPL = Math.Round(position.ValueNet * currencyRate, 2);
                position.ValueVat = Math.Round(position.ValueNetPL * taxRate, 2);
                position.ValueGrossPL = position.ValueNetPL + position.ValueVat;
                if (position.ValueVat == 0)
                {
                    position.ValueGross = position.ValueNet;
                    return;
                }
                position.ValueGross = Math.Round(position.ValueGrossPL / currencyRate, 2);
            }
            #endregion
        }

        public DateTime CalculateSaleDocumentPaymentDeadline(
            DateTime? saleDate,
            DateTime? issueDate,
            int PaymentDelay)
        {
            // The issue date takes precedence over the sale date, and the current local time is
            // used only when both are null. A negative delay moves the deadline earlier.
            return (issueDate ?? saleDate ?? DateTime.Now).AddDays(PaymentDelay);
        }

        #region Subtypes
        internal class ProductUnitOfMeasure
        {
            public string Name { get; set; }
            public int Type { get; set; }
            public decimal UnitConverter { get; set; }
        }

        internal class QuantityDiscount
        {
            public string Currency { get; set; }
            public decimal Value { get; set; }
        }
        #endregion
    }
}
