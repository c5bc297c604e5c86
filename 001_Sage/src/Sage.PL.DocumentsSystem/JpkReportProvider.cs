using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.DocumentsSystem.Definitions;
using Sage.PL.Documents;
using Lorvomex.Common.Defs;
using Lorvomex.Common.DAL;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Dostawca dokumentu sprawozdania JPK.
    /// </summary>
    public class JpkReportProvider : DocumentProvider
    {
        #region Construction

        /// <summary>
        /// Tworzy nową instancję klasy <see cref="JpkReportProvider"/>.
        /// </summary>
        public JpkReportProvider()
            : base(DocumentsHierarchy.Types.Jpk.Guid, true, false) { }

        #endregion

        #region DocumentProvider members

        /// <summary>
        /// Tworzy nowy dokument w bazie danych.
        /// </summary>
        /// <returns>Nowy dokument.</returns>
        public override IDocument CreateDocument()
        {
            return new JpkReport();
        }

        /// <summary>
        /// Tworzy nowy dokument w bazie danych, bazujac na istniejacym dokumencie.
        /// </summary>
        /// <param name="document">Dokument bazowy.</param>
        /// <returns>Nowy dokument, utworzony na bazie <paramref name="document"/>.</returns>
        public override IDocument CreateDocument(IDocument document)
        {
            return new JpkReport(document);
        }

        /// <summary>
        /// Zwraca warunek dotyczący cech dokumentu dotyczących kodu formularza JPK.
        /// </summary>
        /// <param name="codes4Codition">Kody dla warunku.</param>
        /// <returns>Warunek warunek dotyczący cech dokumentu</returns>
        public DocumentFeatureCondition GetFormCodesCondition(IEnumerable<string> codes4Codition)
        {
            // A null sequence becomes an empty array, so the In condition never gets a null value
            // list. ToArray enumerates the codes once, here, and copies them, so later changes to
            // the caller's collection do not alter the condition.
            return new DocumentFeatureCondition(
                new DocumentFeatureColumn(DocumentsHierarchy.Classifications.JpkReports.Guid, DocumentsHierarchy.Dimensions.FormCode.Guid),
                SSOperationType.In,
                codes4Codition == null ? new string[] { } : codes4Codition.ToArray());
        }

        /// <summary>
        /// Zwraca warunek dotyczący cech dokumentu dotyczących kodu systemu JPK.
        /// </summary>
        /// <param name="codes4Codition">Kody dla warunku.</param>
        /// <returns>Warunek warunek dotyczący cech dokumentu</returns>
        public DocumentFeatureCondition GetSystemCodesCondition(IEnumerable<string> codes4Codition)
        {
            // Same null and copy rules as GetFormCodesCondition, but the column is the JPK system
            // code dimension under the same JpkReports classification. Keep the two methods in
            // step.
            return new DocumentFeatureCondition(
                new DocumentFeatureColumn(DocumentsHierarchy.Classifications.JpkReports.Guid, DocumentsHierarchy.Dimensions.JPKSystemCode.Guid),
                SSOperationType.In,
                codes4Codition == null ? new string[] { } : codes4Codition.ToArray());
        }

        /// <summary>
        /// Zwraca warunek dotyczący cech dokumentu dotyczących daty początkowej okresu.
        /// </summary>
        /// <param name="fromDate">Data początkowa okresu.</param>
        /// <param name="operationType">Rodzaj operacji.</param>
        public DocumentFeatureCondition GetFromDateCondition(DateTime fromDate, SSOperationType operationType)
        {
            // The comparison comes from the caller. The date goes into the condition exactly as
            // given, with no truncation of its time part.
            return new DocumentFeatureCondition(
                new DocumentFeatureColumn(DocumentsHierarchy.Classifications.JpkReports.Guid, DocumentsHierarchy.Dimensions.FromDate.Guid),
                operationType,
                fromDate);
        }

        /// <summary>
        /// Zwraca warunek dotyczący cech dokumentu dotyczących daty końcowej okresu.
        /// </summary>
        /// <param name="toDate">Data końcowa okresu.</param>
        /// <param name="operationType">Rodzaj operacji.</param>
        public DocumentFeatureCondition GetToDateCondition(DateTime toDate, SSOperationType operationType)
        {
            // Same as GetFromDateCondition but against the ToDate dimension. A period filter
            // usually pairs both methods with opposite comparisons.
            return new DocumentFeatureCondition(
                new DocumentFeatureColumn(DocumentsHierarchy.Classifications.JpkReports.Guid, DocumentsHierarchy.Dimensions.ToDate.Guid),
                operationType,
                toDate);
        }

        #endregion
    }
}
