// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.ViewModels: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.ViewModels
{
    public class VatRatesRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IVatRatesRepository
    {
    }

    public class DocumentContractorAndDeliveryDataViewModel<T> : global::Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentContractorAndDeliveryDataViewModel<T>
    {
    }
}
