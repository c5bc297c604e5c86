using System.Windows;
using System.Windows.Controls;
using Contacts.ApplicationLayer.ViewModels.Offers;
using Sage.PL.Common.Controls;

namespace Contacts.ViewLayer.Offers
{
    /// <summary>
    /// Interaction logic for StatusOfCopiedOfferView.xaml
    /// </summary>
    public partial class StatusOfCopiedOfferView : UserControl,ICustomZoomAreas
    {
        private readonly StatusOfCopiedOfferViewModel _viewModel;
        public StatusOfCopiedOfferView(StatusOfCopiedOfferViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
            // The handler is attached in the constructor, before Loaded. A status change from the
            // view model closes the dialog with a true result.
            viewModel.OnChangeStatus += ChangeStatus;
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Called when [loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="routedEventArgs">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // The view model is bound on Loaded, while the OnChangeStatus link already exists from
            // the constructor.
            this.DataContext = _viewModel;
        }

        /// <summary>
        /// Handles the Click event of the Button_Cancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Button_Cancel(object sender, RoutedEventArgs e)
        {
            OnDialogResultSet(false);
        }

        /// <summary>
        /// Called when [dialog result set].
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnDialogResultSet(bool? result)
        {
            // Setting DialogResult closes a window that was opened with ShowDialog. On a window
            // not shown modally, WPF throws InvalidOperationException.
            Window.GetWindow((DependencyObject)this).DialogResult = result;
        }

        /// <summary>
        /// Changes the status.
        /// </summary>
        private void ChangeStatus()
        {
            OnDialogResultSet(true);
        }

        public void SetOfferId(int offerId)
        {
            // The id is written straight to the view model, so it can be set before the view is
            // loaded.
            _viewModel.OfferId = offerId;
        }
    }
}
