/*
 * Recomputes the stored VAT summary from scratch on every run, from whatever rows are passed in.
 */
using System.Collections.Generic;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.SaleDocuments.Details
{
    public partial class VatRatesViewModel
    {
        #region Private methods

        /// <summary>
        ///     Przelicza podsumowanie VAT: stawki i wartości wierszy idą do kalkulatora,
        ///     metodą sumy pozycji (CalculateVatMethod == 1) albo metodą zbiorczą.
        /// </summary>
        private void recalculateSummaries(object parameter)
        {
            // Clearing first keeps rows from an earlier run from being counted again.
            sequentialVatRatesCalculator.Clear();

            // Any other parameter, including null, leaves the calculator empty, so the result is
            // computed from no rows.
            if (parameter is IEnumerable<VatRatesViewModel> rows)
            {
                foreach (var row in rows)
                {
                    sequentialVatRatesCalculator.PushVatRate(row.VatRateId, row.Value);
                }
            }

            // Any value other than 1, such as 0 or 2, selects the aggregate method.
            currentCalculationResult = CalculateVatMethod == 1
                ? sequentialVatRatesCalculator.GetVatByPostionSumMethod(CurrencyRate, IsGross)
                : sequentialVatRatesCalculator.GetVatByAggregateMethod(CurrencyRate, IsGross);

            VatRecalculationUnlocked = false;
        }

        #endregion Private methods
    }
}
