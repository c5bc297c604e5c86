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

    /// <summary>A row of the inventory documents' table (HM.MG) as the form handler and the form read it.</summary>
    public class InventoryDocumentRow : Sage.PL.Handel.Interfaces.DTO.InventoryDocuments.IInventoryDocumentDTO
    {
        public string DocumentNumber { get; set; }
        public System.Collections.Generic.List<InventoryDocumentPositionRow> Positions { get; set; } = new System.Collections.Generic.List<InventoryDocumentPositionRow>();
        public int Id { get; set; }
        public int BaseType { get; set; }
        public int Canceled { get; set; }
        public int statusMig { get; set; }
        public string DocumentTypeShortcut { get; set; }
        public int? ContractorId { get; set; }
    }

    /// <summary>A position of an inventory document.</summary>
    public class InventoryDocumentPositionRow
    {
        public string VatRateName { get; set; }
        public decimal ValueNet { get; set; }
        public decimal ValueVat { get; set; }
        public decimal ValueGross { get; set; }
    }
}
