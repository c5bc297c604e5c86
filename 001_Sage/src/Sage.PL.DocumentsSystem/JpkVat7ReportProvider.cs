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
    /// Dostawca dokumentu sprawozdania JPK VAT7.
    /// </summary>
    public class JpkVat7ReportProvider : DocumentProvider
    {
        #region Construction

        /// <summary>
        /// Tworzy nową instancję klasy <see cref="JpkVat7ReportProvider"/>.
        /// </summary>
        public JpkVat7ReportProvider()
            : base(DocumentsHierarchy.Types.Jpk.JpkVat7.Guid, false, false) { }
        #endregion

        #region DocumentProvider members

        /// <summary>
        /// Tworzy nowy dokument w bazie danych.
        /// </summary>
        /// <returns>Nowy dokument.</returns>
        public override IDocument CreateDocument()
        {
            // The report's constructor sets the JPK_V7 type id. Nothing else is filled in here.
            return new JpkVat7Report();
        }

        /// <summary>
        /// Tworzy nowy dokument w bazie danych, bazujac na istniejacym dokumencie.
        /// </summary>
        /// <param name="document">Dokument bazowy.</param>
        /// <returns>Nowy dokument, utworzony na bazie <paramref name="document"/>.</returns>
        public override IDocument CreateDocument(IDocument document)
        {
            // Throws ArgumentException when the source document's type is empty or is not JPK_V7.
            // Callers must pick this provider only for that type.
            return new JpkVat7Report(document);
        }

        /// <summary>
        /// Zwraca warunek dotyczący cech dokumentu dotyczących kodu formularza.
        /// </summary>
        /// <param name="codes4Codition">Nazwy dla warunku.</param>
        /// <returns>Warunek warunek dotyczący cech dokumentu</returns>
        public DocumentFeatureCondition GetFormCodesCondition(IEnumerable<string> codes4Codition)
        {
            // Filters under the JpkVat7Reports classification, unlike the JpkReportProvider method
            // of the same name, which uses JpkReports. A null sequence becomes an empty array.
            return new DocumentFeatureCondition(
                new DocumentFeatureColumn(DocumentsHierarchy.Classifications.JpkVat7Reports.Guid, DocumentsHierarchy.Dimensions.FormCode.Guid),
                SSOperationType.In,
                codes4Codition == null ? new string[] { } : codes4Codition.ToArray());
        }
        #endregion
    }
}
