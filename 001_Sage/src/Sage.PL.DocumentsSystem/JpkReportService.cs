/*
 * Answers whether a JPK report for a given period start, form code and sequence has already been
 * sent or confirmed. It builds a three-part AND filter on JPK report document features and fetches
 * the matching documents through a new JpkReportProvider. It then wraps each document in JpkReport
 * and stops at the first one whose IsSent or IsConfirmed flag is set.
 */
using System;
using System.Collections.Generic;
using Sage.PL.DocumentsSystem;
using Sage.PL.DocumentsSystem.Definitions;
using Sage.PL.Documents;
using Lorvomex.Common.Defs;
using Lorvomex.Common.DAL;
using Lorvomex.Common.Subjects;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Usługa dostarcza metody pomocnicze.
    /// </summary>
    public class JpkReportService
    {
        #region Public methods

        /// <summary>
        /// Sprawdza czy jest już złożone lub potwierdzone sprawozdanie na dany miesiąc.
        /// </summary>
        /// <param name="fromDate">Data od</param>
        /// <param name="formCode">Kod JPK</param>
        /// <param name="sequence">Sekwencja</param>
        public static bool CheckExistsSequenceOnSending(DateTime fromDate, string formCode, short sequence)
        {
            CResult result = new CResult("CheckExistsSequenceOnSending");

            try
            {
                // All three features must match: FromDate and Sequence by equality, while formCode
                // is compared with the MatchRegex operation rather than Equal.
                CCondition documentFeatureCondition = new CCondition(SSLogic.And,
                    new DocumentFeatureCondition(
                        new DocumentFeatureColumn(
                        DocumentsHierarchy.Classifications.JpkReports.Guid,
                        DocumentsHierarchy.Dimensions.FromDate.Guid), SSOperationType.Equal, fromDate),
                    new DocumentFeatureCondition(
                        new DocumentFeatureColumn(
                        DocumentsHierarchy.Classifications.JpkReports.Guid,
                        DocumentsHierarchy.Dimensions.FormCode.Guid), SSOperationType.MatchRegex, formCode),
                    new DocumentFeatureCondition(
                        new DocumentFeatureColumn(
                        DocumentsHierarchy.Classifications.JpkReports.Guid,
                        DocumentsHierarchy.Dimensions.Sequence.Guid), SSOperationType.Equal, sequence));

                List<ICondition> conditions = new List<ICondition>();
                conditions.Add(documentFeatureCondition);

                JpkReportProvider provider = new JpkReportProvider();

                IList<IDocument> documents = null;

                // GetDocuments fills documents through the ref parameter; when result.Success is
                // false the loop is skipped and the method returns false.
                result.CheckAndVerify(provider.GetDocuments(ref documents, conditions, new List<IJoinCriteria>()));

                if (result.Success)
                {
                    foreach (var item in documents)
                    {
                        var report = new JpkReport(item);

                        // Matches that are neither sent nor confirmed are ignored, and the first
                        // one that is either ends the search.
                        if (report.IsSent || report.IsConfirmed)
                            return true;
                    }
                }
            }
            catch (Exception exc)
            {
                // The exception is recorded in the local result and then rethrown with a bare
                // throw, so the caller still sees it with its original stack trace.
                result.Add(exc);
                throw;
            }

            return false;
        }
        #endregion
    }
}
