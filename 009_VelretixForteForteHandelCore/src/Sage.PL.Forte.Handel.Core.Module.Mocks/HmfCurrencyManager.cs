/*
 * Exposes currency-rate lookups, rate history and rate setting. Every method throws
 * NotImplementedException without reading its arguments, so no rate is produced or stored.
 * Optional defaults such as bSave = true or a null dtDate make no difference, since every body is
 * the same throw.
 */
using System;
using Sage.PL.Handel.Interfaces.HmfInterop;

namespace Sage.PL.Forte.Handel.Core.Module.Mocks
{
    public class HmfCurrencyManager : IHmfCurrencyManager
    {
        public double GetCurrencyRate(string pstrKod, bool bSave)
        {
            throw new NotImplementedException();
        }

        public double GetCurrencyRateForDate(string pstrKod, bool bNowy = true, DateTime? dtDate = null, bool bSave = true)
        {
            throw new NotImplementedException();
        }

        public double GetCurrencyRateWithoutFactor(string pstrKod, bool bSave = true)
        {
            throw new NotImplementedException();
        }

        public double GetCurrencyRateWithoutFactorForDate(string pstrKod, bool bNowy = true, DateTime? dtDate = null, bool bSave = true, bool bShowMsg = true)
        {
            throw new NotImplementedException();
        }

        public double GetCurrencyRateWithoutFactorForDateForceDialog(string pstrKod, bool bNowy = true, DateTime? dtDate = null, bool bSave = true, bool bShowMsg = true)
        {
            throw new NotImplementedException();
        }

        public double GetExchangeRate(string pstrKod, DateTime? dtDate = null)
        {
            throw new NotImplementedException();
        }

        public double GetExchangeRateWithoutFactor(string pstrKod, DateTime? dtDate = null)
        {
            throw new NotImplementedException();
        }

        public bool GetRateHistory(string lpcszWaluta)
        {
            throw new NotImplementedException();
        }

        public int SetCurrencyRate(long dwTyp, string lpcszWaluta, DateTime dtDate, double dKurs)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This GetExchangeRate overload is chosen when dates, document type and base type are
        /// passed, and it throws just like the two-argument form.
        /// </summary>
        public double GetExchangeRate(string currency, DateTime? operationDate, DateTime? issueDate, string documentType,  short baseType)
        {
            throw new NotImplementedException();
        }

        public double ChooseCurrencyRate(string currency)
        {
            throw new NotImplementedException();
        }
    }
}
