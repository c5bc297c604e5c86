/*
 * Declares the contracts for documents in the documents system. Small capability interfaces
 * (internal and external state, sending, signing, confirmation by the recipient, import) are
 * combined into the concrete document interfaces, all of which build on IDocument. Because of
 * this, a caller can test any document for one capability, such as ISendableDocument, without
 * knowing its full kind. Alongside sit a plain KsefFeatures holder for the Ksef values, resource
 * strings, the JPKVAT7PreiodKind enum, and attachment content type Guids re-exposed from
 * Sage.PL.Documents under this namespace.
 */
using System;
using System.Collections.Generic;
using Lorvomex.Common.Defs;
using Sage.PL.Documents;

namespace Sage.PL.DocumentsSystem
{
    #region Stany i cechy dokumentów

    /// <summary>Dokument posiadający stan wewnętrzny.</summary>
    public interface IInternalStatable
    {
        /// <summary>Identyfikator stanu wewnętrznego.</summary>
        IIdentifier InternalStateId { get; set; }
    }

    /// <summary>Dokument posiadający stan zewnętrzny.</summary>
    public interface IExternalStatable
    {
        /// <summary>Identyfikator stanu zewnętrznego.</summary>
        IIdentifier ExternalStateId { get; set; }
    }

    /// <summary>Dokument wysyłany.</summary>
    public interface ISendableDocument
    {
        /// <summary>
        /// The flag, the sender id and the nullable date are independent properties. Any
        /// consistency between them, for example SentDate staying null while IsSent is false, is
        /// left to the implementing class.
        /// </summary>
        bool IsSent { get; set; }
        IIdentifier SentById { get; set; }
        DateTime? SentDate { get; set; }
    }

    /// <summary>Dokument podpisywany.</summary>
    public interface ISignableDocument
    {
        /// <summary>
        /// Two separate IAttachment slots let the content to be signed and the signed result be
        /// held at the same time. IsSigned and SignedById are plain properties and are not derived
        /// from either attachment.
        /// </summary>
        bool IsSigned { get; set; }
        IIdentifier SignedById { get; set; }
        IAttachment SignableXmlContent { get; set; }
        IAttachment SignedContent { get; set; }
    }

    /// <summary>Dokument potwierdzany lub odrzucany przez odbiorcę.</summary>
    public interface IExternalConfirmable
    {
        /// <summary>
        /// IsConfirmed and IsRejected are two flags rather than one state, so the interface alone
        /// does not stop both from being true. RejectReason and the nullable ConfirmationDate are
        /// likewise set independently.
        /// </summary>
        bool IsConfirmed { get; set; }
        bool IsRejected { get; set; }
        string RejectReason { get; set; }
        DateTime? ConfirmationDate { get; set; }
    }

    /// <summary>Dokument importowany spoza programu.</summary>
    public interface IImportableDocument
    {
        /// <summary>
        /// Only interfaces that inherit this one carry the flag: IPurchaseDocument and
        /// IForeignOrder do, while ISaleDocument and IOwnOrder do not.
        /// </summary>
        bool IsFromOutside { get; set; }
    }

    #endregion

    #region Dokumenty handlowe

    /// <summary>Dokument handlowy.</summary>
    public interface ICommercialDocument : IDocument
    {
        /// <summary>
        /// Sale and purchase documents both inherit these members, so code that needs only the
        /// kind, the electronic flag or the two invoice attachments can accept ICommercialDocument.
        /// </summary>
        IIdentifier KindId { get; set; }
        bool IsElectronic { get; set; }
        IAttachment Invoice { get; set; }
        IAttachment InvoiceData { get; set; }
    }

