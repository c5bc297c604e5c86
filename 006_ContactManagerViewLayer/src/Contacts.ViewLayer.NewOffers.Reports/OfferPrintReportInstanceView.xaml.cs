/*
 * Hosts the shared print-report view for offers. Once the XAML has created it, it is passed the
 * offer view model and the report designer facade.
 */
using System.Windows.Controls;
using Contacts.ApplicationLayer.ViewModels.NewOffers.Reports;
using Sage.PL.Handel.ApplicationLayer.ViewModels.Reports;
using Sage.PL.Handel.ViewLayer.Interfaces.Reports;
using Sage.PL.Handel.ViewLayer.Views.Reports;

namespace Contacts.ViewLayer.NewOffers.Reports
{

    public partial class OfferPrintReportInstanceView : UserControl
    {

        public OfferPrintReportInstanceView(OfferPrintReportInstanceViewModel viewModel, IReportDesignerFacade reportDesignerFacade)
        {
            InitializeComponent();
            PrintReportInstanceView.SetViewModel(viewModel);
            PrintReportInstanceView.SetDepenedencies(reportDesignerFacade);
        }

        public PrintReportInstanceViewModel GetViewModel()
        {
            // Returns whatever the inner view holds, typed as PrintReportInstanceViewModel rather
            // than the offer-specific type.
            return PrintReportInstanceView.GetViewModel();
        }
    }
}
