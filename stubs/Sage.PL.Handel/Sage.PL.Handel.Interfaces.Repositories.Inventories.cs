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
        System.Linq.IQueryable<InventoryDocumentRow> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext context);
    }

    /// <summary>A row of the inventory documents' table (HM.MG) as the form handler reads it.</summary>
    public class InventoryDocumentRow
    {
        public int Id { get; set; }
        public int BaseType { get; set; }
        public int Canceled { get; set; }
        public int statusMig { get; set; }
        public string DocumentTypeShortcut { get; set; }
        public int? ContractorId { get; set; }
    }
}