    /// <summary>Dokument sprzedaży.</summary>
    public interface ISaleDocument : ICommercialDocument, IInternalStatable, IExternalStatable, ISendableDocument, ISignableDocument, IExternalConfirmable
    {
        /// <summary>
        /// One sale document object answers to six interfaces, and its IsRejected comes from
        /// IExternalConfirmable. IsCanceled has only a getter, so callers holding this interface
        /// can read it but not set it. The four Ksef members repeat those of KsefFeatures and
        /// IPurchaseDocument.
        /// </summary>
        IDocumentSubject Recipient { get; set; }
        bool IsDelivered { get; set; }
        bool IsCanceled { get; }
        short? KsefStatus { get; set; }
        string KsefNumber { get; set; }
        DateTime? KsefIssueDate { get; set; }
        string EArchiveGuid { get; set; }
    }

    /// <summary>Dokument zakupu.</summary>
    public interface IPurchaseDocument : ICommercialDocument, IInternalStatable, IExternalStatable, IImportableDocument
    {
        /// <summary>
        /// IsAccepted and IsRejected are declared here because IPurchaseDocument does not inherit
        /// IExternalConfirmable. As a result, a purchase document fails a type test for that
        /// interface.
        /// </summary>
        IDocumentSubject Issuer { get; set; }
        DateTime? ReceivedDate { get; set; }
        bool IsVerified { get; set; }
        bool IsAccepted { get; set; }
        bool IsRejected { get; set; }
        bool IsRecipientIssued { get; set; }
        string OwnDocumentNumber { get; set; }
        short? KsefStatus { get; set; }
        string KsefNumber { get; set; }
        DateTime? KsefIssueDate { get; set; }
        string EArchiveGuid { get; set; }
    }

    #endregion

    #region Zamówienia

    /// <summary>Zamówienie od klienta.</summary>
    public interface IForeignOrder : IDocument, IInternalStatable, IImportableDocument
    {
        /// <summary>
        /// These members mirror the acceptance members of IPurchaseDocument, but the two interfaces
        /// are unrelated. A foreign order therefore cannot be passed where an IPurchaseDocument is
        /// expected.
        /// </summary>
        IDocumentSubject Issuer { get; set; }
        DateTime? ReceivedDate { get; set; }
        bool IsAccepted { get; set; }
        bool IsRejected { get; set; }
        IAttachment OrderData { get; set; }
    }

    /// <summary>Zamówienie własne.</summary>
    public interface IOwnOrder : IDocument, IExternalStatable, ISendableDocument, IExternalConfirmable
    {
        /// <summary>
        /// Like ISaleDocument, this takes sending and confirmation from the shared interfaces, but
        /// it has neither signing nor internal state.
        /// </summary>
        IDocumentSubject Recipient { get; set; }
        bool IsDelivered { get; set; }
    }

    #endregion

    #region Pozostałe dokumenty

    /// <summary>Umowa na przesyłanie faktur elektronicznych.</summary>
    public interface ISendingInvoicesAgreement : IDocument, ISendableDocument, ISignableDocument
    {
    }

    /// <summary>Deklaracja podatkowa.</summary>
    public interface ITaxDeclaration : IDocument
    {
        /// <summary>
        /// Year is int while FormVariant and Month are short. The types put no range on them, so
        /// any bounds checks belong to implementers.
        /// </summary>
        string FormCode { get; set; }
        short FormVariant { get; set; }
        int Year { get; set; }
        short Month { get; set; }
        string TaxOfficeCode { get; set; }
        IAttachment OriginalContent { get; set; }
    }

    /// <summary>Deklaracja podatkowa ze stanem i datą utworzenia.</summary>
    public interface ITaxDeclaration2 : ITaxDeclaration, IInternalStatable
    {
        /// <summary>
        /// Extending ITaxDeclaration means code written against the older interface still accepts
        /// these declarations. A null CreatedDate means no creation date is recorded.
        /// </summary>
        DateTime? CreatedDate { get; set; }
    }

    /// <summary>Deklaracja ZUS.</summary>
    public interface IZusDeclaration : IDocument
    {
    }

    /// <summary>Dokument nieznanego formatu.</summary>
    public interface IUnknownDocument : IDocument
    {
    }

