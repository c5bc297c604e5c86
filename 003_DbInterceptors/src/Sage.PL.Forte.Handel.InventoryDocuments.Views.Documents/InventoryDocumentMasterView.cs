using Sage.PL.Common.Controls.Views.CardIndex;
using Sage.PL.InventoryDocuments.ApplicationLayer.ViewModels.Documents;

namespace Sage.PL.Forte.Handel.InventoryDocuments.Views.Documents
{
    /// <summary>
    /// Formularz "Dokument magazynowy".
    /// </summary>
    public class InventoryDocumentMasterView : CardIndexDetailsView
    {
        /// <summary>
        /// The module casts DataContext back to InventoryDocumentMasterViewModel when it acquires
        /// this view from the pool, so the view model passed here must stay of that type.
        /// </summary>
        public InventoryDocumentMasterView(InventoryDocumentMasterViewModel viewModel)
        {
            DataContext = viewModel;
        }
    }
}

namespace Sage.PL.Forte.Handel.InventoryDocuments.Views.Reports
{
    /// <summary>
    /// Wydruk dokumentu magazynowego.
    /// </summary>
    public class InventoryDocumentReportInstanceView : Sage.PL.Handel.ViewLayer.Views.Reports.PrintReportInstanceView
    {
    }

    /// <summary>
    /// Szablon wydruku dokumentów magazynowych (ustawienia HMF).
    /// </summary>
    public class InventoryDocumentEditReportTemplateView : Sage.PL.Handel.ViewLayer.Views.Reports.EditReportTemplateView
    {
    }
}
