// Stand-in for the suite's Sage.PL.HandelBusinessLayer.Enums: declarations that the first commit uses.

namespace Sage.PL.HandelBusinessLayer.Enums
{
}

namespace Sage.PL.HandelBusinessLayer.Enums
{
}
