using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using Contacts.ApplicationLayer.ViewModels.Offers.Reports;
using Sage.PL.Handel.Interfaces.HmfInterop;

namespace Contacts.ViewLayer.Offers.Reports
{
    /// <summary>
    /// Interaction logic for EditReportTemplateView.xaml
    /// </summary>
    public partial class EditReportTemplateView : UserControl, IHmfSettings
    {
        private readonly EditReportTemplateViewModel _viewModel;
        public EditReportTemplateView(EditReportTemplateViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// This is the IHmfSettings hook. It always returns true, so closing the settings is never
        /// blocked here.
        /// </summary>
        public bool OnCloseSettings()
        {
            return true;

        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Bindings resolve only after the view is loaded, so commands that read the view model
            // must not run before Loaded.
            this.DataContext = _viewModel;
        }

        /// <summary>
        /// Handles the Executed event of the OpenTemplate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void OpenTemplate_executed(object sender, ExecutedRoutedEventArgs e)
        {
            _viewModel.OpenReportTemplate();
        }

        /// <summary>
        /// Handles the Executed event of the NewTemplate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void NewTemplate_executed(object sender, ExecutedRoutedEventArgs e)
        {
            _viewModel.OpenNewReportTemplate();
        }

        /// <summary>
        /// Handles the Executed event of the LoadTemplate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void LoadTemplate_executed(object sender, ExecutedRoutedEventArgs e)
        {
            _viewModel.OpenReportTemplateWithTemplateFileFromDisk();
        }

        /// <summary>
        /// Handles the CanExecute event of the OpenTemplate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void OpenTemplate_canExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Open needs exactly one selected template. With zero or several selected, the command
            // stays disabled.
            e.CanExecute = ReportTemplateGrid.SelectedItems.Count == 1;
        }

        /// <summary>
        /// Creating a template does not depend on the grid selection, so the command is always
        /// enabled.
        /// </summary>
        private void NewTemplate_canExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Loading from disk uses no selected row, so this command is always enabled too.
        /// </summary>
        private void LoadTemplate_canExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
