// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories.WorkParameters: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Repositories.WorkParameters
{
    public class WorkParametersRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.IParametersRepository, IWorkParametersRepository
    {
        private readonly global::System.Collections.Generic.Dictionary<int, global::Sage.PL.Handel.BusinessLayer.Entities.WorkParameter> parameters = new global::System.Collections.Generic.Dictionary<int, global::Sage.PL.Handel.BusinessLayer.Entities.WorkParameter>();

        public global::Sage.PL.Handel.BusinessLayer.Entities.WorkParameter GetParameterById(int id) => parameters.TryGetValue(id, out var parameter) ? parameter : null;

        public bool IssueDatePrices() => false;

        public bool ContractorPrices() => false;

        public decimal CashLimitValue() => 0m;

        public bool CanGetDefaultAddress() => default;

        public bool DefaultCalculateVatMethod() => default;
        public bool IsInventoryDocumentInMetadataView() => false;

        public global::Sage.PL.Handel.BusinessLayer.Enums.ContractorDataVerificationSource GetContractorDataVerificationSource() => global::Sage.PL.Handel.BusinessLayer.Enums.ContractorDataVerificationSource.None;
    }

    public class AdvanceInvoiceProcess
    {
    }
}
