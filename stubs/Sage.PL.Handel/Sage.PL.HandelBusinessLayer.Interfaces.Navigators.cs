// Stand-in for the suite's Sage.PL.HandelBusinessLayer.Interfaces.Navigators: declarations that the first commit uses.

namespace Sage.PL.HandelBusinessLayer.Interfaces.Navigators
{
    public interface ISellingPriceTypesNavigator
    {
    }

    public interface IContractorsNavigator
    {
    }

    public class CardIndexPositionsNavigator : global::Sage.PL.Navigation.Interfaces.ICardIndexPositionsNavigator
    {
        /// <summary>Opens the positions' card index (a WPF view).</summary>
        public void ShowCardIndexPositionsView<TView>(string cardIndexName, global::Sage.PL.App.Interfaces.DTO.CardIndexCommandParam commandParam)
        {
        }
    }
}
