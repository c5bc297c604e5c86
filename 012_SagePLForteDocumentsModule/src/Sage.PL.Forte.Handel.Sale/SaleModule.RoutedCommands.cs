/*
 * Declares the sale module's list commands and wires routed command handlers to the shell, and
 * implements several of those handlers. RegisterRoutedUICommands uses the module's container to
 * add command plugins, menu groups and separators for four card-index row types: sale documents,
 * foreign orders, periodic sale reports and incorrectly migrated documents.
 * RegisterRoutedUICommandsHandlers then pairs each routed command with an executed and a
 * can-execute delegate through shellNavigator. The handlers shown read the command parameter,
 * either a CardIndexCommandParam for list rows or a DetailsViewCommandParam for an open document.
 * They then hand the selected id to hmfNavigator or open the sale card index.
 */
using System.Windows.Input;
using DevExpress.Data.Async.Helpers;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.DTO;
using Sage.PL.Common.Module;
using Sage.PL.Common.Module.Helpers;
using Sage.PL.Handel.BusinessLayer.DTO;
using Sage.PL.Handel.Interfaces.DTO.Orders;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.Handel.VAT;

namespace Sage.PL.Forte.Handel.Sale
{
    public partial class SaleModule : IModule
    {
        /// <summary>
        /// Register RoutedUICommands
        /// Uses the RegisterCommandPlugin extension method so that you can interact with the command via menu options etc. You will also 
        /// then be able to bind WPF commands and input gestures
        /// </summary>

