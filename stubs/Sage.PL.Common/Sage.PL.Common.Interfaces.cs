// Stand-in for the suite's Sage.PL.Common.Interfaces: declarations that the first commit uses.

namespace Sage.PL.Common.Interfaces
{

    public interface IUIComponentRegistrar
    {
    }

    public interface IRuntimeContext
    {
    }
}

namespace Sage.PL.Common.Interfaces
{
    public interface IContractorService
    {
        decimal GetContractorDiscount(int contractorId);
    }

}
