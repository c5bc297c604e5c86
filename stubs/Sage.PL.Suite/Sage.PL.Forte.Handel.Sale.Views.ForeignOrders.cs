// Stand-in for the suite's Sage.PL.Forte.Handel.Sale.Views.ForeignOrders: declarations that the first commit uses.

namespace Sage.PL.Forte.Handel.Sale.Views.ForeignOrders
{
    public class ForeignOrderPositionsDimensioningView
    {
    }
}
