/*
 * Builds purchase documents from commercial XML, keeps that XML as the document's DocumentData
 * attachment, and checks XML files before import. CreateDocument(XmlReader) makes an empty
 * PurchaseDocument, fills it through UpdateDocument, then sets its statuses and recipient-issued
 * flag. UpdateDocument reads the fields from the XML through DocumentsXmlDataParser, and
 * PreprocessDocument and UpdateDocumentData rebuild the XML from the document and rewrite the
 * attachment. TryCreateDocument and CheckDocumentCorrectness only inspect the input and never fill
 * a document. CheckIfNeedReverse compares the contractor in the XML with the current company and
 * stores the outcome in isReversed, which IsReversed exposes.
 */
using System;
using System.Text;
using Sage.PL.Documents;
using System.Globalization;
using System.Xml;
using System.IO;
using Lorvomex.Common.Defs;
using Sage.PL.Attachments;
using System.Xml.Schema;
using Sage.PL.Security.CertificateStores;
using Sage.PL.Tools;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Usługa fabryki zakupowych dokumentów handlowych.
    /// </summary>
    public class PurchaseDocumentProvider:
        DocumentProvider, IReversibleProvider, ITryDocumentProvider
    {
        #region Implementation of IDocumentProvider Members

        /// <summary>
        /// Tworzy nowy dokument.
        /// </summary>
        /// <returns>Zwraca utworzony dokument lub <see langword="null"/> 
        /// w przypadku błędu.</returns>
        public override IDocument CreateDocument()
        {
            return new PurchaseDocument();
        }

        public PurchaseDocumentProvider()
        {
            this.WithChildren = true;
        }
        /// <summary>
        /// Tworzy nowy dokument na podstawie argumentu.
        /// </summary>
        /// <param name="document">Wzorcowy dokument.</param>
        /// <returns>Zwraca utworzony dokument lub <see langword="null"/> 
        /// w przypadku błędu.</returns>
        public override IDocument CreateDocument(IDocument document)
        {
            return new PurchaseDocument(document);
        }

        /// <summary>
        /// Reports only a yes/no answer and creates no document. An exception from the checks gives
        /// false, and so does a null or unsuccessful result.
        /// </summary>
        public bool TryCreateDocument(XmlReader documentData)
        {
            IResult result = null;
            try
            {
                result = _TryCreateDocument(documentData);
            }
            catch
            {
                return false;
            }
            return result != null && result.Success;
        }
        /// <summary>
        /// Tworzy dokument z podanych danych w formacie XML.
        /// </summary>
        /// <param name="documentData">Dane dokumentu w formacie XML.</param>
        /// <returns></returns>
        public override IDocument CreateDocument(XmlReader documentData)
        {
            // The IResult of UpdateDocument is passed to CResult.Verify and not returned, because
            // this overload returns the document itself.
            IDocument document = CreateDocument();
            CResult.Verify(UpdateDocument(document, documentData));
            IPurchaseDocument purchaseDocument = document as IPurchaseDocument;
            if (purchaseDocument != null)
            {
                // The statuses are set after UpdateDocument, which does not set them. A new
                // document starts with external state Paper and internal state Registered.
                purchaseDocument.ExternalStateId = new CIdentifier(
                    DocumentsHierarchy.Dictionaries.Statuses.Elements.Paper.Guid);
                purchaseDocument.InternalStateId = new CIdentifier(
                    DocumentsHierarchy.Dictionaries.Statuses.Elements.Registered.Guid);
                purchaseDocument.IsRecipientIssued =
                    PurchaseDocumentCreatedByRecipientManager.GetPurchaseDocumentCreatedByRecipient();
            }

            return document;
        }

        /// <summary>
        /// Uaktualnia dokument
        /// </summary>
        /// <param name="document">Uaktualniany dokument</param>
        /// <param name="documentData">Dane wczytywane</param>
        public override IResult UpdateDocument(IDocument document, XmlReader documentData)
        {
            // Parameter checks and every later step share one result. Exceptions in the try block
            // are added to it, so callers get failures in the returned IResult rather than as a
            // throw.
            CResult result = SCTParamsValidator.Validate("PurchaseDocumentProvider.UpdateDocument",
                                new CParamValidator("document", document),
                                new CParamValidator("documentData", documentData));
            try
            {
                IPurchaseDocument purchaseDocument = document as IPurchaseDocument;
                if (purchaseDocument == null)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, 
                                ExceptionsRes.DocumentTypeMismatch, typeof(IPurchaseDocument).Name), "document");
                
                // The whole reader is loaded into one XmlDocument. Every parser call below and the
                // stored attachment use that same XmlDocument.
                XmlDocument commercialXMLData = ReadDocumentWithCorrectEncoding(documentData);
                //dane podstawowe - realacja + dane wskazane przez użytkownika
                Guid guid;
                string number;
                DateTime? issueDate;
                // The guid read here is kept until the end of the method, where it may become the
                // document Id. The number is also the attachment name.
                result.CheckAndVerify(
                    DocumentsXmlDataParser.GetPrimaryDataForCommercialDocument(
                        commercialXMLData, out guid, out number, out issueDate));
                //ustalamy numer i datę wystawienia tylko dla dokumentów z poza programu
                //w przypadku dokumentów generowanych w naszym programie numer i datę wystawienia ustalamy w ANDI
                if (!((IImportableDocument)purchaseDocument).IsFromOutside)
                {
                    purchaseDocument.Number = number;
                    purchaseDocument.IssueDate = issueDate;
                }
                // The XML is attached before the issuer, kind and dates are read from it.
                UpdateDocumentAttachment(
                    document,
                    PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid,
                    null,
                    commercialXMLData,
                    number);
                //dane pobierane z pliku xml
                IDocumentSubject issuer = null;
                result.CheckAndVerify(
                    DocumentsXmlDataParser.GetSubjectForPurchaseDocument(
                        commercialXMLData, out issuer));
                purchaseDocument.Issuer = issuer;

                IIdentifier kindId = null;
                // Unlike the calls around it, the result of this call goes to CResult.Verify and
                // not into result.
                CResult.Verify(DocumentsXmlDataParser.GetInvoiceKindForCommercialDocument(commercialXMLData, out kindId));
                purchaseDocument.KindId = kindId;

                DateTime? receiveDate = null;
                result.CheckAndVerify(DocumentsXmlDataParser.GetDateOfReceiptForPurchaseDocument(commercialXMLData, out receiveDate));
                purchaseDocument.ReceivedDate = receiveDate;

                KsefFeatures ksefFeatures;
                result.CheckAndVerify(DocumentsXmlDataParser.GetKsefAttributes(commercialXMLData, out ksefFeatures));
                // The KSeF fields are written only when the parser returned features. Otherwise
                // the values already on the document stay.
                if (ksefFeatures != null)
                {
                    purchaseDocument.KsefStatus = ksefFeatures.KsefStatus;
                    purchaseDocument.KsefNumber = ksefFeatures.KsefNumber;
                    purchaseDocument.KsefIssueDate = ksefFeatures.KsefIssueDate;
                    purchaseDocument.EArchiveGuid = ksefFeatures.EArchiveGuid;
                }

                string ownDocumentNumber;
                result.CheckAndVerify(DocumentsXmlDataParser.GetOwnDocumentNumber(commercialXMLData, out ownDocumentNumber));
                purchaseDocument.OwnDocumentNumber = ownDocumentNumber;

                // When the XML gives no receipt date, the current local time is used, so
                // ReceivedDate always has a value after a run that gets this far.
                if (!purchaseDocument.ReceivedDate.HasValue)
                {
                    purchaseDocument.ReceivedDate = DateTime.Now;
                }

                // exists stays false when the document has no Id. In that case, or when
                // DocumentExists does not find the Id, the Id is replaced with the guid from the
                // XML. An Id that is already stored is kept.
                bool exists = false;
                //uzupełnijmy Id
                if (!CIdentifier.IsNullOrEmpty(purchaseDocument.Id))
                {
                    result.CheckAndVerify(
                        Sage.PL.Documents.Services.FDocuments.DocumentExists(purchaseDocument.Id, ref exists));
                }
                if (exists == false)
                {
                    purchaseDocument.Id = new CIdentifier(guid);
                }
            }
            catch (Exception exception)
            {
                result.Add(exception);
            }
            return result;
        }

        /// <summary>
        /// Runs the same reads as UpdateDocument, plus Try checks for issuer, kind and receipt
        /// date, but writes to no document. The guid, number and issue date are read only to check
        /// that parsing works and are then dropped.
        /// </summary>
        IResult _TryCreateDocument(XmlReader documentData)
        {
            CResult result = SCTParamsValidator.Validate("PurchaseDocumentProvider.UpdateDocument",
                                new CParamValidator("documentData", documentData));
            try
            {
                XmlDocument commercialXMLData = ReadDocumentWithCorrectEncoding(documentData);
                {//dane podstawowe - realacja + dane wskazane przez użytkownika
                    Guid guid;
                    string number;
                    DateTime? issueDate;
                    result.CheckAndVerify(
                        DocumentsXmlDataParser.GetPrimaryDataForCommercialDocument(commercialXMLData, out guid, out number, out issueDate));
                }
                {
                    //pobranie i weryfikacja danych pobieranych z pliku xml

                    //issuer
                    result.CheckAndVerify(
                        DocumentsXmlDataParser.TrySubjectForPurchaseDocument(commercialXMLData));

                    //kind
                    result.CheckAndVerify(DocumentsXmlDataParser.
                        TryInvoiceKindForCommercialDocument(commercialXMLData));

                    //receive date
                    result.CheckAndVerify(DocumentsXmlDataParser.
                        TryDateOfReceiptForPurchaseDocument(commercialXMLData));

                    //weryfikacja struktury pliku xml
                    if (result.Success)
                    {
                        // The schema check runs only when every parser check above succeeded. The
                        // schema is the CommercialDocument resource, encoded as UTF-8 into a
                        // memory stream.
                        WeakXmlValidator xmlValidator = null;
                        //weryfikacja
                        using (MemoryStream schemaStream = new MemoryStream(Encoding.UTF8.GetBytes(DocumentSchemaResources.CommercialDocument)))
                        {
                            xmlValidator = new WeakXmlValidator(commercialXMLData, schemaStream);
                        }
                        if (!xmlValidator.Validate())
                        {
                            // A failed schema check adds one general exception to the result, so
                            // the caller of TryCreateDocument just sees false.
                            result.Add(new Exception("Nie można utworzyć dokumentu"));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                result.Add(exception);
            }
            return result;
        }
        /// <summary>
        /// Przetworzenie dokumentu.
        /// </summary>
        /// <param name="document">Przetwarzany dokument.</param>
        /// <returns></returns>
        public override IResult PreprocessDocument(IDocument document)
        {
            // Builds the XML from the document's current fields. If that step reports an error,
            // the method returns at once and leaves the attachment and the internal state as they
            // were.
            CResult result = SCTParamsValidator.Validate("PurchaseDocumentProvider.PreprocessDocument",
                new CParamValidator("document", document));
            try
            {
                IPurchaseDocument purchaseDocument = document as IPurchaseDocument;
                if (purchaseDocument == null)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, 
                        ExceptionsRes.DocumentTypeMismatch, typeof(IPurchaseDocument).Name), "document");
                XmlDocument xmlData;
                if (result.CheckAndVerify(DocumentsXmlDataParser.GetXmlDataByPurchaseDocument(
                        purchaseDocument, out xmlData)).Error)
                    return result;
                // The rebuilt XML replaces the DocumentData attachment under the document's
                // Number. Then the internal state is set from IsAccepted to Accepted or
                // Registered, overwriting whatever state the document had.
                UpdateDocumentAttachment(document,
                    PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid,
                    null,
                    xmlData, document.Number);
                //przypisanie statusu
                purchaseDocument.InternalStateId = new CIdentifier(purchaseDocument.IsAccepted ?
                    DocumentsHierarchy.Dictionaries.Statuses.Elements.Accepted.Guid :
                    DocumentsHierarchy.Dictionaries.Statuses.Elements.Registered.Guid);
                //koniec przypisania statusu
            }
            catch (Exception exception)
            {
                result.Add(exception);
            }
            return result;
        }
        /// <summary>
        /// Poddaje dokument procesowi aktualizacji danych. W razie konieczności
        /// uaktualnia danych xml dokumentu.
        /// </summary>
        /// <param name="document">Dokument do uaktualnienia.</param>
        /// <returns></returns>
        public override IResult UpdateDocumentData(IDocument document)
        {
            // Same flow as PreprocessDocument, but the XML comes from
            // GetUpdatedXmlDataForPurchaseDocument, and the status is not changed.
            CResult result = SCTParamsValidator.Validate("PurchaseDocumentProvider.UpdateDocumentData",
                              new CParamValidator("document", document));
            try
            {
                IPurchaseDocument purchaseDocument = document as IPurchaseDocument;
                if (purchaseDocument == null)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                ExceptionsRes.DocumentTypeMismatch, typeof(IPurchaseDocument).Name), "document");
                XmlDocument xmlData = null;
                result.CheckAndVerify(DocumentsXmlDataParser.GetUpdatedXmlDataForPurchaseDocument(purchaseDocument,
                        out xmlData));
                
                // Here the attachment name comes from InvoiceData.Name, whereas the other methods
                // use the document number.
                UpdateDocumentAttachment(document,
                    PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid,
                    null,
                    xmlData, purchaseDocument.InvoiceData.Name);
            }
            catch (Exception exception)
            {
                result.Add(exception);
            }
            return result;
        }

        protected override IDocument GetConcreteDocument(IDocument sourceDocument)
        {
            // After the base conversion, only concrete PurchaseDocument instances get their kind
            // and receiving person completed. Any other document type is returned unchanged.
            IDocument document = base.GetConcreteDocument(sourceDocument);
            {//TU ROZWIĄZUJEMY PROBLEM W PRZYPADKU GDY
                // WARTOŚCI PRZEKAZYWANE W JEDNOZNACZNYCH POLACH
                // NIE SĄ WŁAŚCIWE
                PurchaseDocument purchaseDocument = document as PurchaseDocument;
                if (purchaseDocument != null)
                {
                    CResult.Verify(purchaseDocument.CompleteKind());
                    CResult.Verify(purchaseDocument.CompleteReceivedBy());
                }
            }
            return document;
        }

        /// <summary>
        /// Sprawdza poprawność dokumentu pobranego z pliku.
        /// </summary>
        /// <param name="documentData">Wczytywany plik.</param>
        /// <returns>Informacja czy plik jest poprawny.</returns>

        public override bool CheckDocumentCorrectness(XmlReader documentData)
        {
            // Loading the reader into xmlDoc consumes it, so both schema attempts run on the same
            // in-memory copy. The same errors variable is passed to both attempts.
            IResult errors = null;
            using (MemoryStream schemaStream = new MemoryStream(Encoding.UTF8.GetBytes(DocumentSchemaResources.CommercialDocument)))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(documentData);
                if (ValidateDocumentWithSchema(xmlDoc, XmlReader.Create(schemaStream), ref errors))
                    return true;

                // żeby umożliwić import starszych plików w formacie XML, 
                // przenosimy węzeł DataWplywu w odpowiednie miejsce
                // i dokonujemy kolejnej próby 
                XmlNode nodeInvoice = xmlDoc.SelectSingleNode("/FormatXML/DokumentHandlowy");
                XmlNode nodeDateOfReceipt = xmlDoc.SelectSingleNode("/FormatXML/DokumentHandlowy/DataWplywu");
                XmlNode nodeDateOfSale = xmlDoc.SelectSingleNode("/FormatXML/DokumentHandlowy/DataSprzedazy");
                // The node is moved only when all three nodes exist. Otherwise the second attempt
                // validates the same unchanged document again.
                if (nodeInvoice != null && nodeDateOfReceipt != null && nodeDateOfSale != null)
                {
                    // DataWplywu is detached from wherever it was and put directly after
                    // DataSprzedazy under DokumentHandlowy.
                    nodeDateOfReceipt.ParentNode.RemoveChild(nodeDateOfReceipt);
                    nodeInvoice.InsertAfter(nodeDateOfReceipt, nodeDateOfSale);
                }

                // The first XmlReader has already read the schema stream. Rewinding it lets the
                // second reader read the schema from the beginning.
                schemaStream.Position = 0;
                return ValidateDocumentWithSchema(xmlDoc, XmlReader.Create(schemaStream), ref errors);
            }
        }

        #endregion

        //umozliwia zmiane kontekstu dostawcy na inny
        public IDocumentProvider Reverse()
        {
            // Always returns a new SaleDocumentProvider, whatever isReversed holds.
            return new SaleDocumentProvider();
        }

        public bool CheckIfNeedReverse(System.Xml.XmlDocument documentData)
        {
            IIdentifier contactorId;
            // Reads the contractor id from the XML. The company's own id is CompanyGuid in tax
            // office mode and otherwise the Company's CompanyId guid.
            CResult.Verify(DocumentsXmlDataParser.GetContractorIdForForeignOrder(documentData, out contactorId));

            var ourId = CommonDataService.IsInTaxOfficeMode ?
                    CommonDataService.CompanyGuid :
                    CommonDataService.Company.CompanyId.GuidId;

            // With no contractor id, isReversed keeps its earlier value, which starts as false.
            // Example: a contractor guid equal to the company's guid sets it to true, and a
            // different guid sets it back to false.
            if (contactorId != null)
            {
                this.isReversed = contactorId.GuidId.Equals(ourId)
                    ;
            }
            return this.isReversed;
        }

        /// <summary>
        /// Written only by CheckIfNeedReverse, and kept between calls on the same provider
        /// instance.
        /// </summary>
        private bool isReversed = false;

        /// <summary>
        /// Gives the result of the most recent CheckIfNeedReverse call that found a contractor id.
        /// Before any such call it is false.
        /// </summary>
        public bool IsReversed
        {
            get { return this.isReversed; }
        }

    }
}
