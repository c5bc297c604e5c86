/*
 * Builds product details and currency rates for document calculation. GetXProductById loads a
 * product object through xFactory by id, and GetProductInfo copies its late-bound fields into a
 * DTO. GetCurrencyRate checks a caller-supplied rate list before querying currencyManager.
 */
namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
    using Sage.PL.Handel.Interfaces.DTO.Currency;
    using Sage.PL.Handel.Interfaces.DTO.Products;
    using Sage.PL.Handel.Interfaces.HmfInterop;
    using Sage.PL.HandelBusinessLayer.Enums;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class HmfDocumentCalculator : IHmfDocumentCalculator
    {
        /// <summary>
        /// Members of xProduct are bound at run time, so a wrong member name fails only when this
        /// runs.
        /// </summary>
        private DocumentProductInfoDTO GetProductInfo(dynamic xProduct)
        {
            return new DocumentProductInfoDTO
            {
                Id = xProduct.id,
                Name = xProduct.nazwa,
                Shortcut = xProduct.kod,
                ProductType = (ProductType)xProduct.typext,
                RecordUnitOfMeasurement = xProduct.jm,
                DefaultUnitOfMeasurement = GetDefaultUnitOfMeasure(xProduct).Name,
                UnitsOfMeasurement = GetUnitsOfMeasurement(xProduct),
                VatRateId = xProduct.stVat.id,
                IsPriceNegotiable = xProduct.negocjacjaCen,
                IsReverseCharge = xProduct.odwrotneObciazenie,
            };
        }

        private decimal GetCurrencyRate(string currency, List<CurrencyRate> currencyRates, DateTime date)
        {             
            // A null, empty or whitespace-only currency such as " " gets rate 1 without consulting
            // the list or the manager.
            if (string.IsNullOrWhiteSpace(currency))
            {
                return 1;
            }
            if (currencyRates != null)
            {
                // The match is case-sensitive, and only the first matching entry counts.
                var currencyRate = currencyRates.Where(c => c.Currency == currency).FirstOrDefault();
                if (currencyRate != null)
                {                    
                    return currencyRate.Rate;
                }
            }

            var convertedRate = Convert.ToDecimal(currencyManager.GetCurrencyRateWithoutFactorForDate(
                currency, false, date, true, true));
            // A zero rate from the first lookup triggers a retry with the second argument set to
            // true; if that also yields zero, zero is returned.
            if (convertedRate == 0)
            {
                convertedRate = Convert.ToDecimal(currencyManager.GetCurrencyRateWithoutFactorForDate(
                    currency, true, date, true, true));
            }

            return convertedRate;
        }

        private dynamic GetXProductById(int productId)
        {
            dynamic xProductKey = xFactory.NewObject("XParams");
            xProductKey.id = productId;            
            return xFactory.GetObject("BTowar", xProductKey);
        }
    }
}
