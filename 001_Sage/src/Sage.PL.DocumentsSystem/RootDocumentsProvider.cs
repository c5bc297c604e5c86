using Sage.PL.DocumentsRepository;
using Sage.PL.DocumentsRepository.BO.Providers;
using Sage.PL.DocumentsSystem.Definitions;
using Sage.PL.Documents;
using Lorvomex.Common.Defs;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Klasa opisuje dostawcę dokumentu Głównego.
    /// </summary>
    public class RootDocumentsProvider : DocumentProvider
    {
        #region Construction

        /// <summary>
        /// Tworzy nową instancję klasy <see cref="RootDocumentsProvider"/>.
        /// </summary>
        public RootDocumentsProvider()
        {
            // This provider sets WithChildren after base construction instead of passing flags to
            // the base constructor as the JPK providers do.
            WithChildren = true;
        }
        #endregion

        #region DocumentProvider members

        /// <summary>
        /// Tworzy nowy dokument w bazie danych.
        /// </summary>
        /// <returns>Nowy dokument.</returns>
        public override IDocument CreateDocument()
        {
            return new Document();
        }

        /// <summary>
        /// Tworzy nowy dokument w bazie danych, bazujac na istniejacym dokumencie.
        /// </summary>
        /// <param name="document">Dokument bazowy.</param>
        /// <returns>Nowy dokument, utworzony na bazie <paramref name="document"/>.</returns>
        public override IDocument CreateDocument(IDocument document)
        {
            // The two overloads return different types. A fresh document is a plain Document,
            // while one built from an existing document is a UniversalDocument.
            return new UniversalDocument(document);
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Zwraca szczegóły typu dorostającego dokumentu źródłowego.
        /// </summary>
        /// <param name="sourceDocument">Dokument źródłowy.</param>
        /// <returns>Szczegóły typu dorostającego dokumentu źródłowego.</returns>
        protected override IDocument GetConcreteDocument(IDocument sourceDocument)
        {
            // Only delegates to the base. No extra data is read, unlike the tax declaration and
            // unknown document providers.
            return base.GetConcreteDocument(sourceDocument);
        }
        #endregion
    }
}
