// Stand-in for the suite's Sage.PL.Navigation.Interfaces: declarations that the first commit uses.

namespace Sage.PL.Navigation.Interfaces
{
    public interface IAppNavigator
    {
    }
}

namespace Sage.PL.Navigation.Interfaces
{
    public interface ICardIndexPositionsNavigator
    {
    }

    public class OpenViewParams
    {
    }
}
