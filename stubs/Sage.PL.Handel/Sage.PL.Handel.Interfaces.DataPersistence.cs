// Stand-in for the suite's Sage.PL.Handel.Interfaces.DataPersistence: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.DataPersistence
{

}
