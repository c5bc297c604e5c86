/*
 * Backs two dialogs for orders made from an offer. CreateOrderViewModel lets the user pick an
 * order type and series. It then asks the order service to build an order from the offer and the
 * chosen articles, and shows the new order. ShowOrdersViewModel lists the orders already made from
 * one offer. It reloads them when the order service reports a change, between SubscribeEvents and
 * UnsubscribeEvents.
 */
using Contacts.BusinessLayer.DTOs;
using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.ApplicationServices;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;
using Sage.PL.App.Interfaces.BasUpdate;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Wpf.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Contacts.ApplicationLayer.ViewModels.Offers.Orders
{
    /// <summary>
    /// Generowanie zamówienia z pozycji oferty
    /// </summary>
    public class CreateOrderViewModel : ViewModelBase
    {
        private readonly IOrderService _orderService;
        private readonly IShowMessage _showMessage;
        private bool? _dialogResult;
        private Offer _offer;
        private OrderType _orderType;
        private OrderSeries _series;

        public CreateOrderViewModel(IOrderService orderService, IShowMessage showMessage)
        {
            _orderService = orderService;
            _showMessage = showMessage;
            OrderTypes = _orderService.GetOrderTypes();
            // Order types are read once. Create is enabled only when both a type and a series are
            // chosen, and each setter re-evaluates that.
            CreateCommand = new DelegateCommand(Create, () => OrderType != null && Series != null);
        }

        /// <summary>
        /// Offer articles to put on the order, set by the caller before Create runs.
        /// </summary>
        public List<OfferArticle> Articles { get; set; }
        public List<OrderType> OrderTypes { get; private set; }
        public DelegateCommand CreateCommand { get; private set; }

        public OrderType OrderType
        {
            get { return _orderType; }
            set
            {
                _orderType = value;
                CreateCommand.RaiseCanExecuteChanged();
            }
        }

        public OrderSeries Series
        {
            get { return _series; }
            set
            {
                _series = value;
                CreateCommand.RaiseCanExecuteChanged();
            }
        }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                OnPropertyChanged(nameof(DialogResult));
            }
        }

        /// <summary>
        /// Stores the offer the order is created from; it must be called before Create.
        /// </summary>
        public void SetOrder(Offer offer)
        {
            _offer = offer;
        }

        private void Create()
        {
            // After the confirmation message, the returned order Id is used to show the new order,
            // and DialogResult true reports success to the dialog.
            var orderId = _orderService.CreateOrderFromOffer(_offer, Articles, OrderType.Id, Series.Id);
            _showMessage.ShowMessage("Wygenerowano zamówienie.", "Generowanie zamówienia");
            _orderService.ShowOrderFromList(orderId);
            DialogResult = true;
        }
    }

    /// <summary>
    /// Zamówienia wygenerowane z oferty
    /// </summary>
    public class ShowOrdersViewModel : ViewModelBase
    {
        private readonly int _offerId;
        private readonly IBasUpdateSubscription _subscription;
        private readonly IOrderService _orderService;

        public ShowOrdersViewModel(int offerId, bool isCurrencyOffer, IBasUpdateSubscription subscription)
        {
            _offerId = offerId;
            _subscription = subscription;
            // The order service is resolved through the service locator rather than passed into
            // the constructor.
            _orderService = ServiceLocator.Current.GetInstance<IOrderService>();
            // Orders are loaded immediately, so the list is filled even before SubscribeEvents is
            // called.
            Orders = new ObservableCollection<ShowOrderDTO>(_orderService.GetOrdersForOffer(offerId));
        }

        public string HeaderInfo { get; set; }
        public ObservableCollection<ShowOrderDTO> Orders { get; private set; }

        public void SubscribeEvents()
        {
            // Each call should be matched by UnsubscribeEvents, which removes the same Reload
            // handler.
            _orderService.OrdersChanged += Reload;
        }

        public void UnsubscribeEvents()
        {
            _orderService.OrdersChanged -= Reload;
        }

        private void Reload()
        {
            // The list is cleared and refilled in place, so the bound collection instance stays
            // the same.
            Orders.Clear();
            Orders.AddRange(_orderService.GetOrdersForOffer(_offerId));
        }
    }
}
