/*
 * Stores and reads VAT-payer status checks and bank-account white-list checks. Each method opens
 * its own CommonSubjectsDbContext and disposes it before returning, so inserts are saved at once
 * and the results are detached from any context.
 */
using System.Collections.Generic;
using System.Linq;
using Sage.PL.Subjects.Interfaces.Contractors.DTO;
using Sage.PL.Subjects.Interfaces.Contractors.Repositories;

namespace Sage.PL.Forte.Subjects.DAL.Repositories
{
    public class ContractorsVatPayerStatusChecksRepository : IContractorsVatPayerStatusChecksRepository
    {
        public ContractorVatPayerStatusCheck GetById(int id)
        {
            using (var commonContext = new CommonSubjectsDbContext())
            {
                // Returns null when no check has this id.
                return commonContext.Set<ContractorVatPayerStatusCheck>().FirstOrDefault(x => x.Id == id);
            }
        }

        public void Insert(ContractorVatPayerStatusCheck vatPayerCheck)
        {
            using (var commonContext = new CommonSubjectsDbContext())
            {
                commonContext.Set<ContractorVatPayerStatusCheck>().Add(vatPayerCheck);
                commonContext.SaveChanges();
            }
        }
    }

    public class ContractorsBankAccountWhiteListChecksRepository: IContractorsBankAccountWhiteListChecksRepository
    {
        public void Insert(ContractorBankAccountWhiteListCheck whiteListCheck)
        {
            using (CommonSubjectsDbContext commonContext = new CommonSubjectsDbContext())
            {
                commonContext.Set<ContractorBankAccountWhiteListCheck>().Add(whiteListCheck);
                commonContext.SaveChanges();
            }
        }

        public ContractorBankAccountWhiteListCheck GetById(int id)
        {
            using (CommonSubjectsDbContext commonContext = new CommonSubjectsDbContext())
            {
                return commonContext.Set<ContractorBankAccountWhiteListCheck>().FirstOrDefault(x => x.Id == id);
            }
        }

        public IEnumerable<ContractorBankAccountWhiteListCheck> GetByEvidenceNumberAndDate(string evidence=null, System.DateTime? startDate = null, System.DateTime? endDate = null)
        {
            // Requires an evidence number or both dates: with evidence null, startDate set and
            // endDate null, this throws before any query runs.
            if (evidence == null && (!startDate.HasValue || !endDate.HasValue))
            {
                throw new System.ArgumentNullException("NIP/REGON lub przedział czasowy jest wymagany");
            }

            using (CommonSubjectsDbContext commonContext = new CommonSubjectsDbContext())
            {
                // AsNoTracking keeps the returned checks out of change tracking; the filters below
                // only extend the query, which runs once at ToList.
                IQueryable<ContractorBankAccountWhiteListCheck> queryResult = commonContext.Set<ContractorBankAccountWhiteListCheck>().AsNoTracking().AsQueryable();

                // A single evidence value is matched against both the NIP and the REGON column.
                if(evidence != null)
					queryResult = queryResult.Where(x => x.ContractorNip == evidence || x.ContractorRegon == evidence);
                // Both bounds are inclusive, and a lone bound is allowed when evidence is given:
                // evidence plus startDate returns every check for it from that time on.
                if(startDate != null)
                    queryResult = queryResult.Where(x => x.CheckTime >= startDate);
                if(endDate != null)
                    queryResult = queryResult.Where(x => x.CheckTime <= endDate);

                // The results must be materialised here because the context is disposed when the
                // using block ends, so a deferred query could not run afterwards.
                return queryResult.ToList<ContractorBankAccountWhiteListCheck>();
            }
        }
    }
}
