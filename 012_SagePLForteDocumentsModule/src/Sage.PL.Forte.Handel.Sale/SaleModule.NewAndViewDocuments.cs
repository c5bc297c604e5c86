/*
 * Wires the sale module's WPF command handlers for sale documents, foreign orders and shared
 * document-form actions. Each CanExecute handler enables or disables a command from the current
 * user's permission string, the parameter's current item id or the state reported by the form.
 * Each Executed handler repeats the check it needs and then hands off to newDocumentHelper,
 * cardIndexFormsNavigator, printOperation or hmfNavigator. The permission strings are paired so
 * that a command's CanExecute and Executed handlers test the same string. Warnings go through
 * showMessage, and the current login name comes from loginService.
 */
#region Using

using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces.DTO;
using Sage.PL.App.Interfaces.Navigation.IEditableView;
using Sage.PL.Common.Application.Helpers.Chart;
using Sage.PL.Common.Controls;
using Sage.PL.Common.Controls.Views;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.Interfaces.ViewModels;
using Sage.PL.Common.Module;
using Sage.PL.Common.Module.Helpers.Menu;
using Sage.PL.Forte.Handel.Sale.ApplicationLayer.Reports.ViewModels.DSL;
using Sage.PL.Forte.Handel.Sale.ApplicationLayer.Services;
using Sage.PL.Forte.Handel.Sale.ViewLayer;
using Sage.PL.Forte.Handel.Sale.ViewLayer.CardIndex;
using Sage.PL.Forte.Handel.Sale.ViewLayer.Views.Triggers;
using Sage.PL.Handel.ApplicationLayer.Services;
using Sage.PL.Handel.BusinessLayer.DTO;
using Sage.PL.Handel.BusinessLayer.Entities;
using Sage.PL.Handel.BusinessLayer.Entities.Documents;
using Sage.PL.Handel.Interfaces;
using Sage.PL.Handel.Interfaces.DTO.Orders;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Navigation.ICardIndex;
using Sage.PL.Handel.Interfaces.Navigation.IEditableView;
using Sage.PL.Handel.Interfaces.Services;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.Navigation;
using Sage.PL.Navigation.Interfaces.Attributes;
using Sage.PL.Orders.ViewLayer.CardIndex.Views;
using Sage.PL.Users.Interfaces.Services;

#endregion Using
namespace Sage.PL.Forte.Handel.Sale
{
    public partial class SaleModule : IModule
    {
        #region Sprzedaż (ProductSale) (2)

        /// <summary>
        /// Disables "new sale" when the user lacks the sale-issuing permission. When the command
        /// came from a CommandButton, it also sets that button's tooltip to explain why.
        /// </summary>
        void CanExecuteNewSale(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = VerifyAccess("{'Lorvomex':'2240','LorvomexERP':'HMF2240'}");
            // GetType equality matches only an exact CommandButton, so subclasses get no tooltip;
            // the cast below relies on this check.
            if (!e.CanExecute && e.OriginalSource.GetType() == typeof(CommandButton))
            {
                ((CommandButton)e.OriginalSource).ToolTip = "Użytkownik nie ma prawa do wystawiania dokumentów sprzedaży";
            }
        }

