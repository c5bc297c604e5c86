// Stand-in for the suite's Sage.PL.Handel.BusinessLayer.DTO: declarations that the first commit uses.

namespace Sage.PL.Handel.BusinessLayer.DTO
{
    public class SaleDocumentListDto
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string PeriodicSaleReportCode { get; set; }
    }
}
