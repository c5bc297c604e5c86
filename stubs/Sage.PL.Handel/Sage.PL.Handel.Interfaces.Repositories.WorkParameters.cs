// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories.WorkParameters: the work parameters are rows of the company database (CompanyDatabase.cs).

namespace Sage.PL.Handel.Interfaces.Repositories.WorkParameters
{
    public class WorkParametersRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.IParametersRepository, IWorkParametersRepository
    {
        /// <summary>A parameter by its id; one that the company has not set is off (0).</summary>
        public global::Sage.PL.Handel.BusinessLayer.Entities.WorkParameter GetParameterById(int id) =>
            global::System.Linq.Enumerable.FirstOrDefault(global::Sage.PL.Common.CompanyDatabase.Table<global::Sage.PL.Handel.BusinessLayer.Entities.WorkParameter>(), p => p.Id == id)
            ?? new global::Sage.PL.Handel.BusinessLayer.Entities.WorkParameter { Id = id, NumericValue = 0 };

        /// <summary>A parameter without an id, kept as a row by its name; one that the company has not set is off (0).</summary>
        private static decimal Parameter(string name) =>
            global::System.Linq.Enumerable.FirstOrDefault(global::Sage.PL.Common.CompanyDatabase.Table<(string WorkParameter, decimal Value)>(), p => p.WorkParameter == name).Value;

        public bool IssueDatePrices() => Parameter(nameof(IssueDatePrices)) != 0;

        public bool ContractorPrices() => Parameter(nameof(ContractorPrices)) != 0;

        public decimal CashLimitValue() => Parameter(nameof(CashLimitValue));

        public bool CanGetDefaultAddress() => Parameter(nameof(CanGetDefaultAddress)) != 0;

        /// <summary>VAT from the positions' sum unless parameter 1050 (which the calculator reads as its default) chooses the aggregate (1).</summary>
        public bool DefaultCalculateVatMethod() => GetParameterById(1050).NumericValue != 1;
        public bool IsInventoryDocumentInMetadataView() => Parameter(nameof(IsInventoryDocumentInMetadataView)) != 0;

        public global::Sage.PL.Handel.BusinessLayer.Enums.ContractorDataVerificationSource GetContractorDataVerificationSource() =>
            (global::Sage.PL.Handel.BusinessLayer.Enums.ContractorDataVerificationSource)Parameter(nameof(GetContractorDataVerificationSource));
    }

    public class AdvanceInvoiceProcess
    {
    }
}
