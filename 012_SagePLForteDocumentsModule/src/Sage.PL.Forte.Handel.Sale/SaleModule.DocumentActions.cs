/*
 * Handles the routed commands of the sale document details view, each as a pair of a CanExecute
 * handler and an Executed handler. Each handler reads a DetailsViewCommandParam from the event
 * parameter and asks it for interfaces such as current item tracking, dirty checking and lock
 * checks, or looks at its Parent view model. The CanExecute handlers decide whether the command is
 * enabled. The Executed handlers read the current item id again and then open a view through
 * appNavigator or pass the id to HMF services. All handlers rely on the module fields container,
 * appNavigator, hmfNavigator and showMessage.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.DTO;
using Sage.PL.Common.Interfaces.ViewModels;
using Sage.PL.Forte.Handel.Sale.Views.ForeignOrders;
using Sage.PL.Forte.Handel.Sale.Views.SaleDocuments;
using Sage.PL.Handel.Interfaces.DTO.Orders;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.SaleDocuments.ApplicationLayer.ViewModels;

namespace Sage.PL.Forte.Handel.Sale {
    public partial class SaleModule : IModule {
       /// <summary>
       /// Dimensioning of sale positions is enabled only when a current item id exists, both dirty
       /// checking and a sale document view model are available, and the document is read-only or
       /// has no unsaved changes. For example, an editable document with unsaved edits gives false
       /// before any rights check runs.
       /// </summary>
       private void CanExecuteShowAnaliticalDimensionsOfSaleDocumentPositions(object sender, CanExecuteRoutedEventArgs e) {
           var pList = e.Parameter as DetailsViewCommandParam;
            if (pList != null) {
                var currentItemTracking = pList.GetInterface<ICurrentItemTracking>();
                if (currentItemTracking != null && currentItemTracking.GetCurrentItemId() != null) {
                    var dirtyChecking = pList.GetInterface<IDirtyChecking>();
                    var documentViewModel = pList.GetInterface<IDocumentBaseViewModel<ISaleDocumentDTO>>();
                    if (documentViewModel != null && dirtyChecking != null) {
                        e.CanExecute = documentViewModel.IsReadOnly || !dirtyChecking.IsDirty;
                        // For an issuable parent, the issued state picks which rights check
                        // decides. After that, a missing lock check or a cancelled document forces
                        // false whatever the rights check said.
                        if (e.CanExecute && (pList.Parent is IIssuableDocument)) {
                            var issuableDocument = pList.Parent as IIssuableDocument;
                            e.CanExecute = issuableDocument.IsIssued
                                           ? CheckCanChangeApprovedPositionDimensioning()
                                           : CheckCanChangeUnconfirmedPositionDimensioning();
                            var lockAndReadOnlyCheck = pList.GetInterface<ILockAndReadOnlyCheck>();
                            if (lockAndReadOnlyCheck == null || lockAndReadOnlyCheck.IsCancelled) {
                                e.CanExecute = false;
                            }
                        }
                        // Returning here keeps the value computed above, because every path that
                        // falls through ends at false below.
                        return;
                    }
                }
            }
            e.CanExecute = false;
        }

        /// <summary>
        /// Opens the dimensioning view full screen for the current document. The factory lambda
        /// resolves a view from the container and opens it on the document id.
        /// </summary>
        private void ShowAnaliticalDimensionsOfSaleDocumentPositions(object sender, ExecutedRoutedEventArgs e) {
            var pList = e.Parameter as DetailsViewCommandParam;
            if (pList != null) {
                var currentItemTracking = pList.GetInterface<ICurrentItemTracking>();
                if (currentItemTracking != null && currentItemTracking.GetCurrentItemId() != null) {
                    // The id is read once into a local, so the lambda passed to ShowViewAsync uses
                    // this value and does not read the current item again.
                    int documentId = (int)currentItemTracking.GetCurrentItemId();
                    appNavigator.ShowViewAsync<SaleDocumentPositionsDimensioningView>(() =>
                    {
                        var saleDocumentPositionsDimensioningView = container.Resolve<SaleDocumentPositionsDimensioningView>();
                        saleDocumentPositionsDimensioningView.Open(documentId);
                        return saleDocumentPositionsDimensioningView;
                    }, new OpenViewParams { OpenFullScreen = true, ContentId = documentId, ViewType = "DimensioningSaleDocumentPositions", OpenNewIfExists = false });
                }
            }
        }

        /// <summary>
        /// Uses the same read-only-or-clean gate as the sale variant, but for foreign order view
        /// models. Here the issued state alone then picks the rights check that sets the result.
        /// </summary>
        private void CanExecuteShowAnaliticalDimensionsOfOwnOrderPositions(object sender, CanExecuteRoutedEventArgs e) {
            var pList = e.Parameter as DetailsViewCommandParam;
            if (pList != null) {
                var currentItemTracking = pList.GetInterface<ICurrentItemTracking>();
                if (currentItemTracking != null && currentItemTracking.GetCurrentItemId() != null) {
                    var dirtyChecking = pList.GetInterface<IDirtyChecking>();
                    var documentViewModel = pList.GetInterface<IDocumentBaseViewModel<IForeignOrderDTO>>();
                    if (documentViewModel != null && dirtyChecking != null) {
                        e.CanExecute = documentViewModel.IsReadOnly || !dirtyChecking.IsDirty;
                        if (e.CanExecute && (pList.Parent is IIssuableDocument)) {
                            var issuableDocument = pList.Parent as IIssuableDocument;
                            e.CanExecute = issuableDocument.IsIssued
                                           ? CheckCanChangeApprovedPositionDimensioning()
                                           : CheckCanChangeUnconfirmedPositionDimensioning();
                        }
                        return;
                    }
                }
            }
            e.CanExecute = false;
        }

        /// <summary>
        /// Mirrors the sale dimensioning command, using the foreign order dimensioning view and the
        /// DimensioningOrderPositions view type.
        /// </summary>
        private void ShowAnaliticalDimensionsOForeignOrderPositions(object sender, ExecutedRoutedEventArgs e) {
            var pList = e.Parameter as DetailsViewCommandParam;
            if (pList != null) {
                var currentItemTracking = pList.GetInterface<ICurrentItemTracking>();
                if (currentItemTracking != null && currentItemTracking.GetCurrentItemId() != null) {
                    int orderId = (int)currentItemTracking.GetCurrentItemId();
                    appNavigator.ShowViewAsync<ForeignOrderPositionsDimensioningView>(() =>
                    {
                        ForeignOrderPositionsDimensioningView foreignOrderPositionsDimensioningView = container.Resolve<ForeignOrderPositionsDimensioningView>();
                        foreignOrderPositionsDimensioningView.Open(orderId);
                        return foreignOrderPositionsDimensioningView;
                    }, new OpenViewParams { OpenFullScreen = true, ContentId =    orderId, ViewType = "DimensioningOrderPositions", OpenNewIfExists = false });
                }
            }
        }

        /// <summary>
        /// Invoice creation is blocked for an issuable parent that is not issued or whose status is
        /// 16 or 32, and also when no current item id exists. For example, an issued document with
        /// status 8 and a selected item passes both checks.
        /// </summary>
        private void CanCreateInvoice(object sender, CanExecuteRoutedEventArgs e) {
            var decision = e.Parameter as DetailsViewCommandParam;
            if (decision != null) {
                var issuableDocument = decision.Parent as IIssuableDocument;
                if (issuableDocument != null) {
                    if (!issuableDocument.IsIssued || issuableDocument.DocumentStatus == 16 ||
                        issuableDocument.DocumentStatus == 32) {
                        e.CanExecute = false;
                        return;
                    }
                }
                var currentItemTracking = decision.GetInterface<ICurrentItemTracking>();
                if (currentItemTracking == null || currentItemTracking.GetCurrentItemId() == null) {
                    e.CanExecute = false;
                    return;
                }
            }
            e.CanExecute = true;
        }

        private void CreateInvoice(object sender, ExecutedRoutedEventArgs e) {
            var decision = e.Parameter as DetailsViewCommandParam;
            if (decision != null) {
                var currentItemTracking = decision.GetInterface<ICurrentItemTracking>();
                if (currentItemTracking != null && currentItemTracking.GetCurrentItemId() != null) {
                    var documentId = (int)currentItemTracking.GetCurrentItemId();
                    // An id of 0 ends the command before the order factory is resolved.
                    if (documentId == 0) {
                        return;
                    }
                    // The order factory is resolved from the container on each call rather than
                    // read from a field.
                    var hmfNavigator = container.Resolve<IHmfOrderFactory>();
                    hmfNavigator.CreateInvoice(documentId);
                }
            }
        }

        /// <summary>
        /// Opens HMF and performs Fiscalization
        /// </summary>
        private void FiscalizationSaleExecuted(object sender, ExecutedRoutedEventArgs e) {
            var detailsViewCommandParam = e.Parameter as DetailsViewCommandParam;
            // Fiscalization needs the sale document master view model as parent, because that view
            // model is reloaded after the HMF call.
            var saleDocvm = detailsViewCommandParam.Parent as SaleDocumentDetailsMasterViewModel;
            if (detailsViewCommandParam != null && saleDocvm != null) {
                var currentItemTracking = detailsViewCommandParam.GetInterface<ICurrentItemTracking>();
                if (currentItemTracking != null && currentItemTracking.GetCurrentItemId() != null) {
                    var Id = (int)currentItemTracking.GetCurrentItemId();
                    hmfNavigator.OpenDocumentFiscalization(Id);
                    // Reloading after the HMF call refreshes the view model, including the
                    // FiscalizationState that CanExecuteFiscalizationSale reads.
                    saleDocvm.LoadData();
                }
            }
        }

        /// <summary>
        /// Enabled only for an issued sale document whose document type flag is 1 and whose
        /// fiscalization state is 1. Any other value, or any other parent type, disables the
        /// command.
        /// </summary>
        private void CanExecuteFiscalizationSale(object sender, CanExecuteRoutedEventArgs e) {
            var param = e.Parameter as DetailsViewCommandParam;
            if (param != null) {
                var saleDocvm = param.Parent as SaleDocumentDetailsMasterViewModel;
                if (saleDocvm != null && saleDocvm.IsIssued && saleDocvm.DocumentType.Flag == 1 &&
                    saleDocvm.FiscalizationState == 1) {
                    e.CanExecute = true;
                    return;
                }
            }
            e.CanExecute = false;
        }

        /// <summary>
        /// All five checks must pass: saved, issued, not settled, not cancelled and not imported
        /// from archive. Each check receives the same cast, which is null when the parameter has
        /// another type.
        /// </summary>
        private void CanExecutePaymentDocument(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = IsItemSaved(e.Parameter as DetailsViewCommandParam) &&
                           IsItemIssued(e.Parameter as DetailsViewCommandParam) &&
                           !IsItemSettled(e.Parameter as DetailsViewCommandParam) &&
                           !IsItemCancelled(e.Parameter as DetailsViewCommandParam) &&
                           !IsImportedFromArchive(e.Parameter as DetailsViewCommandParam);
        }

        private void PaymentDocumentExecuted(object sender, ExecutedRoutedEventArgs e) {
            var d = e.Parameter as DetailsViewCommandParam;
            if (d != null) {
                var currentItemTracking = d.GetInterface<ICurrentItemTracking>();
                var lockAndReadOnly = d.GetInterface<ILockAndReadOnlyCheck>();
                if (currentItemTracking != null && currentItemTracking.GetCurrentItemId() != null && lockAndReadOnly != null) {
                    // The app lock must be obtained first. If it is refused, the payment window is
                    // not opened and no lock needs releasing.
                    if (!lockAndReadOnly.GetAppLock()) {
                        return;
                    }
                    var documentId = (int)currentItemTracking.GetCurrentItemId();
                    hmfNavigator.OpenNewPaymentDocument(documentId);
                    // The lock is released only after OpenNewPaymentDocument returns, so it covers
                    // the whole HMF call.
                    lockAndReadOnly.ReleaseAppLocks();
                }
            }
        }

        /// <summary>
        /// Applies the same issued and status checks as CanCreateInvoice. In addition, the lock
        /// check must exist and report the document as read-only, not cancelled and not archived;
        /// failing any of these disables publishing.
        /// </summary>
        private void CanPublishDocument(object sender, CanExecuteRoutedEventArgs e) {
            var decision = e.Parameter as DetailsViewCommandParam;
            if (decision != null) {
                var issuableDocument = decision.Parent as IIssuableDocument;
                if (issuableDocument != null) {
                    if (!issuableDocument.IsIssued || issuableDocument.DocumentStatus == 16 ||
                        issuableDocument.DocumentStatus == 32) {
                        e.CanExecute = false;
                        return;
                    }
                }
                var currentItemTracking = decision.GetInterface<ICurrentItemTracking>();
                if (currentItemTracking == null || currentItemTracking.GetCurrentItemId() == null) {
                    e.CanExecute = false;
                    return;
                }
                var readonlyDocument = decision.GetInterface<ILockAndReadOnlyCheck>();
                if (readonlyDocument == null || !readonlyDocument.IsReadOnly || readonlyDocument.IsCancelled || readonlyDocument.IsArchived) {
                    e.CanExecute = false;
                    return;
                }
            }
            e.CanExecute = true;
        }

        private void PublishDocument(object sender, ExecutedRoutedEventArgs e) {
            var decision = e.Parameter as DetailsViewCommandParam;
            if (decision != null) {
                var currentItemTracking = decision.GetInterface<ICurrentItemTracking>();
                if (currentItemTracking != null && currentItemTracking.GetCurrentItemId() != null) {
                    // An id of 0 stops the command here, before Publish is called.
                    if ((int)currentItemTracking.GetCurrentItemId() == 0) {
                        return;
                    }
                    var issuableDocument = decision.Parent as IIssuableDocument;
                    // Publish fills this list with document ids, and only the first id is used
                    // afterwards.
                    var invoices = new List<int>();
                    if (issuableDocument != null) {
                        var result = issuableDocument.Publish(invoices);
                        // A result of 0 with at least one id opens the first id as an inventory
                        // document, using a navigator resolved from the container. For example,
                        // invoices [57] opens document 57. A result of 0 with an empty list does
                        // nothing.
                        if (result == 0 && invoices.Count > 0) {
                            var hmfNavigator = container.Resolve<IHmfNavigator>();
                            hmfNavigator.OpenInventoryDocument(invoices[0]);
                        } else if (result == 81) {
                            var saleDocumentDetailsMasterViewModel = issuableDocument as SaleDocumentDetailsMasterViewModel;
                            if (saleDocumentDetailsMasterViewModel != null) {
                                showMessage.ShowError("Nie można wykorzystać dokumentu Faktura " + saleDocumentDetailsMasterViewModel.DocumentNumber + ". Dokument edytowany jest przez innego uzytkownika.", null);
                            }
                        }
                    }
                }
            }
        }

        void OrderPositionsDimensioningViewModel_StopEditingDocument(object sender, Sage.PL.Dimensioning.UI.StopEditingDocumentEventArgs e) {
        }

        /// <summary>
        /// Sets LockDocument to true when editing of order position dimensioning starts.
        /// </summary>
        void OrderPositonsDimensioningViewModel_StartEditingDocument(object sender, Sage.PL.Dimensioning.UI.StartEditingDocumentEventArgs e) {
            e.LockDocument = true;
        }
    }
}
