/*
 * Maps the contractor VAT-payer status check entity to the TaxPayersWLChecks table in the Common
 * schema, using Entity Framework fluent configuration.
 */
using System.Data.Entity.ModelConfiguration;
using Sage.PL.Subjects.Interfaces.Contractors.DTO;

namespace Sage.PL.Forte.Subjects.DAL.Mappings
{
    public class ContractorVatPayerStatusCheckMap : EntityTypeConfiguration<ContractorVatPayerStatusCheck>
    {
        public ContractorVatPayerStatusCheckMap()
        {
            ToTable("TaxPayersWLChecks", "Common");
        }
    }
}
