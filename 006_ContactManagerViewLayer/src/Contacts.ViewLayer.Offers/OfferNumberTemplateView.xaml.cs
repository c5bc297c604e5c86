/*
 * Provides a settings page for the offer number template, and attaches its view model as
 * DataContext once the page has loaded. When the host calls OnCloseSettings, the view model's save
 * command runs if it exists and can execute. The method returns false after showing the exception
 * message when saving throws. It returns true otherwise, including when nothing was saved.
 */
using System.Windows;
using Contacts.ApplicationLayer.ViewModels.Offers;
using Sage.PL.Handel.Interfaces.HmfInterop;

namespace Contacts.ViewLayer.Offers
{
    public partial class OfferNumberTemplateView : IHmfSettings
    {
        private readonly OfferNumberTemplateViewModel _viewModel;

        public OfferNumberTemplateView(OfferNumberTemplateViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
            Loaded += OnLoaded;
        }

        public bool OnCloseSettings()
        {
            try
            {
                // The null-conditional tolerates a missing view model, and in that case the page
                // simply reports success.
                var saveCommand = _viewModel?.SaveCommand;
                if (saveCommand != null && saveCommand.CanExecute(null))
                    saveCommand.Execute(null);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DataContext = _viewModel;
        }
    }
}
