// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories.WorkParameters: the work parameters are rows of the company database (CompanyDatabase.cs).

namespace Sage.PL.Handel.Interfaces.Repositories.WorkParameters
{
    public class WorkParametersRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.IParametersRepository, IWorkParametersRepository
    {
        public global::Sage.PL.Handel.BusinessLayer.Entities.WorkParameter GetParameterById(int id) =>
            global::System.Linq.Enumerable.FirstOrDefault(global::Sage.PL.Common.CompanyDatabase.Table<global::Sage.PL.Handel.BusinessLayer.Entities.WorkParameter>(), p => p.Id == id);

        public bool IssueDatePrices() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public bool ContractorPrices() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public decimal CashLimitValue() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public bool CanGetDefaultAddress() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        /// <summary>VAT from the positions' sum unless parameter 1050 (which the calculator reads as its default) chooses the aggregate (1).</summary>
        public bool DefaultCalculateVatMethod() => GetParameterById(1050).NumericValue != 1;
        public bool IsInventoryDocumentInMetadataView() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public global::Sage.PL.Handel.BusinessLayer.Enums.ContractorDataVerificationSource GetContractorDataVerificationSource() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }

    public class AdvanceInvoiceProcess
    {
    }
}
