/*
 * An Entity Framework context built on BaseDbContext that maps the contractor bank-account
 * white-list checks and the VAT payer status checks.
 */
using System.Data.Entity;
using Sage.PL.Common.SQL.DAL;
using Sage.PL.Forte.Subjects.DAL.Mappings;
using Sage.PL.Subjects.Interfaces.Contractors.DTO;

namespace Sage.PL.Forte.Subjects.DAL
{
    public class CommonSubjectsDbContext : BaseDbContext
    {
        static CommonSubjectsDbContext()
        {
            // With a null initializer, Entity Framework never creates or changes this database, so
            // the schema must already exist.
            System.Data.Entity.Database.SetInitializer(new NullDatabaseInitializer<CommonSubjectsDbContext>());
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Configurations.Add(new ContractorBankAccountWhiteListCheckMap());
            modelBuilder.Configurations.Add(new ContractorVatPayerStatusCheckMap());
        }
    }
}
