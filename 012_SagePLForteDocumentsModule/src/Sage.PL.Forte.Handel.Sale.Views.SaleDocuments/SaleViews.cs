using System.Windows;
using Sage.PL.Common.Controls.Views;
using Sage.PL.Common.Controls.Views.CardIndex;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Handel.BusinessLayer.DTO;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.Forte.Handel.Sale.ViewModels.ForeignOrders;
using Sage.PL.SaleDocuments.ApplicationLayer.ViewModels;

namespace Sage.PL.Forte.Handel.Sale.Views.SaleDocuments
{
    /// <summary>
    /// Formularz "Dokument sprzedaży".
    /// </summary>
    public class SaleDocumentDetailsMasterView : CardIndexDetailsView
    {
        /// <summary>
        /// The pooled form code casts DataContext to DocumentBaseViewModel&lt;ISaleDocumentDTO&gt;,
        /// so the view model given here has to be of that type or that cast throws.
        /// </summary>
        public SaleDocumentDetailsMasterView(SaleDocumentDetailsMasterViewModel viewModel)
        {
            DataContext = viewModel;
        }
    }
}

namespace Sage.PL.Forte.Handel.Sale.Views.ForeignOrders
{
    /// <summary>
    /// Formularz "Zamówienie obce".
    /// </summary>
    public class ForeignOrderDetailsMasterView : CardIndexDetailsView
    {
        /// <summary>
        /// The pooled form code casts DataContext to DocumentBaseViewModel&lt;IForeignOrderDTO&gt;,
        /// so the view model given here has to be of that type.
        /// </summary>
        public ForeignOrderDetailsMasterView(ForeignOrderDetailsMasterViewModel viewModel)
        {
            DataContext = viewModel;
        }
    }
}

namespace Sage.PL.Forte.Handel.Sale.Views.SaleDocuments.CardIndex
{
    /// <summary>
    /// Kartoteka "Sprzedaż": jej kontrolka nazywa się "CardIndexControl" (filtr raportu okresowego).
    /// </summary>
    public class SaleDocumentsCardIndexView : CardIndexView
    {
        public SaleDocumentsCardIndexView(ICardIndexQueryableSource<SaleDocumentListDto> source)
        {
            SetSource(source);
            var cardIndexControl = new CardIndexControl();
            // RegisterName throws when no name scope is found on the element or above it. Creating
            // one here keeps the name local to this view, so two open instances do not clash.
            NameScope.SetNameScope(this, new NameScope());
            // Code that finds the control by name depends on this exact string, so renaming it
            // breaks the lookup.
            RegisterName("CardIndexControl", cardIndexControl);
            // The control becomes the content only after it is registered, so it is findable as
            // soon as it is shown.
            Content = cardIndexControl;
        }
    }

    /// <summary>
    /// Kartoteka "Raporty okresowe".
    /// </summary>
    public class PeriodicSaleReportsCardIndexView : CardIndexView
    {
        public PeriodicSaleReportsCardIndexView(ICardIndexQueryableSource<PeriodicSaleReportsCardIndexDTO> source)
        {
            SetSource(source);
        }
    }

    /// <summary>
    /// Kartoteka "Błędne dokumenty z Lorvomex 2.0".
    /// </summary>
    public class IncorrectlyMigratedDocumentsCardIndexView : CardIndexView
    {
        public IncorrectlyMigratedDocumentsCardIndexView(ICardIndexQueryableSource<IncorrectlyMigratedDocumentsCardIndexDTO> source)
        {
            SetSource(source);
        }
    }
}

namespace Sage.PL.Forte.Handel.Sale.Views.SaleDocuments.Reports
{
    /// <summary>
    /// Wydruk dokumentu sprzedaży.
    /// </summary>
    public class DocumentSalePrintReportInstanceView : Sage.PL.Handel.ViewLayer.Views.Reports.PrintReportInstanceView
    {
    }

    /// <summary>
    /// Szablon wydruku dokumentów sprzedaży (ustawienia HMF).
    /// </summary>
    public class DocumentSaleEditReportTemplateView : Sage.PL.Handel.ViewLayer.Views.Reports.EditReportTemplateView
    {
    }
}

namespace Sage.PL.Forte.Handel.Sale.Views.ForeignOrders.Reports
{
    /// <summary>
    /// Wydruk zamówienia obcego.
    /// </summary>
    public class OrderDocumentReportInstanceView : Sage.PL.Handel.ViewLayer.Views.Reports.PrintReportInstanceView
    {
    }

    /// <summary>
    /// Szablon wydruku zamówień (ustawienia HMF).
    /// </summary>
    public class OrderDocumentEditReportTemplateView : Sage.PL.Handel.ViewLayer.Views.Reports.EditReportTemplateView
    {
    }
}

namespace Sage.PL.Orders.ViewLayer.Views
{
    /// <summary>
    /// Kartoteka "Zamówienia obce".
    /// </summary>
    public class ForeignOrdersCardIndexView : CardIndexView
    {
    }

    /// <summary>
    /// Kartoteka "Zamówienia własne".
    /// </summary>
    public class OwnOrdersCardIndexView : CardIndexView
    {
    }
}
