/*
 * Opens sale documents and foreign orders in forms taken from view pools. Each create method
 * acquires a pooled view, reports it through OnViewCreated and casts its DataContext to the
 * document view model. OpenDocument then starts a new document, opens one for viewing or opens one
 * for editing, depending on the form state.
 */
using Microsoft.Practices.Prism.Modularity;
using Sage.PL.App.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Forte.Handel.Sale.Views.ForeignOrders;
using Sage.PL.Forte.Handel.Sale.Views.SaleDocuments;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.Orders;
using Sage.PL.Handel.Interfaces.DTO.Sale;

namespace Sage.PL.Forte.Handel.Sale
{
    public partial class SaleModule : IModule
    {
        #region Formularze z puli widoków

        /// <summary>
        /// Pobiera formularz dokumentu sprzedaży z puli i otwiera w nim dokument (nowy, do podglądu lub do edycji).
        /// </summary>
        private SaleDocumentDetailsMasterView CreateSaleDocumentDetailsMasterView(OpenEditFormArgs args)
        {
            var detailsView = saleDocumentViewPool.Acquire();
            // The pooled view's DataContext must already be a DocumentBaseViewModel of sale
            // document DTOs, or this cast throws InvalidCastException.
            var detailsViewModel = (DocumentBaseViewModel<ISaleDocumentDTO>)detailsView.DataContext;
            OnViewCreated(detailsView);
            OpenDocument(detailsViewModel, args);
            // A document without a type records flag 0.
            DocumentTypeFlag = detailsViewModel.DocumentType?.Flag ?? 0;
            return detailsView;
        }

        /// <summary>
        /// Pobiera formularz zamówienia obcego z puli i otwiera w nim zamówienie (nowe, do podglądu lub do edycji).
        /// </summary>
        private ForeignOrderDetailsMasterView CreateForeignOrderDetailsMasterView(OpenEditFormArgs args)
        {
            var detailsView = foreignOrderViewPool.Acquire();
            OnViewCreated(detailsView);
            OpenDocument((DocumentBaseViewModel<IForeignOrderDTO>)detailsView.DataContext, args);
            return detailsView;
        }

        private static void OpenDocument<T>(DocumentBaseViewModel<T> detailsViewModel, OpenEditFormArgs args) where T : class
        {
            if (args.FormState == FormState.New)
            {
                // Each parameter is optional: a missing KindId, CatalogId or DocumentTypeId
                // becomes null, while a present one must hold an int or null for the cast to
                // succeed.
                detailsViewModel.NewDocument(new NewDocumentParameters
                {
                    KindId = args.HasParam("KindId") ? (int?)args["KindId"] : null,
                    CatalogId = args.HasParam("CatalogId") ? (int?)args["CatalogId"] : null,
                    DocumentTypeId = args.HasParam("DocumentTypeId") ? (int?)args["DocumentTypeId"] : null,
                });
            }
            else if (args.FormState == FormState.Open)
            {
                detailsViewModel.Open(args.ItemId);
            }
            else
            {
                // Any state other than New or Open ends here and opens ItemId for editing.
                detailsViewModel.Edit(args.ItemId);
            }
        }

        #endregion
    }
}
