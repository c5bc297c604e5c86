/*
 * Looks up a product's price-list price through a dynamically created "BCkPoz" calculator object,
 * filling its parameter object from the product, contractor, department, date and quantity, then
 * running Oblicz. When the calculator yields rows and flags a price-list match, a positive price,
 * discount and currency are copied into result. The same request is also built as
 * PriceCalculationParameters and passed to priceService.GetPrice.
 */
using Dynamic = System.Dynamic;
using Sage.PL.Handel.Interfaces;
using Sage.PL.Handel.Interfaces.DTO.Pricings;
using Sage.PL.Handel.Interfaces.HmfInterop;
using System;
using System.Linq;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
    /// <summary>
    /// Класс расчета цены на документе
    /// </summary>
    public partial class HmfDocumentCalculator : IHmfDocumentCalculator
    {
        /// <summary>
        /// Возвращает цену из прайслиста
        /// </summary>
        private bool GetPriceFromPriceList(int priceType, dynamic product, decimal quantity, dynamic contractor, int departmentId, DateTime date, decimal unitConverter, bool usePeriodPricing, ref PositionRecalculationResult result)
        {
            // Stays false unless a price-list entry is matched, and then result is left untouched.
            var answer = false;

            dynamic priceCalculator = xFactory.NewObject("BCkPoz");

            dynamic paramsObject = priceCalculator.Params();

            //тип прайслиста
            paramsObject.typ = priceType;

            //товар
            paramsObject.idtw = product.id;
            paramsObject.idrtw = product.Rodzaj.id;

            // Without a contractor, 0 is sent for both the contractor id and kind id.
            paramsObject.idkh = contractor != null ? contractor.id : 0;
            paramsObject.idrkh = contractor != null ? contractor.Rodzaj.id : 0;

            paramsObject.dzial = departmentId;
            // The calculator takes the flag as 0 or 1, not as a bool.
            paramsObject.okres = usePeriodPricing ? 1 : 0;
            paramsObject.data = date.ToString("yyyy-MM-dd");
            paramsObject.twCena = 1;
            paramsObject.ilosc = Convert.ToDouble(quantity);

            priceCalculator.Oblicz(paramsObject);

            if (priceCalculator.Count() > 0 && paramsObject.cennikowy != 0)
            {
                answer = true;

                // A matched entry with a zero or negative price still returns true but leaves
                // result unchanged.
                if (paramsObject.cena > 0)
                {
                    // The calculator returns doubles, so they are cast before conversion to
                    // decimal.
                    result.Price = Convert.ToDecimal((double)paramsObject.cena);
                    result.Discount = Convert.ToDecimal((double)paramsObject.rabat);
                    result.Currency = paramsObject.waluta;
                }
            }
            
            var description = new PriceCalculationParameters();
            description.PriceTypeId = (short)priceType;
            description.ProductId = product.id;
            description.ProductKindId = product.Rodzaj.id;
            description.ContractorId = contractor != null ? contractor.id : 0;
            description.ContractorKindId = contractor != null ? contractor.Rodzaj.id : 0;
            description.DepartmentId = departmentId;
            description.Date = date;
            description.IncludeProductPrice = true;
            description.Amount = quantity;
            description.UsePeriodPricing = true;
            priceService.GetPrice(description);

            // True means only that the calculator reported a price-list match.
            return answer;
        }
    }
}
