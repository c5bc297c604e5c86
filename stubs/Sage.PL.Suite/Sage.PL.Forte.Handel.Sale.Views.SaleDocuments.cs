// Stand-in for the suite's Sage.PL.Forte.Handel.Sale.Views.SaleDocuments: declarations that the first commit uses.

namespace Sage.PL.Forte.Handel.Sale.Views.SaleDocuments
{
    public class SaleDocumentPositionsDimensioningView
    {
    }
}
