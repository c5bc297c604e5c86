// Stand-in for the suite's Sage.PL.Handel.Interfaces.DTO.Sale: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.DTO.Sale
{
    public class IncorrectlyMigratedDocumentsCardIndexDTO
    {
        public string DocumentType { get; set; }
        public int IdDok { get; set; }
    }
}
