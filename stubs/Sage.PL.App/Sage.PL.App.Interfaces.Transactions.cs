// Stand-in for the suite's Sage.PL.App.Interfaces.Transactions: declarations that the first commit uses.

namespace Sage.PL.App.Interfaces.Transactions
{
    public interface IDbTransactionFactory
    {
    }
}
