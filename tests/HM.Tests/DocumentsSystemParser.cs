/*
 * Implements the platform's XML parser contracts over XPath. Every reader pulls text from fixed
 * element paths under an invoice, order, archive or declaration root and returns an IResult
 * alongside its out values. Run turns an exception thrown while reading into a failed result, so
 * callers get partial values plus the error; readers that bypass Run let parse errors escape.
 * Writers build or patch XML for purchase documents and orders by loading the kept attachment and
 * overwriting its number. Invoice kinds are looked up in the dictionary given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Lorvomex.Common.Defs;
using Sage.PL.Documents;
using Sage.PL.DocumentsSystem;
using Sage.PL.ProductsServices.Invoices;

namespace HM.Tests
{
    /// <summary>
    /// The documents platform's XML parser, which the platform hands to 001 through DocumentsXmlDataParser.InitializeParser
    /// (it implements 001's parser contracts, so it cannot sit in stubs/, which HM references). It reads e-Faktura
    /// (FormatXML/DokumentHandlowy), orders (Zamowienie), archive documents (DokumentArchiwalny) and declarations (Deklaracja).
    /// </summary>
    internal sealed class DocumentsSystemParser : IXmlDataParser, ITryXmlDataParser, IExtendedDataXmlParser
    {
        /// <summary>
        /// Each path prefix ends with a slash so that element names can be appended directly.
        /// </summary>
        private const string Invoice = "/FormatXML/DokumentHandlowy/";
        private const string Order = "/Zamowienie/";
        /// <summary>
        /// Maps the invoice's Typ text to a kind identifier; lookups are exact, by the dictionary's
        /// own comparer.
        /// </summary>
        private readonly IDictionary<string, IIdentifier> invoiceKinds;

        public DocumentsSystemParser(IDictionary<string, IIdentifier> invoiceKinds)
        {
            this.invoiceKinds = invoiceKinds;
        }

        /// <summary>
        /// Returns null when no node matches, and every caller treats that as a missing field. When
        /// several nodes match, only the first is read.
        /// </summary>
        private static string Text(XmlDocument xml, string path) => xml.SelectSingleNode(path)?.InnerText;

        /// <summary>
        /// A missing node gives null. Present text must be exactly yyyy-MM-dd, otherwise ParseExact
        /// throws.
        /// </summary>
        private static DateTime? Date(XmlDocument xml, string path) =>
            Text(xml, path) is string s ? DateTime.ParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture) : (DateTime?)null;

        /// <summary>
        /// The result succeeds unless the action throws. An exception is added to the result rather
        /// than rethrown, and the name labels the result.
        /// </summary>
        private static IResult Run(string name, Action action)
        {
            var result = new CResult(name);
            try { action(); }
            catch (Exception ex) { result.Add(ex); }
            return result;
        }

        /// <summary>
        /// Out parameters cannot be used inside a lambda, so the values go through locals and are
        /// copied out after Run. If a step throws, the earlier steps keep their values. For
        /// example, a missing GUID makes new Guid(null) throw first, leaving Guid.Empty, a null
        /// number, a null date and a failed result.
        /// </summary>
        private static IResult Primary(XmlDocument xml, string root, out Guid id, out string number, out DateTime? date)
        {
            Guid g = Guid.Empty; string n = null; DateTime? d = null;
            var result = Run("Primary", () => { g = new Guid(Text(xml, root + "GUID")); n = Text(xml, root + "NumerDokumentu"); d = Date(xml, root + "DataWystawienia"); });
            id = g; number = n; date = d;
            return result;
        }

        /// <summary>
        /// No node at the path gives a null subject, and a node without a GUID gets
        /// CIdentifier.Empty. The result is always a success, but a GUID text that is not a valid
        /// Guid throws out of this method.
        /// </summary>
        private static IResult Subject(XmlDocument xml, string path, out IDocumentSubject subject)
        {
            subject = xml.SelectSingleNode(path) == null ? null : new DocumentSubject
            {
                SubjectId = Text(xml, path + "/GUID") is string g ? new CIdentifier(new Guid(g)) : CIdentifier.Empty,
                Name = Text(xml, path + "/Nazwa"),
                NIP = Text(xml, path + "/NIP")
            };
            return new CResult("Subject");
        }

        /// <summary>
        /// Reads the attachment's Content stream into a new document and disposes the stream
        /// afterwards.
        /// </summary>
        private static XmlDocument Load(IAttachment attachment)
        {
            var xml = new XmlDocument();
            using (var stream = attachment.Content)
                xml.Load(stream);
            return xml;
        }

        /// <summary>
        /// Throws if the path matches no node, because the lookup result is used without a null
        /// check.
        /// </summary>
        private static void SetText(XmlDocument xml, string path, string value) => xml.SelectSingleNode(path).InnerText = value;

        public IResult GetPrimaryDataForCommercialDocument(XmlDocument docXml, out Guid identifier, out string docNumber, out DateTime? issueDate) =>
            Primary(docXml, Invoice, out identifier, out docNumber, out issueDate);

        public IResult GetPrimaryDataForOrder(XmlDocument docXml, out Guid identifier, out string docNumber, out DateTime? issueDate) =>
            Primary(docXml, Order, out identifier, out docNumber, out issueDate);

        /// <summary>
        /// The five archive-only fields are read first and cannot fail; only GUID, number and issue
        /// date go through Run. A missing DataWystawienia leaves issueDate null here.
        /// </summary>
        public IResult GetDataForArchiveDocument(XmlDocument docXml, out Guid identifier, out string docNumber, out DateTime? issueDate,
            out string reportingPeriodName, out string reportingYearName, out string externalDocumentNumber,
            out string externalDocumentTypeName, out string externalDocumentCharacterName)
        {
            const string root = "/DokumentArchiwalny/";
            reportingPeriodName = Text(docXml, root + "OkresSprawozdawczy");
            reportingYearName = Text(docXml, root + "Rok");
            externalDocumentNumber = Text(docXml, root + "DokumentZewnetrzny/Numer");
            externalDocumentTypeName = Text(docXml, root + "DokumentZewnetrzny/Typ");
            externalDocumentCharacterName = Text(docXml, root + "DokumentZewnetrzny/Charakter");
            return Primary(docXml, root, out identifier, out docNumber, out issueDate);
        }

        /// <summary>
        /// There are three outcomes. No Typ gives null and a success. A Typ in the map gives a new
        /// identifier over the mapped one. Any other Typ gives null and a failed result. With the
        /// test map, FVAT resolves and RACH fails.
        /// </summary>
        public IResult GetInvoiceKindForCommercialDocument(XmlDocument docXml, out IIdentifier invoiceKindElementIdentifier)
        {
            string kind = Text(docXml, Invoice + "Typ");
            invoiceKindElementIdentifier = kind == null ? null : invoiceKinds.TryGetValue(kind, out var id) ? new CIdentifier(id) : null;
            return kind != null && invoiceKindElementIdentifier == null ? CResult.Failed("InvoiceKind", "Nieznany rodzaj faktury " + kind) : new CResult("InvoiceKind");
        }

        /// <summary>
        /// Wrapped in Run, so a badly formatted date comes back as a failed result with null, while
        /// a missing date is a success with null.
        /// </summary>
        public IResult GetDateOfReceiptForPurchaseDocument(XmlDocument docXml, out DateTime? dateOfReceipt)
        {
            DateTime? d = null;
            var result = Run("DateOfReceipt", () => d = Date(docXml, Invoice + "DataWplywu"));
            dateOfReceipt = d;
            return result;
        }

        /// <summary>
        /// Unlike the purchase reader, this one throws on a badly formatted date instead of failing
        /// the result.
        /// </summary>
        public IResult GetDateOfReceiptForForeignOrder(XmlDocument docXml, out DateTime? dateOfReceipt)
        {
            dateOfReceipt = Date(docXml, Order + "DataWplywu");
            return new CResult("DateOfReceipt");
        }

        /// <summary>
        /// Fields are set in order, so when one parse throws, the fields before it are already
        /// written to the declaration. A missing node makes its short or int parse throw.
        /// </summary>
        public IResult SetTaxDeclarationDataToDocument(XmlDocument docXml, ITaxDeclaration declaration) => Run("TaxDeclaration", () =>
        {
            declaration.FormCode = Text(docXml, "/Deklaracja/KodFormularza");
            declaration.FormVariant = short.Parse(Text(docXml, "/Deklaracja/WariantFormularza"));
            declaration.Year = int.Parse(Text(docXml, "/Deklaracja/Rok"));
            declaration.Month = short.Parse(Text(docXml, "/Deklaracja/Miesiac"));
            declaration.TaxOfficeCode = Text(docXml, "/Deklaracja/KodUrzedu");
        });

        public IResult GetSubjectForSaleDocument(XmlDocument docXml, out IDocumentSubject docSubject) => Subject(docXml, Invoice + "Odbiorca", out docSubject);

        public IResult GetSubjectForPurchaseDocument(XmlDocument docXml, out IDocumentSubject docSubject) => Subject(docXml, Invoice + "Wystawca", out docSubject);

        public IResult GetSubjectForOwnOrder(XmlDocument docXml, out IDocumentSubject docSubject) => Subject(docXml, Order + "Odbiorca", out docSubject);

        public IResult GetSubjectForForeignOrder(XmlDocument docXml, out IDocumentSubject docSubject) => Subject(docXml, Order + "Wystawca", out docSubject);

        /// <summary>
        /// The // path matches Wystawca anywhere in the document, and the first such node wins. No
        /// GUID gives null; a malformed one throws.
        /// </summary>
        public IResult GetContractorIdForForeignOrder(XmlDocument docXml, out IIdentifier contractorId)
        {
            contractorId = Text(docXml, "//Wystawca/GUID") is string g ? new CIdentifier(new Guid(g)) : null;
            return new CResult("ContractorId");
        }

        public IResult GetContractorIssuerId(XmlDocument docXml, out IIdentifier contractorId) => throw new NotSupportedException();

        public IResult GetContractorRecipientId(XmlDocument docXml, out IIdentifier contractorId) => throw new NotSupportedException();

        public IResult SetContractorIssuer4Document(XmlDocument docXml, IRepositoryContractor contractor) => throw new NotSupportedException();

        public IResult SetContractorRecipient4Document(XmlDocument docXml, IRepositoryContractor contractor) => throw new NotSupportedException();

        /// <summary>Builds e-Faktura XML from the purchase document's own data.</summary>
        public IResult GetXmlDataByPurchaseDocument(IPurchaseDocument document, out XmlDocument docXml)
        {
            // Builds the XML by string concatenation between the platform's header start and end,
            // with the current e-Faktura version formatted into the start. IssueDate must have a
            // value, and an absent issuer leaves Nazwa empty.
            docXml = new XmlDocument();
            docXml.LoadXml(string.Format(InvoiceXml.DS_NaglowekStart, InvoiceXml.DS_CurrentEFakturaVersion) + "<DokumentHandlowy><GUID>" + document.Id.GuidId +
                "</GUID><NumerDokumentu>" + document.Number + "</NumerDokumentu><DataWystawienia>" + InvoiceXml.XsdDateFormat(document.IssueDate.Value) +
                "</DataWystawienia><Wystawca><Nazwa>" + document.Issuer?.Name + "</Nazwa></Wystawca></DokumentHandlowy>" + InvoiceXml.DS_NaglowekEnd);
            return new CResult("XmlData");
        }

        public IResult GetXmlDataByForeignOrder(IForeignOrder document, out XmlDocument docXml) => throw new NotSupportedException();

        /// <summary>Writes the purchase document's number into its kept XML.</summary>
        public IResult GetUpdatedXmlDataForPurchaseDocument(IPurchaseDocument document, out XmlDocument docXml)
        {
            // Requires kept invoice data that contains a NumerDokumentu element. Only the number
            // changes; everything else stays as loaded.
            docXml = Load(document.InvoiceData);
            SetText(docXml, Invoice + "NumerDokumentu", document.Number);
            return new CResult("UpdatedXmlData");
        }

        /// <summary>Writes the order's number into its kept XML.</summary>
        public IResult GetUpdatedXmlDataForForeignOrder(IForeignOrder document, out XmlDocument docXml)
        {
            // Applies the same number patch as for purchases, to the order's kept data under the
            // order root.
            docXml = Load(document.OrderData);
            SetText(docXml, Order + "NumerDokumentu", document.Number);
            return new CResult("UpdatedXmlData");
        }

        /// <summary>
        /// The purchase dry run fails only when the issuer's name is missing.
        /// </summary>
        public IResult TrySubjectForPurchaseDocument(XmlDocument docXml) =>
            Text(docXml, Invoice + "Wystawca/Nazwa") == null ? CResult.Failed("TrySubject", "Brak wystawcy") : new CResult("TrySubject");

        /// <summary>
        /// The dry-run variants reuse the full readers and discard their out values.
        /// </summary>
        public IResult TryInvoiceKindForCommercialDocument(XmlDocument docXml) => GetInvoiceKindForCommercialDocument(docXml, out _);

        public IResult TryDateOfReceiptForPurchaseDocument(XmlDocument docXml) => GetDateOfReceiptForPurchaseDocument(docXml, out _);

        public IResult GetKsefAttributes(XmlDocument xmlDocument, out KsefFeatures ksefFeatures)
        {
            // Gives null when the invoice has no KSeF element. When the element exists, Status
            // must parse as a short and the date follows the Date rules, and any failure throws
            // rather than failing the result.
            ksefFeatures = xmlDocument.SelectSingleNode(Invoice + "KSeF") == null ? null : new KsefFeatures
            {
                KsefStatus = short.Parse(Text(xmlDocument, Invoice + "KSeF/Status")),
                KsefNumber = Text(xmlDocument, Invoice + "KSeF/Numer"),
                KsefIssueDate = Date(xmlDocument, Invoice + "KSeF/DataNadania"),
                EArchiveGuid = Text(xmlDocument, Invoice + "KSeF/EArchiwum")
            };
            return new CResult("Ksef");
        }

        public IResult GetOwnDocumentNumber(XmlDocument xmlDocument, out string ownNumber)
        {
            // Null when NumerWlasny is absent; always a success.
            ownNumber = Text(xmlDocument, Invoice + "NumerWlasny");
            return new CResult("OwnNumber");
        }
    }

    /// <summary>A document's subject as the platform's parser makes it.</summary>
    internal sealed class DocumentSubject : IDocumentSubject
    {
        /// <summary>
        /// Starts as CIdentifier.Empty rather than null, so a subject built without an id still has
        /// an identifier.
        /// </summary>
        public IIdentifier SubjectId { get; set; } = CIdentifier.Empty;
        public Guid RoleId { get; set; }
        public string Name { get; set; }
        public string NIP { get; set; }
    }
}
