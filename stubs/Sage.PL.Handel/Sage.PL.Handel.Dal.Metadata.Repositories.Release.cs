// Stand-in for the suite's Sage.PL.Handel.Dal.Metadata.Repositories.Release: declarations that the first commit uses.

namespace Sage.PL.Handel.Dal.Metadata.Repositories.Release
{
    public class ReleaseRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IReleaseRepository
    {
    }
}
