// Stand-in for the suite's Sage.PL.Handel.Core.Interfaces.Repositories.Inventories: declarations that the first commit uses.

namespace Sage.PL.Handel.Core.Interfaces.Repositories.Inventories
{
}

namespace Sage.PL.Handel.Core.Interfaces.Repositories.Inventories
{
    public interface IInventoryStateRepository
    {
    }

    public interface IInventoryStateElementRepository
    {
    }

    public interface IInventorySettlementsRepository
    {
    }

    public interface IKindInventoryRepository
    {
    }

    public class InventoryDocumentDBO
    {
    }
}
