/*
 * Computes the individual discount for one document position. Discount records for the product and
 * contractor are loaded through xFactory, one is chosen by subtype priority, and the result is
 * updated either with a percentage discount or with a fixed price.
 */
using System;
using System.Linq;
using Sage.PL.Forte.Handel.Core.Module.Interop;
using Sage.PL.Handel.BusinessLayer;
using Sage.PL.Handel.BusinessLayer.Entities.Pricing;
using Sage.PL.Handel.BusinessLayer.Entities.SellingProcess;
using Sage.PL.Handel.Interfaces;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Interfaces.DTO.HMF;
using Lorvomex.Common.DAL;
using System.Windows;
using Sage.PL.Common.Module;
using Sage.PL.CMNLibs.Interfaces;
using Sage.PL.Forte.Handel.DAL.Entities;
using Sage.PL.Handel.Interfaces.DTO.Calculations;
using Sage.PL.Handel.Interfaces.DTO.Pricings;
using Lorvomex.Common.Defs;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
	/// <summary>
	/// Implementacja narzędzia wykonującego wyliczenia wykorzystywane przez procesy HMF.
	/// </summary>
	public partial class HmfDocumentCalculator : IHmfDocumentCalculator
	{
		/// <summary>
		/// Leaves result unchanged for products of type 2 and for a missing or zero-id contractor.
		/// </summary>
		private void CalculateDiscountToProductPrice(SellingPriceType priceType, dynamic xProduct, dynamic xContractor, decimal unitConverter, ref PositionRecalculationResult result)
		{
			//Sprawdzenie czy produkt jest usługą
			if (xProduct.typ == 2) return;

			//Sprawdzenie czy nie ma wyboru w kontrahencie
			if (xContractor == null || xContractor.id == 0) return;

			dynamic xDiscounts = xFactory.NewObject("BUpustIndyw");
			dynamic xFactoryParams = xFactory.NewObject("XUpustParams");
			dynamic pParametry = xFactory.parametry.parametry;
			dynamic pValue = pParametry.PobierzParametr("1208");
			// True only when param_dw1 of parameter 1208 equals 1; it decides below whether the
			// contractor rebate adds to a found discount.
			bool bUseIndividualDiscount = (bool)(pValue.param_dw1 == 1);
			xFactoryParams.subtyp = 7;
			xFactoryParams.Przedmiot = xProduct.id;
			xFactoryParams.rodzPrzed = xProduct.Rodzaj.id;
			xFactoryParams.Podmiot = xContractor.id;
			xFactoryParams.rodzPodm = xContractor.Rodzaj.id;
			xFactoryParams.aktywny = 1;
			xDiscounts.Load(xFactoryParams);

			decimal pUpust = 0;
			string pCurrency = "";
			int t;
			int n = 0;
			if (xDiscounts.Count() > 0)
			{
				// Find returns a positive index on a match, so subtypes are tried in the order 3,
				// 5, 4, 6 and the first hit wins; n stays 0 if none matches.
				if ((t = xDiscounts.Find("subtyp=3")) > 0) n = t;
				else
					if ((t = xDiscounts.Find("subtyp=5")) > 0) n = t;
				else
					if ((t = xDiscounts.Find("subtyp=4")) > 0) n = t;
				else
					if ((t = xDiscounts.Find("subtyp=6")) > 0) n = t;
			}
			if (n > 0)
			{
				pUpust = Convert.ToDecimal((double)xDiscounts.item[n].wartosc);
				pCurrency = xDiscounts.item[n].waluta;
			}

			if (pUpust > 0)
			{
				if (pCurrency == "%")
				{
					result.Discount = pUpust;
				}
				else
				{
					if (priceType.IsGross)
					{
						decimal pStVat = Convert.ToDecimal((double)xProduct.StVat.Wartosc);
						// A fixed amount becomes a gross price, e.g. 100 with StVat 0.23 gives
						// 123.
						result.Price = pUpust * (1 + pStVat);
					}
					else
					{
						result.Price = pUpust;
					}
					result.PriceWithDiscount = result.Price;
					result.Discount = 0;

					result.Currency = pCurrency;
				}
			}

			// Without the flag, Rabat is used only when no discount was set.
			if (xContractor != null && (bUseIndividualDiscount || result.Discount == 0))
			{
				result.Discount += Convert.ToDecimal((double)xContractor.Rabat);
			}
			// A 10 percent discount multiplies PriceWithDiscount by 0.9; with pUpust 0 it stays
			// unchanged.
			result.PriceWithDiscount *= (1 - (pUpust / 100));
			return;
		}
	}
}
