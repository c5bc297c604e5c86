using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;
using Contacts.ApplicationLayer.ViewModels.Offers.Orders;
using Contacts.BusinessLayer.DTOs;
using Contacts.Interfaces.ApplicationServices;

namespace Contacts.ViewLayer.Offers.Orders
{
    /// <summary>
    /// Interaction logic for ShowOrdersView.xaml
    /// </summary>
    public partial class ShowOrdersView : UserControl
    {
        private ShowOrdersViewModel _viewModel;
        private readonly IOrderService _orderService;
        public ShowOrdersView(ShowOrdersViewModel viewModel)
        {
            _viewModel = viewModel;
            // The order service is resolved once, when the view is built, and every double-click
            // on a row reuses it.
            this._orderService = ServiceLocator.Current.GetInstance<IOrderService>();
            this.InitializeComponent();
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Called when [loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The view model is attached on Loaded, not in the constructor, and subscribes at the
            // same moment. Its events are therefore live only while the view is in the visual
            // tree.
            this.DataContext = _viewModel;
            _viewModel.SubscribeEvents();
        }

        /// <summary>
        /// Called when [unloaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // This undoes the SubscribeEvents call made in OnLoaded, so subscribe and unsubscribe
            // stay paired for each load.
            _viewModel.UnsubscribeEvents();
        }

        private void OrdersGrid_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking mouse-down as handled stops it from bubbling to the parent elements of the
            // grid.
            e.Handled = true;
        }

        private void TableView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var pos = e.GetPosition(this.TableView);
            var hitinfo = this.TableView.CalcHitInfo(pos);
            // Double-clicks on headers or on the empty area below the rows are ignored. Only a hit
            // inside a row opens an order.
            if (hitinfo.InRow)
            {
                // The type pattern also skips the case where no row is focused or the focused row
                // is not a ShowOrderDTO.
                if (OrdersGrid.GetFocusedRow() is ShowOrderDTO row)
                    _orderService.ShowOrderFromList(row.OrderId);   
            }
        }
    }
}
