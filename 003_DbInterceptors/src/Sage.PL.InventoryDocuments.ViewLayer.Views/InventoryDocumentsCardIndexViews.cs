using Sage.PL.Common.Controls.Views;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.InventoryDocuments;

namespace Sage.PL.InventoryDocuments.ViewLayer.Views
{
    /// <summary>
    /// Kartoteka "Magazyn": dokumenty magazynowe.
    /// </summary>
    public class InventoryDocumentsCardIndexView : CardIndexView
    {
        public InventoryDocumentsCardIndexView(ICardIndexQueryableSource<InventoryDocumentCardIndexDTO> source)
        {
            SetSource(source);
        }
    }
}

namespace Sage.PL.InventoryDocuments.ViewLayer.Views.CardIndex
{
    /// <summary>
    /// Kartoteka "Dostawy".
    /// </summary>
    public class DeliveryDocumentsCardIndexView : CardIndexView
    {
        public DeliveryDocumentsCardIndexView(ICardIndexQueryableSource<DeliveryDocumentsCardIndexDTO> source)
        {
            SetSource(source);
        }
    }

    /// <summary>
    /// Kartoteka Intrastat.
    /// </summary>
    public class IntrastatCardIndexView : CardIndexView
    {
        public IntrastatCardIndexView(ICardIndexQueryableSource<IntrastatCardIndexDTO> source)
        {
            SetSource(source);
        }
    }

    /// <summary>
    /// Kartoteka "Magazyn - pozycje".
    /// </summary>
    public class InventoryDocumentsPositionsCardIndexView : CardIndexView
    {
        public InventoryDocumentsPositionsCardIndexView(ICardIndexQueryableSource<InventoryDocumentPositionsCardIndexDTO> source)
        {
            SetSource(source);
        }
    }
}

namespace Sage.PL.Forte.Handel.Reservations.Views.CardIndex
{
    /// <summary>
    /// Kartoteka "Rezerwacje".
    /// </summary>
    public class ReservationDocumentsCardIndexView : CardIndexView
    {
    }
}
