using Sage.PL.Common.Controls.Views;

namespace Sage.PL.InventoryDocuments.ViewLayer.Views
{
    /// <summary>
    /// Kartoteka "Magazyn": dokumenty magazynowe.
    /// </summary>
    public class InventoryDocumentsCardIndexView : CardIndexView
    {
    }
}

namespace Sage.PL.InventoryDocuments.ViewLayer.Views.CardIndex
{
    /// <summary>
    /// Kartoteka "Dostawy".
    /// </summary>
    public class DeliveryDocumentsCardIndexView : CardIndexView
    {
    }

    /// <summary>
    /// Kartoteka Intrastat.
    /// </summary>
    public class IntrastatCardIndexView : CardIndexView
    {
    }

    /// <summary>
    /// Kartoteka "Magazyn - pozycje".
    /// </summary>
    public class InventoryDocumentsPositionsCardIndexView : CardIndexView
    {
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
