// Stand-in for the suite's Sage.PL.Common.Business.Interfaces.Metadata.Repositories: declarations that the first commit uses.

namespace Sage.PL.Common.Business.Interfaces.Metadata.Repositories
{
    public interface IDefaultContractorParameters
    {
    }
}
