/*
 * Collects VAT rate ids with their values, then asks the injected document calculator to compute
 * VAT over them. Callers clear the list, push each position, and then request VAT by one of two
 * methods. The two methods build the same request and differ only in the sum-of-positions flag.
 * Pushed positions stay in the list until Clear is called.
 */
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.Handel.Interfaces.DTO.VAT;
using Sage.PL.Handel.Interfaces.HmfInterop;
using System;
using System.Collections.Generic;

namespace Sage.PL.Forte.Handel.Sale.Services
{
    public class VatRatesSequentialCalculator : IVatRatesSequentialCalculator
    {
        #region Private data        
        private readonly IHmfDocumentCalculator hmfCalculator;
        /// <summary>
        /// Duplicate rate ids are kept as separate entries.
        /// </summary>
        private List<VatCalculationRequestPosition> currentVatRateIdsAndValues = new List<VatCalculationRequestPosition>();
        #endregion
        #region IVatRatesSequentialCalculator Implementation
        public VatRatesSequentialCalculator(IHmfDocumentCalculator hmfDocumentCalculator)
        {
            hmfCalculator = hmfDocumentCalculator;
        }
        public void Clear()
        {
            currentVatRateIdsAndValues.Clear();
        }

        /// <summary>
        /// Only appends: nothing here merges entries or validates ids.
        /// </summary>
        public void PushVatRate(int vatRateId, decimal priceValue)
        {
            currentVatRateIdsAndValues?.Add(new VatCalculationRequestPosition() { VatRateId = vatRateId, Value = priceValue });
        }

        /// <summary>
        /// A null currencyRate becomes 1, so for example null yields CurrencyRate 1.
        /// </summary>
        public VatCalculationResult GetVatByAggregateMethod(decimal? currencyRate, bool isGross)
        {
            VatCalculationRequest vatCalculationRequest = new VatCalculationRequest()
            {
                IsGross = isGross,
                CurrencyRate = currencyRate.HasValue ? currencyRate.Value : Decimal.One,
                SumOfPositionsCalculationMethod = false,
                Positions = currentVatRateIdsAndValues,
            };
            return hmfCalculator.CalculateVate(vatCalculationRequest);
        }
        /// <summary>
        /// Sets the sum-of-positions flag to true, where the aggregate method sets it to false.
        /// </summary>
        public VatCalculationResult GetVatByPostionSumMethod(decimal? currencyRate, bool isGross)
        {
            VatCalculationRequest vatCalculationRequest = new VatCalculationRequest()
            {
                IsGross = isGross,
                CurrencyRate = currencyRate.HasValue ? currencyRate.Value : Decimal.One,
                SumOfPositionsCalculationMethod = true,
                Positions = currentVatRateIdsAndValues,
            };
            return hmfCalculator.CalculateVate(vatCalculationRequest);
        }
        
        #endregion
    }
}
