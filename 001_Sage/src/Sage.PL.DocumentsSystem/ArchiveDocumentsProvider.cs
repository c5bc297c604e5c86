/*
 * Builds archive documents in three ways: empty, copied from another document, or filled from an
 * XML reader. On the XML path, CreateDocument(XmlReader) makes an empty ArchiveDocument and hands
 * it to UpdateDocument. UpdateDocument loads the XML, pulls the archive fields out through the
 * parser and decodes entities in the number. It then copies the values onto the document, stores
 * the XML as its document-data attachment, and takes the XML's id only when the document is not
 * already in the repository. GetConcreteDocument also loads the creating user's data, and
 * CheckDocumentCorrectness checks raw XML against the embedded ArchiveDocument schema.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Globalization;
using Lorvomex.Common;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Users;
using Lorvomex.Common.Security;
using Lorvomex.Common.XmlData;
using Lorvomex.Common.StructTree;
using Lorvomex.Common.DAL.ArrayDataDecorator.ArrayCodeGroup;
using Lorvomex.Common.DAL.FinanceCore.OpenPeriodInfo;
using Sage.PL.Defs;
using Sage.PL.Security;
using Sage.PL.Documents;
using Sage.PL.Documents.Services;
using Sage.PL.Documents.SearchDefinition;
using Sage.PL.Documents.PredefinedResources;
using Sage.PL.DocumentsRepository.Definitions;
using Sage.PL.DocumentsRepository.PredefinedResources;
using Sage.PL.DocumentsIntegration.Services;
using Sage.PL.DocumentsIntegration.PredefinedResources;
using Sage.PL.DocumentsSystem.PredefinedResources;
using Sage.PL.Security.CertificateStore;



namespace Sage.PL.DocumentsSystem
{
    /// <summary>Dostawca dokumentów archiwalnych.</summary>
    public class ArchiveDocumentsProvider : DocumentProvider
    {
        
        //--------------------------------------------------------------------------------
        public ArchiveDocumentsProvider() { }
        
        
        //--------------------------------------------------------------------------------
        /// <summary>Tworzy domyślny dokument.</summary>
        public override IDocument CreateDocument()
        {
            // The parameterless ArchiveDocument constructor sets the archive type id, which is
            // what UpdateDocument later requires of its target.
            return new ArchiveDocument();
        }
        
        /// <summary>Tworzy nowy dokument na podstawie przekazanego dokumentu.</summary>
        public override IDocument CreateDocument(IDocument document)
        {
            // The copying constructor throws ArgumentException when the source's type id does not
            // resolve to the archive type, so only archive documents can be passed here.
            return new ArchiveDocument(document);
        }
        
        //--------------------------------------------------------------------------------
        /// <summary>Tworzy dokument na podstawie danych na temat dokumentu archiwalnego.</summary>
        public override IDocument CreateDocument(XmlReader documentData)
        {
            // Tworzymy nowy dokument.
            IDocument document = this.CreateDocument();

            // Uzupełniamy dane.
            CResult.Verify(this.UpdateDocument(document, documentData));

            // Zwracamy utworzony dokument.
            return document;
        }



        //--------------------------------------------------------------------------------
        /// <summary>Pobiera właściwy typ dokumentu na podstawie dokumentu źródłowego.</summary>
        protected override IDocument GetConcreteDocument(IDocument sourceDocument)
        {
            // Tworzymy nową wersję źródłowego dokumentu.
            IDocument destinationDocument = base.GetConcreteDocument(sourceDocument);

            // Uzupełniamy dane użytkowników związanych z dokumentem.
            ArchiveDocument archiveDocument = destinationDocument as ArchiveDocument;
            // The base call may return a document of another class; such documents skip the
            // creator lookup and are returned as they are.
            if (archiveDocument != null)
            {
                // ArchiveDocument.IsCompleted stays false while a creator id is set but the user
                // is not loaded, so completing the creator here lets the returned document report
                // itself complete.
                CResult.Verify(archiveDocument.CompleteCreatedBy());
            }

            // Zwracamy zdefiniowany obiekt dokumentu.
            return destinationDocument;
        }



        //--------------------------------------------------------------------------------
        /// <summary>Uaktualnia dokument na podstawie danych zebranych dla dokumentu archiwalnego.</summary>
        /// <param name="document">Modyfikowany dokument.</param>
        /// <param name="documentData">Strumień danych XML o dokumencie.</param>
        public override IResult UpdateDocument(IDocument document, XmlReader documentData)
        {
            // Sprawdzamy poprawność przekazanych parametrów.
            CResult output = SCTParamsValidator.Validate("ArchiveDocumentsProvider.UpdateDocument",
                                                         new CParamValidator("document", document),
                                                         new CParamValidator("documentData", documentData));
            // Exceptions thrown below, including the type mismatch, are added to output rather
            // than escaping. The parameter-validation result is already in output, and the try
            // block still runs after it.
            try
            {
                // Sprawdzamy, czy dokument może zostać uaktualniony danymi dokumentu archiwalnego.
                ArchiveDocument archiveDocument = document as ArchiveDocument;
                // Only ArchiveDocument instances can take these fields; any other IDocument, and
                // null, ends up here.
                if (archiveDocument == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                              ExceptionsRes.DocumentTypeMismatch,
                                                              typeof(ArchiveDocument).Name),
                                                "document");
                }

                // Wczytujemy dane XML.
                XmlDocument xmlDocument = this.ReadDocumentWithCorrectEncoding(documentData);

                // Pobieramy dane ArchiveDocuments.
                Guid document_Id;
                string number;
                DateTime? issueDate;
                string reportingPeriodName;
                string reportingYearName;
                string externalDocumentNumber;
                string externalDocumentTypeName;
                string externalDocumentCharacterName;
                // The parser fills every out value from the loaded XML, and its result is checked
                // before any value is copied to the document.
                IResult verification =
                    DocumentsXmlDataParser.GetDataForArchiveDocument(xmlDocument,
                                                                                     out document_Id,
                                                                                     out number,
                                                                                     out issueDate,
                                                                                     out reportingPeriodName,
                                                                                     out reportingYearName,
                                                                                     out externalDocumentNumber,
                                                                                     out externalDocumentTypeName,
                                                                                     out externalDocumentCharacterName);
                output.CheckAndVerify(verification);

                // The number is decoded once, so the document's Number and the attachment below
                // receive the same text.
                number = this.ReplaceSpecialCharactersForXML(number);

                // Uaktualniamy dane dokumentu.
                archiveDocument.Number = number;
                // When the XML carries no issue date, the current time is used, so IssueDate is
                // never left null by this method.
                if (issueDate == null) { issueDate = SCTDateTime.Now; }
                archiveDocument.IssueDate = issueDate;
                // Each setter stores its value as an attribute of the archive-documents
                // classification on the document.
                archiveDocument.ReportingPeriodName = reportingPeriodName;
                archiveDocument.ReportingYearName = reportingYearName;
                archiveDocument.ExternalDocumentNumber = externalDocumentNumber;
                archiveDocument.ExternalDocumentTypeName = externalDocumentTypeName;
                archiveDocument.ExternalDocumentCharacterName = externalDocumentCharacterName;

                // Dodajemy dane dokumentu
                this.UpdateDocumentAttachment(document, Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid, null, xmlDocument, number);

                // Określamy czy dokument został zdefiniowany.
                bool exists = false;
                // A document that already exists keeps its id, and only an empty or unknown id is
                // replaced by the one read from the XML. For a new document with an empty Id, the
                // lookup is skipped, exists stays false, and Id becomes document_Id.
                if (!CIdentifier.IsNullOrEmpty(archiveDocument.Id))
                {
                    output.CheckAndVerify(FDocuments.DocumentExists(archiveDocument.Id, ref exists));
                }
                if (!exists)
                {
                    archiveDocument.Id = new CIdentifier(document_Id);
                }
            }
            catch(Exception e)
            {
                // The exception is recorded in the result, so callers must inspect the returned
                // IResult. CreateDocument(XmlReader) does this by passing it to CResult.Verify.
                output.Add(e);
            }



            // Go out from the method.
            return output;
        }
        /// <summary>
        /// Turns the five predefined XML entities in the number back into plain characters. A null
        /// number makes Replace throw, and UpdateDocument's catch records that.
        /// </summary>
        private string ReplaceSpecialCharactersForXML(string docNumber)
        {
            // &amp; is decoded last so that an escaped entity is decoded only once. For example,
            // "&amp;lt;" becomes "&lt;". If &amp; went first, the same text would become "&lt;"
            // and then "<".
            return docNumber
                .Replace("&quot;", "\"")
                .Replace("&apos;", "'")
                .Replace("&lt;", "<")
                .Replace("&gt;", ">")
                .Replace("&amp;", "&"); // This has to be always the last.
        }


        //--------------------------------------------------------------------------------
        /// <summary>Metoda sprawdza poprawność schematu dokumentu archiwalnego.</summary>
        /// <param name="documentData">Strumień danych XML o dokumencie.</param>
        public override bool CheckDocumentCorrectness(XmlReader documentData)
        {
            XmlDocument xmlDocument;
            IResult verification = null;

            // The schema text comes from resources as a string, is encoded to UTF-8 bytes and is
            // read from memory. The stream is disposed once validation finishes.
            using (MemoryStream schemaStream = new MemoryStream(UTF8Encoding.UTF8.GetBytes(DocumentSchemaResources.ArchiveDocument)))
            {
                // Wczytujemy strumień z XML
                xmlDocument = new XmlDocument();
                // Load consumes the whole reader. Input that is not well-formed XML throws from
                // here rather than making the method return false.
                xmlDocument.Load(documentData);

                // Sprawdzamy poprawność XML z załączonym schematem.
                if (!this.ValidateDocumentWithSchema(xmlDocument, XmlReader.Create(schemaStream), ref verification))
                {
                    // Nieprawidłowa struktura schematu ArchiveDocument.
                    return false;
                }
            }

            // Struktura schematu ArchiveDocument jest prawidłowa.
            return true;
        }

    }
}
