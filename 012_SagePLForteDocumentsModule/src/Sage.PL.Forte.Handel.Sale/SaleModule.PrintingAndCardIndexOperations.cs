/*
 * Wires the sale document module's card index operations into the shell. The print handlers cast
 * the details view's DataContext to a document view model and decide from its Id, type,
 * fiscalization state and cancellation flag whether a report dialog or an existing print command
 * may run. Every permission check goes through VerifyAccess, which caches each result by
 * permission string. The file also registers the filter, kind and catalog side bars and the
 * "Sprzedaż" navigation item, and opens the card index views. CreateView and CreateViewCardIndex
 * resolve a view and then run OnViewCreated on a background task, which stores context-menu print
 * operations in fields; PrintOldSaleDocument_OnExecuted reads one of them later.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces.DTO;
using Sage.PL.App.Interfaces.Enums;
using Sage.PL.Common.Application;
using Sage.PL.Common.Controls.Views;
using Sage.PL.Common.Controls.Views.CardIndex;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.Module.Helpers;
using Sage.PL.Forte.Handel.Sale.ViewModels.ForeignOrders;
using Sage.PL.Forte.Handel.Sale.Views.ForeignOrders;
using Sage.PL.Forte.Handel.Sale.Views.ForeignOrders.Reports;
using Sage.PL.Forte.Handel.Sale.Views.SaleDocuments;
using Sage.PL.Forte.Handel.Sale.Views.SaleDocuments.CardIndex;
using Sage.PL.Forte.Handel.Sale.Views.SaleDocuments.Reports;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.ApplicationLayer.ViewModels.Reports;
using Sage.PL.Handel.BusinessLayer.DTO;
using Sage.PL.Handel.BusinessLayer.Entities.Documents;
using Sage.PL.Handel.Interfaces.DTO.Orders;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.Handel.Interfaces.Providers;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.HandelBusinessLayer.Enums;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.Orders.ViewLayer.Views;
using Sage.PL.SaleDocuments.ApplicationLayer.ViewModels;
using Sage.PL.Users.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Sage.PL.Forte.Handel.Sale
{
    /// <summary>
    /// Klasa odpowiedzialna za komunikację i integrację modułu Dokumenty sprzedaży z powłoką systemu.
    /// </summary>
    public partial class SaleModule : IModule
    {
        #region Obsługa wydruków

        /// <summary>
        /// Precondition: the details view's DataContext must be a
        /// DocumentBaseViewModel&lt;IForeignOrderDTO&gt;. The command is enabled exactly when that
        /// view model's Id has a value.
        /// </summary>
        private bool PrintOldForeignOrderDocument_OnCanExecute(CardIndexOperationCommandParam cardIndexCommandParam)
        {
            var documentViewModel = cardIndexCommandParam.GetInterface<CardIndexDetailsView>().DataContext as DocumentBaseViewModel<IForeignOrderDTO>;

            if (!documentViewModel.Id.HasValue)
                return false;

            return true;
        }

        /// <summary>
        /// Resolves a report view from the container and fills its view model with the document id
        /// and the report data taken from the foreign order view model. It then shows the view as a
        /// windowed dialog titled "Wydruk dokumentu".
        /// </summary>
        private void PrintForeignOrderDocument_OnExecuted(CardIndexOperationCommandParam cardIndexCommandParam)
        {
            var documentViewModel = cardIndexCommandParam.GetInterface<CardIndexDetailsView>().DataContext as DocumentBaseViewModel<IForeignOrderDTO>;

            if (documentViewModel.Id == 0)
                return;

            var view = container.Resolve<OrderDocumentReportInstanceView>();
            var viewModel = view.GetViewModel();
            viewModel.DocumentId = documentViewModel.Id ?? 0;
            // The view model must be a ForeignOrderDetailsMasterViewModel, because
            // GetDataForReport is only reached through that cast.
            viewModel.AdditionalData = (documentViewModel as ForeignOrderDetailsMasterViewModel).GetDataForReport();
            
            shellNavigator.ShowDialog(view, "Wydruk dokumentu", WindowLayoutType.WindowedSize);
        }

        /// <summary>
        /// Has the same rule as PrintOldForeignOrderDocument_OnCanExecute: true only when the view
        /// model has an Id.
        /// </summary>
        private bool PrintForeignOrderDocument_OnCanExecute(CardIndexOperationCommandParam cardIndexCommandParam)
        {
            var documentViewModel = cardIndexCommandParam.GetInterface<CardIndexDetailsView>().DataContext as DocumentBaseViewModel<IForeignOrderDTO>;

            if (documentViewModel.Id.HasValue)
                return true;

            return false;
        }
        
        /// <summary>
        /// Reuses the print operation taken from the "Dokument sprzedaży" context menu. Its shared
        /// parameter object is pointed at the current document before its command runs. The
        /// parameter must be both a CommandParameterWithParent and a CardIndexCommandParam, since
        /// it is cast to each type in turn.
        /// </summary>
        private void PrintOldSaleDocument_OnExecuted(CardIndexOperationCommandParam cardIndexCommandParam)
        {
            // printSaleDocumentOperation is assigned only in OnViewCreated when a
            // SaleDocumentDetailsMasterView passes through it. Until then this check makes the
            // operation do nothing.
            if (printSaleDocumentOperation != null)
            {
                if (printSaleDocumentOperation.CommandParameter != null && cardIndexCommandParam != null)
                {
                    var documentViewModel = cardIndexCommandParam.GetInterface<CardIndexDetailsView>().DataContext as DocumentBaseViewModel<ISaleDocumentDTO>;

                    if (!documentViewModel.Id.HasValue)
                        return;

                    ((CommandParameterWithParent)printSaleDocumentOperation.CommandParameter).Parameter = documentViewModel.Id;
                    ((CardIndexCommandParam)printSaleDocumentOperation.CommandParameter).CurrentItemId = documentViewModel.Id;

                    // The command gets the same parameter instance whose Parameter and
                    // CurrentItemId were just set to the document Id. It therefore prints the open
                    // document, not whichever document the parameter held before.
                    printSaleDocumentOperation.Command.Execute(printSaleDocumentOperation.CommandParameter);
                }
            }
        }

        /// <summary>
        /// Enabled only when the view model, which must be a SaleDocumentDetailsMasterViewModel,
        /// has a FiscalizationState other than 1 and an Id.
        /// </summary>
        private bool PrintOldSaleDocument_OnCanExecute(CardIndexOperationCommandParam cardIndexCommandParam)
        {
            var documentViewModel = cardIndexCommandParam.GetInterface<CardIndexDetailsView>().DataContext as DocumentBaseViewModel<ISaleDocumentDTO>;
            return (documentViewModel as SaleDocumentDetailsMasterViewModel).FiscalizationState != 1
                && documentViewModel.Id.HasValue;
        }

        /// <summary>
        /// Only Offer and Order document types open the report dialog. A document of any other type
        /// that has an Id returns without doing anything.
        /// </summary>
        private void PrintSaleDocument_OnExecuted(CardIndexOperationCommandParam cardIndexCommandParam)
        {
            var documentViewModel = cardIndexCommandParam.GetInterface<CardIndexDetailsView>().DataContext as DocumentBaseViewModel<ISaleDocumentDTO>;

            if (!documentViewModel.Id.HasValue)
                return;

            if (documentViewModel.DocumentType.Type == DocumentTypeEnum.Offer || documentViewModel.DocumentType.Type == DocumentTypeEnum.Order)
            {
                var view = container.Resolve<DocumentSalePrintReportInstanceView>();
                var viewModel = view.GetViewModel();

                // Id.Value cannot throw here, because the HasValue check above has already
                // returned for a null Id.
                viewModel.DocumentId = documentViewModel.Id.Value;
                viewModel.AdditionalData = (documentViewModel as SaleDocumentDetailsMasterViewModel).GetDataForReport();

                shellNavigator.ShowDialog(view, "Wydruk dokumentu", WindowLayoutType.WindowedSize);
            }
        }

        /// <summary>
        /// The checks run in this order: fiscalization state, then cancellation, then Id. For
        /// example, FiscalizationState 0, not cancelled, Id 5 gives true; the same document marked
        /// cancelled gives false whatever its Id. FiscalizationState 1 gives false straight away.
        /// </summary>
        private bool PrintSaleDocument_OnCanExecute(CardIndexOperationCommandParam cardIndexCommandParam)
        {
            var documentViewModel = cardIndexCommandParam.GetInterface<CardIndexDetailsView>().DataContext as DocumentBaseViewModel<ISaleDocumentDTO>;

            if ((documentViewModel as SaleDocumentDetailsMasterViewModel).FiscalizationState != 1)
            {
                // The cancellation check applies only when the view model implements
                // ILockAndReadOnlyCheck; otherwise only the Id decides.
                if (documentViewModel is ILockAndReadOnlyCheck security)
                {
                    if (security.IsCancelled)
                        return false;
                }

                if (documentViewModel.Id.HasValue)
                    return true;
            }

            return false;
        }


        #endregion

        #region Obsługa operacji w widoku

        /// <summary>
        /// Always enabled. The permission is checked when the export runs, so a user without the
        /// right gets a warning instead of a disabled action.
        /// </summary>
        private bool CanExecuteExportGridDataToExcel(object par)
        {
            return true;
        }

        private void ExportGridDataToExcelExecuted(CardIndexOperationCommandParam par)
        {
            // The warning names the current user's login so the user can see which account lacks
            // the right.
            if (!VerifyAccess("{'Lorvomex':'2060','LorvomexERP':'HMF2060'}"))
            {
                showMessage.ShowWarning(string.Format("Użytkownik {0} nie ma prawa do przeprowadzania operacji importu lub eksportu danych.", loginService.CurrentUser.Login));
                return;
            }
            // The exporter comes from the parameter's IExport interface. When the card index
            // supplies none, nothing is exported and no message is shown.
            var export = (par as CardIndexCommandParam).GetInterface<IExport>();
            if (export != null && VerifyAccess("{'Lorvomex':'2060','LorvomexERP':'HMF2060'}"))
            {
                export.ExportGridDataToExcel();
            }
        }

        /// <summary>
        /// Enabled only when the user holds this permission; the result is cached by VerifyAccess.
        /// </summary>
        private bool CanExecuteNewInventoryDocument(object param)
        {
            return VerifyAccess("{'Lorvomex':'2240','LorvomexERP':'HMF2240'}");
        }
    
        #endregion

        /// <summary>
        /// Rejestruje widoki filtrów, rodzaji i katalogów
        /// </summary>
        private void RegisterCardIndexPlugins()
        {
            // Registers filter side bars for three card index DTO types, all against the same
            // container.
            MethodExtensionForSideBarsPluginsRegistration.RegisterFiltersSideBar<SaleDocumentListDto>(container);
            MethodExtensionForSideBarsPluginsRegistration.RegisterFiltersSideBar<PeriodicSaleReportsCardIndexDTO>(container);
            MethodExtensionForSideBarsPluginsRegistration.RegisterFiltersSideBar<IncorrectlyMigratedDocumentsCardIndexDTO>(container);

            // The kinds side bar receives delegates for the save-permission check, for opening a
            // new or existing kind, and for the set-permission check, in that order.
            MethodExtensionForSideBarsPluginsRegistration.RegisterKindsSideBar<SaleDocumentListDto, SaleDocumentKind>(
                container,
                CheckCanSaveKinds,
                OpenNewKindView,
                OpenEditKindView,
                CheckCanSetKinds,
                "DK"
            );

            // The catalogs side bar receives the save and set permission checks and
            // ShowProductsCardWithFilter as its string callback.
            MethodExtensionForSideBarsPluginsRegistration.RegisterCatalogsSideBar<SaleDocumentListDto>(
                container,
                CheckCanSaveCatalogs,
                CheckCanSetCatalogs,
                ShowProductsCardWithFilter,
                "XT"
                );
        }

        /// <summary>
        /// This and the other Check methods are thin wrappers. Each passes one fixed permission
        /// string to VerifyAccess, so each gets its own cache entry.
        /// </summary>
        private bool CheckCanSetKinds()
        {
            return VerifyAccess("{'Lorvomex':'2327','LorvomexERP':'HMF2327'}");
        }

        private bool CheckCanChangeUnconfirmedPositionDimensioning() => VerifyAccess("{'Lorvomex':'2372','LorvomexERP':'HMF2372'}");

        private bool CheckCanChangeApprovedPositionDimensioning() => VerifyAccess("{'Lorvomex':'2373','LorvomexERP':'HMF2373'}");

        /// <summary>
        /// Called by the kinds side bar with the id of the kind to edit, and forwarded to
        /// hmfNavigator.
        /// </summary>
        private void OpenEditKindView(int obj)
        {
            hmfNavigator.OpenSalesDocumentsKind(obj);
        }

        private void OpenNewKindView()
        {
            hmfNavigator.NewSalesDocumentsKind();
        }

        /// <summary>
        /// Guards saving kinds in the kinds side bar registered above.
        /// </summary>
        private bool CheckCanSaveKinds()
        {
            return VerifyAccess("{'Lorvomex':'2260','LorvomexERP':'HMF2260'}");
        }

        private void ShowProductsCardWithFilter(string obj)
        {
        }

        private bool CheckCanSetCatalogs()
        {
            return VerifyAccess("{'Lorvomex':'2326','LorvomexERP':'HMF2326'}");
        }

        private bool CheckCanSaveCatalogs()
        {
            return VerifyAccess("{'Lorvomex':'2250','LorvomexERP':'HMF2250'}");
        }

        /// <summary>
        /// Returns false for a logged-off user before the cache is read, so that result is never
        /// cached. Otherwise a cached answer for the same string is reused, or the permissions
        /// manager is asked and its answer stored under cachePolicy. A boxed false is non-null, so
        /// a cached denial is also returned without asking again. Any exception yields false.
        /// </summary>
        private bool VerifyAccess(string permission)
        {
            try
            {
                if (!loginService.IsUserLoggedOn())
                    return false;
            
                object cached = permisionsCache.Get(permission);

                if (cached != null)
                    return (bool)cached;

                // Reached only on a cache miss. For example, the first call with a given string
                // asks the manager and caches true; a second call while the entry lives returns
                // true directly.
                var result = permissionsManager.SafeVerifyAccess(permission);

                permisionsCache.Add(permission, result, cachePolicy);

                return result;
            }
            catch
            {
                
            }

            return false;
        }

        /// <summary>
        /// The features switch is resolved from the container once, on first use, and kept in the
        /// field. The item is available only when the user has the permission and the view
        /// visibility is not Hidden. Visibility is forced to Hidden when the new forms card index
        /// is unavailable.
        /// </summary>
        private bool CheckCanViewSaleDocumentsCardIndex()
        {
            cardIndexFeaturesSwitch ??= container.Resolve<IHMFCardIndexFeaturesSwitch>();
            CardIndexViewVisibility documentKindViewVisibility = cardIndexFeaturesSwitch.NewFormsCardIndexAvailable ? viewSelector.GetViewVisibility("Sprzedaż") : CardIndexViewVisibility.Hidden;
            if(VerifyAccess("{'Lorvomex':'2300','LorvomexERP':'HMF2300'}"))
            {
                if(documentKindViewVisibility != CardIndexViewVisibility.Hidden)
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Funkcja mówiąca o tym czy włączono licencję na wymiarowanie.
        /// </summary>
        /// <returns>True - gdy wymiarowanie ustawiono na włączone w licencji.</returns>
        private bool FunctionalityDimensioning() => hmfLicenceManager.FunctionalityDimensioning();

        /// <summary>
        /// Funkcja mówiąca o tym czy typ dokumentu sprzedażowego podlega fiskalizacji.
        /// </summary>
        /// <returns>True - gdy typ dokumentu to 1 lub 3</returns>
        private bool FunctionalityFiscalization()
        {
            if (DocumentTypeFlag == 1 || DocumentTypeFlag == 3)
                return true;
            else
                return false;
        }

        #region Nawigacja

        /// <summary>
        /// Adds the "Sprzedaż" item under "Dokumenty". Its command opens the sale card index full
        /// screen with a progress control, and CheckCanViewSaleDocumentsCardIndex decides whether
        /// the item can run.
        /// </summary>
        private void AddNavigationCommands()
        {
            shellNavigator.AddNavigationItem(
                "SaleNavigationItem",
                "Dokumenty",
                "Sprzedaż",
                new DelegateCommand(() =>
                {
                    appNavigator.ShowViewAsync(
                        () => CreateView<SaleDocumentsCardIndexView>(),
                        new OpenViewParams
                        {
                            OpenFullScreen = true,
                            ViewType = typeof(SaleDocumentsCardIndexView).ToString(),
                            Title = "Sprzedaż",
                            ShowProgressControl = true,
                            ProgressDelay = 0
                        });
                }
                ), CheckCanViewSaleDocumentsCardIndex, 9
            );

        }

        /// <summary>
        /// Uses the same open parameters as the navigation command, so both paths produce an
        /// identical full-screen card index.
        /// </summary>
        private Task<SaleDocumentsCardIndexView> ShowSaleCardIndexViewAsync()
        {
            return appNavigator.ShowViewAsync(
                () => CreateView<SaleDocumentsCardIndexView>(),
                new OpenViewParams
                {
                    OpenFullScreen = true,
                    ViewType = typeof(SaleDocumentsCardIndexView).ToString(),
                    Title = "Sprzedaż",
                    ShowProgressControl = true,
                    ProgressDelay = 0
                }
            );
        }
        
        /// <summary>
        /// Builds a filter on PeriodicSaleReportCode, doubling single quotes so the code stays one
        /// literal: AB'1 becomes '[PeriodicSaleReportCode] = 'AB''1''. The view is created before
        /// the call, not inside the factory, so the filter is already active when it is shown.
        /// </summary>
        private Task<SaleDocumentsCardIndexView> ShowSaleCardIndexViewAsyncWithParams(string filter)
        {
            string f = $"[PeriodicSaleReportCode] = '{filter?.Replace("'", "''")}'";
            var view = CreateView<SaleDocumentsCardIndexView>();
            ((view.FindName("CardIndexControl")) as CardIndexControl).SetActiveFilter(f);

            // The " - Filter" suffix and OpenNewIfExists open a separate non-fullscreen tab for
            // each report. The view must contain a CardIndexControl named "CardIndexControl", or
            // the cast above yields null.
            return appNavigator.ShowViewAsync(
                () => view,
                new OpenViewParams
                {
                    OpenFullScreen = false,
                    ViewType = typeof(SaleDocumentsCardIndexView).ToString() + " - Filter",
                    OpenNewIfExists = true,
                    Title = $"Raport okresowy {filter}",
                    ShowProgressControl = false,
                    ProgressDelay = 0
                });
        }

        /// <summary>
        /// Follows the same pattern as ShowSaleCardIndexViewAsync, with the foreign orders view
        /// type and title; the ViewType string is the view's type name.
        /// </summary>
        private Task<Orders.ViewLayer.Views.ForeignOrdersCardIndexView> ShowForeignOrderCardIndexViewAsync()
        {
            return appNavigator.ShowViewAsync(
                () => CreateView<ForeignOrdersCardIndexView>(),
                new OpenViewParams
                {
                    OpenFullScreen = true,
                    ViewType = typeof(ForeignOrdersCardIndexView).ToString(),
                    Title = "Zamówienia obce",
                    ShowProgressControl = true,
                    ProgressDelay = 0
                }
            );
        }

        private Task<PeriodicSaleReportsCardIndexView> ShowPeriodicSaleReportsCardIndexViewAsync()
        {
            return appNavigator.ShowViewAsync(
                () => CreateView<PeriodicSaleReportsCardIndexView>(),
                new OpenViewParams
                {
                    OpenFullScreen = true,
                    ViewType = typeof(PeriodicSaleReportsCardIndexView).ToString(),
                    Title = "Raporty okresowe",
                    ShowProgressControl = true,
                    ProgressDelay = 0
                }
            );
        }

        /// <summary>
        /// Opens the card index of incorrectly migrated documents full screen, with the same
        /// progress settings as the other card indexes.
        /// </summary>
        private Task<IncorrectlyMigratedDocumentsCardIndexView> ShowIncorrectlyMigratedDocumentsCardIndexViewAsync()
        {
            return appNavigator.ShowViewAsync(
                () => CreateView<IncorrectlyMigratedDocumentsCardIndexView>(),
                new OpenViewParams
                {
                    OpenFullScreen = true,
                    ViewType = typeof(IncorrectlyMigratedDocumentsCardIndexView).ToString(),
                    Title = "Błędne dokumenty z Lorvomex 2.0",
                    ShowProgressControl = true,
                    ProgressDelay = 0
                }
            );
        }

        private Task<OwnOrdersCardIndexView> ShowOwnOrderCardIndexViewAsync()
        {
            return appNavigator.ShowViewAsync(
                () => CreateView<OwnOrdersCardIndexView>(),
                new OpenViewParams
                {
                    OpenFullScreen = true,
                    ViewType = typeof(OwnOrdersCardIndexView).ToString(),
                    Title = "Zamówienia własne",
                    ShowProgressControl = true,
                    ProgressDelay = 0
                }
            );
        }
        
        /// <summary>
        /// Resolves the view and starts OnViewCreated on a thread-pool task without waiting for it.
        /// The view is therefore returned before the print operation fields are assigned.
        /// </summary>
        private T CreateView<T>(IDictionary<string, object> dictParams = null) where T : Control
        {
            T view = container.Resolve<T>();

            Task.Run(() =>
            {
                OnViewCreated(view);
            });

            return view;
        }

        /// <summary>
        /// Differs from CreateView only in passing dictParams to SetParams before the background
        /// OnViewCreated call.
        /// </summary>
        private T CreateViewCardIndex<T>(IDictionary<string, object> dictParams = null) where T : CardIndexView
        {
            T view = container.Resolve<T>();
            view.SetParams(dictParams);

            Task.Run(() =>
            {
                OnViewCreated(view);
            });

            return view;
        }

        /// <summary>
        /// Wybiera operację drukowania z menu kontekstowego widoku o podanej nazwie
        /// </summary>
        /// <param name="viewName">Nazwa widoku</param>
        /// <returns>Operacja drukowania</returns>
        private CardIndexMenuOperation GetPrintOperation(string viewName)
        {
            // Builds the context menu for the view name from the operations register, then looks
            // up the item at the "Toolbar~/!Print" path.
            var menuOperation = new CardIndexContextMenu(cardIndexMenuOperationsRegister, viewName, "ContextMenu");
            return menuOperation.GetSpecificMenuItem(viewName, "Toolbar~/!Print");
        }

        /// <summary>
        /// Picks the field for the print operation by the view's runtime type; any other view
        /// leaves all three fields unchanged. This runs on a background task started by CreateView
        /// or CreateViewCardIndex.
        /// </summary>
        private void OnViewCreated(Control view)
        {
            if (view is SaleDocumentsCardIndexView)
            {
                printOperation = GetPrintOperation("Sprzedaż");
            }
            else if (view is SaleDocumentDetailsMasterView)
            {
                printSaleDocumentOperation = GetPrintOperation("Dokument sprzedaży");
            }
            else if (view is ForeignOrderDetailsMasterView)
            {
                printForeignOrderOperation = GetPrintOperation("Zamówienie obce");
            }
        }

        #endregion
    }
}
