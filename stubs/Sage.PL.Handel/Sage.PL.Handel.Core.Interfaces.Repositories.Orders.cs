// Stand-in for the suite's Sage.PL.Handel.Core.Interfaces.Repositories.Orders: declarations that the first commit uses.

namespace Sage.PL.Handel.Core.Interfaces.Repositories.Orders
{
    public interface IRelatedForeignOrderRepository
    {
    }

    public interface IAdvanceInvoiceSettlementForeignOrderRepository
    {
    }

    public interface IOwnOrderRepository
    {
    }

    public interface IKindOrderRepository
    {
    }
}
