/*
 * Opens the sale-document position properties dialog in two ways. ShowViewAsync hands appNavigator
 * a factory that resolves a new dialog from the Unity container and fills it with both change
 * flags off. ShowDialog resolves a dialog, shows it modally through shellNavigator and copies the
 * edited data back only when the user confirms. Each call resolves its own dialog instance, so no
 * dialog state is shared between calls.
 */
#region Usings

using System.Windows;
using System.Windows.Controls;

using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.Enums;
using Sage.PL.Common.Interfaces;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.SaleDocuments.ApplicationLayer.Services;
using Sage.PL.SaleDocuments.ApplicationLayer.ViewModels.Documents;
using Sage.PL.SaleDocuments.ViewLayer.Views.Documents;

using Microsoft.Practices.Unity;

#endregion Usings

namespace Sage.PL.SaleDocuments.Module
{
    public class SaleDocumentPositionPropertiesDialogNavigator : ISaleDocumentPositionPropertiesDialogNavigator
    {
        private readonly IAppNavigator appNavigator;
        private readonly IShellNavigator shellNavigator;
        private readonly IUnityContainer container;
        private readonly ILayoutSettingsService layoutSettingsService;

        public SaleDocumentPositionPropertiesDialogNavigator(
                        IAppNavigator appNavigator,
                        IUnityContainer container,
                        IShellNavigator shellNavigator,
                        ILayoutSettingsService layoutSettingsService)
        {
            this.appNavigator = appNavigator;
            this.shellNavigator = shellNavigator;
            this.container = container;
            this.layoutSettingsService = layoutSettingsService;
        }

        public void ShowViewAsync(SaleDocumentPositionPropertiesDto positionProperties)
        {
            // The dialog is created inside the factory, so resolving and filling it happen only
            // when appNavigator invokes the factory. The view opens at 800 by 550.
            appNavigator.ShowViewAsync<SaleDocumentPositionPropertiesDialog>(
                                             () =>
                                             {
                                                 var dialog = container.Resolve<SaleDocumentPositionPropertiesDialog>();
                                                 dialog.SetDialogDataFromDTO(positionProperties, false, false);
                                                 return dialog;
                                             },
                                             new OpenViewParams { Size = new Size(800, 550) });
        }

        public bool? ShowDialog(
            SaleDocumentPositionPropertiesDto positionPropertiesIn,
            bool canChangeAccountingScheme,
            bool canChangeReservationMode,
            out SaleDocumentPositionPropertiesDto positionPropertiesOut)
        {
            // Assigned first because an out parameter must be set on every path. It stays null
            // when the dialog returns false or null.
            positionPropertiesOut = null;

            var dialog = container.Resolve<SaleDocumentPositionPropertiesDialog>();

            dialog.SetDialogDataFromDTO(positionPropertiesIn, canChangeAccountingScheme, canChangeReservationMode);

            bool? dialogResult = shellNavigator.ShowDialog(dialog as UserControl, "Właściwości pozycji", WindowLayoutType.InsetDialog);

            // Compares with true explicitly because the result is a nullable bool. Only a
            // confirmed dialog has its edited values read back through GetDTOFromDialogData.
            if (dialogResult == true)
            {
                positionPropertiesOut = dialog.GetDTOFromDialogData();
            };

            return dialogResult;
        }
    }
}
