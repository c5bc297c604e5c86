using System;
using System.Xml;
using Lorvomex.Common.Defs;
using Sage.PL.Documents;
using Sage.PL.ProductsServices.Invoices;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Zewnętrzny analizator danych XML dokumentów, przekazywany przez <see cref="DocumentsXmlDataParser.InitializeParser"/>.
    /// </summary>
    public interface IXmlDataParser
    {
        #region Dane podstawowe
        /// <summary>
        /// Each member reports its outcome through IResult and returns data through out parameters.
        /// The language requires an implementation to assign these before every normal return,
        /// failure included.
        /// </summary>
        IResult GetPrimaryDataForCommercialDocument(XmlDocument docXml, out Guid identifier, out string docNumber, out DateTime? issueDate);
        IResult GetPrimaryDataForOrder(XmlDocument docXml, out Guid identifier, out string docNumber, out DateTime? issueDate);
        /// <summary>
        /// Reads the identifier, number, date, and the reporting and external-document fields from
        /// one XML in a single call.
        /// </summary>
        IResult GetDataForArchiveDocument(XmlDocument docXml, out Guid identifier, out string docNumber, out DateTime? issueDate,
            out string reportingPeriodName, out string reportingYearName, out string externalDocumentNumber,
            out string externalDocumentTypeName, out string externalDocumentCharacterName);
        IResult GetInvoiceKindForCommercialDocument(XmlDocument docXml, out IIdentifier invoiceKindElementIdentifier);
        IResult GetDateOfReceiptForPurchaseDocument(XmlDocument docXml, out DateTime? dateOfReceipt);
        IResult GetDateOfReceiptForForeignOrder(XmlDocument docXml, out DateTime? dateOfReceipt);
        /// <summary>
        /// Set members have no out value; they act on the passed XML and the given object.
        /// </summary>
        IResult SetTaxDeclarationDataToDocument(XmlDocument docXml, ITaxDeclaration declaration);
        #endregion

        #region Podmioty
        IResult GetSubjectForSaleDocument(XmlDocument docXml, out IDocumentSubject docSubject);
        IResult GetSubjectForPurchaseDocument(XmlDocument docXml, out IDocumentSubject docSubject);
        IResult GetSubjectForOwnOrder(XmlDocument docXml, out IDocumentSubject docSubject);
        IResult GetSubjectForForeignOrder(XmlDocument docXml, out IDocumentSubject docSubject);
        IResult GetContractorIdForForeignOrder(XmlDocument docXml, out IIdentifier contractorId);
        IResult GetContractorIssuerId(XmlDocument docXml, out IIdentifier contractorId);
        IResult GetContractorRecipientId(XmlDocument docXml, out IIdentifier contractorId);
        /// <summary>
        /// Writes the given contractor into the passed XML, so the caller's document changes.
        /// </summary>
        IResult SetContractorIssuer4Document(XmlDocument docXml, IRepositoryContractor contractor);
        IResult SetContractorRecipient4Document(XmlDocument docXml, IRepositoryContractor contractor);
        #endregion

        #region Format xml
        /// <summary>
        /// These build XML from a document object rather than reading from XML.
        /// </summary>
        IResult GetXmlDataByPurchaseDocument(IPurchaseDocument document, out XmlDocument docXml);
        IResult GetXmlDataByForeignOrder(IForeignOrder document, out XmlDocument docXml);
        IResult GetUpdatedXmlDataForPurchaseDocument(IPurchaseDocument document, out XmlDocument docXml);
        IResult GetUpdatedXmlDataForForeignOrder(IForeignOrder document, out XmlDocument docXml);
        #endregion
    }

    /// <summary>
    /// Analizator danych XML, który pozwala sprawdzić przed importem, czy dokument zostanie poprawnie zaimportowany.
    /// </summary>
    public interface ITryXmlDataParser
    {
        /// <summary>
        /// Try members take only the XML and return no data, so a document can be checked before
        /// import without building objects.
        /// </summary>
        IResult TrySubjectForPurchaseDocument(XmlDocument docXml);
        IResult TryInvoiceKindForCommercialDocument(XmlDocument docXml);
        IResult TryDateOfReceiptForPurchaseDocument(XmlDocument docXml);
    }

    /// <summary>
    /// Analizator rozbudowanych danych XML (atrybuty KSeF, numer nadany przez kontrpartnera).
    /// </summary>
    public interface IExtendedDataXmlParser
    {
        /// <summary>
        /// Both values come back through out parameters; the outcome is reported in IResult.
        /// </summary>
        IResult GetKsefAttributes(XmlDocument xmlDocument, out KsefFeatures ksefFeatures);
        IResult GetOwnDocumentNumber(XmlDocument xmlDocument, out string ownNumber);
    }
}
