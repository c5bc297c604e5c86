using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Contacts.ApplicationLayer.ViewModels.Offers.Reports;

namespace Contacts.ViewLayer.Offers.Reports
{
    /// <summary>
    /// Interaction logic for PrintOfferView.xaml
    /// </summary>
    public partial class PrintOfferView : UserControl
    {
        private readonly PrintOfferViewModel _viewModel;
        public PrintOfferView(PrintOfferViewModel viewModel)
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
            // The hosting window is forced to 400 by 500 and these are also its minimum sizes, so
            // it can grow but not shrink. Window.GetWindow returns null when the view has no
            // window host.
            window.Height = 500;
            window.Width = 400;
            window.MinHeight = 500;
            window.MinWidth = 400;
            this.DataContext = _viewModel;
            // The view model closes the dialog through this event, and the Cancel button goes
            // through the same close path.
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
        /// Sets the offer by ids.
        /// </summary>
        /// <param name="offersIds">The offers ids.</param>
        public void SetOfferByIds(IEnumerable<int> offersIds)
        {
            // The ids are forwarded straight to the view model, which already exists from the
            // constructor, so this may be called before Loaded.
            _viewModel.SetOfferByIds(offersIds);
        }
    }
}
