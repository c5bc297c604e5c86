// Stand-in for the trade modules' position-dimensioning views (sale, foreign order, inventory and purchase documents): WPF views that open a document's positions.
using System.Windows.Controls;
using Sage.PL.Handel.Interfaces.Views;

namespace Sage.PL.Forte.Handel.Sale.Views.SaleDocuments
{
    public class SaleDocumentPositionsDimensioningView : UserControl, IPositionsDimensioningView
    {
        public int DocumentId { get; private set; }
        public string HeaderInfo => "Wymiarowanie pozycji dokumentu sprzedaży";
        public void Open(int documentId, bool lockObject) => DocumentId = documentId;
        public void Open(int documentId) => DocumentId = documentId;
    }
}

namespace Sage.PL.Forte.Handel.Sale.Views.ForeignOrders
{
    public class ForeignOrderPositionsDimensioningView : UserControl, IPositionsDimensioningView
    {
        public int DocumentId { get; private set; }
        public string HeaderInfo => "Wymiarowanie pozycji zamówienia";
        public void Open(int documentId, bool lockObject) => DocumentId = documentId;
        public void Open(int documentId) => DocumentId = documentId;
    }
}

namespace Sage.PL.Forte.Handel.InventoryDocuments.Views.Documents
{
    public class InventoryDocumentPositionsDimensioningView : UserControl, IPositionsDimensioningView
    {
        public int DocumentId { get; private set; }
        public string HeaderInfo => "Wymiarowanie pozycji dokumentu magazynowego";
        public void Open(int documentId, bool lockObject) => DocumentId = documentId;
        public void Open(int documentId) => DocumentId = documentId;
    }
}

namespace Sage.PL.Forte.Purchase.ViewLayer.Views.Documents
{
    public class PurchaseDocumentPositionsDimensioningView : UserControl, IPositionsDimensioningView
    {
        public int DocumentId { get; private set; }
        public string HeaderInfo => "Wymiarowanie pozycji dokumentu zakupu";
        public void Open(int documentId, bool lockObject) => DocumentId = documentId;
        public void Open(int documentId) => DocumentId = documentId;
    }
}
