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
        private readonly global::Unity.IUnityContainer container;
        private readonly global::Sage.PL.Navigation.Interfaces.IAppNavigator appNavigator;

        public CardIndexPositionsNavigator(global::Unity.IUnityContainer container, global::Sage.PL.Navigation.Interfaces.IAppNavigator appNavigator)
        {
            this.container = container;
            this.appNavigator = appNavigator;
        }

        /// <summary>Opens the positions' card index (a WPF card-index view) under its name, filtered by the command's parameters.</summary>
        public void ShowCardIndexPositionsView<TView>(string cardIndexName, global::Sage.PL.App.Interfaces.DTO.CardIndexCommandParam commandParam)
        {
            appNavigator.ShowViewAsync<object>(() =>
            {
                dynamic view = global::Unity.UnityContainerExtensions.Resolve<TView>(container);
                view.SetParams(commandParam?.Parameter as global::System.Collections.Generic.IDictionary<string, object>);
                return view;
            }, new global::Sage.PL.Navigation.Interfaces.OpenViewParams
            {
                ViewType = typeof(TView).ToString(),
                OpenFullScreen = true,
                Title = cardIndexName,
            });
        }
    }
}
