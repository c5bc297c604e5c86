/*
 * Gathers, once per master view, what offer-position commands act on: the view, its DataContext
 * view model and the grid named "OfferGrid". Each of the three is null when its cast or lookup
 * fails.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Contacts.ApplicationLayer.ViewModels.Offers;
using Contacts.ViewLayer.Offers;
using DevExpress.Xpf.Grid;

namespace Contacts.ViewLayer.CommandButtons
{
    public class OfferPositionsCommandParameters
    {
        public OfferPositionsCommandParameters(UserControl masterView)
        {
            View = masterView as OfferDetailsMasterView;
            ViewModel = masterView.DataContext as OfferDetailsMasterViewModel;
            OfferPositionsGridControl = masterView.FindName("OfferGrid") as GridControl;
        }

        public OfferDetailsMasterView View { get; set; }
        public GridControl OfferPositionsGridControl { get; set; }
        public OfferDetailsMasterViewModel ViewModel { get; set; }
        /// <summary>
        /// Not cached: this reads the view model's current selection on each access, so ViewModel
        /// must be non-null here.
        /// </summary>
        public IEnumerable<ArticlePositionModel> SelectedPositions { get { return ViewModel.SelectedArticles; } }
    }
}