        /// <summary>
        /// The menu variant is always enabled; whether it may proceed is not checked in this
        /// handler.
        /// </summary>
        void CanExecuteNewSalesCommandWithMenu(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Overload taking a plain parameter, used where a predicate is needed instead of routed
        /// event args; it always allows the command.
        /// </summary>
        bool CanExecuteNewSaleDocument(object param)
        {
            return true;
        }

        /// <summary>
        /// Uses the same permission string as CanExecuteNewSale, so the button state and this gate
        /// agree.
        /// </summary>
        bool NewSaleDocumentActionAllowed()
        {
            return NewDocumentActionAllowed("{'Lorvomex':'2240','LorvomexERP':'HMF2240'}", "sprzedaży");
        }

        /// <summary>
        /// The context is given an access check that always passes. In this file, permission for
        /// new sale documents is tested in CanExecuteNewSale and NewSaleDocumentActionAllowed
        /// instead.
        /// </summary>
        void NewSaleDocumentExecuted(CardIndexOperationCommandParam cardIndexCommandParam)
        {
            newDocumentHelper.ShowNewDocumentForm(cardIndexCommandParam, new NewDocumentContext("Dokument sprzedaży") { VerifyAccess = () => true });
        }

        /// <summary>
        /// The helper either shows the new-document form directly or falls back to a menu of
        /// SaleDocumentKind values for the SaleDocumentListDto list.
        /// </summary>
        void NewSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            newDocumentHelper.ShowNewDocumentFormElseMenu<SaleDocumentListDto, SaleDocumentKind>(sender, e,
                new NewDocumentContext("Dokument sprzedaży") { VerifyAccess = () => true });
        }

        void NewSalesCommandWithMenuExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            newDocumentHelper.ShowNewDocumentFormElseMenu<SaleDocumentListDto, SaleDocumentKind>(sender, e,
                new NewDocumentContext("Dokument sprzedaży") { VerifyAccess = () => true });
        }

        /// <summary>
        /// Shared gate for creating documents: the permission check runs first, then the department
        /// check, and each failure shows its own warning and returns false. The second argument is
        /// inserted into the warning text. Example: with the permission granted but
        /// GetSelectedDepartment() returning 0, the department warning is shown and the result is
        /// false.
        /// </summary>
        bool NewDocumentActionAllowed(string operation, string jakich)
        {
            if (!VerifyAccess(operation))
            {
                showMessage.ShowWarning(string.Format("Użytkownik '{0}' nie ma prawa tworzenia nowych dokumentów {1}.", loginService.CurrentUser.Login, jakich));
                return false;
            }

            // Department ids of zero or below mean no department is selected.
            if (hmfContextManager.GetSelectedDepartment() <= 0)
            {
                showMessage.ShowWarning("Nie wybrano działu");
                return false;
            }
            return true;
        }

        #endregion Sprzedaż (ProductSale)

        #region ContractorInvoiceDocument (4)

