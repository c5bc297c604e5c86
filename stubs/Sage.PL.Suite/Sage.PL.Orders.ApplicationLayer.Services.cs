// Stand-in for the suite's Sage.PL.Orders.ApplicationLayer.Services: declarations that the first commit uses.

namespace Sage.PL.Orders.ApplicationLayer.Services
{
    public class OrderService : global::Sage.PL.Handel.Core.Interfaces.Services.Orders.IOrderService
    {
    }
}
