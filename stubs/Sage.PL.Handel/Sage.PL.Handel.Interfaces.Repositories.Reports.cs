// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories.Reports: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Repositories.Reports
{
    public interface IReportTemplateRepository
    {
    }

    public interface IRepXReportsRepository
    {
    }

    public interface IAmBasicReportsRepository
    {
    }
}
