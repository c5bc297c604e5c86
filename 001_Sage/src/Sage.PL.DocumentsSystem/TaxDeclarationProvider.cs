using System;
using System.Xml;
using System.Globalization;
using Sage.PL.DocumentsSystem.Definitions;
using Sage.PL.Documents;
using Sage.PL.Documents.PredefinedResources.Dictionaries;
using Lorvomex.Common.Defs;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Dostawca dokumentu rozliczeniowego.
    /// </summary>
    public class TaxDeclarationProvider : DocumentProvider
    {
        #region Construction

        /// <summary>
        /// Tworzy nową instancję klasy <see cref="TaxDeclarationProvider"/>.
        /// </summary>
        public TaxDeclarationProvider()
            : base() { }
        #endregion

        #region DocumentProvider members

        /// <summary>
        /// Tworzy nowy dokument w bazie danych.
        /// </summary>
        /// <returns>Nowy dokument.</returns>
        public override IDocument CreateDocument()
        {
            return new TaxDeclaration();
        }

        /// <summary>
        /// Tworzy nowy dokument w bazie danych, bazujac na istniejacym dokumencie.
        /// </summary>
        /// <param name="document">Dokument bazowy.</param>
        /// <returns>Nowy dokument, utworzony na bazie <paramref name="document"/>.</returns>
        public override IDocument CreateDocument(IDocument document)
        {
            return new TaxDeclaration(document);
        }

        /// <summary>
        /// Zwraca szczegóły typu dorostającego (<see cref="ITaxDeclaration"/>) dokumentu źródłowego.
        /// </summary>
        /// <param name="sourceDocument">Dokument źródłowy.</param>
        /// <returns>Szczegóły typu dorostającego <see cref="ITaxDeclaration"/> dokumentu źródłowego.</returns>
        protected override IDocument GetConcreteDocument(IDocument sourceDocument)
        {
            // Only TaxDeclaration instances get the sender and signer read. Any other concrete
            // type is returned unchanged.
            IDocument concreteDocument = base.GetConcreteDocument(sourceDocument);
            TaxDeclaration taxDeclaration = concreteDocument as TaxDeclaration;
            if (taxDeclaration != null)
            {
                // The sender is read and verified before the signer is read.
                CResult.Verify(taxDeclaration.ReadSentBy());
                CResult.Verify(taxDeclaration.ReadSignedBy());
            }

            return concreteDocument;
        }

        /// <summary>
        /// Tworzy w bazie danych nowy dokument o podanych atrybutach.
        /// </summary>
        /// <param name="documentData">Pobrana strumień z zawartością dokumentu.</param>
        /// <returns>Nowy dokument.</returns>
        public override IDocument CreateDocument(XmlReader documentData)
        {
            IDocument document = this.CreateDocument();
            // The XML is parsed into the document before the state and date are set below. This
            // order keeps the parsed content from overwriting them.
            CResult.Verify(this.UpdateDocument(document, documentData));

            ITaxDeclaration2 taxDeclaration = document as ITaxDeclaration2;
            if (taxDeclaration != null)
            {
                // Applied only when the document implements ITaxDeclaration2. DateTime.Today is
                // the local date at midnight.
                taxDeclaration.InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.New.Guid);
                taxDeclaration.CreatedDate = DateTime.Today;
            }

            return document;
        }

        /// <summary>
        /// Aktualizuje dokument o podanym identyfikatorze.
        /// </summary>
        /// <param name="document">Dokument, który będzie uaktualniony.</param>
        /// <param name="documentData">Pobrana z bazy danych strumień zawartości dokumentu.</param>
        /// <returns>Wynik wywołania metody.</returns>
        public override IResult UpdateDocument(IDocument document, XmlReader documentData)
        {
            CResult result = SCTParamsValidator.Validate("TaxDeclarationProvider.UpdateDocument",
                new CParamValidator("document", document),
                new CParamValidator("documentData", documentData));
            try
            {
                ITaxDeclaration taxDeclaration = document as ITaxDeclaration;
                // Thrown inside the try, so a type mismatch ends up in the returned result instead
                // of escaping to the caller.
                if (taxDeclaration == null)
                {
                    throw new ArgumentException(
                        String.Format(CultureInfo.CurrentCulture, ExceptionsRes.DocumentTypeMismatch, typeof(ITaxDeclaration).Name),
                        "document");
                }

                XmlDocument xmlDocument = this.ReadDocumentWithCorrectEncoding(documentData);
                // On a parse error the method returns early, so OriginalContent is left as it was.
                if (result.Check(DocumentsXmlDataParser.SetTaxDeclarationDataToDocument(xmlDocument, taxDeclaration)).Error)
                {
                    return result;
                }

                // FormCode is read after parsing, so the attachment gets whatever value the parse
                // left on the declaration.
                taxDeclaration.OriginalContent = this.CreateDocumentAttachment(xmlDocument
                    , AttachmentContentTypes.Elements.DocumentData.Guid, taxDeclaration.FormCode);
            }
            catch (Exception exc)
            {
                // Every exception is folded into the result. Callers must check the result,
                // because the method does not throw.
                result.Add(exc);
            }

            return result;
        }
        #endregion
    }
}
