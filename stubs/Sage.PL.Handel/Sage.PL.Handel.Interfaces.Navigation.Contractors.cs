// Stand-in for the suite's Sage.PL.Handel.Interfaces.Navigation.Contractors: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Navigation.Contractors
{
    public interface IContractorsNavigator
    {
    }
}
