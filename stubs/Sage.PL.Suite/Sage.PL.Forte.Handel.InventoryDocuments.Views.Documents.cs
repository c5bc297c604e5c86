// Stand-in for the suite's Sage.PL.Forte.Handel.InventoryDocuments.Views.Documents: declarations that the first commit uses.

namespace Sage.PL.Forte.Handel.InventoryDocuments.Views.Documents
{
    public class InventoryDocumentPositionsDimensioningView
    {
    }

    public class ShowWindowParams
    {
    }
}
