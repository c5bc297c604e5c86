// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories.Purchases: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Repositories.Purchases
{
    public interface IPurchaseDocumentRepository
    {
    }
}
