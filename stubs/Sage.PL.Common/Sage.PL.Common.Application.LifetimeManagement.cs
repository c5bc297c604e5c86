// Stand-in for the suite's Sage.PL.Common.Application.LifetimeManagement: declarations that the first commit uses.

namespace Sage.PL.Common.Application.LifetimeManagement
{

}
