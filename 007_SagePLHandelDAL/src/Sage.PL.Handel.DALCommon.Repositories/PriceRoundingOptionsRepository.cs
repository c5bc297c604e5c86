/*
 * Supplies a fixed, in-memory list of price rounding steps, each holding a decimal step Value and
 * its text shown with a comma as the decimal separator.
 */
namespace Sage.PL.Handel.DALCommon.Repositories
{
    using Sage.PL.Handel.Core.Interfaces.DTO.Products;
    using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
    using System.Collections.Generic;

    public class PriceRoundingOptionsRepository : IPriceRoundingOptionsRepository
    {
        /// <summary>
        /// Values grow tenfold per Id, from 0.0001 at Id 0 to 100 at Id 6, and each Id equals its
        /// index in the list.
        /// </summary>
        private List<PriceRoundingOption> roundingOptions = new List<PriceRoundingOption>()
        {
            new PriceRoundingOption() { Id = 0, Active = true, Description = "0,0001", Value = 0.0001M },
            new PriceRoundingOption() { Id = 1, Active = true, Description = "0,001", Value = 0.001M },
            new PriceRoundingOption() { Id = 2, Active = true, Description = "0,01", Value = 0.01M },
            new PriceRoundingOption() { Id = 3, Active = true, Description = "0,1", Value = 0.1M },
            new PriceRoundingOption() { Id = 4, Active = true, Description = "1", Value = 1M },
            new PriceRoundingOption() { Id = 5, Active = true, Description = "10", Value = 10M },
            new PriceRoundingOption() { Id = 6, Active = true, Description = "100", Value = 100M }
        };

        /// <summary>
        /// Returns the field itself, so caller changes to the list persist for this instance.
        /// </summary>
        public List<PriceRoundingOption> GetAll()
        {
            return this.roundingOptions;
        }
    }
}
