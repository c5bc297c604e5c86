/*
 * Builds the card-index menu entries for the sales module, choosing them by exact match on the
 * card index name carried in the event arguments. Order and sale lists get a "Nowy" submenu with
 * one entry per active document type, grouped in a fixed order with separators between groups. The
 * sale list and two report lists also get an Excel export entry. The sale document and foreign
 * order detail panels get two print entries each. The classic foreign-order print handler does not
 * print by itself: it copies the open document's Id into the shared printForeignOrderOperation and
 * runs that operation's command.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Sage.PL.Forte.Common.DAL.CardIndex;
using Sage.PL.Forte.Handel.Sale.ApplicationLayer.ViewModels.CardIndex;
using Sage.PL.Users.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces;
using Sage.PL.Common.Controls.Views.CardIndex;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.Interfaces.Navigation;
using Sage.PL.Forte.Handel.Sale.ApplicationLayer.Services;
using Sage.PL.Forte.Handel.Sale.ApplicationLayer.ViewModels;
using Sage.PL.Forte.Handel.Sale.ViewLayer;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.Core.Interfaces;
using Sage.PL.Handel.Core.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Core.Interfaces.Repositories.SearchResults;
using Sage.PL.Handel.Core.Interfaces.Services;
using Sage.PL.Handel.Core.Interfaces.Services.Orders;
using Sage.PL.Handel.Interfaces.DAL;
using Sage.PL.Handel.Interfaces.Providers;
using Sage.PL.HandelBusinessLayer.Enums;
using Sage.PL.Orders.ViewLayer.Views.Orders;
using Sage.PL.HandelBusinessLayer.Entities;



namespace Sage.PL.Forte.Handel.Sale
{
    /// <summary>
    /// Moduł Handel - Sprzedaż.
    /// </summary>
    public partial class SaleModule : IModule
    {
        #region Event handling

        /// <summary>
        /// Obsługa zdarzenia pobrania "pozycji" menu dla panelu
        /// </summary>
        /// <param name="sender">Obiekt wywołujący to zdarzenie.</param>
        /// <param name="e">Zawiera informacje na temat warunków towarzyszących tem zdarzeniu.</param>
        private void CardIndexMenuOperationsRegister_MenuOperationsNeeded(object sender, MenuOperationsNeededEventArgs e)
        {
            // The feature switch is resolved from the Unity container only on the first menu
            // request and kept in the field, so later requests reuse the same instance.
            if (this.cardIndexFeaturesSwitch == null)
            {
                this.cardIndexFeaturesSwitch = container.Resolve<IHMFCardIndexFeaturesSwitch>();
            }

            // Every "Nowy" and export entry built here uses group 1; the print entries further
            // down pass the literal 1 instead.
            int group = 1;

            // Names are compared exactly, so a card index name that matches no branch gets no
            // entries added.
            if (e.CardIndexName == "Zamówienia obce")
            {
                //Tworzenie podmenu nowe 
                var dts = documentTypeRepository.GetAll()
                    .Where(dt => dt.Active && dt.BaseType == DocumentBaseTypeEnum.ForeignOrder)
                    .OrderBy(dt => dt.Type);
                // subId is the position inside the "Nowy" submenu. It starts at 1 and grows after
                // each added entry, so ForeignOrder types come first, then ForeignOrder21, then
                // ForeignOrder33. Each group is sorted by the query's OrderBy on Type.
                int subId = 1;
                foreach (var dt in dts.Where(dt => dt.Type == DocumentTypeEnum.ForeignOrder))
                {
                    // The label joins the type's name and code, so a type named "Zamówienie" with
                    // code "ZO" gives "Nowy~/!Zamówienie (ZO)". The document type itself is handed
                    // to the operation with the group and position, and every entry shares the
                    // NewForeignOrderExecuted and CanExecuteNewForeignOrder pair.
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewForeignOrderExecuted,
                            CanExecuteNewForeignOrder),
                        group, dt, subId));
                    subId++;
                }

                // dts is a deferred query, so each of these loops enumerates it again and
                // reapplies its filter and sort before picking out one type.
                foreach (var dt in dts.Where(dt => dt.Type == DocumentTypeEnum.ForeignOrder21))
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewForeignOrderExecuted,
                            CanExecuteNewForeignOrder),
                        group, dt, subId));
                    subId++;
                }

                foreach (var dt in dts.Where(dt => dt.Type == DocumentTypeEnum.ForeignOrder33))
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewForeignOrderExecuted,
                            CanExecuteNewForeignOrder),
                        group, dt, subId));
                    subId++;
                }
            }
            else if (e.CardIndexName == "Sprzedaż")
            {
                // The export entry uses Alt+K and sits at position 1 of the Eksport submenu.
                // Unlike the "Nowy" entries, its sixth argument is a label string rather than a
                // document type.
                e.MenuOperations.Add(new CardIndexMenuOperation("Eksport~/!E_ksport do excela",
                    new KeyGesture(Key.K, ModifierKeys.Alt),
                    new DelegateCommand<CardIndexOperationCommandParam>(ExportGridDataToExcelExecuted,
                        CanExecuteExportGridDataToExcel), group, "Eksport~/!Eksport do _excela", 1));

                //Tworzenie podmenu nowe 
                var dts = documentTypeRepository.GetAll()
                    .Where(dt => dt.Active && dt.BaseType == DocumentBaseTypeEnum.Sale)
                    .OrderBy(dt => dt.Type);
                // sep holds the value subId had just after the last separator, so sep < subId
                // means at least one entry was added since then.
                int subId = 1;
                int sep = 1;
                // The sale "Nowy" submenu is filled in this order: Order, Offer, PreOrder,
                // SaleVat7112 and IncomeOffer, then ServiceOrder, then the invoice types, then the
                // two numerically matched types. Separators stand between these blocks.
                foreach (var dt in dts.Where(dt => dt.Type == DocumentTypeEnum.Order))
                {
                    // Sale entries have the same label format as foreign orders but are bound to
                    // NewSaleDocumentExecuted and CanExecuteNewSaleDocument.
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewSaleDocumentExecuted,
                            CanExecuteNewSaleDocument),
                        group, dt, subId));
                    subId++;
                }

                foreach (var dt in dts.Where(dt => dt.Type == DocumentTypeEnum.Offer))
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewSaleDocumentExecuted,
                            CanExecuteNewSaleDocument),
                        group, dt, subId));
                    subId++;
                }

                foreach (var dt in dts.Where(dt => dt.Type == DocumentTypeEnum.PreOrder))
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewSaleDocumentExecuted,
                            CanExecuteNewSaleDocument),
                        group, dt, subId));
                    subId++;
                }

                foreach (var dt in dts.Where(dt => dt.Type == DocumentTypeEnum.SaleVat7112))
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewSaleDocumentExecuted,
                            CanExecuteNewSaleDocument),
                        group, dt, subId));
                    subId++;
                }

                foreach (var dt in dts.Where(dt => dt.Type == DocumentTypeEnum.IncomeOffer))
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewSaleDocumentExecuted,
                            CanExecuteNewSaleDocument),
                        group, dt, subId));
                    subId++;
                }

                // Example: two Order types and one Offer take positions 1–3, leaving subId at 4
                // with sep at 1. A separator then takes 4, and subId and sep both become 5. If the
                // first block added nothing, subId equals sep and no leading separator appears.
                if (sep < subId)
                {
                    // A separator is an entry labelled "-" with no shortcut and no command. This
                    // constructor takes only the label parts and the position.
                    e.MenuOperations.Add(new CardIndexMenuOperation("Nowy~/!-", null, null, subId));
                    subId++;
                    sep = subId;
                }

                foreach (var dt in dts.Where(dt => dt.Type == DocumentTypeEnum.ServiceOrder))
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewSaleDocumentExecuted,
                            CanExecuteNewSaleDocument),
                        group, dt, subId));
                    subId++;
                }

                // If no ServiceOrder type exists, subId still equals sep from the previous
                // separator. This check then fails, so two separators never follow each other.
                if (sep < subId)
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation("Nowy~/!-", null, null, subId));
                    subId++;
                    sep = subId;
                }

                // Invoice, Invoice71 and SalesInvoiceRec share one block with no separator between
                // them.
                foreach (var dt in dts.Where(dt => dt.Type == DocumentTypeEnum.Invoice))
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewSaleDocumentExecuted,
                            CanExecuteNewSaleDocument),
                        group, dt, subId));
                    subId++;
                }

                foreach (var dt in dts.Where(dt => dt.Type == DocumentTypeEnum.Invoice71))
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewSaleDocumentExecuted,
                            CanExecuteNewSaleDocument),
                        group, dt, subId));
                    subId++;
                }

                foreach (var dt in dts.Where(dt => dt.Type == DocumentTypeEnum.SalesInvoiceRec))
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewSaleDocumentExecuted,
                            CanExecuteNewSaleDocument),
                        group, dt, subId));
                    subId++;
                }

                // The check only looks at entries added before it. Whether a separator appears
                // here depends only on the invoice block.
                if (sep < subId)
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation("Nowy~/!-", null, null, subId));
                    subId++;
                    sep = subId;
                }

                // These two loops match the type by its numeric value rather than by an enum
                // member.
                foreach (var dt in dts.Where(dt => (int)dt.Type == 134))
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewSaleDocumentExecuted,
                            CanExecuteNewSaleDocument),
                        group, dt, subId));
                    subId++;
                }

                foreach (var dt in dts.Where(dt => (int)dt.Type == 150))
                {
                    e.MenuOperations.Add(new CardIndexMenuOperation($"Nowy~/!{dt.Name} ({dt.Code})", null,
                        new DelegateCommand<CardIndexOperationCommandParam>(NewSaleDocumentExecuted,
                            CanExecuteNewSaleDocument),
                        group, dt, subId));
                    subId++;
                }
            }
            else if (e.CardIndexName == "Dokument sprzedaży")
            {
                // For the sale document detail panel, the new-template print is bound to Alt+W at
                // position 1 and the classic print to Alt+D at position 2, both in group 1 of the
                // Wydruki submenu.
                e.MenuOperations.Add(new CardIndexMenuOperation("Wydruki~/!_Wydruk dokumentu",
                    new KeyGesture(Key.W, ModifierKeys.Alt),
                    new DelegateCommand<CardIndexOperationCommandParam>(PrintSaleDocument_OnExecuted,
                        PrintSaleDocument_OnCanExecute),
                    1, "Wydruki~/!_Nowe szablony", 1));
                e.MenuOperations.Add(new CardIndexMenuOperation("Wydruki~/!Wydruk _dokumentu (klasyczny)",
                    new KeyGesture(Key.D, ModifierKeys.Alt),
                    new DelegateCommand<CardIndexOperationCommandParam>(PrintOldSaleDocument_OnExecuted,
                        PrintOldSaleDocument_OnCanExecute),
                    1, "Wydruki~/!_Wydruk dokumentu", 2));
            }
            else if (e.CardIndexName == "Zamówienie obce")
            {
                // The foreign order detail panel gets the same two-entry print layout and
                // shortcuts as the sale document panel, bound to the foreign-order print handlers.
                e.MenuOperations.Add(new CardIndexMenuOperation("Wydruki~/!_Wydruk dokumentu",
                    new KeyGesture(Key.W, ModifierKeys.Alt),
                    new DelegateCommand<CardIndexOperationCommandParam>(PrintForeignOrderDocument_OnExecuted,
                        PrintForeignOrderDocument_OnCanExecute),
                    1, "Wydruki~/!_Nowe szablony", 1));
                e.MenuOperations.Add(new CardIndexMenuOperation("Wydruki~/!Wydruk _dokumentu (klasyczny)",
                    new KeyGesture(Key.D, ModifierKeys.Alt),
                    new DelegateCommand<CardIndexOperationCommandParam>(PrintOldForeignOrderDocument_OnExecuted,
                        PrintOldForeignOrderDocument_OnCanExecute),
                    1, "Wydruki~/!_Wydruk dokumentu", 2));
            }
            else if (e.CardIndexName == "Raporty okresowe")
            {
                // The periodic reports list and the list of erroneous documents get only the Excel
                // export entry, built exactly as on the sale list.
                e.MenuOperations.Add(new CardIndexMenuOperation("Eksport~/!E_ksport do excela",
                    new KeyGesture(Key.K, ModifierKeys.Alt),
                    new DelegateCommand<CardIndexOperationCommandParam>(ExportGridDataToExcelExecuted,
                        CanExecuteExportGridDataToExcel), group, "Eksport~/!Eksport do _excela", 1));
            }
            else if (e.CardIndexName == "Błędne dokumenty z Lorvomex 2.0")
            {
                e.MenuOperations.Add(new CardIndexMenuOperation("Eksport~/!E_ksport do excela",
                    new KeyGesture(Key.K, ModifierKeys.Alt),
                    new DelegateCommand<CardIndexOperationCommandParam>(ExportGridDataToExcelExecuted,
                        CanExecuteExportGridDataToExcel), group, "Eksport~/!Eksport do _excela", 1));
            }
        }

        #endregion

        #region Utils methods

        /// <summary>
        /// Wywołanie operacji wydruku zamówienia obcego dla panelu detali
        /// </summary>
        /// <param name="cardIndexCommandParam">Parametr wejściowy wykonywanego polecenia</param>
        private void PrintOldForeignOrderDocument_OnExecuted(CardIndexOperationCommandParam cardIndexCommandParam)
        {
            // The handler does nothing unless the shared print operation, its parameter object and
            // the incoming command parameter are all present.
            if (printForeignOrderOperation != null && printForeignOrderOperation.CommandParameter != null &&
                cardIndexCommandParam != null)
            {
                CardIndexDetailsView cardIndexDetailsView = cardIndexCommandParam.GetInterface<CardIndexDetailsView>();

                // This is a hard cast, so a DataContext of any other type throws
                // InvalidCastException instead of skipping the print.
                var foreignOrderViewModel =
                    (DocumentBaseViewModel<Sage.PL.Handel.Interfaces.DTO.Orders.IForeignOrderDTO>) cardIndexDetailsView
                    .DataContext;

                // A document view model with no Id value ends the call without touching the shared
                // parameter.
                if (!foreignOrderViewModel.Id.HasValue) return;

                // The Id is written to both Parameter and CurrentItemId of the shared parameter
                // object, replacing whatever an earlier call left there. This must happen before
                // Execute, which reads that object.
                printForeignOrderOperation.CommandParameter.Parameter = foreignOrderViewModel.Id;

                printForeignOrderOperation.CommandParameter.CurrentItemId = foreignOrderViewModel.Id;

                // The command that runs is the one held by printForeignOrderOperation, not one
                // from the incoming parameter. Its argument is the shared parameter just filled
                // in.
                printForeignOrderOperation.Command.Execute(printForeignOrderOperation.CommandParameter);
            }
        }
        #endregion


    }
}
