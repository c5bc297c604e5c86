/*
 * Plays the documents platform against the providers. Each test builds e-Faktura, order, archive
 * or declaration XML with the helper methods, hands it to a provider, and checks the document
 * created or the result returned. xUnit constructs the class anew for every test, so the
 * constructor reinstalls the parser with FVAT mapped to VatKind, registers that kind's element and
 * clears the stored documents each time. The element, user and type registries, the company and
 * the recipient-issued switch are static and are not cleared here, so anything one test adds to
 * them stays for later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Lorvomex.Common.DAL;
using Lorvomex.Common.Defs;
using Lorvomex.Common.StructTree.Struct;
using Sage.PL.Documents;
using Sage.PL.Documents.Services;
using Sage.PL.DocumentsSystem;
using Sage.PL.ElectronicTaxDeclarations;
using Sage.PL.Tools;
using Xunit;
using H = Sage.PL.DocumentsSystem.DocumentsHierarchy;

namespace HM.Tests
{
    /// <summary>001_Sage: the documents system. The tests play the documents platform: they hand in the parser and call the providers.</summary>
    public class DocumentsSystemTests
    {
        /// <summary>
        /// Random for each run. The constructor maps the invoice Typ FVAT to this identifier and
        /// registers an element with the same Guid.
        /// </summary>
        private static readonly CIdentifier VatKind = new CIdentifier(Guid.NewGuid());
        /// <summary>
        /// Written into the invoices as the issuer's GUID, so a company with this id turns a
        /// purchase into its own sale.
        /// </summary>
        private static readonly Guid Supplier = Guid.NewGuid();

        public DocumentsSystemTests()
        {
            DocumentsXmlDataParser.InitializeParser(new DocumentsSystemParser(new Dictionary<string, IIdentifier> { { "FVAT", VatKind } }));
            FElements.AddElement(new CElement(new CIdentifier(VatKind.GuidId)) { Title = "Faktura VAT" });
            FDocuments.Clear();
        }

        /// <summary>
        /// Builds an invoice with two positions. extra goes after Odbiorca, receipt (a DataWplywu
        /// element by default) after DataSprzedazy, and tail after the positions. An empty receipt
        /// gives an invoice with no receipt date.
        /// </summary>
        private static string Invoice(Guid id, string number, string extra = "", string receipt = "<DataWplywu>2024-03-07</DataWplywu>", string tail = "") =>
            "<FormatXML><DokumentHandlowy><GUID>" + id + "</GUID><NumerDokumentu>" + number + "</NumerDokumentu><Typ>FVAT</Typ>" +
            "<DataWystawienia>2024-03-05</DataWystawienia><DataSprzedazy>2024-03-04</DataSprzedazy>" + receipt +
            "<Wystawca><GUID>" + Supplier + "</GUID><Nazwa>Hurtownia Alfa</Nazwa><NIP>5260001122</NIP></Wystawca>" +
            "<Odbiorca><Nazwa>Sklep Beta</Nazwa><NIP>7790003344</NIP></Odbiorca>" + extra +
            "<PozycjaDokumentu><Nazwa>Papier</Nazwa><Ilosc>2</Ilosc><Cena>10.50</Cena></PozycjaDokumentu>" +
            "<PozycjaDokumentu><Nazwa>Toner</Nazwa><Ilosc>1</Ilosc><Cena>99</Cena></PozycjaDokumentu>" + tail + "</DokumentHandlowy></FormatXML>";

        /// <summary>
        /// Builds an order whose Wystawca is the customer and whose Odbiorca is the supplier, with
        /// two positions and a receipt date.
        /// </summary>
        private static string Order(Guid id, string number) =>
            "<Zamowienie><GUID>" + id + "</GUID><NumerDokumentu>" + number + "</NumerDokumentu><DataWystawienia>2024-04-01</DataWystawienia>" +
            "<DataWplywu>2024-04-02</DataWplywu><Wystawca><Nazwa>Klient Gamma</Nazwa></Wystawca><Odbiorca><Nazwa>Dostawca Delta</Nazwa></Odbiorca>" +
            "<PozycjaDokumentu><Nazwa>Biurko</Nazwa><Ilosc>3</Ilosc><Cena>450</Cena></PozycjaDokumentu>" +
            "<PozycjaDokumentu><Nazwa>Krzesło</Nazwa><Ilosc>6</Ilosc><Cena>120</Cena></PozycjaDokumentu></Zamowienie>";

        private static XmlReader Reader(string xml) => XmlReader.Create(new StringReader(xml));

        /// <summary>
        /// Disposes the attachment stream after loading, as the parser's own Load does.
        /// </summary>
        private static XmlDocument Xml(IAttachment attachment)
        {
            var xml = new XmlDocument();
            using (var stream = attachment.Content)
                xml.Load(stream);
            return xml;
        }

        /// <summary>
        /// Imports a sale invoice with a KSeF block, then updates it with a new number. The update
        /// changes the number, clears the sending flag and date, and returns the external state to
        /// paper. A PurchaseDocument passed to the sale provider fails the update.
        /// </summary>
        [Fact]
        public void SaleDocumentIsImportedFromEFakturaAndUpdateClearsTheSendingState()
        {
            var id = Guid.NewGuid();
            var provider = new SaleDocumentProvider();
            var ksef = "<KSeF><Status>5</Status><Numer>5260001122-20240305-ABC</Numer><DataNadania>2024-03-06</DataNadania><EArchiwum>e-1</EArchiwum></KSeF>";

            var sale = (SaleDocument)provider.CreateDocument(Reader(Invoice(id, "FS 1/2024", ksef)));

            Assert.Equal("FS 1/2024", sale.Number);
            Assert.Equal(new DateTime(2024, 3, 5), sale.IssueDate);
            Assert.Equal("Sklep Beta", sale.Recipient.Name);
            Assert.Equal(VatKind.GuidId, sale.KindId.GuidId);
            Assert.Equal("5260001122-20240305-ABC", sale.KsefNumber);
            Assert.Equal((short)5, sale.KsefStatus);
            Assert.Equal(id, sale.Id.GuidId);
            Assert.Equal(H.Dictionaries.Statuses.Elements.Paper.Guid, sale.ExternalStateId.GuidId);
            Assert.Equal(H.Dictionaries.Statuses.Elements.New.Guid, sale.InternalStateId.GuidId);
            Assert.Equal(2, Xml(sale.InvoiceData).SelectNodes("//PozycjaDokumentu").Count);

            sale.IsSent = true;
            sale.SentDate = DateTime.Today;
            Assert.True(provider.UpdateDocument(sale, Reader(Invoice(id, "FS 1/2024/K"))).Success);
            Assert.Equal("FS 1/2024/K", sale.Number);
            Assert.False(sale.IsSent);
            Assert.Null(sale.SentDate);
            Assert.Equal(H.Dictionaries.Statuses.Elements.Paper.Guid, sale.ExternalStateId.GuidId);

            Assert.False(provider.UpdateDocument(new PurchaseDocument(), Reader(Invoice(id, "X"))).Success);
        }

        /// <summary>
        /// The stored document carries IsSent but no external state; the update still clears IsSent
        /// and sets the paper state.
        /// </summary>
        [Fact]
        public void UpdateGivesASentDocumentWithoutAStoredStateItsPaperState()
        {
            var stored = new Document { TypeId = new CIdentifier(H.Types.Own.SaleDocuments.Guid) };
            stored.SetClassifiableDocumentAttributeValue(H.Dimensions.IsSent.Guid, H.Classifications.SaleDocuments.Guid, true);
            var sale = new SaleDocument(stored);

            Assert.True(new SaleDocumentProvider().UpdateDocument(sale, Reader(Invoice(Guid.NewGuid(), "FS 2/2024"))).Success);
            Assert.False(sale.IsSent);
            Assert.Equal(H.Dictionaries.Statuses.Elements.Paper.Guid, sale.ExternalStateId.GuidId);
        }

        [Fact]
        public void PurchaseDocumentIsImportedWithItsIssuerReceiptDateAndOwnNumber()
        {
            // Static switch: it stays on for later tests and makes imported purchases report
            // IsRecipientIssued.
            PurchaseDocumentCreatedByRecipientManager.SetPurchaseDocumentCreatedByRecipient(true);
            var id = Guid.NewGuid();

            // NumerWlasny is passed through extra, after Odbiorca, and becomes OwnDocumentNumber.
            var purchase = (PurchaseDocument)new PurchaseDocumentProvider().CreateDocument(Reader(Invoice(id, "FV 77/03", "<NumerWlasny>ZAK/12</NumerWlasny>")));

            Assert.Equal("FV 77/03", purchase.Number);
            Assert.Equal("Hurtownia Alfa", purchase.Issuer.Name);
            Assert.Equal(new DateTime(2024, 3, 7), purchase.ReceivedDate);
            Assert.Equal("ZAK/12", purchase.OwnDocumentNumber);
            Assert.Equal(VatKind.GuidId, purchase.KindId.GuidId);
            Assert.True(purchase.IsRecipientIssued);
            Assert.Equal(id, purchase.Id.GuidId);
            Assert.Equal(H.Dictionaries.Statuses.Elements.Registered.Guid, purchase.InternalStateId.GuidId);
            Assert.Equal(H.Dictionaries.Statuses.Elements.Paper.Guid, purchase.ExternalStateId.GuidId);

            // a document without a receipt date gets today's
            var undated = (PurchaseDocument)new PurchaseDocumentProvider().CreateDocument(Reader(Invoice(Guid.NewGuid(), "FV 78/03", receipt: "")));
            Assert.Equal(DateTime.Today, undated.ReceivedDate.Value.Date);
        }

        /// <summary>
        /// TryCreateDocument passes only a complete invoice. An unmapped Typ fails the invoice-kind
        /// check, an empty issuer name fails the subject check, and an invoice without Odbiorca is
        /// refused as well.
        /// </summary>
        [Fact]
        public void PurchaseDryRunPassesOnlyDocumentsThatWouldImport()
        {
            var provider = new PurchaseDocumentProvider();

            Assert.True(provider.TryCreateDocument(Reader(Invoice(Guid.NewGuid(), "FV 1"))));
            Assert.False(provider.TryCreateDocument(Reader(Invoice(Guid.NewGuid(), "FV 2").Replace("<Typ>FVAT</Typ>", "<Typ>RACH</Typ>"))));
            Assert.False(provider.TryCreateDocument(Reader(Invoice(Guid.NewGuid(), "FV 3").Replace("<Nazwa>Hurtownia Alfa</Nazwa>", ""))));
            Assert.False(provider.TryCreateDocument(Reader(Invoice(Guid.NewGuid(), "FV 4").Replace("<Odbiorca><Nazwa>Sklep Beta</Nazwa><NIP>7790003344</NIP></Odbiorca>", ""))));
        }

        [Fact]
        public void PurchaseFromTheOwnCompanyIsReversedToASaleDocument()
        {
            // CommonDataService.Company is static. A company with another id leaves the purchase
            // as it is. A company whose id equals the issuer GUID marks the purchase reversed, and
            // Reverse then hands back a sale provider.
            var xml = new XmlDocument();
            xml.LoadXml(Invoice(Guid.NewGuid(), "FV 9"));
            var provider = new PurchaseDocumentProvider();

            CommonDataService.Company = new Company(new CIdentifier(Guid.NewGuid()));
            Assert.False(provider.CheckIfNeedReverse(xml));

            CommonDataService.Company = new Company(new CIdentifier(Supplier));
            Assert.True(provider.CheckIfNeedReverse(xml));
            Assert.True(provider.IsReversed);
            Assert.IsType<SaleDocumentProvider>(provider.Reverse());
        }

        /// <summary>
        /// Setting ReceivedDate rewrites DataWplywu in the kept invoice XML as yyyy-MM-dd, and the
        /// getter returns the new value.
        /// </summary>
        [Fact]
        public void ReceivedDateIsKeptInStepInsideTheInvoiceXml()
        {
            var purchase = (PurchaseDocument)new PurchaseDocumentProvider().CreateDocument(Reader(Invoice(Guid.NewGuid(), "FV 5")));

            purchase.ReceivedDate = new DateTime(2024, 3, 20);

            Assert.Equal("2024-03-20", Xml(purchase.InvoiceData).SelectSingleNode("/FormatXML/DokumentHandlowy/DataWplywu").InnerText);
            Assert.Equal(new DateTime(2024, 3, 20), purchase.ReceivedDate);
        }

        /// <summary>
        /// A foreign order takes Wystawca as its issuer and its receipt date from the XML. An own
        /// order takes Odbiorca as its recipient, starts in the New external state and keeps the
        /// XML as its document-data attachment.
        /// </summary>
        [Fact]
        public void OrdersAreImportedThroughTheirProviders()
        {
            var foreignId = Guid.NewGuid();
            var foreign = (ForeignOrder)new ForeignOrderProvider().CreateDocument(Reader(Order(foreignId, "ZK 4/2024")));
            Assert.Equal("ZK 4/2024", foreign.Number);
            Assert.Equal("Klient Gamma", foreign.Issuer.Name);
            Assert.Equal(new DateTime(2024, 4, 2), foreign.ReceivedDate);
            Assert.Equal(foreignId, foreign.Id.GuidId);
            Assert.Equal(H.Dictionaries.Statuses.Elements.Registered.Guid, foreign.InternalStateId.GuidId);

            var own = (OwnOrder)new OwnOrderProvider().CreateDocument(Reader(Order(Guid.NewGuid(), "ZD 2/2024")));
            Assert.Equal("ZD 2/2024", own.Number);
            Assert.Equal("Dostawca Delta", own.Recipient.Name);
            Assert.Equal(H.Dictionaries.Statuses.Elements.New.Guid, own.ExternalStateId.GuidId);
            Assert.Equal(2, Xml(own.GetAttachmentByContentType(Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid)).SelectNodes("//PozycjaDokumentu").Count);
        }

        /// <summary>
        /// The declaration's form fields come from the parser. The original XML is kept as an
        /// attachment named after the form code with both Pozycje children intact, and CreatedDate
        /// is today.
        /// </summary>
        [Fact]
        public void TaxDeclarationIsImportedWithItsFormAndOriginalContent()
        {
            var xml = "<Deklaracja><KodFormularza>VAT-7</KodFormularza><WariantFormularza>21</WariantFormularza><Rok>2024</Rok><Miesiac>3</Miesiac>" +
                      "<KodUrzedu>1471</KodUrzedu><Pozycje><P_10>1200</P_10><P_11>276</P_11></Pozycje></Deklaracja>";

            var declaration = (TaxDeclaration)new TaxDeclarationProvider().CreateDocument(Reader(xml));

            Assert.Equal("VAT-7", declaration.FormCode);
            Assert.Equal((short)21, declaration.FormVariant);
            Assert.Equal(2024, declaration.Year);
            Assert.Equal((short)3, declaration.Month);
            Assert.Equal(DateTime.Today, declaration.CreatedDate);
            Assert.Equal(H.Dictionaries.Statuses.Elements.New.Guid, declaration.InternalStateId.GuidId);
            Assert.Equal("VAT-7", declaration.OriginalContent.Name);
            Assert.Equal(2, Xml(declaration.OriginalContent).SelectSingleNode("//Pozycje").ChildNodes.Count);
            Assert.Null(declaration.Certificate);
        }

        [Fact]
        public void ArchiveDocumentIsImportedWithItsPeriodAndExternalDocument()
        {
            // The number is escaped twice. XML parsing removes one level and leaves an entity in
            // the text, and the asserted number shows the provider decodes that one as well. No
            // DataWystawienia is given, and the asserted issue date is today.
            var xml = "<DokumentArchiwalny><GUID>" + Guid.NewGuid() + "</GUID><NumerDokumentu>RK &amp;amp; 1/2024</NumerDokumentu>" +
                      "<OkresSprawozdawczy>Marzec</OkresSprawozdawczy><Rok>2024</Rok><DokumentZewnetrzny><Numer>KP 5</Numer><Typ>Kasa</Typ>" +
                      "<Charakter>KP</Charakter></DokumentZewnetrzny></DokumentArchiwalny>";

            var archive = (ArchiveDocument)new ArchiveDocumentsProvider().CreateDocument(Reader(xml));

            Assert.Equal("RK & 1/2024", archive.Number);
            Assert.Equal(DateTime.Today, archive.IssueDate.Value.Date);
            Assert.Equal("Marzec", archive.ReportingPeriodName);
            Assert.Equal("2024", archive.ReportingYearName);
            Assert.Equal("KP 5", archive.ExternalDocumentNumber);
            Assert.Equal("KP", archive.ExternalDocumentCharacterName);
        }

        /// <summary>
        /// A copy made with true takes the attachments as new objects with the same content (size
        /// 3), along with the active flag, the recipient and the linked documents. A copy made with
        /// false gets no attachments.
        /// </summary>
        [Fact]
        public void AgreementCopyTakesOverAttachmentsFeaturesLinksAndSubjects()
        {
            var source = new Document { Number = "UM 1", TypeId = new CIdentifier(H.Types.Others.SendingInvoicesAgreements.Guid) };
            source.SetClassifiableDocumentAttributeValue(H.Dimensions.IsActive.Guid, H.Classifications.SendingInvoicesAgreements.Guid, true);
            var attachment = new Attachment { Name = "umowa.xml" };
            attachment.Content = new MemoryStream(new byte[] { 1, 2, 3 });
            source.SetAttachmentByContentType(attachment, Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid);
            source.SetDocumentSubjectByRole(new DocumentSubject { Name = "Klient Gamma" }, H.Dictionaries.SubjectRoles.Elements.Recipient.Guid);
            source.AddLinkedDocuments(new[] { new LinkedDocument(new CIdentifier(Guid.NewGuid())) });

            var copy = new SendingInvoicesAgreement(source, true);

            Assert.Equal("UM 1", copy.Number);
            Assert.True(copy.IsActive);
            Assert.Equal("Klient Gamma", copy.Recipient.Name);
            Assert.Single(copy.LinkedDocuments);
            Assert.Equal(3, copy.SignableXmlContent.Size);
            Assert.NotSame(attachment, copy.SignableXmlContent);
            Assert.Empty(new SendingInvoicesAgreement(source, false).Attachments);
        }

        /// <summary>
        /// The ZUS provider creates only its configured ZUS type; an arbitrary type id, or a
        /// purchase document as the base, throws ArgumentException. The root provider turns a
        /// document of a registered type into a universal document named after that type, and with
        /// no base it gives a plain Document.
        /// </summary>
        [Fact]
        public void ZusUnknownRootAndUniversalDocumentsAreCreated()
        {
            var dra = H.Types.Own.Declarations.Zus.Financial.Dra.Guid;
            var zus = (ZusDeclaration)new ZusDeclarationProvider { SupportedDocumentTypeUniqueId = dra }.CreateDocument();
            Assert.Equal(dra, zus.TypeId.GuidId);
            Assert.Throws<ArgumentException>(() => new ZusDeclarationProvider { SupportedDocumentTypeUniqueId = Guid.NewGuid() }.CreateDocument());
            Assert.Throws<ArgumentException>(() => new ZusDeclarationProvider().CreateDocument(new PurchaseDocument()));

            Assert.Equal(H.Types.Others.UnknownDocuments.Guid, new UnknownDocumentsProvider().CreateDocument().TypeId.GuidId);

            var typeId = Guid.NewGuid();
            FDocumentsTypes.AddDocumentsType(new DocumentsType(typeId, "Notatka", null));
            var universal = (UniversalDocument)new RootDocumentsProvider().CreateDocument(new Document { TypeId = new CIdentifier(typeId) });
            Assert.Equal("Notatka", universal.TypeName);
            Assert.IsType<Document>(new RootDocumentsProvider().CreateDocument());
        }

        /// <summary>
        /// Each provider checks XML against its own schema. The purchase schema needs positions,
        /// the order schema refuses an invoice, and the archive schema needs a real Guid in GUID.
        /// </summary>
        [Fact]
        public void DocumentsAreCheckedAgainstTheirSchemas()
        {
            var purchase = new PurchaseDocumentProvider();
            Assert.True(purchase.CheckDocumentCorrectness(Reader(Invoice(Guid.NewGuid(), "FV 1"))));
            // no positions: the schema refuses it
            var noPositions = Invoice(Guid.NewGuid(), "FV 2");
            noPositions = noPositions.Substring(0, noPositions.IndexOf("<PozycjaDokumentu>")) + "</DokumentHandlowy></FormatXML>";
            Assert.False(purchase.CheckDocumentCorrectness(Reader(noPositions)));
            // an older file with DataWplywu at the end passes once the node is moved after DataSprzedazy
            Assert.True(purchase.CheckDocumentCorrectness(Reader(Invoice(Guid.NewGuid(), "FV 3", receipt: "", tail: "").Replace("</DokumentHandlowy>", "<DataWplywu>2024-03-07</DataWplywu></DokumentHandlowy>"))));

            Assert.True(new ForeignOrderProvider().CheckDocumentCorrectness(Reader(Order(Guid.NewGuid(), "ZK 1"))));
            Assert.False(new ForeignOrderProvider().CheckDocumentCorrectness(Reader(Invoice(Guid.NewGuid(), "FV 4"))));
            Assert.True(new ArchiveDocumentsProvider().CheckDocumentCorrectness(Reader("<DokumentArchiwalny><GUID>" + Guid.NewGuid() + "</GUID><NumerDokumentu>A</NumerDokumentu></DokumentArchiwalny>")));
            Assert.False(new ArchiveDocumentsProvider().CheckDocumentCorrectness(Reader("<DokumentArchiwalny><GUID>nie-guid</GUID><NumerDokumentu>A</NumerDokumentu></DokumentArchiwalny>")));
        }

        /// <summary>
        /// PreprocessDocument builds the invoice XML from the document's own fields through the
        /// parser and sets the Accepted internal state from IsAccepted. UpdateDocumentData then
        /// rewrites only the number in that kept XML, for purchases and orders alike.
        /// </summary>
        [Fact]
        public void DocumentXmlIsRegeneratedFromTheDocument()
        {
            var provider = new PurchaseDocumentProvider();
            var purchase = new PurchaseDocument { Number = "FZ 3", IssueDate = new DateTime(2024, 5, 2), Id = new CIdentifier(Guid.NewGuid()) };
            purchase.Issuer = new DocumentSubject { Name = "Hurtownia Alfa" };
            purchase.IsAccepted = true;

            Assert.True(provider.PreprocessDocument(purchase).Success);
            Assert.Equal("FZ 3", Xml(purchase.InvoiceData).SelectSingleNode("//NumerDokumentu").InnerText);
            Assert.Equal(H.Dictionaries.Statuses.Elements.Accepted.Guid, purchase.InternalStateId.GuidId);

            purchase.Number = "FZ 3/K";
            Assert.True(provider.UpdateDocumentData(purchase).Success);
            Assert.Equal("FZ 3/K", Xml(purchase.InvoiceData).SelectSingleNode("//NumerDokumentu").InnerText);

            var order = (ForeignOrder)new ForeignOrderProvider().CreateDocument(Reader(Order(Guid.NewGuid(), "ZK 7")));
            order.Number = "ZK 7/A";
            Assert.True(new ForeignOrderProvider().UpdateDocumentData(order).Success);
            Assert.Equal("ZK 7/A", Xml(order.OrderData).SelectSingleNode("//NumerDokumentu").InnerText);
        }

        /// <summary>
        /// Saves a report dated 1 March into the shared store, which the constructor empties before
        /// each test. The sent argument marks it with IsSent under the JPK classification.
        /// </summary>
        private static JpkReport Jpk(string formCode, short sequence, bool sent)
        {
            var report = new JpkReport { Id = new CIdentifier(Guid.NewGuid()), FormCode = formCode, FromDate = new DateTime(2024, 3, 1), Sequence = sequence };
            report.SetClassifiableDocumentAttributeValue(H.Dimensions.IsSent.Guid, H.Classifications.JpkReports.Guid, sent);
            FDocuments.SaveDocument(report);
            return report;
        }

        [Fact]
        public void JpkConditionsFindTheReportsAlreadySent()
        {
            Jpk("JPK_FA", 1, true);
            Jpk("JPK_MAG", 1, false);

            var provider = new JpkReportProvider();
            IList<IDocument> found = null;
            // The form-code condition keeps only codes in the list, so JPK_FA matches and JPK_MAG
            // is dropped. The date condition with Equal matches both reports. found is replaced
            // through ref on each call.
            Assert.True(provider.GetDocuments(ref found, new List<ICondition> { provider.GetFormCodesCondition(new[] { "JPK_FA", "JPK_KR" }) }, new List<IJoinCriteria>()).Success);
            Assert.Equal("JPK_FA", ((JpkReport)found.Single()).FormCode);
            Assert.True(provider.GetDocuments(ref found, new List<ICondition> { provider.GetFromDateCondition(new DateTime(2024, 3, 1), SSOperationType.Equal) }, new List<IJoinCriteria>()).Success);
            Assert.Equal(2, found.Count);

            // True only for a sent report with the same date, code and sequence. The MAG report is
            // not sent, and the FA report has sequence 1, not 2.
            Assert.True(JpkReportService.CheckExistsSequenceOnSending(new DateTime(2024, 3, 1), "JPK_FA", 1));
            Assert.False(JpkReportService.CheckExistsSequenceOnSending(new DateTime(2024, 3, 1), "JPK_MAG", 1));
            Assert.False(JpkReportService.CheckExistsSequenceOnSending(new DateTime(2024, 3, 1), "JPK_FA", 2));
        }

        [Fact]
        public void JpkGateTypeSettingIsStored()
        {
            try
            {
                // The setter writes GateType into the executable's appSettings. The finally block
                // removes the key and saves, so the config file no longer holds it.
                JpkSettings.GateType = GateType.Production;
                Assert.Equal("Production", System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["GateType"].Value);
                // the getter reads it back after RefreshSection; Mono keeps the appSettings it has already read, so that is not asserted here
            }
            finally
            {
                var config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                config.AppSettings.Settings.Remove("GateType");
                config.Save();
            }
        }

        /// <summary>
        /// Each flag moves its own state. Delivery does not undo sending. Confirmation needs
        /// IsElectronic, and turning electronic off clears both confirmed and sent. A rejection
        /// outlasts a later IsSent = false. On a purchase, IsRejected switches the internal state
        /// to Rejected and back to Registered.
        /// </summary>
        [Fact]
        public void SaleDocumentFlagsKeepTheirOwnStates()
        {
            var sale = new SaleDocument();
            sale.IsSent = true;
            sale.IsDelivered = true;
            Assert.True(sale.IsDelivered);
            Assert.Equal(H.Dictionaries.Statuses.Elements.Delivered.Guid, sale.ExternalStateId.GuidId);
            sale.IsDelivered = false;
            Assert.False(sale.IsDelivered);
            Assert.True(sale.IsSent);

            sale.CancelingStateId = new CIdentifier(H.Dictionaries.Statuses.Elements.Canceled.Guid);
            Assert.True(sale.IsCanceled);
            var stored = new Document { TypeId = new CIdentifier(H.Types.Own.SaleDocuments.Guid) };
            // IsCanceled is read either from the canceling state or from the stored attribute
            // under the sale classification.
            stored.SetClassifiableDocumentAttributeValue(H.Dimensions.IsCanceled.Guid, H.Classifications.SaleDocuments.Guid, true);
            Assert.True(new SaleDocument(stored).IsCanceled);

            sale.IsElectronic = true;
            sale.ExternalStateId = new CIdentifier(H.Dictionaries.Statuses.Elements.Confirmed.Guid);
            Assert.True(sale.IsConfirmed);
            sale.IsElectronic = false;
            Assert.False(sale.IsConfirmed);
            Assert.False(sale.IsSent);

            var own = new OwnOrder();
            own.IsSent = true;
            own.IsRejected = true;
            own.IsSent = false;
            Assert.Equal(H.Dictionaries.Statuses.Elements.Rejected.Guid, own.ExternalStateId.GuidId);

            var purchase = new PurchaseDocument();
            purchase.InternalStateId = new CIdentifier(H.Dictionaries.Statuses.Elements.Registered.Guid);
            purchase.IsRejected = true;
            Assert.Equal(H.Dictionaries.Statuses.Elements.Rejected.Guid, purchase.InternalStateId.GuidId);
            purchase.IsRejected = false;
            Assert.Equal(H.Dictionaries.Statuses.Elements.Registered.Guid, purchase.InternalStateId.GuidId);

            // a state given by its integer id is that state, and null clears a state
            FElements.AddElement(new CElement(new CIdentifier(4101, H.Dictionaries.Statuses.Elements.Accepted.Guid)));
            FElements.AddElement(new CElement(new CIdentifier(4102, H.Dictionaries.Statuses.Elements.HM.Guid)));
            var order = new ForeignOrder { InternalStateId = new CIdentifier(4101) };
            Assert.True(order.IsAccepted);
            // Once the HM state is set, a later Registered leaves it in place, and the assert
            // reads HM back.
            purchase.InternalStateId = new CIdentifier(4102);
            purchase.InternalStateId = new CIdentifier(H.Dictionaries.Statuses.Elements.Registered.Guid);
            Assert.Equal(H.Dictionaries.Statuses.Elements.HM.Guid, purchase.InternalStateId.GuidId);
            sale.CancelingStateId = null;
            sale.ExternalStateId = null;
            own.ExternalStateId = null;
            purchase.ExternalStateId = null;
            Assert.False(sale.IsCanceled);
            Assert.True(new[] { sale.ExternalStateId, own.ExternalStateId, purchase.ExternalStateId }.All(CIdentifier.IsNullOrEmpty));
        }

        /// <summary>
        /// The reject reason and confirmation date stored under the tax-declaration classification
        /// are read back through the declaration's properties.
        /// </summary>
        [Fact]
        public void TaxDeclarationConfirmationIsKeptUnderItsOwnClassification()
        {
            var stored = new Document { TypeId = new CIdentifier(H.Types.Own.Declarations.Tax.Guid) };
            stored.SetClassifiableDocumentAttributeValue(H.Dimensions.RejectReason.Guid, H.Classifications.TaxDeclarations.Guid, "Błąd podpisu");
            stored.SetClassifiableDocumentAttributeValue(H.Dimensions.ConfirmationDate.Guid, H.Classifications.TaxDeclarations.Guid, new DateTime(2024, 4, 25));

            var declaration = new TaxDeclaration(stored);

            Assert.Equal("Błąd podpisu", declaration.RejectReason);
            Assert.Equal(new DateTime(2024, 4, 25), declaration.ConfirmationDate);
        }

        [Fact]
        public void KindGivenByItsIntIdIsReadBackByTheProvider()
        {
            // The element is registered under an int id and a fresh Guid. The sale stores only the
            // int, and the provider's read still resolves the kind's title.
            FElements.AddElement(new CElement(new CIdentifier(4015, Guid.NewGuid())) { Title = "Faktura marża" });
            var sale = new SaleDocument { Id = new CIdentifier(Guid.NewGuid()), KindId = new CIdentifier(4015) };
            FDocuments.SaveDocument(sale);

            Assert.True(new SaleDocumentProvider().GetDocument(sale.Id, out var read).Success);
            Assert.Equal("Faktura marża", ((SaleDocument)read).Kind.Title);
        }

        /// <summary>
        /// Reading through a provider completes the document: it fills in the kind's title and the
        /// sender's name, looked up from the saved user by the SentBy Guid. Complete(true) does the
        /// same for a document built directly, and own orders are also completed on read.
        /// </summary>
        [Fact]
        public void ProvidersCompleteTheRelatedObjectsOfTheDocumentsTheyRead()
        {
            var sentBy = new CIdentifier(Guid.NewGuid());
            Lorvomex.Common.Users.FUsers.SaveUser(new Lorvomex.Common.Users.CUser(sentBy, "jkowalski"));
            var stored = new Document { Id = new CIdentifier(Guid.NewGuid()), TypeId = new CIdentifier(H.Types.Own.SaleDocuments.Guid) };
            stored.SetClassifiableDocumentAttributeValue(H.Dimensions.InvoiceKind.Guid, H.Classifications.SaleDocuments.Guid, new CIdentifier(VatKind.GuidId));
            stored.SetClassifiableDocumentAttributeValue(H.Dimensions.SentBy.Guid, H.Classifications.SaleDocuments.Guid, sentBy.GuidId);
            FDocuments.SaveDocument(stored);

            Assert.True(new SaleDocumentProvider().GetDocument(stored.Id, out var read).Success);
            var sale = (SaleDocument)read;
            Assert.True(sale.IsCompleted);
            Assert.Equal("Faktura VAT", sale.Kind.Title);
            Assert.Equal("jkowalski", sale.SentByName);
            var completed = new SaleDocument(stored);
            Assert.True(completed.Complete(true).Success);
            Assert.True(completed.IsCompleted);

            var ownStored = new Document { Id = new CIdentifier(Guid.NewGuid()), TypeId = new CIdentifier(H.Types.Own.OwnOrders.Guid) };
            ownStored.SetClassifiableDocumentAttributeValue(H.Dimensions.SentBy.Guid, H.Classifications.OwnOrders.Guid, sentBy.GuidId);
            FDocuments.SaveDocument(ownStored);
            new OwnOrderProvider().GetDocument(ownStored.Id, out var own);
            Assert.True(((OwnOrder)own).IsCompleted);

            // a document made on demand loads its related objects on first use
            var lazy = new SaleDocument(stored) { IsOnDemand = true };
            Assert.False(lazy.IsCompleted);
            Assert.Equal("jkowalski", lazy.SentByName);
        }
    }
}
