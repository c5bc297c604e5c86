/*
 * Reads unit fields from a dynamically typed product object. One method picks the default unit
 * with its type and converter, and the other lists the non-blank unit names in jm, jmDod1, jmDod2
 * order.
 */
using System;
using System.Collections.Generic;
using Sage.PL.Handel.Interfaces.HmfInterop;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
    public partial class HmfDocumentCalculator : IHmfDocumentCalculator
    {
        private ProductUnitOfMeasure GetDefaultUnitOfMeasure(dynamic xProduct)
        {
            var result = new ProductUnitOfMeasure();

            string jm = xProduct.jm;
            string jmDod1 = xProduct.jmDod1;
            string jmDod2 = xProduct.jmDod2;

            // A jmDomyslna of 0 or 1 selects jm with converter 1, and 2 selects jmDod1. Any other
            // value, such as 3 or 7, falls through to jmDod2.
            if (xProduct.jmDomyslna == 1 || xProduct.jmDomyslna == 0)
            {
                result.Name = jm;
                result.Type = 1;
                result.UnitConverter = 1;
            }
            else if (xProduct.jmDomyslna == 2)
            {
                result.Name = jmDod1;
                result.Type = 2;
                result.UnitConverter = Convert.ToDecimal((double) xProduct.przelJmDod1);
            }
            else
            {
                result.Name = jmDod2;
                result.Type = 3;
                result.UnitConverter = Convert.ToDecimal((double) xProduct.przelJmDod2);
            }

            // A zero or negative converter, for example a przelJmDod1 of 0, becomes 1, so the
            // returned converter is always positive.
            if (result.UnitConverter <= 0)
                result.UnitConverter = 1;

            return result;
        }

        private List<string> GetUnitsOfMeasurement(dynamic xProduct)
        {
            var result = new List<string>();

            string jm = xProduct.jm;
            string jmDod1 = xProduct.jmDod1;
            string jmDod2 = xProduct.jmDod2;

            // Blank names are skipped, so the list can be empty, but duplicate names are kept.
            if (string.IsNullOrWhiteSpace(jm) == false)
                result.Add(jm);

            if (string.IsNullOrWhiteSpace(jmDod1) == false)
                result.Add(jmDod1);

            if (string.IsNullOrWhiteSpace(jmDod2) == false)
                result.Add(jmDod2);

            return result;
        }
    }
}
