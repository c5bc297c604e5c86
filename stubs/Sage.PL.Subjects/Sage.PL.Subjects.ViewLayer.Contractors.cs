// Stand-in for the suite's Sage.PL.Subjects.ViewLayer.Contractors: declarations that the first commit uses.

namespace Sage.PL.Subjects.ViewLayer.Contractors
{
    public class ContractorsNavigator : global::Sage.PL.Handel.Interfaces.Navigation.Contractors.IContractorsNavigator
    {
    }

    public class VindicationContractorValidation : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IVindicationContractorValidation
    {
    }

    public class DocumentContractorInfoDBO
    {
    }

    public class DocumentContractorAddressInfoDBO
    {
    }
}
