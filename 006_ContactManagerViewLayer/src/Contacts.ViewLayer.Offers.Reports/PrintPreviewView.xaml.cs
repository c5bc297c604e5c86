using System.Windows;
using System.Windows.Controls;
using Contacts.ApplicationLayer.ViewModels.Offers.Reports;

namespace Contacts.ViewLayer.Offers.Reports
{
    /// <summary>
    /// Interaction logic for PrintPreviewView.xaml
    /// </summary>
    public partial class PrintPreviewView : UserControl
    {
        private readonly PrintPreviewViewModel _viewModel;
        public PrintPreviewView(PrintPreviewViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Called when [loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            // The window is sized to 400 by 500, and the same values are set as minimums, so the
            // preview can only be enlarged.
            window.Height = 500;
            window.Width = 400;
            window.MinHeight = 500;
            window.MinWidth = 400;
            this.DataContext = _viewModel;
            // The view model requests closing through this event. Cancel reuses the same method.
            _viewModel.CloseWindow += OnCloseWindow;
        }

        /// <summary>
        /// Called when [close window].
        /// </summary>
        private void OnCloseWindow()
        {
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// Handles the Click event of the Button_Cancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Button_Cancel(object sender, RoutedEventArgs e)
        {
            OnCloseWindow();
        }

        /// <summary>
        /// Sets the offer by identifier.
        /// </summary>
        /// <param name="offerId">The offer ids.</param>
        public void SetOfferById(int offerId)
        {
            // This forwards to the view model, so it works before the view has been loaded.
            _viewModel.SetOfferById(offerId);
        }
    }
}
