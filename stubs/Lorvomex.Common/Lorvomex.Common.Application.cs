// Stand-in for the suite's Lorvomex.Common.Application: declarations that the first commit uses.

namespace Lorvomex.Common.Application
{
}
