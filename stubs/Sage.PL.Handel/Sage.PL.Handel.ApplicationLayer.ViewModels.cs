// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.ViewModels: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.ViewModels
{
    public class VatRatesRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IVatRatesRepository
    {
        private readonly global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.VatRate> rates = new global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.VatRate>();

        public global::System.Linq.IQueryable<global::Sage.PL.HandelBusinessLayer.Entities.VatRate> GetAll(global::Sage.PL.Users.Interfaces.Services.WorkingContext context = null) => global::System.Linq.Queryable.AsQueryable(rates);

        public global::Sage.PL.HandelBusinessLayer.Entities.VatRate GetById(int id) => global::System.Linq.Enumerable.FirstOrDefault(rates, r => r.Id == id);

        public global::Sage.PL.HandelBusinessLayer.Entities.VatRate GetNP() => global::System.Linq.Enumerable.FirstOrDefault(rates, r => r.Symbol == "NP");

        public global::Sage.PL.HandelBusinessLayer.Entities.VatRate GetDefault(global::System.DateTime date) => global::System.Linq.Enumerable.FirstOrDefault(rates);
    }

}
