// Stand-in for the trade core's WPF views (Sage.PL.Handel.ViewLayer.* in Sage.PL.Handel.ViewLayer): report views, the discount dialog, the additional-field column mapper.
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Sage.PL.Handel.ApplicationLayer.ViewModels.Reports;
using Sage.PL.Handel.Interfaces.DTO.AdditionalFields;
using Sage.PL.Handel.Interfaces.Providers;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.Handel.ViewLayer.Interfaces.Reports;


namespace Sage.PL.Handel.ViewLayer.Views.Reports
{
    public class EditReportTemplateView : UserControl
    {
        public void SetViewModel(object viewModel) => DataContext = viewModel;
        public void SetDepenedencies(IReportDesignerFacade reportDesignerFacade, IHMFCardIndexFeaturesSwitch featuresSwitch) { }
    }

    public class PrintReportInstanceView : UserControl
    {
        public void SetViewModel(PrintReportInstanceViewModel viewModel) => DataContext = viewModel;
        public void SetDepenedencies(IReportDesignerFacade reportDesignerFacade) { }
        public PrintReportInstanceViewModel GetViewModel() => DataContext as PrintReportInstanceViewModel;
    }
}

namespace Sage.PL.Handel.ViewLayer.Views
{
    public class SetDiscountDialog : UserControl
    {
        public void Init(ISetDocumentDiscountViewModel viewModel) => DataContext = viewModel;
    }
}

namespace Sage.PL.Handel.ViewLayer.Services
{
    public class AdditionalFieldGridColumnMapper
    {
        public GridColumn GetGridColumn(AdditionalField field, bool isPosition) => new GridColumn { FieldName = field.DimensionSymbol };
    }
}

