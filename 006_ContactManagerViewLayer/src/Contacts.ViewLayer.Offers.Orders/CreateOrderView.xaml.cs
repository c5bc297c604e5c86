using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Contacts.ApplicationLayer.ViewModels.Offers.Orders;
using Contacts.BusinessLayer.DTOs;
using Contacts.BusinessLayer.Model;

namespace Contacts.ViewLayer.Offers.Orders
{
    /// <summary>
    /// Interaction logic for CreateOrderView.xaml
    /// </summary>
    public partial class CreateOrderView : UserControl
    {
        private CreateOrderViewModel _viewModel;
        
        public CreateOrderView(CreateOrderViewModel viewModel)
        {
            _viewModel = viewModel;
            this.InitializeComponent();
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Called when [loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // DataContext is assigned only once the control is loaded, so the bindings see the
            // view model only at that point.
            this.DataContext = _viewModel;
        }

        /// <summary>
        /// Handles the Click event of the Button_Cancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Button_Cancel(object sender, RoutedEventArgs e)
        {
            _viewModel.DialogResult = false;
        }

        /// <summary>
        /// A cleared selection returns early, so the series list keeps the items of the previously
        /// selected type.
        /// </summary>
        private void TypeLookupEdit_OnSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            var ed = (e.Source as DevExpress.Xpf.Editors.ComboBoxEdit);
            var type = ed.SelectedItem as OrderType;
            if (type == null)
            {
                return;
            }
            SeriesLookupEdit.ItemsSource = type.Series;
            if (type.Series.Count > 0)
            {
                // The first series is selected whenever the new type has any. An empty series list
                // leaves the current selection untouched.
                SeriesLookupEdit.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Sets the context.
        /// </summary>
        /// <param name="articles">The articles.</param>
        /// <param name="offer">The offer.</param>
        public void SetContext(List<OfferArticle> articles, Offer offer)
        {
            _viewModel.Articles = articles;
            _viewModel.SetOrder(offer);
        }
    }
}
