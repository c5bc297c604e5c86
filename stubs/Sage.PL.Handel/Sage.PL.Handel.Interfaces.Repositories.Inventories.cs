// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories.Inventories: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Repositories.Inventories
{
    public interface IInventoryRegistersRepository
    {
    }

    public interface IInventoryPositionsRepository
    {
    }

    public interface IInventoryDocumentsRepository
    {
    }
}
