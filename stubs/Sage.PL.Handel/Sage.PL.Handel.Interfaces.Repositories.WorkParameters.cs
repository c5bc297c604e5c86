// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories.WorkParameters: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Repositories.WorkParameters
{
    public class WorkParametersRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.IParametersRepository, IWorkParametersRepository
    {
    }

    public class AdvanceInvoiceProcess
    {
    }
}
