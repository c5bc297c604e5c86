/*
 * Finds the quantity discount for a product at a given quantity. It first loads active BUpustIlosc
 * records for the product's id. If none applies, it loads the records for the product's Rodzaj id
 * instead. It returns the best match as a QuantityDiscount, or null if nothing applies.
 */
using System;
using System.Linq;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
    public partial class HmfDocumentCalculator : Sage.PL.Handel.Interfaces.HmfInterop.IHmfDocumentCalculator
    {
        private QuantityDiscount GetQuantityDiscount(dynamic xProduct, decimal Quantity)
        {
            // The quantity becomes a double so it can be compared with each record's ilosc.
            double quantityValue = Convert.ToDouble(Quantity);
            dynamic xDiscounts = xFactory.NewObject("BUpustIlosc");
            dynamic xUpustParams = xFactory.NewObject("XUpustParams");
            xUpustParams.przedmiot = xProduct.id;
            xUpustParams.aktywny = 1;
            xDiscounts.Load(xUpustParams);

            double qValue = 0.0;
            double res_rabat = 0.0;
            string pWaluta = "";
            bool found = false;
            // Items are indexed from 1 to Count() inclusive. The loop keeps the record with the
            // largest ilosc that does not exceed the quantity, and a later record wins a tie. For
            // example, with quantity 25 and ilosc values 10, 50 and 20, the record with 20 is
            // chosen. Because qValue starts at 0, a negative ilosc never matches.
            for (int i = 1; i <= xDiscounts.Count(); i++)
            {
                dynamic xQd = xDiscounts.Item(i);
                if (xQd.ilosc >= qValue)
                {
                    if (xQd.ilosc <= quantityValue)
                    {
                        qValue = xQd.ilosc;
                        pWaluta = xQd.waluta;
                        res_rabat = xQd.wartosc;
                        found = true;
                    }
                }
            }

            // This fallback runs only when no product-level record matched, so qValue is still 0
            // here.
            if (!found)
            {
                xDiscounts = xFactory.NewObject("BUpustIlosc");
                xUpustParams = xFactory.NewObject("XUpustParams");
                xUpustParams.rodzPrzed = xProduct.Rodzaj.id;
                xUpustParams.aktywny = 1;
                xDiscounts.Load(xUpustParams);
                for (int i2 = 1; i2 <= xDiscounts.Count(); i2++)
                {
                    dynamic xQD2 = xDiscounts.Item(i2);
                    if (xQD2.ilosc >= qValue)
                    {
                        if (xQD2.ilosc <= quantityValue)
                        {
                            qValue = xQD2.ilosc;
                            pWaluta = xQD2.waluta;
                            res_rabat = xQD2.wartosc;
                            found = true;
                        }
                    }
                }
            }

            if (found)
            {
                QuantityDiscount res = new QuantityDiscount();
                res.Currency = pWaluta;
                res.Value = Convert.ToDecimal(res_rabat);
                return res;
            }

            // Null means neither the product nor its Rodzaj had a threshold at or below the
            // quantity.
            return null;
        }
    }
}
