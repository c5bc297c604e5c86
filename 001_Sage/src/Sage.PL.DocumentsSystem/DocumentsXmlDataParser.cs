using Sage.PL.Documents;
using Sage.PL.ElectronicTaxDeclarations.Definitions;
using Sage.PL.ProductsServices.Invoices;
using Lorvomex.Common.Defs;
using System;
using System.Xml;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Analiaztor danych xml dla dokumentów
    /// </summary>
    public static class DocumentsXmlDataParser
    {
        /// <summary>
        /// Zewnętrzny parser danych XML
        /// </summary>
        private static IXmlDataParser _parser;
        /// <summary>
        /// Ustaw zewnętrzny parser danych XML
        /// </summary>
        /// <param name="parser">Parser danych XML</param>
        public static void InitializeParser(IXmlDataParser parser)
        {
            // The parser is held in a static field, so one instance serves every caller in the
            // process, and a later call replaces it for all of them. Nothing here rejects null;
            // passing null makes every method below fail through _Check.
            _parser = parser;
        }
        #region Obsługa dokumentów
        #region Dokument sprzedaży (Faktura, Paragon, ...)

        /// <summary>
        /// Nadpisana metoda pozyskania podstawowych danych dla dokumentu sprzedaży.
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat dokumentu sprzedaży</param>
        /// <param name="identifier">Identyfikator dokumentu</param>
        /// <param name="docNumber">Numer dokumentu</param>
        /// <param name="issueDate">Data wystawienia dokumentu</param>
        public static IResult GetPrimaryDataForCommercialDocument(XmlDocument docXml, out Guid identifier, out string docNumber, out DateTime? issueDate)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetPrimaryDataForCommercialDocument");

            // Out parameters must be definitely assigned on every path, including the one where
            // _Check throws, so they get empty defaults before the try. On failure the caller sees
            // Guid.Empty and nulls, unless the parser wrote some values before throwing, because
            // the same variables are passed straight on to it.
            identifier = Guid.Empty;
            docNumber = null;
            issueDate = null;

            try
            {
                // This runs inside the try, so a missing parser ends up as an error in the
                // returned result rather than an exception thrown to the caller.
                _Check();

                // The parser's IResult is not returned as it is; it goes through result.Check on
                // this method's own CResult.
                result.Check(_parser.GetPrimaryDataForCommercialDocument(docXml, out identifier, out docNumber, out issueDate));
            }
            catch (Exception ex)
            {
                // Every exception, including the one from _Check, is added to the result instead
                // of propagating. Callers learn of a failure only from the returned IResult.
                result.Add(ex);
            }

            return result;
        }
        #endregion
        #region Order
        /// <summary>
        /// Nadpisana metoda pozyskania podstawowych danych dla zamówienia.
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat zamówienia</param>
        /// <param name="identifier">Identyfikator zamówienia</param>
        /// <param name="docNumber">Numer zamówienia</param>
        /// <param name="issueDate">Data wystawienia zamówienia</param>
        public static IResult GetPrimaryDataForOrder(XmlDocument docXml, out Guid identifier, out string docNumber, out DateTime? issueDate)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetPrimaryDataForOrder");

            // These are the same defaults as for the commercial document, needed for the same
            // definite-assignment reason.
            identifier = Guid.Empty;
            docNumber = null;
            issueDate = null;

            try
            {
                _Check();

                result.Check(_parser.GetPrimaryDataForOrder(docXml, out identifier, out docNumber, out issueDate));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        #endregion
        #region Metody sprzedaży

        /// <summary>
        /// Nadpisana metoda pozyskania kontrahenta uczestniczącego w dokuemncie sprzedaży.
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat kontrahenta uczestniczącego w dokuemncie sprzedaży</param>
        /// <param name="docSubject">Kontrahent (obiekt <see cref="IDocumentSubject"/>)</param>
        public static IResult GetSubjectForSaleDocument(XmlDocument docXml, out IDocumentSubject docSubject)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetSubjectForSaleDocument");

            // Null is what the caller gets when _Check or the parser throws before docSubject is
            // assigned.
            docSubject = null;

            try
            {
                _Check();

                result.Check(_parser.GetSubjectForSaleDocument(docXml, out docSubject));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        #endregion
        #region Dokument archiwalny
        #region Default

        /// <summary>
        /// Nadpisana metoda pozyskania podstawowych danych dla dowolnego dokumentu.
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat dokumentu</param>
        /// <param name="identifier">Identyfikator dokumentu</param>
        /// <param name="docNumber">Numer dokumentu</param>
        /// <param name="issueDate">Data wystawienia dokumentu</param>
        public static IResult GetDataForArchiveDocument(
            XmlDocument docXml,
            out Guid identifier,
            out string docNumber,
            out DateTime? issueDate,
            out string reportingPeriodName,
            out string reportingYearName,
            out string externalDocumentNumber,
            out string externalDocumentTypeName,
            out string externalDocumentCharacterName)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetPrimaryDataForArchiveDocument");

            // All eight out values are reset before the try. Any value the parser has not yet
            // assigned when it throws stays at its default here.
            identifier = Guid.Empty;
            docNumber = null;
            issueDate = null;
            reportingPeriodName = null;
            reportingYearName = null;
            externalDocumentNumber = null;
            externalDocumentTypeName = null;
            externalDocumentCharacterName = null;

            try
            {
                _Check();

                // Six of these out values are strings, so swapping two of them would still compile
                // and silently move data between fields; the order must match the parser's own
                // signature.
                result.Check(
                    _parser.GetDataForArchiveDocument(
                        docXml,
                        out identifier,
                        out docNumber,
                        out issueDate,
                        out reportingPeriodName,
                        out reportingYearName,
                        out externalDocumentNumber,
                        out externalDocumentTypeName,
                        out externalDocumentCharacterName));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        #endregion
        #endregion
        #endregion
        #region Try
        /// <summary>
        /// Metoda informuje, czy można używać wszystkich metod Try
        /// </summary>
        public static bool IsAbleToTryXML
        {
            // True only after InitializeParser received an object that also implements
            // ITryXmlDataParser. The Try methods rely on that interface, so callers can test this
            // first instead of reading a failed result.
            get { return _parser != null && _parser is ITryXmlDataParser; }
        }
        #region Zakup
        /// <summary>
        /// Nadpisana metoda weryfikacji dokumentu kupna. Metoda przewidywana nie do użycia w dll BO
        /// Metoda ta pozwala sprawdzić czy dokument zostanie poprawnie zaimportowany do programu.
        /// Staramy się cały czas zwiększać powodzenie importu dokumentów ale w razie problemów z
        /// importem danego dokumentu można wcześniej uzyskać informację o przyczynie problemu.
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat kontrahenta uczestniczącego w dokuemncie sprzedaży</param>
        public static IResult TrySubjectForPurchaseDocument(XmlDocument docXml)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.TrySubjectForPurchaseDocument");

            try
            {
                _Check();
                // The capability is tested explicitly, so a parser without ITryXmlDataParser
                // yields this message in the result rather than a null from the cast below.
                if (!IsAbleToTryXML)
                {
                    throw new Exception("Analizator danych Xml nie wspiera weryfikacji poprawności dokumentu");
                }

                // The check above has just confirmed that _parser implements ITryXmlDataParser, so
                // this cast yields a usable reference.
                ITryXmlDataParser parser = _parser as ITryXmlDataParser;
                result.Check(parser.TrySubjectForPurchaseDocument(docXml));

            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        /// <summary>
        /// Nadpisana metoda pozyskania kontrahenta uczestniczącego w dokuemncie zakupu.
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat kontrahenta uczestniczącego w dokuemncie +</param>
        /// <param name="docSubject">Kontrahent (obiekt <see cref="IDocumentSubject"/>)</param>
        public static IResult GetSubjectForPurchaseDocument(XmlDocument docXml, out IDocumentSubject docSubject)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetSubjectForPurchaseDocument");

            // Null remains if _Check fails or the parser throws before assigning docSubject.
            docSubject = null;

            try
            {
                _Check();

                result.Check(_parser.GetSubjectForPurchaseDocument(docXml, out docSubject));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        #endregion
        #region Zlecenie na wykonanie usług
        /// <summary>
        /// Próba pozyskania danych podmiotu dla wewnętrznego zlecenia na usługę
        /// </summary>
        public static IResult GetSubjectForOwnOrder(XmlDocument docXml, out IDocumentSubject docSubject)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetSubjectForOwnOrder");

            docSubject = null;

            try
            {
                _Check();

                result.Check(_parser.GetSubjectForOwnOrder(docXml, out docSubject));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        #endregion
        #region Zamówienie od klienta (Faktura proforma)
        /// <summary>
        /// Nadpisana metoda pozyskania kontrahenta uczestniczącego w zamówieniu na sprzedaż.
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat kontrahenta uczestniczącego w dokumencie</param>
        /// <param name="docSubject">Kontrahent (obiekt <see cref="IDocumentSubject"/>)</param>
        public static IResult GetSubjectForForeignOrder(XmlDocument docXml, out IDocumentSubject docSubject)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetSubjectForForeignOrder");

            docSubject = null;

            try
            {
                _Check();
                result.Check(_parser.GetSubjectForForeignOrder(docXml, out docSubject));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }
            return result;
        }
        /// <summary>
        /// Metoda pozwala na odczyt identyfikatora podmiotu z pliku XML dla zamówienia od klienta.
        /// </summary>
        /// <remarks>
        /// Metoda może nie zwrócić identyfikatora podmiotu z uwagi na to, że może nie posiadać wszystkich danych w pliku XML potrzebnych do jego odczytu.
        /// </remarks>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat podmiotu występującego w dokumencie.</param>
        /// <param name="contractorId">Obiekt <see cref="IIdentifier"/> z identyfikatorami podmiotu.</param>
        public static IResult GetContractorIdForForeignOrder(XmlDocument docXml, out IIdentifier contractorId)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetContractorIdForForeignOrder");

            contractorId = null;

            try
            {
                _Check();
                // As the remarks say, contractorId may still be null when the parser found too
                // little data, so callers should test it as well as the result.
                result.Check(_parser.GetContractorIdForForeignOrder(docXml, out contractorId));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }
            return result;
        }
        #endregion
        #region Atrybuty KSeF
        /// <summary>
        /// Nadpisana metoda pozyskania atrybutów KSeF
        /// </summary>
        /// <param name="xmlDocument">Dokument xml rozbudowany</param>
        /// <param name="ksefFeatures">Atrybuty KSeF</param>
        internal static IResult GetKsefAttributes(XmlDocument xmlDocument, out KsefFeatures ksefFeatures)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetKsefAttributes");

            ksefFeatures = null;

            IExtendedDataXmlParser parser = _parser as IExtendedDataXmlParser;
            try
            {
                _Check();
                result.Check(parser.GetKsefAttributes(xmlDocument, out ksefFeatures));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }

        /// <summary>
        /// Nadpisana metoda pozyskania stosowanego przez kontrpartnera numeru dokumentu
        /// </summary>
        /// <param name="xmlDocument">Dokument xml rozbudowany</param>
        /// <param name="ownNumber">Stosowany przez kontrpartnera numer dokumentu</param>
        internal static IResult GetOwnDocumentNumber(XmlDocument xmlDocument, out string ownNumber)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetKsefAttributes");

            ownNumber = null;

            IExtendedDataXmlParser parser = _parser as IExtendedDataXmlParser;
            try
            {
                _Check();
                result.Check(parser.GetOwnDocumentNumber(xmlDocument, out ownNumber));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }

        #endregion

        #region Dokumenty sprzedaży
        /// <summary>
        /// Metoda zapewniająca, że uaktualniane na podstawie danych XML oznaczenie rodzaju faktury pochodzi z tego samego planu kont. 
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat dokumentu sprzedaży</param>
        public static IResult TryInvoiceKindForCommercialDocument(XmlDocument docXml)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.TryInvoiceKindForCommercialDocument");

            try
            {
                _Check();

                ITryXmlDataParser parser = _parser as ITryXmlDataParser;
                result.Check(parser.TryInvoiceKindForCommercialDocument(docXml));

            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        /// <summary>
        /// Nadpisana metoda pozyskania identyfikatora oznaczenia rodzaju faktury
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/></param>
        public static IResult GetInvoiceKindForCommercialDocument(XmlDocument docXml, out IIdentifier invoiceKindElementIdentifier)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetInvoiceKindForCommercialDocument");

            invoiceKindElementIdentifier = null;

            try
            {
                _Check();

                result.Check(_parser.GetInvoiceKindForCommercialDocument(docXml, out invoiceKindElementIdentifier));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        #endregion
        #region Dokument zakupu
        /// <summary>
        /// Nadpisana metoda weryfikacji daty otrzymania faktury zakupu.
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat dokumentu zakupu</param>
        public static IResult TryDateOfReceiptForPurchaseDocument(XmlDocument docXml)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.TryDateOfReceiptForPurchaseDocument");

            try
            {
                _Check();

                ITryXmlDataParser parser = _parser as ITryXmlDataParser;
                result.Check(parser.TryDateOfReceiptForPurchaseDocument(docXml));

            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        /// <summary>
        /// Nadpisana metoda pozyskania daty otrzymania faktury zakupu
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat dokumentu zakupu</param>
        /// <param name="dateOfReceipt">Data otrzymania faktury zakupu</param>
        public static IResult GetDateOfReceiptForPurchaseDocument(XmlDocument docXml, out DateTime? dateOfReceipt)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetDateOfReceiptForPurchaseDocument");

            dateOfReceipt = null;

            try
            {
                _Check();

                result.Check(_parser.GetDateOfReceiptForPurchaseDocument(docXml, out dateOfReceipt));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        #endregion
        #region Zamówienie od klienta (Faktura proforma)
        /// <summary>
        /// Nadpisana metoda pozyskania daty otrzymania zamówienia od klienta.
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat zamówienia od klienta</param>
        /// <param name="dateOfReceipt">Data otrzymania zamówienia od klienta</param>
        public static IResult GetDateOfReceiptForForeignOrder(XmlDocument docXml, out DateTime? dateOfReceipt)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetDateOfReceiptForForeignOrder");

            dateOfReceipt = null;

            try
            {
                _Check();

                result.Check(_parser.GetDateOfReceiptForForeignOrder(docXml, out dateOfReceipt));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        #endregion
        #region Wspólne
        /// <summary>
        /// Nadpisana metoda zapisania danych z deklaracji podatkowej dla wybranego w deklaracji dokumentu sprzedaży/zakupu.
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat dokumentu sprzedaży</param>
        /// <param name="declaration">Obiekt <see cref="ITaxDeclaration"/> definiujący ustawienia dla deklaracji podatkowej</param>
        public static IResult SetTaxDeclarationDataToDocument(XmlDocument docXml, ITaxDeclaration declaration)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.SetTaxDeclarationDataToDocument");

            try
            {
                _Check();

                // No copy of docXml is made here, so whatever the parser writes into it lands in
                // the caller's document.
                result.Check(_parser.SetTaxDeclarationDataToDocument(docXml, declaration));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        #endregion
        #region Format xml
        /// <summary>
        /// Nadpisana metoda pozyskania danych xml dla dokumentu zakupu
        /// </summary>
        /// <param name="document">Obiekt <see cref="IPurchaseDocument"/> z danymi na temat dokumentu zakupu</param>
        public static IResult GetXmlDataByPurchaseDocument(IPurchaseDocument document, out XmlDocument docXml)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetXmlDataByPurchaseDocument");

            // docXml stays null whenever _Check fails or the parser throws before producing a
            // document.
            docXml = null;

            try
            {
                _Check();

                result.Check(_parser.GetXmlDataByPurchaseDocument(document, out docXml));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        /// <summary>
        /// Nadpisana metoda pozyskania danych xml dla zamówienia od klienta
        /// </summary>
        /// <param name="document">Obiekt <see cref="IForeignOrder"/> z danymi na temat zamówienia od klienta</param>
        public static IResult GetXmlDataByForeignOrder(IForeignOrder document, out XmlDocument docXml)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetXmlDataByForeignOrder");

            docXml = null;

            try
            {
                _Check();

                result.Check(_parser.GetXmlDataByForeignOrder(document, out docXml));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        /// <summary>
        /// Nadpisana metoda aktualizacji danych xml dla dokumentu zakupu
        /// </summary>
        /// <param name="document">Obiekt <see cref="IPurchaseDocument"/> z danymi na temat dokumentu zakupu</param>
        public static IResult GetUpdatedXmlDataForPurchaseDocument(IPurchaseDocument document, out XmlDocument docXml)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetUpdatedXmlDataForPurchaseDocument");

            docXml = null;

            try
            {
                _Check();

                result.Check(_parser.GetUpdatedXmlDataForPurchaseDocument(document, out docXml));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        /// <summary>
        /// Nadpisana metoda aktualizacji danych xml dla zamówienia od klienta
        /// </summary>
        /// <param name="document">Obiekt <see cref="IForeignOrder"/> z danymi na temat zamówienia od klienta</param>
        public static IResult GetUpdatedXmlDataForForeignOrder(IForeignOrder document, out XmlDocument docXml)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetUpdatedXmlDataForForeignOrder");

            docXml = null;

            try
            {
                _Check();

                result.Check(_parser.GetUpdatedXmlDataForForeignOrder(document, out docXml));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        #endregion
        #region Kontrahenci
        /// <summary>
        /// Nadpisana metoda pozyskania identyfikatora wystawcy z pliku Xml
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat wystawcy dokumentu</param>
        /// <param name="contractorId">Obiekt <see cref="IIdentifier"/> z identyfikatorami wystawcy</param>
        public static IResult GetContractorIssuerId(XmlDocument docXml, out IIdentifier contractorId)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetContractorIssuerId");

            contractorId = null;

            try
            {

                _Check();

                result.Check(_parser.GetContractorIssuerId(docXml, out contractorId));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        /// <summary>
        /// Nadpisana metoda pozyskania identyfikatora nabywcy z pliku Xml
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat nabywcy dokumentu</param>
        /// <param name="contractorId">Obiekt <see cref="IIdentifier"/> z identyfikatorami nabywcy</param>
        public static IResult GetContractorRecipientId(XmlDocument docXml, out IIdentifier contractorId)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.GetContractorRecipientId");

            contractorId = null;

            try
            {

                _Check();

                result.Check(_parser.GetContractorRecipientId(docXml, out contractorId));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        /// <summary>
        /// Nadpisana metoda uaktualnienia danych wystawcy w pliku Xml
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat wystawcy dokumentu</param>
        /// <param name="contractor">Obiekt <see cref="IRepositoryContractor"/> z danym wystawcy</param>
        public static IResult SetContractorIssuer4Document(XmlDocument docXml, IRepositoryContractor contractor)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.SetContractorIssuer4Document");

            try
            {
                _Check();

                // The caller's docXml is passed on directly, so any issuer data the parser writes
                // appears in that same document.
                result.Check(_parser.SetContractorIssuer4Document(docXml, contractor));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        /// <summary>
        /// Nadpisana metoda uaktualnienia danych nabywcy w pliku Xml
        /// </summary>
        /// <param name="docXml">Obiekt <see cref="XmlDocument"/> z danymi na temat nabywcy dokumentu</param>
        /// <param name="contractor">Obiekt <see cref="IRepositoryContractor"/> z danym nabywcy</param>
        public static IResult SetContractorRecipient4Document(XmlDocument docXml, IRepositoryContractor contractor)
        {
            CResult result = new CResult(@"DocumentsXmlDataParser.SetContractorRecipient4Document");

            try
            {
                _Check();

                // The caller's docXml is passed on directly, so any recipient data the parser
                // writes appears in that same document.
                result.Check(_parser.SetContractorRecipient4Document(docXml, contractor));
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }
        #endregion
        #endregion
        #region Utils
        /// <summary>
        /// Sprawdzenie czy wszystkie dane zostały wypełnione poprawnie
        /// </summary>
        private static void _Check()
        {
            // Only the presence of a parser is tested here. Support for ITryXmlDataParser is
            // reported separately by IsAbleToTryXML.
            if (_parser == null)
            {
                // Every public method calls _Check inside its try block, so this exception is
                // always caught and recorded in that method's result and never reaches callers of
                // this class.
                throw new Exception(@"Analizator danych Xml nie został prawidłowo zainicjalizowany");
            }
        }
        #endregion
    }
}
