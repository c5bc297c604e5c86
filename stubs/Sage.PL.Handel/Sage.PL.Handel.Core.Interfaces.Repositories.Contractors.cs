// Stand-in for the suite's Sage.PL.Handel.Core.Interfaces.Repositories.Contractors: declarations that the first commit uses.

namespace Sage.PL.Handel.Core.Interfaces.Repositories.Contractors
{
    public interface IDocumentContractorDataViewer
    {
    }

    public class DocumentContractorDataViewer : IDocumentContractorDataViewer
    {
    }

    public class DefaultContractorParameters : global::Sage.PL.Common.Business.Interfaces.Metadata.Repositories.IDefaultContractorParameters
    {
    }

    public class ContractorIdNipNameActivity : global::Sage.PL.Handel.Interfaces.Services.Documents.IContractorIdNipNameActivity
    {
    }

    public class ContractorAddressInfoWithGui : global::Sage.PL.Handel.Interfaces.Services.Documents.IContractorAddressInfoWithGui
    {
    }

    public interface IDocumentContractorClearer
    {
    }

    public class DocumentContractorClearer : IDocumentContractorClearer
    {
    }

    public interface IDynamicContractorsRepository
    {
    }

    public interface IContractorBankAccountRepository
    {
    }

    public interface IVindicationContractorValidation
    {
    }

    public interface IIncidentalContractorNavigator
    {
    }

    public class IncidentalContractorNavigator : IIncidentalContractorNavigator
    {
    }

}
