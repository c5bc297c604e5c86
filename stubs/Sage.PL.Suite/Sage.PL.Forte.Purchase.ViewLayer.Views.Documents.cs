// Stand-in for the suite's Sage.PL.Forte.Purchase.ViewLayer.Views.Documents: declarations that the first commit uses.

namespace Sage.PL.Forte.Purchase.ViewLayer.Views.Documents
{
    public class PurchaseDocumentPositionsDimensioningView
    {
    }
}
