// Stand-in for the suite's Sage.PL.Handel.Interfaces.DTO: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.DTO
{
    /// <summary>A document related to another one: its table, number and date.</summary>
    public class RelatedDocuments
    {
        public int Id { get; set; }
        public int DocumentId { get; set; }
        public int DocumentTypeId { get; set; }
        public int CharakterDocumentId { get; set; }
        public string DocumentCode { get; set; }
        public System.DateTime? DateW { get; set; }
    }

    public class InventoryDocumentCardIndexDTO
    {
        public int Id { get; set; }
        public int UserId { get; set; }
    }

}
