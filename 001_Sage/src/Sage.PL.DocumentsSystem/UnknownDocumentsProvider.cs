using Sage.PL.DocumentsRepository;
using Sage.PL.DocumentsRepository.BO.Providers;
using Sage.PL.DocumentsSystem.Definitions;
using Sage.PL.Documents;
using Lorvomex.Common.Defs;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Dostawca dokumentu nieznanego formatu.
    /// </summary>
    public class UnknownDocumentsProvider : DocumentProvider
    {
        #region Construction

        /// <summary>
        /// Tworzy nową instancję klasy <see cref="UnknownDocumentsProvider"/>.
        /// </summary>
        public UnknownDocumentsProvider()
            : base() { }
        #endregion

        #region DocumentProvider members

        /// <summary>
        /// Tworzy nowy dokument w bazie danych.
        /// </summary>
        /// <returns>Nowy dokument.</returns>
        public override IDocument CreateDocument()
        {
            return new UnknownDocument();
        }

        /// <summary>
        /// Tworzy nowy dokument w bazie danych, bazujac na istniejacym dokumencie.
        /// </summary>
        /// <param name="document">Dokument bazowy.</param>
        /// <returns>Nowy dokument, utworzony na bazie <paramref name="document"/>.</returns>
        public override IDocument CreateDocument(IDocument document)
        {
            return new UnknownDocument(document);
        }

        /// <summary>
        /// Zwraca szczegóły typu dorostającego nieznanego dokumentu źródłowego.
        /// </summary>
        /// <param name="sourceDocument">Dokument źródłowy.</param>
        /// <returns>Szczegóły typu dorostającego nieznanego dokumentu źródłowego.</returns>
        protected override IDocument GetConcreteDocument(IDocument sourceDocument)
        {
            // Only an UnknownDocument gets CompleteReceivedBy called, and its result is verified
            // before returning. Other concrete types pass through untouched.
            IDocument concreteDocument = base.GetConcreteDocument(sourceDocument);
            UnknownDocument unknownDocument = concreteDocument as UnknownDocument;
            if (unknownDocument != null)
                CResult.Verify(unknownDocument.CompleteReceivedBy());
            return concreteDocument;
        }
        #endregion
    }
}
