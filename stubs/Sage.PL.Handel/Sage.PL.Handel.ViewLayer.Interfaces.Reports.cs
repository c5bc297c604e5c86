// Stand-in for the suite's Sage.PL.Handel.ViewLayer.Interfaces.Reports: declarations that the first commit uses.

namespace Sage.PL.Handel.ViewLayer.Interfaces.Reports
{
    public interface IReportDesignerFacade
    {
    }

}
