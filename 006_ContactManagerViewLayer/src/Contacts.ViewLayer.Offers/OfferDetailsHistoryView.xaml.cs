/*
 * Shows offer history as cards, collapsing every card each time the view loads. Mouse-down events
 * from the history grid are swallowed so they do not bubble to its ancestors.
 */
using System.Windows;

namespace Contacts.ViewLayer.Offers
{
    public partial class OfferDetailsHistoryView
    {
        public OfferDetailsHistoryView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            CardView.CollapseAllCards();
        }

        private void HistoryGridControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
