// Stand-in for the suite's Sage.PL.Handel.Dal.Metadata.Repositories.Inventory: declarations that the first commit uses.

namespace Sage.PL.Handel.Dal.Metadata.Repositories.Inventory
{
    public class InventoryStateRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IInventoryStateRepository
    {
    }

    public class InventoryStateElementRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Inventories.IInventoryStateElementRepository
    {
    }
}
