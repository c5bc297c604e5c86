/*
 * Provides the body of a discount-entry dialog bound to a discount view model and focuses the
 * value field on load. OK and Cancel close the host window by setting its DialogResult, which WPF
 * allows only when that window was opened with ShowDialog. Switching between the percent and
 * amount options clears the value, swaps its input mask and moves focus back to the field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Contacts.ApplicationLayer.ViewModels.Offers;

namespace Contacts.ViewLayer.Offers
{
    public partial class OfferDiscountView
    {
        private readonly OfferDiscountViewModel _discountViewModel;

        public OfferDiscountView(OfferDiscountViewModel discountViewModel)
        {
            _discountViewModel = discountViewModel;
            InitializeComponent();
            Loaded += OnLoaded;
            DataContext = _discountViewModel;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Keyboard.Focus(DiscountValue);
        }

        private void Button_Cancel(object sender, RoutedEventArgs e)
        {
            OnDialogResultSet(false);
        }

        private void OnDialogResultSet(bool? result)
        {
            // Window.GetWindow returns the window hosting this view. Setting DialogResult on it
            // ends ShowDialog with that value.
            var window = Window.GetWindow(this);
            window.DialogResult = result;
        }

        private void Button_Ok(object sender, RoutedEventArgs e)
        {
            OnDialogResultSet(true);
        }

        private void DiscountPercent_OnChecked(object sender, RoutedEventArgs e)
        {
            // An indeterminate state is ignored. An unchecked state also does nothing here,
            // because the handler of the option being checked does the switch.
            if (DiscountPercent.IsChecked == null) return;
            if (DiscountPercent.IsChecked.Value)
            {
                // The field is cleared before the mask changes, so it always starts empty after a
                // mode switch.
                DiscountValue.Text = "";
                DiscountValue.Mask = "#0.00";
                DiscountValue.Focusable = true;
                Keyboard.Focus(DiscountValue);
            }
        }

        private void DiscountAmount_OnChecked(object sender, RoutedEventArgs e)
        {
            if (DiscountAmount.IsChecked == null) return;
            if (DiscountAmount.IsChecked.Value)
            {
                DiscountValue.Text = "";
                // The amount mask allows more digits than the percent mask.
                DiscountValue.Mask = "###########0.00##";
                DiscountValue.Focusable = true;
                Keyboard.Focus(DiscountValue);
            }
        }
    }
}
