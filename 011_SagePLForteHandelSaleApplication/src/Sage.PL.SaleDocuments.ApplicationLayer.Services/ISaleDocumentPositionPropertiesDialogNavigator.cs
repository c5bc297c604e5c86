/*
 * Opens a view for one sale document position's properties, or shows a dialog that takes flags for
 * changing the accounting scheme and reservation mode. The dialog returns a nullable bool and
 * passes the resulting properties back through an out parameter.
 */
using Sage.PL.SaleDocuments.ApplicationLayer.ViewModels.Documents;

namespace Sage.PL.SaleDocuments.ApplicationLayer.Services
{
    public interface ISaleDocumentPositionPropertiesDialogNavigator
    {
        void ShowViewAsync(SaleDocumentPositionPropertiesDto positionProperties);
        bool? ShowDialog(SaleDocumentPositionPropertiesDto positionPropertiesIn, bool canChangeAccountingScheme, 
            bool canChangeReservationMode, out SaleDocumentPositionPropertiesDto positionPropertiesOut);
    }
}
