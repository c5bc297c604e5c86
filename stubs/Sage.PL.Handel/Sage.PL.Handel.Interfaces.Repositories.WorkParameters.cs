// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories.WorkParameters: the work parameters are the company database's, which no server here holds.

namespace Sage.PL.Handel.Interfaces.Repositories.WorkParameters
{
    public class WorkParametersRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.IParametersRepository, IWorkParametersRepository
    {
        public global::Sage.PL.Handel.BusinessLayer.Entities.WorkParameter GetParameterById(int id) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public bool IssueDatePrices() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public bool ContractorPrices() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public decimal CashLimitValue() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public bool CanGetDefaultAddress() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public bool DefaultCalculateVatMethod() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
        public bool IsInventoryDocumentInMetadataView() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public global::Sage.PL.Handel.BusinessLayer.Enums.ContractorDataVerificationSource GetContractorDataVerificationSource() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }

    public class AdvanceInvoiceProcess
    {
    }
}