        void RegisterRoutedUICommands()
        {
            // The view command gets both a left double click and the Return key as gestures, so
            // either opens the current row. The underscore in other labels marks the WPF access
            // key, as in "_Edytuj".
            container.RegisterCommandPlugin<SaleDocumentListDto>("Przeglądaj", string.Empty, Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.ViewSaleDocument,
                    () => false, () =>false, new MouseGesture(MouseAction.LeftDoubleClick), new KeyGesture(Key.Return));

            container.RegisterCommandPlugin<SaleDocumentListDto>("_Edytuj", string.Empty, Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.EditSales,
                    () => false, () => true);

            // Both separators reuse the same Separator command but are registered under different
            // names, "Separator1" here and "Separator2" below.
            container.RegisterCommandPluginSeparator<SaleDocumentListDto>("Separator1", "-", string.Empty, Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.Separator,
                () => false, () => true);

            container.RegisterCommandPlugin<SaleDocumentListDto>("Z_aznacz wszystkie", string.Empty, Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.SelectAll,
                    () => false, () => true, new KeyGesture(Key.A, ModifierKeys.Control));

            container.RegisterCommandPlugin<SaleDocumentListDto>("Odwróć selekcję", string.Empty, Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.ReverseSelection,
                    () => false, () => true, new KeyGesture(Key.I, ModifierKeys.Control));

            container.RegisterCommandPluginSeparator<SaleDocumentListDto>("Separator2", "-", string.Empty, Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.Separator,
                () => false, () => true);

            // Two key gestures, Ctrl+N and Ctrl+Shift+N, are both bound to the same NewSales
            // command.
            container.RegisterCommandPlugin<SaleDocumentListDto>("_Nowy dokument", string.Empty, Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.NewSales,
                    () => false, () => true, new KeyGesture(Key.N, ModifierKeys.Control), new KeyGesture(Key.N, ModifierKeys.Control | ModifierKeys.Shift));

            container.RegisterCommandPlugin<SaleDocumentListDto>("Kopiuj do s_chowka", string.Empty, Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.CopyToClipboard,
                () => false, () => true, new KeyGesture(Key.C, ModifierKeys.Control));

            // "_Nowy" is registered twice with the same icon, group and caption. This call passes
            // only menu data. The next call also attaches NewSalesCommandWithMenu.
            container.RegisterCommandPluginWithMenu<SaleDocumentListDto>("_Nowy", "AddIcon2", "Sprzedaż", "Nowy");

            container.RegisterCommandPluginWithCommandAndMenu<SaleDocumentListDto>("_Nowy", "AddIcon2", "Sprzedaż",
                 "Nowy", Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.NewSalesCommandWithMenu);

            // These menu-only entries share the "Sprzedaż" group and differ only in label, icon
            // key and caption.
            container.RegisterCommandPluginWithMenu<SaleDocumentListDto>("_Operacje", "OperationsIcon", "Sprzedaż", "Operacje");
            container.RegisterCommandPluginWithMenu<SaleDocumentListDto>("_Zestawienia", "StatementsIcon", "Sprzedaż", "Zestawienia");
            container.RegisterCommandPluginWithMenu<SaleDocumentListDto>("Wyk_resy", "SpreadsheetIcon", "Sprzedaż", "Wykresy");
            container.RegisterCommandPluginWithMenu<SaleDocumentListDto>("Ekspor_t", "ExportIcon", "Sprzedaż", "Eksport");
            // Unlike the entries above, the print command passes true then false for its two flags
            // and binds Ctrl+P. Its handlers are NewPrintExecuted and CanExecuteNewPrint,
            // registered below.
            container.RegisterCommandPlugin<SaleDocumentListDto>("Wydruki", "PrintIcon", Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.PrintSales, () => true, () => false, new KeyGesture(Key.P, ModifierKeys.Control));
            // Refresh uses the shared CardIndexGridControlCommands.Refresh command rather than a
            // sales command, and no handler for it is registered in this module.
            container.RegisterCommandPlugin<SaleDocumentListDto>("Odśwież", "RefreshIcon", Sage.PL.Common.Controls.Commands.CardIndexGridControlCommands.Refresh);

            // Foreign orders get the same view and edit pattern as sale documents: double click or
            // Return opens a row, and "_Edytuj" has no gesture.
            container.RegisterCommandPlugin<ForeignOrderCardIndexDTO>("Przeglądaj", string.Empty, Sage.PL.Handel.Core.Interfaces.Commands.Orders.ForeignOrderUICommands.ViewOrder,
                    () => false, () => false, new MouseGesture(MouseAction.LeftDoubleClick), new KeyGesture(Key.Return));

            container.RegisterCommandPlugin<ForeignOrderCardIndexDTO>("_Edytuj", string.Empty, Sage.PL.Handel.Core.Interfaces.Commands.Orders.ForeignOrderUICommands.EditOrder,
                    () => false, () => true);

            container.RegisterCommandPluginWithMenu<ForeignOrderCardIndexDTO>("_Nowy", "AddIcon2", "Zamówienia obce", "Nowy");

            container.RegisterCommandPluginWithCommandAndMenu<ForeignOrderCardIndexDTO>("_Nowy", "AddIcon2", "Zamówienia obce",
                 "Nowy", Sage.PL.Handel.Core.Interfaces.Commands.Orders.ForeignOrderUICommands.NewForeignOrderCommandWithMenu);

            // For periodic sale reports, opening a row runs viewPeriodicSalesReportExecutd, which
            // shows the sale card index for that report's code.
            container.RegisterCommandPlugin<PeriodicSaleReportsCardIndexDTO>("Przeglądaj", string.Empty, Sage.PL.Handel.Core.Interfaces.Commands.Sales.PeriodicSalesReportsUICommands.ViewPeriodicSaleReportDocument,
                    () => false, () => false, new MouseGesture(MouseAction.LeftDoubleClick), new KeyGesture(Key.Return));

            // Ctrl+E opens the posting window for the selected report through
            // ViewPeriodicAttributionExecutd.
            container.RegisterCommandPlugin<PeriodicSaleReportsCardIndexDTO>("D_ekretacje", string.Empty, Sage.PL.Handel.Core.Interfaces.Commands.Sales.PeriodicSalesReportsUICommands.ViewAttribution,
                    () => false, () => true, new KeyGesture(Key.E, ModifierKeys.Control));

            container.RegisterCommandPlugin<PeriodicSaleReportsCardIndexDTO>("Rejestr Vat", string.Empty, Sage.PL.Handel.Core.Interfaces.Commands.Sales.PeriodicSalesReportsUICommands.ViewRejestrVat,
                () => false, () => true);

            container.RegisterCommandPluginWithMenu<PeriodicSaleReportsCardIndexDTO>("_Operacje", "OperationsIcon", "Raporty okresowe", "Operacje");
            container.RegisterCommandPluginWithMenu<PeriodicSaleReportsCardIndexDTO>("Ekspor_t", "ExportIcon", "Raporty okresowe", "Eksport");

            container.RegisterCommandPlugin<PeriodicSaleReportsCardIndexDTO>("Odśwież", "RefreshIcon", Sage.PL.Common.Controls.Commands.CardIndexGridControlCommands.Refresh);

            // Incorrectly migrated documents get only an export menu and refresh, with no view or
            // edit commands.
            container.RegisterCommandPluginWithMenu<IncorrectlyMigratedDocumentsCardIndexDTO>("Ekspor_t", "ExportIcon", "Błędne dokumenty z Lorvomex 2.0", "Eksport");

            container.RegisterCommandPlugin<IncorrectlyMigratedDocumentsCardIndexDTO>("Odśwież", "RefreshIcon", Sage.PL.Common.Controls.Commands.CardIndexGridControlCommands.Refresh);
        }

        /// <summary>
        /// Register RoutedUICommandsHandlers
        /// Uses the RegisterCommand extension method to register the Handlers for commands.
        /// </summary>

