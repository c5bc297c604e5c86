// Stand-in for the suite's Sage.PL.Handel.Core.Interfaces.Services.Orders: declarations that the first commit uses.

namespace Sage.PL.Handel.Core.Interfaces.Services.Orders
{
    public interface IOrderService
    {
    }
}
