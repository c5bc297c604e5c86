/*
 * Hosts the shared report template editor for offers. After the XAML creates the inner
 * EditReportTemplateView, it receives the offer view model first, then the report designer facade
 * and the feature switch.
 */
using System.Windows.Controls;
using Contacts.ApplicationLayer.ViewModels.NewOffers.Reports;
using Sage.PL.Handel.Interfaces.Providers;
using Sage.PL.Handel.ViewLayer.Interfaces.Reports;

namespace Contacts.ViewLayer.NewOffers.Reports
{

    public partial class OfferEditReportTemplateView : UserControl
    {
        public OfferEditReportTemplateView(
            OfferEditReportTemplateViewModel viewModel,
            IReportDesignerFacade reportDesignerFacade,
            IHMFCardIndexFeaturesSwitch iHMFCardIndexFeaturesSwitch)
        {
            InitializeComponent();
            EditReportTemplateView.SetViewModel(viewModel);
            EditReportTemplateView.SetDepenedencies(reportDesignerFacade, iHMFCardIndexFeaturesSwitch);
        }
    }
}
