// Stand-in for the suite's Sage.PL.Common.Business.Interfaces.Common: declarations that the first commit uses.

namespace Sage.PL.Common.Business.Interfaces.Common
{
    public interface IOperationProgressService
    {
    }
}