        void RegisterRoutedUICommandsHandlers()
        {
            // Each call attaches an Executed handler and a CanExecute handler to one routed
            // command, so the shell can enable the command and run it when it is invoked.
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.NewSales, NewSalesExecuted, CanExecuteNewSale);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.ViewSaleDocument, ViewSaleDocumentExecuted, CanExecuteViewSaleDocument);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.NewSalesCommandWithMenu, NewSalesCommandWithMenuExecuted, CanExecuteNewSalesCommandWithMenu);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.EditSales, EditSalesExecuted, CanExecuteEditSales);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.PrintSales, NewPrintExecuted, CanExecuteNewPrint);
            // PrintSalesMenu has a null executed handler. It shares CanExecuteNewPrint with
            // PrintSales, so both are enabled or disabled together.
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.PrintSalesMenu, null, CanExecuteNewPrint);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.SelectAll, SelectAllExecuted, CanExecuteSelectAll);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.ReverseSelection, ReverseSelectionExecuted, CanExecuteReverseSelection);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.CopyToClipboard, CopyToClipboardExecuted, CanExecuteCopyToClipboard);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.PeriodicSalesReportsUICommands.ViewPeriodicSaleReportDocument, viewPeriodicSalesReportExecutd, CanExecutePeriodicSalesReport);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.PeriodicSalesReportsUICommands.ViewAttribution, ViewPeriodicAttributionExecutd, CanExecutePeriodicAttribution);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.PeriodicSalesReportsUICommands.ViewRejestrVat, ViewPeriodicRejestrVatExecutd, CanExecuteRejestrVat);
            
            // Commands from here through CheckContractorVatInKas act on the sale document being
            // viewed, alongside SaleDocumentCorrection.
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.ShowAnaliticalDimensionsOfPositions, ShowAnaliticalDimensionsOfSaleDocumentPositions, CanExecuteShowAnaliticalDimensionsOfSaleDocumentPositions);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.CheckContractorVAT, CheckContractorVATExecuted, CanExecuteCheckContractorVAT);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.CheckContractorVIES, CheckContractorVIESExecuted, CanExecuteCheckContractorVIES);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.SaleDocumentAttribution, SaleDocumentAttributionExecuted, CanExecuteSaleDocumentAttribution);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.SaleDocumentVATRegisters, SaleDocumentVATRegistersExecuted, CanExecuteSaleDocumentVATRegisters);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.PaymentDocument, PaymentDocumentExecuted, CanExecutePaymentDocument);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.FiscalizationSale, FiscalizationSaleExecuted, CanExecuteFiscalizationSale);

            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.SaleDocumentCorrection, SaleDocumentCorrectionExecuted, CanExecuteSaleDocumentCorrection);

            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Sales.SalesUICommands.CheckContractorVatInKas, CheckContractorVatInKasExecuted, CanExecuteCheckContractorVatInKas);

            // Foreign order commands come from ForeignOrderUICommands, while the next group uses
            // the general OrderUICommands.
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Orders.ForeignOrderUICommands.NewOrder, NewForeignOrderExecuted, CanExecuteNewForeignOrder);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Orders.ForeignOrderUICommands.NewForeignOrderCommandWithMenu, NewForeignOrderWithMenuExecuted, CanExecuteNewForeignOrderWithMenu);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Orders.ForeignOrderUICommands.ViewOrder, ViewForeignOrderExecuted, CanExecuteViewForeignOrder);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Orders.ForeignOrderUICommands.EditOrder, EditForeignOrderExecuted, CanExecuteEditForeignOrder);

            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Orders.OrderUICommands.ShowAnaliticalDimensionsOfPositions, ShowAnaliticalDimensionsOForeignOrderPositions, CanExecuteShowAnaliticalDimensionsOfOwnOrderPositions);
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Orders.OrderUICommands.CreateInvoice, CreateInvoice, CanCreateInvoice);
            
            shellNavigator.RegisterCommand(Sage.PL.Handel.Core.Interfaces.Commands.Orders.OrderUICommands.PublishDocument, PublishDocument, CanPublishDocument);

        }

        /// <summary>
        /// Can the periodic attribution.
        /// </summary>
        void CanExecutePeriodicAttribution(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is always enabled. ViewPeriodicAttributionExecutd itself ignores calls
            // without a valid current item id.
            e.CanExecute = true;
        }
        /// <summary>
        /// Views the Periodical Attribution executd.
        /// </summary>
        void ViewPeriodicAttributionExecutd(object sender, ExecutedRoutedEventArgs e)
        {
            // Guard: the parameter must be a CardIndexCommandParam whose CurrentItemId, with null
            // read as 0, is above zero. For example, an id of null or 0 returns with no action,
            // while 15 continues.
            if (!(e.Parameter is CardIndexCommandParam) ||
               (((CardIndexCommandParam)e.Parameter).CurrentItemId ?? 0) <= 0)
                return;

            // After the guard the id is known to be positive, so the "?? 0" fallback is never used
            // here.
            var id = (e.Parameter as CardIndexCommandParam)?.CurrentItemId ?? 0;
            // Opens the posting (dekretacja) window for the selected periodic report id.
            hmfNavigator.PokazOknoDekretacji(id);
        }
        /// <summary>
        /// Can the rejestr vat.
        /// </summary>
        void CanExecuteRejestrVat(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled. ViewPeriodicRejestrVatExecutd applies the same id guard as the
            // attribution handler.
            e.CanExecute = true;
        }
        /// <summary>
        /// Views the rejestr vat executed.
        /// </summary>
        void ViewPeriodicRejestrVatExecutd(object sender, ExecutedRoutedEventArgs e)
        {
            // Same guard as the attribution handler: a non-CardIndexCommandParam parameter, or a
            // CurrentItemId that is null, zero or negative, does nothing.
            if (!(e.Parameter is CardIndexCommandParam) ||
               (((CardIndexCommandParam)e.Parameter).CurrentItemId ?? 0) <= 0)
                return;

            var id = (e.Parameter as CardIndexCommandParam)?.CurrentItemId ?? 0;
            // RejestryTyp.SaleVAT is cast to int to choose the sale VAT registry for this document
            // id.
            hmfNavigator.OpenDocumentVATRegistry(id, (int)RejestryTyp.SaleVAT);
        }

        /// <summary>
        /// Can the periodic sales report.
        /// </summary>
        void CanExecutePeriodicSalesReport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled. The executed handler skips items that are not periodic report rows.
            e.CanExecute = true;
        }

        /// <summary>
        /// Unlike the id-based handlers, this one needs the row object itself, because it reads the
        /// report Code from it.
        /// </summary>
        void viewPeriodicSalesReportExecutd(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is CardIndexCommandParam)
            {
                var Obj = (e.Parameter as CardIndexCommandParam)?.CurrentItem;
                // The grid can supply its current row wrapped in the DevExpress asynchronous
                // proxy. In that case OriginalRow holds the underlying object, and otherwise
                // CurrentItem is used as it is.
                var Pr = Obj as ReadonlyThreadSafeProxyForObjectFromAnotherThread;
                var selectedItem = (Pr != null ? Pr.OriginalRow : Obj) as PeriodicSaleReportsCardIndexDTO;
                // If the row is missing or is not a PeriodicSaleReportsCardIndexDTO, nothing
                // happens. Otherwise the report Code is passed to
                // ShowSaleCardIndexViewAsyncWithParams.
                if(selectedItem != null)
                    ShowSaleCardIndexViewAsyncWithParams(selectedItem.Code);
            }
        }

        /// <summary>
        /// Decides whether a correction can be created from the open sale document's details view.
        /// </summary>
        void CanExecuteSaleDocumentCorrection(object sender, CanExecuteRoutedEventArgs e)
        {
            var val = e.Parameter as DetailsViewCommandParam;

            if (val == null)
            {
                // The command is disabled when the parameter is not a DetailsViewCommandParam, for
                // example when it is raised from a list.
                e.CanExecute = false;
                return;
            }

            var doc =  val.GetInterface<IDocumentBaseViewModel<ISaleDocumentDTO>>();
            // lockCheck may be null. In that case only the document's own issued and read-only
            // state decides the result.
            var lockCheck = val.GetInterface<ILockAndReadOnlyCheck>();


            // The command is enabled only for a document that is issued and read-only, and, when a
            // lock check exists, neither cancelled nor HM-imported. Otherwise CanExecute keeps its
            // WPF default of false. For example, an issued read-only document with IsCancelled
            // true stays disabled.
            if(doc.IsIssued && doc.IsReadOnly && (lockCheck == null || (!lockCheck.IsCancelled && !lockCheck.HmImported)))
                e.CanExecute = true;
        }

        void SaleDocumentCorrectionExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Ignores any parameter that is not a DetailsViewCommandParam, matching the check in
            // CanExecuteSaleDocumentCorrection.
            var val = e.Parameter as DetailsViewCommandParam;
            if (val == null)
                return;

            var doc = val.GetInterface<IDocumentBaseViewModel<ISaleDocumentDTO>>();

            // A correction is requested only when the document has an Id. A document without one
            // leads to no call.
            if(doc.Id.HasValue)
                hmfNavigator.CreateCorrectionSaleDocument(doc.Id.Value);
            
        }

    }
}
