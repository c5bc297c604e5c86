// Stand-in for the suite's Sage.PL.Handel.Interfaces.DTO: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.DTO
{
    public class InventoryDocumentCardIndexDTO
    {
    }

    public class RelatedDocuments
    {
    }
}
