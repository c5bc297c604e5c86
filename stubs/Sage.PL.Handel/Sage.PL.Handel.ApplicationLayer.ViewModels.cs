// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.ViewModels: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.ViewModels
{
    /// <summary>The company's VAT rates: rows of the company database (CompanyDatabase.cs).</summary>
    public class VatRatesRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IVatRatesRepository
    {
        private static global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.VatRate> Rates => global::Sage.PL.Common.CompanyDatabase.Table<global::Sage.PL.HandelBusinessLayer.Entities.VatRate>();

        public global::System.Linq.IQueryable<global::Sage.PL.HandelBusinessLayer.Entities.VatRate> GetAll(global::Sage.PL.Users.Interfaces.Services.WorkingContext context = null) => global::System.Linq.Queryable.AsQueryable(Rates);

        public global::Sage.PL.HandelBusinessLayer.Entities.VatRate GetById(int id) => global::System.Linq.Enumerable.FirstOrDefault(Rates, r => r.Id == id);

        public global::Sage.PL.HandelBusinessLayer.Entities.VatRate GetNP() => global::System.Linq.Enumerable.FirstOrDefault(Rates, r => r.Symbol == "NP");

        /// <summary>The rate of a position without a product: the basic (highest) rate; the rows keep no dates, so the date does not choose.</summary>
        public global::Sage.PL.HandelBusinessLayer.Entities.VatRate GetDefault(global::System.DateTime date) => global::System.Linq.Enumerable.FirstOrDefault(global::System.Linq.Enumerable.OrderByDescending(Rates, r => r.Value));
    }

}
