/*
 * Opens the positions-dimensioning view for sale, foreign order, inventory and purchase documents.
 * It can open the view as a modal dialog through the shell navigator, or as a full-screen view
 * through the app navigator. Both public methods switch on the document base type, and any other
 * value opens nothing. The modal path is generic over the view type and remembers the dialog size
 * in a static field shared by all instances. The modeless path has one method per document type,
 * and these differ only in view class and view type string.
 */
using System.Windows;
using System.Windows.Controls;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.Enums;
using Sage.PL.Forte.Handel.InventoryDocuments.Views.Documents;
using Sage.PL.Forte.Handel.Sale.Views.ForeignOrders;
using Sage.PL.Forte.Handel.Sale.Views.SaleDocuments;
using Sage.PL.Forte.Purchase.ViewLayer.Views.Documents;
using Sage.PL.Handel.Interfaces.Views;
using Sage.PL.HandelBusinessLayer.Enums;
using Sage.PL.Navigation.Interfaces;
using Unity;

namespace Sage.PL.Forte.Handel.Core.Module
{
    public class DocumentPositionsDimensionsViewer : IPositionsDimensionsViewer
    {
        /// <summary>
        /// Starts at 640 by 480 and is overwritten after each modal dialog. The next dialog of any
        /// document type, from any instance, therefore opens at the size last read back.
        /// </summary>
        static Size PositionsDimensioningViewSize = new Size(640, 480);
        private readonly IAppNavigator appNavigator;
        private readonly IShellNavigator shellNavigator;
        /// <summary>
        /// Used to resolve a fresh view on every open.
        /// </summary>
        private readonly Unity.IUnityContainer container;

        public DocumentPositionsDimensionsViewer(IAppNavigator appNavigator, IShellNavigator shellNavigator, Unity.IUnityContainer container)
        {
            this.appNavigator = appNavigator;
            this.shellNavigator = shellNavigator;
            this.container = container;               
        }

        /// <summary>
        /// lockObject is passed through to the view's Open, whereas the modeless path always passes
        /// true.
        /// </summary>
        public void OpenModalPositionsDimensions(int id, DocumentBaseTypeEnum documentType, bool lockObject)
        {
            switch (documentType)
            {
                case DocumentBaseTypeEnum.Sale:
                    OpenPositionsDimensions<SaleDocumentPositionsDimensioningView>(id, lockObject);
                    break;
                case DocumentBaseTypeEnum.ForeignOrder:
                    OpenPositionsDimensions<ForeignOrderPositionsDimensioningView>(id, lockObject);
                    break;
                case DocumentBaseTypeEnum.Inventory:
                    OpenPositionsDimensions<InventoryDocumentPositionsDimensioningView>(id, lockObject);
                    break;
                case DocumentBaseTypeEnum.Purchase:
                    OpenPositionsDimensions<PurchaseDocumentPositionsDimensioningView>(id, lockObject);
                    break;
            }
        }

        public void OpenModlessPositionsDimensions(int id, DocumentBaseTypeEnum documentType)
        {
            switch (documentType)
            {
                case DocumentBaseTypeEnum.Sale:
                    OpenSaleDocumentPositionsDimensions(id);
                    break;
                case DocumentBaseTypeEnum.ForeignOrder:
                    OpenForeignOrderPositionsDimensions(id);
                    break;
                case DocumentBaseTypeEnum.Inventory:
                    OpenInventoryDocumentPositionsDimensions(id);
                    break;
                case DocumentBaseTypeEnum.Purchase:
                    OpenPurchaseDocumentPositionsDimensions(id);
                    break;
            }
        }

        #region private region

        /// <summary>
        /// Title takes view.HeaderInfo when the parameters are built, so the view has to be opened
        /// with the document first.
        /// </summary>
        private void OpenPositionsDimensions<TView>(int id, bool lockObject) where TView : UserControl, IPositionsDimensioningView
        {
            var view = container.Resolve<TView>();
            view.Open(id, lockObject);
            var parameters = new ShowWindowParams()
            {
                IsDialog = true,
                Title = view.HeaderInfo,
                WindowLayoutType = WindowLayoutType.FormWindow,
                Size = PositionsDimensioningViewSize
            };

            // Shown as a dialog; Size is read back from this same parameters object once Show
            // returns.
            shellNavigator.Show(view, parameters);

            // Size was set just above, so it stays non-null unless Show clears it, and a null
            // leaves the remembered size unchanged.
            if (parameters.Size.HasValue)
            {
                PositionsDimensioningViewSize = parameters.Size.Value;
            }
        }

        private void OpenSaleDocumentPositionsDimensions(int documentId)
        {
            // Resolving and opening the view happen inside the factory passed to ShowViewAsync,
            // not directly here. Each document kind passes its own ViewType string together with
            // ContentId and OpenNewIfExists false. The same id under two kinds therefore produces
            // two different parameter sets.
            appNavigator.ShowViewAsync(() =>
            {
                var view = container.Resolve<SaleDocumentPositionsDimensioningView>();
                view.Open(documentId, true);
                return view;
            }, new OpenViewParams()
            {
                OpenFullScreen = true,
                ContentId = documentId,
                ViewType = "DimensioningSaleDocumentPositions",
                OpenNewIfExists = false
            });
            
        }

        private void OpenForeignOrderPositionsDimensions(int documentId)
        {
            // Same pattern as the sale variant, with the ViewType string
            // "DimensioningOrderPositions".
            appNavigator.ShowViewAsync(() =>
            {
                var view = container.Resolve<ForeignOrderPositionsDimensioningView>();
                view.Open(documentId, true);
                return view;
            }, new OpenViewParams()
            {
                OpenFullScreen = true,
                ContentId = documentId,
                ViewType = "DimensioningOrderPositions",
                OpenNewIfExists = false
            });
        }

        private void OpenInventoryDocumentPositionsDimensions(int documentId)
        {
            // Same pattern for inventory documents, again opening the document with the lock flag
            // true.
            appNavigator.ShowViewAsync(() =>
            {
                var view = container.Resolve<InventoryDocumentPositionsDimensioningView>();
                view.Open(documentId, true);
                return view;
            }, new OpenViewParams()
            {
                OpenFullScreen = true,
                ContentId = documentId,
                ViewType = "DimensioningInventoryDocumentPositions",
                OpenNewIfExists = false
            });
        }

        private void OpenPurchaseDocumentPositionsDimensions(int documentId)
        {
            // Purchase variant of the same pattern, differing only in view class and ViewType.
            appNavigator.ShowViewAsync(() =>
            {
                var view = container.Resolve<PurchaseDocumentPositionsDimensioningView>();
                view.Open(documentId, true);
                return view;
            }, new OpenViewParams()
            {
                OpenFullScreen = true,
                ContentId = documentId,
                ViewType = "DimensioningPurchaseDocumentPositions",
                OpenNewIfExists = false
            });
        }

        #endregion private region
    }
}
