/*
 * Opens position-properties dialogs for inventory document lines and picks the dialog class by the
 * DTO's document type: the receive dialog for RIP_Inventory and the release dialog for
 * RIP_Release. Each dialog is resolved from the Unity container and filled from the incoming DTO.
 * It is then shown either non-modally through the app navigator or modally through the shell
 * navigator. In the modal path, the edited DTO is read back from the dialog only after a true
 * result.
 */
using Prism.Commands;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.Enums;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Wpf;
using Sage.PL.Forte.Common.Helpers;
using Sage.PL.Handel.Core.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.InventoryDocuments.ApplicationLayer.Services;
using Sage.PL.InventoryDocuments.ApplicationLayer.Services.Document;
using Sage.PL.InventoryDocuments.ApplicationLayer.ViewModels.Documents;
using Sage.PL.InventoryDocuments.ViewLayer.Views.Documents;
using Sage.PL.Navigation.Interfaces;
using Sage.Security.CommonServicesInterfaces;
using System.Collections.Generic;
using System.Windows;
using Unity;

namespace Sage.PL.InventoryDocuments.Module
{
    public class InventoryDocumentPositionPropertiesDialogNavigator : IInventoryDocumentPositionPropertiesDialogNavigator
    {
        private readonly IAppNavigator appNavigator;
        private readonly IShellNavigator shellNavigator;
        private readonly IUnityContainer container;
        private readonly ILayoutSettingsService layoutSettingsService;

        public InventoryDocumentPositionPropertiesDialogNavigator(IAppNavigator appNavigator
            , IUnityContainer container
            , IShellNavigator shellNavigator
            , ILayoutSettingsService layoutSettingsService)
        {
            this.appNavigator = appNavigator;
            this.shellNavigator = shellNavigator;
            this.container = container;
            this.layoutSettingsService = layoutSettingsService;
        }

        /// <summary>
        /// Non-modal path. Only RIP_Inventory documents open a view; for any other document type
        /// the method returns without showing anything. It returns void, so callers get no result
        /// back.
        /// </summary>
        public void ShowViewAsync(InventoryDocumentPositionPropertiesDto positionProperties)
        {
            if (positionProperties.DocumentType == HandelBusinessLayer.Enums.DocumentTypeEnum.RIP_Inventory)
            {
                // The dialog is built inside the factory delegate, so resolving it and binding its
                // data happen when the navigator invokes the factory, in an 800 by 550 window.
                appNavigator.ShowViewAsync<InventoryDocumentPositionPropertiesReceiveDialog>(() =>
                {
                    var dialog = container.Resolve<InventoryDocumentPositionPropertiesReceiveDialog>();
                    // Both flags are passed as false here, while ShowDialog passes its caller's
                    // values in the same argument positions.
                    dialog.SetDialogDataFromDTO(positionProperties, false, false);
                    return dialog;
                }, new OpenViewParams { Size = new Size(800, 550) });
            }
        }

        /// <summary>
        /// Returns the shell dialog's result. It returns null when the document type is neither
        /// RIP_Inventory nor RIP_Release, and then the out value stays null.
        /// </summary>
        public bool? ShowDialog(InventoryDocumentPositionPropertiesDto positionPropertiesIn, IEnumerable<IAccountingScheme> AccountingSchemeSource, IEnumerable<Country> ActiveCountriesSource, bool CanChangeAccountingScheeme, bool canChangeReservationMode, out InventoryDocumentPositionPropertiesDto positionPropertiesOut)
        {
            // The out parameter must be assigned on every path, so it starts as null and changes
            // only on a true result.
            positionPropertiesOut = null;

            if (positionPropertiesIn.DocumentType == HandelBusinessLayer.Enums.DocumentTypeEnum.RIP_Inventory)
            {
                var dialog = container.Resolve<InventoryDocumentPositionPropertiesReceiveDialog>();
                dialog.SetDialogDataFromDTO(positionPropertiesIn, CanChangeAccountingScheeme, canChangeReservationMode);
                // Receive dialogs use the large window layout; release dialogs use the medium one.
                var dialogResult = shellNavigator.ShowDialog(dialog, "Właściwości pozycji", WindowLayoutType.Large);

                // Comparing with true treats both false and null as cancel, so in those cases no
                // DTO is read back from the dialog.
                if (dialogResult == true)
                {
                    positionPropertiesOut = dialog.GetDTOFromDialogData();
                }
                return dialogResult;
            }
            else if (positionPropertiesIn.DocumentType == HandelBusinessLayer.Enums.DocumentTypeEnum.RIP_Release)
            {
                var dialog = container.Resolve<InventoryDocumentPositionPropertiesReleaseDialog>();
                dialog.SetDialogDataFromDTO(positionPropertiesIn, CanChangeAccountingScheeme, canChangeReservationMode);
                var dialogResult = shellNavigator.ShowDialog(dialog, "Właściwości pozycji", WindowLayoutType.Medium);

                if (dialogResult == true)
                {
                    positionPropertiesOut = dialog.GetDTOFromDialogData();
                }
                return dialogResult;
            }
            return null;
        }

    }
}
