/*
 * Maps the contractor bank-account white-list check entity to the BankAccountsWLChecks table in
 * the Common schema, using Entity Framework fluent configuration.
 */
using Sage.PL.Subjects.Interfaces.Contractors.DTO;
using System.Data.Entity.ModelConfiguration;

namespace Sage.PL.Forte.Subjects.DAL.Mappings
{
    public class ContractorBankAccountWhiteListCheckMap : EntityTypeConfiguration<ContractorBankAccountWhiteListCheck>
    {
        public ContractorBankAccountWhiteListCheckMap() {
            ToTable("BankAccountsWLChecks", "Common");
        }
    }
}
