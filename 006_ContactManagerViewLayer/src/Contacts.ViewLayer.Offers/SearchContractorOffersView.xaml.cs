/*
 * Provides a dialog for searching a contractor's offers. On load it fixes the window's size and
 * binds the view model. Search runs the view model's search and then closes the dialog with true,
 * while Cancel closes it with false. SetContractorId writes the contractor into the view model.
 */
using System.Windows;
using Contacts.ApplicationLayer.ViewModels.Offers;

namespace Contacts.ViewLayer.Offers
{
    public partial class SearchContractorOffersView
    {
        public SearchContactorOffersViewModel ViewModel { get; private set; }

        public SearchContractorOffersView(SearchContactorOffersViewModel viewModel)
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
            // The search runs before DialogResult is set, because setting DialogResult closes the
            // window.
            ViewModel.Search();
            OnDialogResultSet(true);
        }

        private void OnDialogResultSet(bool? result)
        {
            var window = Window.GetWindow(this);
            window.DialogResult = result;
        }

        public void SetContractorId(int contractorId)
        {
            ViewModel.ContractorId = contractorId;
        }
    }
}
