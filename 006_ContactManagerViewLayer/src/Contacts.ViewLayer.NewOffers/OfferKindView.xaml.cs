/*
 * Edits an offer kind inside a dialog window, and the view model drives the closing. When the view
 * model raises PropertyChanged for DialogResult with a value, the view copies that value to its
 * window. The view owns the view model, so Dispose both detaches the handler and disposes the view
 * model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Contacts.ApplicationLayer.ViewModels.NewOffers;

namespace Contacts.ViewLayer.NewOffers
{
    /// <summary>
    /// Interaction logic for OfferKindView.xaml
    /// </summary>
    public partial class OfferKindView : UserControl, IDisposable
    {
        public OfferKindView(OfferKindViewModel viewModel)
        {
            this.viewModel = viewModel;

            InitializeComponent();
            DataContext = this.viewModel;
            SubscribeEventsHandlers();
        }

        /// <summary>
        /// Hands loading of the kind with this id to the view model.
        /// </summary>
        public void InitializeView(int offerKindId)
        {
            viewModel.InitializeForEdit(offerKindId);
        }

        private void SubscribeEventsHandlers()
        {
            viewModel.PropertyChanged += ViewModelPropertyChanged;
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matched by a literal name, so renaming the view-model property stops the dialog from
            // closing.
            if (e.PropertyName == "DialogResult")
            {
                // A null result is ignored and leaves the window open.
                if (!viewModel.DialogResult.HasValue) return;
                var result = viewModel.DialogResult.Value;
                SetDialogResult(result);
            }
        }

        private void SetDialogResult(bool result)
        {
            Window.GetWindow(this).DialogResult = result;
        }

        private void UnsubscribeEventHandlers()
        {
            viewModel.PropertyChanged -= ViewModelPropertyChanged;
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            kindNameTextEdit.Focus();
        }

        #region IDisposable Support
        private readonly OfferKindViewModel viewModel;
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // Guards against repeat calls, so a second Dispose does not dispose the view model
            // again.
            if (!disposedValue)
            {
                if (disposing)
                {
                    UnsubscribeEventHandlers();
                    viewModel.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
