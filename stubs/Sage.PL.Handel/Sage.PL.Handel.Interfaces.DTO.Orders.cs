// Stand-in for the suite's Sage.PL.Handel.Interfaces.DTO.Orders: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.DTO.Orders
{
    public class ForeignOrderCardIndexDTO
    {
    }

    public class OwnOrderCardIndexDTO
    {
    }
}
