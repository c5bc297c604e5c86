/*
 * Supplies a fixed, in-memory list of price recalculation options; nothing is read from storage.
 */
namespace Sage.PL.Handel.DALCommon.Repositories
{
    using System.Collections.Generic;
    using Sage.PL.Handel.Core.Interfaces.DTO.Products;
    using Sage.PL.Handel.Core.Interfaces.Repositories.Products;

    public class PriceRecalculationOptionsRepository : IPriceRecalculationOptionsRepository
    {
        /// <summary>
        /// Ids run 0, 2, 3, 4, 5, so an Id is not a list index: Id 2 sits at index 1.
        /// </summary>
        private List<PriceRecalculationOption> recalculationOptions = new List<PriceRecalculationOption>()
        {
            new PriceRecalculationOption() { Id = 0, Description = "cena zakupu i cena bazowa nie są uzgadniane", Active = true },
            new PriceRecalculationOption() { Id = 2, Description = "automatycznie przy każdej zmianie ceny zakupu", Active = true },
            new PriceRecalculationOption() { Id = 3, Description = "automatycznie gdy cena zakupu większa od ceny bazowej", Active = true },
            new PriceRecalculationOption() { Id = 4, Description = "ręcznie przy każdej zmianie ceny zakupu", Active = true },
            new PriceRecalculationOption() { Id = 5, Description = "ręcznie gdy cena zakupu większa od ceny bazowej", Active = true }
        };

        /// <summary>
        /// Returns the field itself, so changes a caller makes to the list show up in later calls
        /// on this instance.
        /// </summary>
        public List<PriceRecalculationOption> GetAll()
        {
            return this.recalculationOptions;
        }
    }
}
