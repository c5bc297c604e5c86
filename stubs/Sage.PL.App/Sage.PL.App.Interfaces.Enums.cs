// Stand-in for the suite's Sage.PL.App.Interfaces.Enums: declarations that the first commit uses.

namespace Sage.PL.App.Interfaces.Enums
{
}
