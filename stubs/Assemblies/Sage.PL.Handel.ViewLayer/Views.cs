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
    /// <summary>"Ustaw rabat": the discount of the positions, as a percentage or an amount; confirmed, it is checked and set by the editor.</summary>
    public class SetDiscountDialog : UserControl
    {
        private readonly TextBox discount = new TextBox();
        private readonly CheckBox isPercentage = new CheckBox { Content = "Rabat procentowy", IsChecked = true };
        private readonly TextBlock info = new TextBlock();
        private ISetDocumentDiscountViewModel viewModel;

        public SetDiscountDialog()
        {
            var confirm = new Button { Content = "OK", IsDefault = true };
            confirm.Click += (sender, e) => Confirm();
            Content = new StackPanel { Children = { info, discount, isPercentage, confirm } };
        }

        public void Init(ISetDocumentDiscountViewModel viewModel)
        {
            DataContext = this.viewModel = viewModel;
            viewModel.GetPositionsDiscountParam(out decimal maxDiscount, out string discountCurrency, out decimal currentDiscount);
            info.Text = $"Maksymalny rabat kwotowy: {maxDiscount} {discountCurrency}";
            discount.Text = currentDiscount.ToString();
        }

        private void Confirm()
        {
            if (!decimal.TryParse(discount.Text, out decimal value))
            {
                info.Text = "Podaj wartość rabatu.";
                return;
            }
            if (!viewModel.VerifyDiscountValue(value, isPercentage.IsChecked == true, out string messageError))
            {
                info.Text = messageError;
                return;
            }
            viewModel.SetPositionsDiscount(value, isPercentage.IsChecked == true);
            System.Windows.Window.GetWindow(this)?.Close();
        }
    }
}

namespace Sage.PL.Handel.ViewLayer.Services
{
    public class AdditionalFieldGridColumnMapper
    {
        public GridColumn GetGridColumn(AdditionalField field, bool isPosition) => new GridColumn { FieldName = field.DimensionSymbol };
    }
}

