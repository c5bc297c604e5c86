// Stand-in for the suite's Sage.PL.Forte.Handel.Purchase.Interfaces.DTO: declarations that the first commit uses.

namespace Sage.PL.Forte.Handel.Purchase.Interfaces.DTO
{
    public class PurchaseCardIndexDTO
    {
    }
}
