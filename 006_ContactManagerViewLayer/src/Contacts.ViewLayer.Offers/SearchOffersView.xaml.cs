/*
 * Provides an offer search dialog that fixes the window size and binds the view model on load.
 * Search closes the dialog with true, Cancel with false.
 */
using System.Windows;
using Contacts.ApplicationLayer.ViewModels.Offers;

namespace Contacts.ViewLayer.Offers
{
    public partial class SearchOffersView
    {
        public SearchOffersViewModel ViewModel { get; private set; }

        public SearchOffersView(SearchOffersViewModel viewModel)
        {
            ViewModel = viewModel;
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Window window = Window.GetWindow(this);
            window.ResizeMode = ResizeMode.NoResize;
            DataContext = ViewModel;
        }

        private void Button_Cancel(object sender, RoutedEventArgs e)
        {
            OnDialogResultSet(false);
        }

        private void Button_Search(object sender, RoutedEventArgs e)
        {
            // Unlike the contractor search, this button only closes the dialog. The entered
            // criteria stay in the view model exposed through ViewModel.
            OnDialogResultSet(true);
        }

        private void OnDialogResultSet(bool? result)
        {
            var window = Window.GetWindow(this);
            window.DialogResult = result;
        }
    }
}
