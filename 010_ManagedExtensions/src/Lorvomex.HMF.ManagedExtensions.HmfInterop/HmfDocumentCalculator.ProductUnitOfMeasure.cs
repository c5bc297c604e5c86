/*
 * Matches a requested unit name against a product's base unit and its two extra units, returning
 * the unit's name, a type code of 1, 2 or 3 and its conversion factor.
 */
using System;
using Sage.PL.Handel.Interfaces.HmfInterop;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
  public partial class HmfDocumentCalculator : IHmfDocumentCalculator
  {
    ProductUnitOfMeasure GetProductUnitOfMeasure(dynamic xProduct, string unitOfMeasure)
    {
      ProductUnitOfMeasure result = new ProductUnitOfMeasure();
      string defaultUnit = xProduct.jm;
      string first = xProduct.jmDod1;
      string second = xProduct.jmDod2;
      // Exact string comparison, checked in this order, so if two unit names are equal the earlier
      // one wins.
      if (defaultUnit == unitOfMeasure)
      {
        result.Name = defaultUnit;
        result.Type = 1;
        result.UnitConverter = 1;
      }
      else if (first == unitOfMeasure)
      {
        result.Name = first;
        result.Type = 2;
        result.UnitConverter = Convert.ToDecimal((double)xProduct.przelJmDod1);
      }
      else if (second == unitOfMeasure)
      {
        result.Name = second;
        result.Type = 3;
        result.UnitConverter = Convert.ToDecimal((double)xProduct.przelJmDod2);
      }
      else
      {
        // No match returns early, skipping the factor check below.
        return GetDefaultUnitOfMeasure(xProduct);
      }
      // A stored factor of 0 or less becomes 1.
      if (result.UnitConverter <= 0)
      {
        result.UnitConverter = 1;
      }
      return result;
    }
  }
}
