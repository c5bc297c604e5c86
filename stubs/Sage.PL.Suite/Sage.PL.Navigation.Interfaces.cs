// Stand-in for the suite's Sage.PL.Navigation.Interfaces: declarations that the first commit uses.

namespace Sage.PL.Navigation.Interfaces
{
    public interface IAppNavigator
    {
        global::System.Threading.Tasks.Task ShowViewAsync<T>(global::System.Func<T> createView, global::Sage.PL.App.Interfaces.OpenViewParams openViewParams) where T : class;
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
