/*
 * Fetches host objects through xFactory: a contractor or a VAT rate by id, each by setting id on a
 * new "XParams" object passed to GetObject, and a VAT rate found by scanning the whole VAT rate
 * collection.
 */
using Sage.PL.Handel.Interfaces;
using Sage.PL.Handel.Interfaces.HmfInterop;
using System;
using System.Linq;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
    public partial class HmfDocumentCalculator : IHmfDocumentCalculator
    {
        dynamic GetXContractorById(int contractorId)
        {
            dynamic xBKontrahent = xFactory.NewObject("XParams");
            xBKontrahent.id = contractorId;
            return xFactory.GetObject("BKontrahent", xBKontrahent);
        }

        dynamic GetXVatRateById(int vatRateId)
        {
            dynamic xBStawkaVAT = xFactory.NewObject("XParams");
            xBStawkaVAT.id = vatRateId;
            return xFactory.GetObject("BStawkaVAT", xBStawkaVAT);
        }

        dynamic GetXVatRateNP()
        {
            dynamic xBStawkaVAT = xFactory.GetObject("BStawkaVAT");

            // The collection is read with 1-based indices, from 1 through Count() inclusive.
            for (int i = 1; i <= xBStawkaVAT.Count(); i++)
            {
                // Both czyNpNew and aktywny must equal 1; the first such item is returned.
                if (xBStawkaVAT.item(i).czyNpNew == 1 && xBStawkaVAT.item(i).aktywny == 1)
                    return xBStawkaVAT.item(i);
            }

            // Null means no item had both flags set.
            return null;
        }
    }
}
