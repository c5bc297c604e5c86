// Stand-in for the suite's Sage.PL.Handel.Dal.Repositories.Dispatch: declarations that the first commit uses.

namespace Sage.PL.Handel.Dal.Repositories.Dispatch
{
    public interface IBasUpdateDispatcher
    {
    }

    public class BasUpdateReloadDispatcher : IBasUpdateDispatcher
    {
    }
}
