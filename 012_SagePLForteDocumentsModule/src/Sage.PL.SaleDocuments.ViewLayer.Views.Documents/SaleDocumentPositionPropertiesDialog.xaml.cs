/*
 * Loads a position-properties view model from a DTO and reads it back for a hosting window.
 * SetDialogDataFromDTO keeps the DTO and fills the view model, passing both flags through.
 * GetDTOFromDialogData, which needs SetDialogDataFromDTO to have run first, saves the view model
 * into that kept DTO and returns it. The OK and Cancel buttons only end the host window.
 */
#region Usings

using System.Windows;
using System.Windows.Controls;

using Sage.PL.SaleDocuments.ApplicationLayer.ViewModels.Documents;

#endregion Usings

namespace Sage.PL.SaleDocuments.ViewLayer.Views.Documents
{
    /// <summary>
    /// Okno właściwości pozycji dokumentu sprzedaży.
    /// </summary>
    public partial class SaleDocumentPositionPropertiesDialog : UserControl
    {
        private readonly SaleDocumentPositionPropertiesMasterViewModel viewModel;
        private SaleDocumentPositionPropertiesDto positionProperties;

        public SaleDocumentPositionPropertiesDialog(SaleDocumentPositionPropertiesMasterViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            DataContext = viewModel;
        }

        public void SetDialogDataFromDTO(SaleDocumentPositionPropertiesDto positionPropertiesDto, bool canChangeAccountingScheme, bool canChangeReservationMode)
        {
            positionProperties = positionPropertiesDto;
            viewModel.LoadViewModelDataFromDTO(positionPropertiesDto, canChangeAccountingScheme, canChangeReservationMode);
        }

        public SaleDocumentPositionPropertiesDto GetDTOFromDialogData()
        {
            // The DTO is passed by ref, so the view model can fill the kept DTO or swap in another
            // object, and the field's value after the call is what gets returned.
            viewModel.SaveViewModelDataToDTO(ref positionProperties);
            return positionProperties;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // In a window opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true. Close in CancelButton_Click makes it return false instead.
            Window.GetWindow(this).DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }
    }
}
