// Stand-in for the suite's Sage.PL.Forte.Handel.Core: declarations that the first commit uses.

namespace Sage.PL.Forte.Handel.Core
{
}

namespace Sage.PL.Forte.Handel.Core
{
}