    /// <summary>Sprawozdanie JPK.</summary>
    public interface IJpkReport : IDocument
    {
        /// <summary>
        /// IsSent and IsConfirmed are declared directly instead of inheriting ISendableDocument or
        /// IExternalConfirmable. A JPK report therefore has no sender, send date or rejection
        /// members, and type tests for those interfaces do not match it.
        /// </summary>
        bool IsSent { get; set; }
        bool IsConfirmed { get; set; }
    }

    /// <summary>Sprawozdanie JPK_V7.</summary>
    public interface IJpkVat7Report : IJpkReport
    {
        /// <summary>
        /// The interface lets these two flags be true together.
        /// </summary>
        bool ContainsDeclaration { get; set; }
        bool ContainsEvidence { get; set; }
    }

    #endregion

    /// <summary>Atrybuty KSeF dokumentu.</summary>
    public class KsefFeatures
    {
        /// <summary>Status dokumentu w KSeF.</summary>
        public short? KsefStatus { get; set; }

        /// <summary>Numer KSeF.</summary>
        public string KsefNumber { get; set; }

        /// <summary>Data nadania numeru KSeF.</summary>
        public DateTime? KsefIssueDate { get; set; }

        /// <summary>GUID dokumentu w e-Archiwum.</summary>
        public string EArchiveGuid { get; set; }
    }

    /// <summary>Napisy zasobów systemu dokumentów.</summary>
    internal static class Resources
    {
        /// <summary>
        /// There are six completion captions, one each for sale, purchase, foreign order,
        /// agreement, tax and Zus documents. IOwnOrder, IUnknownDocument and the JPK reports have
        /// none. Being internal const, the strings are visible only inside this assembly.
        /// </summary>
        internal const string CompleteSaleDocument = "Kompletowanie dokumentu sprzedaży";
        internal const string CompletePurchaseDocument = "Kompletowanie dokumentu zakupu";
        internal const string CompleteForeignOrder = "Kompletowanie zamówienia od klienta";
        internal const string CompleteSendingInvoicesAgreement = "Kompletowanie umowy na przesyłanie faktur";
        internal const string CompleteTaxDeclaration = "Kompletowanie deklaracji podatkowej";
        internal const string CompleteZusDeclaration = "Kompletowanie deklaracji ZUS";
    }
}

namespace Sage.PL.DocumentsSystem.Definitions
{
    /// <summary>Rodzaj okresu JPK_V7.</summary>
    public enum JPKVAT7PreiodKind
    {
        /// <summary>Miesiąc.</summary>
        Month = 0,
        /// <summary>Kwartał.</summary>
        Quarter = 1
    }
}

namespace Sage.PL.DocumentsSystem.PredefinedResources.Dictionaries
{
    /// <summary>Rodzaje załączników, których używa system dokumentów (te same co w platformie dokumentów).</summary>
    public static class AttachmentContentTypes
    {
        /// <summary>
        /// Each nested class copies the Guid found at the same path under Sage.PL.Documents.
        /// Reading a field here first initializes the source class, and because Guid is a value
        /// type the field holds its own copy.
        /// </summary>
        public static class Elements
        {
            public static class DocumentData
            {
                public static readonly System.Guid Guid = Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid;
            }

            public static class DocumentVisualisation
            {
                /// <summary>
                /// The field is static readonly, so after type initialization it keeps the value it
                /// copied.
                /// </summary>
                public static readonly System.Guid Guid = Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentVisualisation.Guid;
            }

            public static class FixedContractorSendContent
            {
                /// <summary>
                /// This follows the same pattern as the two entries above. To add an entry, repeat
                /// it with the matching Sage.PL.Documents path.
                /// </summary>
                public static readonly System.Guid Guid = Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.FixedContractorSendContent.Guid;
            }
        }
    }
}

namespace Sage.PL.DocumentsSystem.Utils.BasicOperations
{
}
