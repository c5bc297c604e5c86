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
    }
}
