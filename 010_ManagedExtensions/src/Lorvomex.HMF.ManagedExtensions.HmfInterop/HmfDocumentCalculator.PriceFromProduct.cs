/*
 * Copies a product's price for one price group into a position recalculation result.
 * GetPriceFromProduct maps the numeric group to one of the product's price properties. It reads
 * that property's amount and currency through dynamic binding and writes them into the result,
 * which is passed by reference. Whichever branch runs, it then sets the discounted price equal to
 * the price and clears the discount, so the result holds an undiscounted price.
 */
using System;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.DTO.Pricings;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
    /// <summary>
    /// Klasa implementacji interfejsu do przeliczania cen a także wyliczania innych potrzebnych użytkownikowi wartości.
    /// </summary>
    public partial class HmfDocumentCalculator : IHmfDocumentCalculator
    {       

        /// <summary>
        /// Ustawia cenę i walutę z ceny towaru dla wskazanej grupy cen
        /// </summary>
        /// <param name="priceGroup">Grupa cen</param>
        /// <param name="xProduct">obiekt towaru (dynamic)</param>
        /// <param name="unitConverter">przelicznik</param>
        /// <param name="result">obiekt wyniku</param>
        private void GetPriceFromProduct(int priceGroup, dynamic xProduct, decimal unitConverter, ref PositionRecalculationResult result)
        {
            // Group numbers are not contiguous. 1 to 4 select CenaA to CenaD, then 16 to 31 select
            // CenaE to CenaT in letter order, so group 16 reads CenaE and group 31 reads CenaT.
            // Values 5 to 15, zero, negatives and anything above 31 fall through to default.
            switch (priceGroup)
            {
                case 1:
                    // A null price object is skipped, leaving result.Price and result.Currency as
                    // the caller set them. Member lookup is dynamic, so a null xProduct or a
                    // product without this property throws at runtime rather than failing at
                    // compile time.
                    if (xProduct.CenaA != null)
                    {
                        // Cena is cast to double first and then converted.
                        // Convert.ToDecimal(double) keeps at most 15 significant digits and throws
                        // OverflowException for values outside the decimal range, so very large or
                        // very precise amounts can change or fail. For example, 12.5 becomes
                        // 12.5m.
                        result.Price = Convert.ToDecimal((double)xProduct.CenaA.Cena);
                        // Currency comes from the same price object as the amount, so both
                        // describe the same group. Every case below follows this pattern with a
                        // different property.
                        result.Currency = xProduct.CenaA.Waluta;
                    }
                    break;
                case 2:
                    if (xProduct.CenaB != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaB.Cena);
                        result.Currency = xProduct.CenaB.Waluta;
                    }
                    break;
                case 3:
                    if (xProduct.CenaC != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaC.Cena);
                        result.Currency = xProduct.CenaC.Waluta;
                    }
                    break;
                case 4:
                    if (xProduct.CenaD != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaD.Cena);
                        result.Currency = xProduct.CenaD.Waluta;
                    }
                    break;
                // Numbering jumps from 4 to 16 here while the letters continue from E, so groups
                // 16, 17 and 18 map to CenaE, CenaF and CenaG.
                case 16:
                    if (xProduct.CenaE != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaE.Cena);
                        result.Currency = xProduct.CenaE.Waluta;
                    }
                    break;
                case 17:
                    if (xProduct.CenaF != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaF.Cena);
                        result.Currency = xProduct.CenaF.Waluta;
                    }
                    break;
                case 18:
                    if (xProduct.CenaG != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaG.Cena);
                        result.Currency = xProduct.CenaG.Waluta;
                    }
                    break;
                case 19:
                    if (xProduct.CenaH != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaH.Cena);
                        result.Currency = xProduct.CenaH.Waluta;
                    }
                    break;
                case 20:
                    if (xProduct.CenaI != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaI.Cena);
                        result.Currency = xProduct.CenaI.Waluta;
                    }
                    break;
                case 21:
                    if (xProduct.CenaJ != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaJ.Cena);
                        result.Currency = xProduct.CenaJ.Waluta;
                    }
                    break;
                case 22:
                    if (xProduct.CenaK != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaK.Cena);
                        result.Currency = xProduct.CenaK.Waluta;
                    }
                    break;
                case 23:
                    if (xProduct.CenaL != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaL.Cena);
                        result.Currency = xProduct.CenaL.Waluta;
                    }
                    break;
                case 24:
                    if (xProduct.CenaM != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaM.Cena);
                        result.Currency = xProduct.CenaM.Waluta;
                    }
                    break;
                case 25:
                    if (xProduct.CenaN != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaN.Cena);
                        result.Currency = xProduct.CenaN.Waluta;
                    }
                    break;
                case 26:
                    if (xProduct.CenaO != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaO.Cena);
                        result.Currency = xProduct.CenaO.Waluta;
                    }
                    break;
                case 27:
                    if (xProduct.CenaP != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaP.Cena);
                        result.Currency = xProduct.CenaP.Waluta;
                    }
                    break;
                case 28:
                    if (xProduct.CenaQ != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaQ.Cena);
                        result.Currency = xProduct.CenaQ.Waluta;
                    }
                    break;
                case 29:
                    if (xProduct.CenaR != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaR.Cena);
                        result.Currency = xProduct.CenaR.Waluta;
                    }
                    break;
                case 30:
                    if (xProduct.CenaS != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaS.Cena);
                        result.Currency = xProduct.CenaS.Waluta;
                    }
                    break;
                case 31:
                    if (xProduct.CenaT != null)
                    {
                        result.Price = Convert.ToDecimal((double)xProduct.CenaT.Cena);
                        result.Currency = xProduct.CenaT.Waluta;
                    }
                    break;
                // For unmatched groups Price and Currency keep their incoming values, and the two
                // assignments after the switch still run.
                default:
                    //not existing price group
                    break;
            }

            // This line runs for every group, matched or not. PriceWithDiscount therefore copies
            // whatever Price holds, including a value left from before the call when no price
            // object was found.
            result.PriceWithDiscount = result.Price;
            // Discount is reset to zero on every call, so after this method Price and
            // PriceWithDiscount are equal. For example, Price 12.5 gives PriceWithDiscount 12.5
            // and Discount 0.
            result.Discount = 0;
        }
    }
}
