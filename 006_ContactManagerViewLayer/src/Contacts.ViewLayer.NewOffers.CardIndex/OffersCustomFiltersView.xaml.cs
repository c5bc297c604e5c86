/*
 * Filter panel for the offers card index. DataContext is set before InitializeComponent, so
 * bindings meet the view model as soon as elements are created.
 */
using System.Windows.Controls;
using Contacts.ApplicationLayer.ViewModels.NewOffers;

namespace Contacts.ViewLayer.NewOffers.CardIndex

{
    /// <summary>
    /// Interaction logic for OffersCustomFiltersView.xaml
    /// </summary>
    public partial class OffersCustomFiltersView : UserControl
    {
        public OffersCustomFiltersView(OffersCustomFiltersViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
