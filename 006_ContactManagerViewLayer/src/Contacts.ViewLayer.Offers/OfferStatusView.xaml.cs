/*
 * Provides a settings grid of offer statuses with the same save-on-close contract as the other
 * settings pages. The view model is attached on Loaded. OnCloseSettings runs the save command if
 * it can execute, and returns false only when saving throws. A grid handler keeps exactly one
 * status marked as initial.
 */
using System.Collections.Generic;
using System.Windows;
using Contacts.ApplicationLayer.ViewModels.Offers;
using DevExpress.Xpf.Grid;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Contacts.ApplicationLayer.ViewModels.Offers.Models;

namespace Contacts.ViewLayer.Offers
{
    public partial class OfferStatusView : IHmfSettings
    {
        private readonly OfferStatusViewModel _viewModel;

        public OfferStatusView(OfferStatusViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
            Loaded += OnLoaded;
        }

        public bool OnCloseSettings()
        {
            try
            {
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

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            DataContext = _viewModel;
        }

        private void TableView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Editing the IsInitial cell clears the flag on every row and then sets it on the
            // edited row. For example, checking row 3 while row 1 was initial leaves only row 3
            // flagged. The edited row always ends up initial, even when the edit was an uncheck.
            if (e.Column.FieldName == "IsInitial")
            {
                // The cast requires ItemsSource to be a sequence of OfferStatusModel, and it
                // throws otherwise.
                foreach (OfferStatusModel offerStatusModel in (IEnumerable<OfferStatusModel>)OfferStatusesGrid.ItemsSource)
                {
                    offerStatusModel.IsInitial = false;
                }
                ((OfferStatusModel)e.Cell.Row).IsInitial = true;
            }
        }
    }
}
