// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.Services.Reports: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.Services.Reports
{
    public class ReportDesignerFacade : global::Sage.PL.Handel.ViewLayer.Interfaces.Reports.IReportDesignerFacade
    {
    }

    public class ContractorRecipientDtoForReport
    {
    }

    public class InventoryDocumentDtoForReport
    {
    }
}