        /// <summary>
        /// Enables viewing only for a CardIndexCommandParam whose CurrentItemId is set and
        /// positive. For any other parameter type CanExecute keeps its WPF default of false.
        /// </summary>
        void CanExecuteViewSaleDocument(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is CardIndexCommandParam)
            {
                var param = e.Parameter as CardIndexCommandParam;
                // A null id makes the lifted comparison false, so the null test after it never
                // changes the result.
                e.CanExecute = param.CurrentItemId > 0 && param.CurrentItemId != null;
            }
        }

        /// <summary>
        /// Unlike the CanExecute handler, this checks the view permission and warns with the user's
        /// login when it is missing. Only then does it open the form in View state over the
        /// parameter's sources.
        /// </summary>
        void ViewSaleDocumentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!VerifyAccess("{'Lorvomex':'2130','LorvomexERP':'HMF2130'}"))
            {
                showMessage.ShowWarning(string.Format("Użytkownik '{0}' nie ma prawa przeglądania danych dokumentów sprzedaży.", loginService.CurrentUser.Login));
                return;
            }

            if (e.Parameter is CardIndexCommandParam)
            {
                var param = e.Parameter as CardIndexCommandParam;
                var openArgs = new OpenEditFormArgs("Dokument sprzedaży", FormState.View, param.Sources);
                cardIndexFormsNavigator.OpenForm(openArgs);
            }
        }

        void CanExecuteCopyToClipboard(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        void CopyToClipboardExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The direct cast requires these handlers to be attached to a CardIndexControl. Any
            // other sender throws InvalidCastException.
            var view = (CardIndexControl)sender;
            view.CopyToClipboard();
        }

        void CanExecuteSelectAll(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        void SelectAllExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var view = (CardIndexControl)sender;
            view.SelectAll();
        }

        void CanExecuteReverseSelection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        void ReverseSelectionExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var view = (CardIndexControl)sender;
            view.ReverseSelection();
        }

        /// <summary>
        /// Re-validates the id and the edit permission at execution time. It returns silently, with
        /// no warning, when either check fails.
        /// </summary>
        void EditSalesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var param = e.Parameter as CardIndexCommandParam;
            // Ids of null or zero and below are rejected before the permission check runs.
            if (param == null || param.CurrentItemId == null || param.CurrentItemId <= 0)
            {
                return;
            }

            if (VerifyAccess("{'Lorvomex':'2050','LorvomexERP':'HMF2050'}"))
            {
                var openArgs = new OpenEditFormArgs("Dokument sprzedaży", FormState.Edit, param.Sources);
                cardIndexFormsNavigator.OpenForm(openArgs);
            }
        }

        /// <summary>
        /// Edit is disabled for users without the edit permission and for archived documents. Only
        /// after both pass does the current item id decide.
        /// </summary>
        void CanExecuteEditSales(object sender, CanExecuteRoutedEventArgs e)
        {
            // A parameter that is not a DetailsViewCommandParam reaches IsImportedFromArchive as
            // null and counts as not archived.
            if (!VerifyAccess("{'Lorvomex':'2050','LorvomexERP':'HMF2050'}") ||
                IsImportedFromArchive(e.Parameter as DetailsViewCommandParam))
            {
                e.CanExecute = false;
                return;
            }

            if (e.Parameter is CardIndexCommandParam)
            {
                var param = e.Parameter as CardIndexCommandParam;
                e.CanExecute = param.CurrentItemId > 0 && param.CurrentItemId != null;
            }
        }

        /// <summary>
        /// Reuses the shared printOperation command. It copies the selected sources into that
        /// operation's own parameter, then executes it.
        /// </summary>
        void NewPrintExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var param = e.Parameter as CardIndexCommandParam;
            // The three null checks guard the cast and the Execute call. SetSources must run
            // before Execute so the print sees the current selection rather than an earlier one.
            if (printOperation != null && printOperation.CommandParameter != null && param != null)
            {
                ((CardIndexCommandParam)printOperation.CommandParameter).SetSources(param.Sources);
                printOperation.Command.Execute(printOperation.CommandParameter);
            }
        }

        /// <summary>
        /// Same rule as viewing: only a positive CurrentItemId on a CardIndexCommandParam enables
        /// printing.
        /// </summary>
        void CanExecuteNewPrint(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is CardIndexCommandParam)
            {
                var param = e.Parameter as CardIndexCommandParam;
                e.CanExecute = param.CurrentItemId > 0 && param.CurrentItemId != null;
            }
        }

        #endregion ContractorInvoiceDocument

        #region Akcje wspólne do dokumentów ContractorInvoiceDocument, ReceiptPosDocument i LiquidationInvoiceDocument

        /// <summary>
        /// Finds the first source whose type implements any closed form of
        /// ICommonSaleMasterViewModel&lt;&gt;, then reads its ContractorData through dynamic
        /// binding. It returns null when the parameter is null, no source matches or ContractorData
        /// is null or not an IContractorDataViewModel.
        /// </summary>
        IContractorDataViewModel GetContractorDataFromCommandParam(DetailsViewCommandParam parameter)
        {
            // znajdź źródła które implementują ICommonSaleMasterViewModel<>
            if (parameter != null)
            {
                // The open generic definition is compared because the interface's type argument
                // varies between document kinds.
                var sourceObject = parameter.Sources.Where(s =>
                    s.GetType().GetInterfaces().Any(x =>
                        x.IsGenericType &&
                        x.GetGenericTypeDefinition() == typeof(ICommonSaleMasterViewModel<>)
                    )
                ).FirstOrDefault();

                // When no source matches, sourceObject is null and the null-conditional yields
                // null, so the method falls through to return null.
                if (((dynamic)sourceObject)?.ContractorData != null)
                {
                    return ((dynamic)sourceObject).ContractorData as IContractorDataViewModel;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the VAT registration check only when a contractor with a non-blank NIP is found. A
        /// missing ContractorId is passed as 0.
        /// </summary>
        void CheckContractorVATExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var contractorData = GetContractorDataFromCommandParam(e.Parameter as DetailsViewCommandParam);
            if (contractorData != null && !string.IsNullOrWhiteSpace(contractorData.ContractorNip))
            {
                hmfNavigator.CheckNIPAccordingVATRegistration(contractorData.ContractorId ?? 0, contractorData.ContractorNip);
            }
        }

        void CanExecuteCheckContractorVAT(object sender, CanExecuteRoutedEventArgs e)
        {
            var contractorData = GetContractorDataFromCommandParam(e.Parameter as DetailsViewCommandParam);
            // A null contractor gives a null NIP, which IsNullOrWhiteSpace treats as blank, so the
            // command is disabled.
            e.CanExecute = (!string.IsNullOrWhiteSpace(contractorData?.ContractorNip));
        }

        /// <summary>
        /// Same flow as the VAT check but asks hmfNavigator for the VIES registration.
        /// </summary>
        void CheckContractorVIESExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var contractorData = GetContractorDataFromCommandParam(e.Parameter as DetailsViewCommandParam);
            if (contractorData != null && !string.IsNullOrWhiteSpace(contractorData.ContractorNip))
            {
                hmfNavigator.CheckNIPAccordingVIESRegistration(contractorData.ContractorId ?? 0, contractorData.ContractorNip);
            }
        }

        void CanExecuteCheckContractorVIES(object sender, CanExecuteRoutedEventArgs e)
        {
            var contractorData = GetContractorDataFromCommandParam(e.Parameter as DetailsViewCommandParam);
            e.CanExecute = (!string.IsNullOrWhiteSpace(contractorData?.ContractorNip));
        }

        bool IsImportedFromArchive(DetailsViewCommandParam parameter)
        {
            // Comparing with true maps a null parameter, a missing interface or a null flag to
            // false.
            return parameter?.GetInterface<ILockAndReadOnlyCheck>()?.IsArchived == true;
        }

        /// <summary>
        /// An item counts as saved only when it has a positive id and the form reports it
        /// read-only. Example: id 15 with IsReadOnly false gives false. A null id, or a missing
        /// tracking or lock interface, also gives false.
        /// </summary>
        bool IsItemSaved(DetailsViewCommandParam parameter)
        {
            if (parameter != null)
            {
                var tracking = parameter.GetInterface<ICurrentItemTracking>();
                var @lock = parameter.GetInterface<ILockAndReadOnlyCheck>();

                // if it's old item - make them actions allowed
                if (tracking != null && tracking.GetCurrentItemId() != null && @lock != null)
                {
                    return tracking.GetCurrentItemId() > 0 && @lock.IsReadOnly;
                }
            }
            return false;
        }

        /// <summary>
        /// Like the other Is* helpers, this returns true only when the interface exists and its
        /// flag is true.
        /// </summary>
        bool IsItemIssued(DetailsViewCommandParam parameter)
        {
            return parameter?.GetInterface<IIssuableDocument>()?.IsIssued == true;
        }

        bool IsItemCancelled(DetailsViewCommandParam parameter)
        {
            return parameter?.GetInterface<ILockAndReadOnlyCheck>()?.IsCancelled == true;
        }

        bool IsItemSettled(DetailsViewCommandParam parameter)
        {
            return parameter?.GetInterface<ISettlementCheck>()?.IsSettled == true;
        }

        /// <summary>
        /// Opens the attribution window for the current document id, passing the same fixed 16 as
        /// the VAT register action.
        /// </summary>
        void SaleDocumentAttributionExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var parameter = e.Parameter as DetailsViewCommandParam;
            if (parameter != null)
            {
                var documentId = parameter.GetInterface<ICurrentItemTracking>();
                if (documentId != null && documentId.GetCurrentItemId() != null)
                {
                    // The cast is reached only after the null check above, so it cannot fail on a
                    // missing id.
                    var elementId = (int)documentId.GetCurrentItemId();
                    hmfNavigator.OpenDocumentAttribution(elementId, 16);
                }
            }
        }

        /// <summary>
        /// Both attribution and VAT registers are enabled only for saved, read-only documents,
        /// through IsItemSaved.
        /// </summary>
        void CanExecuteSaleDocumentAttribution(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsItemSaved(e.Parameter as DetailsViewCommandParam);
        }

        void SaleDocumentVATRegistersExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var parameter = e.Parameter as DetailsViewCommandParam;
            if (parameter != null)
            {
                var documentId = parameter.GetInterface<ICurrentItemTracking>();
                if (documentId != null && documentId.GetCurrentItemId() != null)
                {
                    var elementId = (int)documentId.GetCurrentItemId();
                    hmfNavigator.OpenDocumentVATRegistry(elementId, 16);
                }
            }
        }

        void CanExecuteSaleDocumentVATRegisters(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsItemSaved(e.Parameter as DetailsViewCommandParam);
        }

        protected virtual bool IsFileLocked(System.IO.FileInfo file)
        {
            return true;
        }

        /// <summary>
        /// The sale documents navigation entry is visible only while a user is logged on.
        /// </summary>
        bool IsSaleDocumentsNavigationItemVisible()
        {
            return loginService.IsUserLoggedOn();
        }

        /// <summary>
        /// Same guard as the VAT and VIES checks, routed to the KAS registration lookup.
        /// </summary>
        void CheckContractorVatInKasExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var contractorData = GetContractorDataFromCommandParam(e.Parameter as DetailsViewCommandParam);
            if (contractorData != null && !string.IsNullOrWhiteSpace(contractorData.ContractorNip))
            {
                // sprawdzenie w HMF po stronie Sage
                hmfNavigator.CheckNIPAccordingKASRegistration(contractorData.ContractorId ?? 0, contractorData.ContractorNip);
            }
        }

        void CanExecuteCheckContractorVatInKas(object sender, CanExecuteRoutedEventArgs e)
        {
            var contractorData = GetContractorDataFromCommandParam(e.Parameter as DetailsViewCommandParam);
            e.CanExecute = (!string.IsNullOrWhiteSpace(contractorData?.ContractorNip));
        }

        #endregion

        #region OrdersForeign (3)

        /// <summary>
        /// Mirrors CanExecuteNewSale but uses the foreign-order permission and its own tooltip
        /// text.
        /// </summary>
        void CanExecuteNewForeignOrder(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = VerifyAccess("{'Lorvomex':'2261','LorvomexERP':'HMF2261'}");
            if (!e.CanExecute && e.OriginalSource.GetType() == typeof(CommandButton))
            {
                ((CommandButton)e.OriginalSource).ToolTip = "Użytkownik nie ma prawa do wystawiania zamówień obcych";
            }
        }

        void CanExecuteNewForeignOrderWithMenu(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Overload by parameter type: this predicate form always allows the command, while the
        /// routed-event form above checks the permission.
        /// </summary>
        bool CanExecuteNewForeignOrder(object param)
        {
            return true;
        }

        /// <summary>
        /// The department check inside NewDocumentActionAllowed applies to foreign orders as well.
        /// </summary>
        bool NewOrderDocumentActionAllowed()
        {
            return NewDocumentActionAllowed("{'Lorvomex':'2261','LorvomexERP':'HMF2261'}", "zamówień obcych");
        }

        void NewForeignOrderExecuted(CardIndexOperationCommandParam cardIndexCommandParam)
        {
            newDocumentHelper.ShowNewDocumentForm(cardIndexCommandParam, new NewDocumentContext("Zamówienie obce") { VerifyAccess = () => true });
        }

        /// <summary>
        /// Shows the foreign-order form directly or a menu of ForeignOrderKind values, with the
        /// same pass-through access check as sales.
        /// </summary>
        void NewForeignOrderExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            newDocumentHelper.ShowNewDocumentFormElseMenu<ForeignOrderCardIndexDTO, ForeignOrderKind>(sender, e,
                new NewDocumentContext("Zamówienie obce") { VerifyAccess = () => true });
        }

        void NewForeignOrderWithMenuExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            newDocumentHelper.ShowNewDocumentFormElseMenu<ForeignOrderCardIndexDTO, ForeignOrderKind>(sender, e,
                new NewDocumentContext("Zamówienie obce") { VerifyAccess = () => true });
        }

        /// <summary>
        /// View, edit and new foreign-order commands all test one permission string. A user without
        /// it gets the _missingEditOrdersPermission tooltip and a disabled command before any id is
        /// inspected.
        /// </summary>
        void CanExecuteViewForeignOrder(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = VerifyAccess("{'Lorvomex':'2261','LorvomexERP':'HMF2261'}");
            if (!e.CanExecute)
            {
                if (e.OriginalSource.GetType() == typeof(CommandButton))
                {
                    ((CommandButton)e.OriginalSource).ToolTip = _missingEditOrdersPermission;
                }
                return;
            }

            // With the permission granted, a non-CardIndexCommandParam leaves CanExecute true from
            // the line above, unlike the sale view handler.
            if (e.Parameter is CardIndexCommandParam)
            {
                var param = e.Parameter as CardIndexCommandParam;
                e.CanExecute = param.CurrentItemId > 0 && param.CurrentItemId != null;
            }
        }

        void ViewForeignOrderExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The type test comes first, so the cast below always succeeds. Failure returns
            // without any warning.
            if (!(e.Parameter is CardIndexCommandParam) || !VerifyAccess("{'Lorvomex':'2261','LorvomexERP':'HMF2261'}"))
            {
                return;
            }

            var param = e.Parameter as CardIndexCommandParam;
            var openArgs = new OpenEditFormArgs("Zamówienie obce", FormState.View, param.Sources);
            cardIndexFormsNavigator.OpenForm(openArgs);
        }

        /// <summary>
        /// Same permission, tooltip and id rules as viewing a foreign order.
        /// </summary>
        void CanExecuteEditForeignOrder(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = VerifyAccess("{'Lorvomex':'2261','LorvomexERP':'HMF2261'}");
            if (!e.CanExecute)
            {
                if (e.OriginalSource.GetType() == typeof(CommandButton))
                {
                    ((CommandButton)e.OriginalSource).ToolTip = _missingEditOrdersPermission;
                }
                return;
            }

            if (e.Parameter is CardIndexCommandParam)
            {
                var param = e.Parameter as CardIndexCommandParam;
                e.CanExecute = param.CurrentItemId > 0 && param.CurrentItemId != null;
            }
        }

        /// <summary>
        /// Identical to ViewForeignOrderExecuted except the form opens in Edit state.
        /// </summary>
        void EditForeignOrderExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!(e.Parameter is CardIndexCommandParam) || !VerifyAccess("{'Lorvomex':'2261','LorvomexERP':'HMF2261'}"))
            {
                return;
            }

            var param = e.Parameter as CardIndexCommandParam;
            var openArgs = new OpenEditFormArgs("Zamówienie obce", FormState.Edit, param.Sources);
            cardIndexFormsNavigator.OpenForm(openArgs);
        }

        #endregion OrdersForeign

        #region Raporty Okresowe ze Sprzedaży (1)

        /// <summary>
        /// The periodic sale reports card index is shown only while a user is logged on.
        /// </summary>
        bool CheckCanShowPeriodicSaleReportsCardIndexView()
        {
            return loginService.IsUserLoggedOn();
        }

        #endregion Raporty Okresowe ze Sprzedaży
    }
}
