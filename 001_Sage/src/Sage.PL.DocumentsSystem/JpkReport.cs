/*
 * Represents a JPK report document whose data lives entirely in classifiable attributes under the
 * JPK reports classification. Each property getter reads one attribute by its dimension GUID and
 * converts it, and each setter writes it back. Setting any of the flags IsSent, IsConfirmed,
 * IsRejected, IsGeneratingMetadata, IsSending or IsUnsend to true also moves InternalStateId to
 * the matching status. When built from an existing document, strasznyWsadDoKonstruktora reconciles
 * the stored state with the file system and the clock, then copies the result back onto the source
 * JpkReport. The metadata helpers build candidate paths for the metadata file and pick the first
 * existing one whose XML root carries an XML-DSig Signature element.
 */
using Microsoft.Win32;
using Sage.PL.Documents;
using Sage.PL.ElectronicTaxDeclarations;
using Sage.PL.Tools;
using Lorvomex.Common.Defs;
using Lorvomex.Common.StructTree;
using Lorvomex.Common.Users;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// W związku z zasadniczą "innością" dokumentów JPK
    /// (inność w sensie wyzbycia się charakteru "on store"
    ///  -> postać definitywna powstaje z chwilą wysłania)
    /// część zachowań jest wymuszona
    /// </summary>
    public class JpkReport : DocumentOnDemand, IJpkReport
    {
        /// <summary>
        /// Builds an empty report and sets TypeId so the document is typed as a JPK report.
        /// </summary>
        public JpkReport()
            : base()
        {
            TypeId = new CIdentifier(DocumentsHierarchy.Types.Jpk.Guid);
        }

        /// <summary>
        /// Chains to the two-argument constructor with true, so building from an existing document
        /// through this overload always runs strasznyWsadDoKonstruktora before TypeId is assigned
        /// here again.
        /// </summary>
        public JpkReport(IDocument document)
            : this(document, true)
        {
            TypeId = new CIdentifier(DocumentsHierarchy.Types.Jpk.Guid);
        }

        /// <summary>
        /// The flag lets callers wrap an existing document without the reconciliation and its
        /// file-system and clock checks. TypeId is set before the reconciliation, which reads this
        /// instance's attributes once the base constructor has run.
        /// </summary>
        public JpkReport(IDocument document, bool uzyjStrasznyWsadDoKonstruktora)
            : base(document)
        {
            TypeId = new CIdentifier(DocumentsHierarchy.Types.Jpk.Guid);

            // Runs only when requested; with false the instance keeps whatever state the base
            // constructor produced.
            if (uzyjStrasznyWsadDoKonstruktora)
            {
                strasznyWsadDoKonstruktora(document);
            }
        }

        private User sentBy = new User();

        /// <summary>
        /// Reconciles the stored state of a report that is neither Sent nor Confirmed, in this
        /// order: refresh the signed metadata link, recompute the metadata status or time out
        /// metadata generation, time out sending, then mirror everything onto the source document.
        /// Each later step reads values the earlier steps may have changed, so the order matters.
        /// </summary>
        private void strasznyWsadDoKonstruktora(IDocument document)
        {
            // Null when the source is not a JpkReport; in that case the copy-back step at the end
            // is skipped and only this instance is updated.
            var jpkReport = document as JpkReport;
            // Holds this instance's monitor for the whole reconciliation, so other code locking
            // the same instance cannot interleave with these multi-attribute updates.
            lock (this)
            {
                // Sent and Confirmed reports are final, so none of their links, flags or state are
                // touched.
                if ((InternalStateId.GuidId != DocumentsHierarchy.Dictionaries.Statuses.Elements.Sent.Guid) && (InternalStateId.GuidId != DocumentsHierarchy.Dictionaries.Statuses.Elements.Confirmed.Guid))
                {
                    // The metadata-file handling applies only when Authorization is exactly
                    // "ePUAP"; the sending timeout further down applies to every authorization.
                    if (Authorization == "ePUAP")
                    {
                        // A signed file is searched for only when at least one metadata link is
                        // already known. FindSignedMetadataFilename returns an empty string when
                        // no candidate qualifies, so a stored signed link whose file vanished or
                        // lost its signature is replaced by an empty one.
                        if (!string.IsNullOrWhiteSpace(MetadataHyperLink) || !string.IsNullOrWhiteSpace(SignedMetadataHyperLink))
                        {
                            string filename = FindSignedMetadataFilename(GetPossibleMetadataFilenameList(CommonDataService.JpkSignedMetadataPath));
                            // The stored link is compared through ?? string.Empty, so a null link
                            // and an empty search result count as equal and no write happens.
                            if (!filename.Equals(SignedMetadataHyperLink ?? string.Empty))
                            {
                                SignedMetadataHyperLink = filename;
                            }
                        }
                        // While generation is flagged as running, the file checks are skipped and
                        // only the timeout below is evaluated.
                        if (!IsGeneratingMetadata)
                        {
                            // Clearing a link to a missing file makes the state computation below
                            // fall back to the empty state.
                            if (!string.IsNullOrEmpty(MetadataHyperLink) && !File.Exists(MetadataHyperLink))
                                MetadataHyperLink = string.Empty;

                            // Only the metadata states HasMetadata, HasSignedMetadata and the
                            // empty state are recomputed; any other state, such as IsSending or
                            // Rejected, is left alone. Example: state HasSignedMetadata with its
                            // metadata file deleted gives an empty link, so the state becomes
                            // Guid.Empty here.
                            if ((InternalStateId.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.HasMetadata.Guid) ||
                                (InternalStateId.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.HasSignedMetadata.Guid) ||
                                (InternalStateId.GuidId == Guid.Empty))
                                InternalStateId = new CIdentifier(string.IsNullOrEmpty(MetadataHyperLink) ? Guid.Empty : DocumentsHierarchy.Dictionaries.Statuses.Elements.HasMetadata.Guid);

                            // Runs after the step above, so a signed link wins over plain
                            // metadata. Continuing the example: if SignedMetadataHyperLink is
                            // still set, the empty state is raised back to HasSignedMetadata.
                            if ((!string.IsNullOrEmpty(SignedMetadataHyperLink)) &&
                                ((InternalStateId.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.HasMetadata.Guid) ||
                                 (InternalStateId.GuidId == Guid.Empty)))
                                InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.HasSignedMetadata.Guid);
                        }
                        else
                        {
                            // generowanie metadanych uznaje się za przerwane, jeżeli trwa zbyt długo
                            if (!LastTrySentDate.HasValue || LastTrySentDate.Value < DateTime.Now.AddMinutes(-5d))
                            {
                                // Generation counts as interrupted when LastTrySentDate is missing
                                // or more than five minutes old. Example: last try 10:00, now
                                // 10:06, cutoff 10:01, so it is interrupted. Clearing the flag
                                // does not change the state because the setter acts only on true,
                                // hence the explicit UngeneratedMetadata state on the next line.
                                IsGeneratingMetadata = false;
                                InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.UngeneratedMetadata.Guid);
                                // The ErrorDescription setter also copies this text into
                                // Description.
                                ErrorDescription = "Generowanie metadanych dla raportu JPK zostało przerwane";
                            }
                        }
                    }
                    // Sending counts as interrupted when LastTrySentDate is missing or older than
                    // one hour. Example: last try 09:00, now 10:30, cutoff 09:30, so it is
                    // interrupted. Setting IsUnsend first moves the state to IsUnsend; clearing
                    // IsSending afterwards leaves that state unchanged.
                    if (IsSending)
                    {
                        if ((!this.LastTrySentDate.HasValue) || (this.LastTrySentDate.Value < DateTime.Now.AddHours(-1d)))
                        {
                            IsUnsend = true;
                            IsSending = false;
                            ErrorDescription = "Wysyłanie raportu JPK zostało przerwane";
                        }
                    }

                    // Mirrors the reconciled values onto the source report so the caller's
                    // instance shows the same links, flags, state and error text as this one.
                    if (jpkReport != null && jpkReport != this)
                    {
                        // Taken while this instance is still locked, so the two monitors are
                        // acquired in the order this, then source.
                        lock (jpkReport)
                        {
                            // Links are written only when they differ, avoiding attribute writes
                            // when nothing changed.
                            if (jpkReport.MetadataHyperLink != MetadataHyperLink)
                                jpkReport.MetadataHyperLink = MetadataHyperLink;

                            if (jpkReport.SignedMetadataHyperLink != SignedMetadataHyperLink)
                                jpkReport.SignedMetadataHyperLink = SignedMetadataHyperLink;

                            // The state is assigned as a new CIdentifier built from this
                            // instance's state rather than as the same identifier object.
                            if (!jpkReport.InternalStateId.Equals(InternalStateId))
                                jpkReport.InternalStateId = new CIdentifier(InternalStateId);

                            // Each flag setter given true also rewrites the source's state, for
                            // example IsUnsend true sets it to IsUnsend. The state comparison is
                            // therefore repeated after the flags so the source ends with exactly
                            // this instance's state.
                            jpkReport.IsGeneratingMetadata = IsGeneratingMetadata;
                            jpkReport.IsSending = IsSending;
                            jpkReport.IsUnsend = IsUnsend;
                            // A null description reaches the source as an empty string through the
                            // setter.
                            jpkReport.ErrorDescription = ErrorDescription;
                            if (!jpkReport.InternalStateId.Equals(InternalStateId))
                                jpkReport.InternalStateId = new CIdentifier(InternalStateId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// adres URL wysłanego dokumentu, podawany podczas wysyłania dokumentu
        /// </summary>
        // DocumentOnDemand
        public string HyperLink
        {
            get
            {
                // Returns null when the attribute is absent; otherwise the stored value is
                // converted to a string with the invariant culture. Most string properties below
                // follow this same pattern.
                object hyperlink = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Hyperlink.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (hyperlink == null)
                    return null;

                return Convert.ToString(hyperlink, CultureInfo.InvariantCulture);
            }
            set
            {
                // FileName, GetMetadataFile and GetPossibleMetadataFilenameList all derive their
                // paths from this value.
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Hyperlink.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// adres URL pliku z metadanymi do wysyłania dokumentu
        /// </summary>
        //DocumentOnDemandd
        public string MetadataHyperLink
        {
            get
            {
                // Read by strasznyWsadDoKonstruktora, which clears it when the file it names no
                // longer exists.
                object hyperlinkMetadata = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.MetadataHyperLink.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (hyperlinkMetadata == null)
                    return null;

                return Convert.ToString(hyperlinkMetadata, CultureInfo.InvariantCulture);
            }
            set
            {
                // A non-empty value here makes strasznyWsadDoKonstruktora search for a signed
                // metadata file.
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.MetadataHyperLink.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// adres URL podpisanego pliku z metadanymi do wysyłania dokumentu
        /// </summary>
        // DocumentOnDemand
        public string SignedMetadataHyperLink
        {
            get
            {
                // Checked, together with MetadataHyperLink, before the signed-file search, and
                // overwritten by the search result when the two differ.
                object hyperlinkSignedMetadata = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SignedMetadataHyperLink.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (hyperlinkSignedMetadata == null)
                    return null;

                return Convert.ToString(hyperlinkSignedMetadata, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SignedMetadataHyperLink.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }
        /// <summary>
        /// sposób autoryzacji wysyłanego dokumentu
        /// </summary>
        // ISendableDocument
        public string Authorization
        {
            get
            {
                // strasznyWsadDoKonstruktora compares this value with "ePUAP" to decide whether to
                // run the metadata-file checks.
                object authorization = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Authorization.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (authorization == null)
                    return null;

                return Convert.ToString(authorization, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Authorization.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// data otrzymania informacji o przyjęciu dokumentu do systemu pocztowego urzędu
        /// </summary>
        // IUpoConfirmable
        public DateTime? ConfirmationDate
        {
            get
            {
                object confirmationDate = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ConfirmationDate.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (confirmationDate == null)
                    return null;

                // Absent means null; a stored value is converted to DateTime with the invariant
                // culture.
                return Convert.ToDateTime(confirmationDate, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ConfirmationDate.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// identyfikator pracownika, którego imieniem (jako nadawcy) został wysłany dokument
        /// </summary>
        // IDocument
        public IIdentifier SentById
        {
            get
            {
                object sentById = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentBy.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                // The attribute is stored as a raw Guid, so the unboxing cast assumes a boxed Guid
                // value; absent yields CIdentifier.Empty.
                return (sentById == null) ? CIdentifier.Empty : new CIdentifier((System.Guid)sentById);
            }
            set
            {
                // Starts from Guid.Empty, so a null or empty identifier, or an unknown user, ends
                // up storing null and clearing the attribute.
                Guid sentById = Guid.Empty;
                if (!CIdentifier.IsNullOrEmpty(value))
                {
                    // Identifiers that carry a GUID are stored directly without a user lookup.
                    if ((value.Kind & IdentifierKind.GuidIdentifier) == IdentifierKind.GuidIdentifier)
                    {
                        sentById = value.GuidId;
                    }
                    else
                    {
                        // Identifiers without a GUID are resolved through FUsers.GetUser, and the
                        // user's GUID is stored. Example: an identifier carrying only an integer
                        // id resolves to that user's GUID, or leaves Guid.Empty when no user comes
                        // back.
                        IUser user;
                        CResult.Verify(FUsers.GetUser(value, out user));
                        if (user != null)
                            sentById = user.Id.GuidId;
                    }
                }
                // Guid.Empty is written as null rather than as an empty GUID.
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentBy.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, sentById.Equals(Guid.Empty) ? null : (object)sentById);
            }
        }

        /// <summary>
        /// załączniki, które są dołączone do dokumentu podczas wysyłania
        /// </summary>
        // DocumentOnDemand
        public ICollection<IAttachment> FixedSendingAttachments
        {
            get
            {
                // Returns a new empty list on every call, so items added by a caller are never
                // kept.
                return new List<IAttachment>();
            }
        }

        /// <summary>
        /// identyfikator stanu wewnętrznego dokumentu
        /// </summary>
        // IInternalStatable
        public IIdentifier InternalStateId
        {
            get
            {
                object id = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.InternalState.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                // Any stored value that is not an IIdentifier, including absence, yields
                // CIdentifier.Empty.
                IIdentifier res = id as IIdentifier;
                if (res != null)
                    return res;

                return CIdentifier.Empty;
            }
            set
            {
                // Identifiers that carry only an integer id are given their GUID through
                // FElements.GetElementGuidFromId. The GUID is written into the passed identifier
                // object itself, so the caller's instance is modified as well.
                if (!CIdentifier.IsNullOrEmpty(value) && ((value.Kind & IdentifierKind.GuidIdentifier) == 0))
                {
                    System.Guid guid;
                    CResult.Verify(Lorvomex.Common.StructTree.Struct.FElements.GetElementGuidFromId(value.IntId, out guid));
                    value.GuidId = guid;
                }
                // An empty identifier is stored as null, which clears the state.
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.InternalState.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, CIdentifier.IsNullOrEmpty(value) ? null : value);
            }
        }

        //
        // IExternalConfirmable
        //
        /// <summary>
        /// czy dokument jest potwierdzony?
        /// </summary>
        // IExternalConfirmable
        public bool IsConfirmed
        {
            get
            {
                object isConfirmed = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsConfirmed.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (isConfirmed == null)
                    return false;

                return Convert.ToBoolean(isConfirmed, CultureInfo.InvariantCulture);
            }
            set
            {
                // W ustawianiu wartości nie bawimy się w inne wartości flag, ale ustawiamy stan, aby ustawić
                // stosowną flagę.
                if (value)
                    InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Confirmed.Guid);

                // Setting true first moves the state to Confirmed; setting false changes only the
                // flag and leaves the state as it is.
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsConfirmed.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// czy dokument jest odrzucony?
        /// </summary>
        // IExternalConfirmable
        public bool IsRejected
        {
            get
            {
                object isRejected = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsRejected.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (isRejected == null)
                    return false;

                return Convert.ToBoolean(isRejected, CultureInfo.InvariantCulture);
            }
            set
            {
                // W ustawianiu wartości nie bawimy się w inne wartości flag, ale ustawiamy stan, aby ustawić
                // stosowną flagę.
                if (value)
                    InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Rejected.Guid);

                // As with IsConfirmed, true moves the state to Rejected and false leaves the state
                // untouched.
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsRejected.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        //
        // ISendableDocumentWithEffort
        //
        /// <summary>
        /// czy wysyłanie dokumentu jest zlecone na zewnątrz systemu (zewnętrznej aplikacji)?
        /// </summary>
        // ISendableDocumentWithEffort
        public bool IsSendingCommissioned
        {
            // Mirrors IsSent; the setter ignores assignments, so this value is changed only
            // through IsSent.
            get { return IsSent; }
            set { }
        }

        //
        // ISendableDocument
        //
        /// <summary>
        /// czy dokument został wysłany?
        /// </summary>
        // ISendableDocument
        public bool IsSent
        {
            get
            {
                // Absent means false; otherwise the stored value is converted to bool with the
                // invariant culture.
                object isSentValue = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSent.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (isSentValue == null)
                    return false;

                return Convert.ToBoolean(isSentValue, CultureInfo.InvariantCulture);
            }
            set
            {
                // W ustawianiu wartości nie bawimy się w inne wartości flag, ale ustawiamy stan, aby ustawić
                // stosowną flagę.
                if (value)
                    InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Sent.Guid);

                // True moves the state to Sent, which makes strasznyWsadDoKonstruktora skip this
                // report from then on.
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSent.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        // IDocument
        /// <summary>
        /// rola - wydawca
        /// </summary>
        public IDocumentSubject Issuer
        {
            get
            {
                // Resolved from the document subjects by the Issuer role.
                return base.GetDocumentSubjectByRole(DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.Issuer.Guid);
            }
            set
            {
                base.SetDocumentSubjectByRole(value, DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.Issuer.Guid);
            }
        }

        // IDocument
        /// <summary>
        /// rola - addresat
        /// </summary>
        public IDocumentSubject Recipient
        {
            get
            {
                // Always null; assignments are discarded.
                return null;
            }
            set
            {
            }
        }

        //
        // IExternalConfirmable
        //
        /// <summary>
        /// uzasadnienie odmowy przyjęcia dokumentu do systemu docelowego
        /// </summary>
        // IExternalConfirmable
        public string RejectReason
        {
            get
            {
                object rejectReason = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.RejectReason.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (rejectReason == null)
                    return null;

                return Convert.ToString(rejectReason, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.RejectReason.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        //
        // ISendableDocument
        //
        /// <summary>
        /// data wysyłania dokumentu
        /// </summary>
        // ISendableDocument
        public DateTime? SentDate
        {
            get
            {
                object sentDate = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentDate.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                return (sentDate == null) ? default(DateTime?) : Convert.ToDateTime(sentDate, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentDate.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// data próby wysyłania
        /// </summary>
        // IResenableSendableDocument
        public DateTime? LastTrySentDate
        {
            get
            {
                object lastSentDate = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.LastSentDate.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                return (lastSentDate == null) ? default(DateTime?) : Convert.ToDateTime(lastSentDate, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.LastSentDate.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// Typ Kontroli
        /// </summary>
        // IInAirDeclaration
        public ControlType ControlType
        {
            get
            {
                object o = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ControlType.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                // Returns the stored member only when its integer value is defined in ControlType;
                // a missing or undefined value falls back to KNF. The string form is what
                // Enum.Parse reads, so a stored 2 parses as the member whose value is 2.
                if (o != null && Enum.IsDefined(typeof(ControlType), Convert.ToInt32(o)))
                    return (ControlType)Enum.Parse(typeof(ControlType), o.ToString());
                else return ControlType.KNF;
            }
            set
            {
                // Stored as short, which the getter reads back through Convert.ToInt32.
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ControlType.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, (short)value);
            }
        }

        /// <summary>
        /// Numer referencyjny
        /// </summary>
        // IInAirDeclaration
        public string ReferenceNumber
        {
            get
            {
                object o = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ReferenceNumber.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                // Null when the reference number has not been stored.
                if (o != null)
                    return Convert.ToString(o, CultureInfo.InvariantCulture);
                return null;
            }
            set { SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ReferenceNumber.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value); }
        }

        /// <summary>
        /// numer NIP podatnika
        /// </summary>
        public string TaxPayerNip
        {
            get
            {
                // Absent means null; the stored value is returned as an invariant-culture string.
                object o = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.NIP.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (o != null)
                    return Convert.ToString(o, CultureInfo.InvariantCulture);
                return null;
            }
            set { SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.NIP.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value); }
        }

        /// <summary>
        /// nazwa podatnika
        /// </summary>
        public string TaxPayerName
        {
            get
            {
                // Read from the SubjectName dimension; absent means null.
                object o = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SubjectName.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (o != null)
                    return Convert.ToString(o, CultureInfo.InvariantCulture);
                return null;
            }
            set { SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SubjectName.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value); }
        }

        // DocumentOnDemand
        /// <summary>
        /// bramka docelowa
        /// </summary>
        public GateType GateType
        {
            get
            {
                // Missing or undefined values yield default(GateType), the member with value zero.
                Object o = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.MFGateType.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (o != null)
                {
                    int gateType = Convert.ToInt32(o);
                    if (Enum.IsDefined(typeof(GateType), gateType))
                        return (GateType)Enum.Parse(typeof(GateType), o.ToString());
                }
                return default(GateType);
            }
            // Stores the enum value itself, which the getter converts back with Convert.ToInt32.
            set { SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.MFGateType.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value); }
        }

        public IDocumentSubject TaxPayer
        {
            get
            {
                // Backed by the document subject held in the TaxRemitter role.
                return base.GetDocumentSubjectByRole(DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.TaxRemitter.Guid);
            }
            set
            {
                base.SetDocumentSubjectByRole(value, DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.TaxRemitter.Guid);
            }
        }

        // JPK IsGeneratingMetadata Business Definition
        public bool IsGeneratingMetadata
        {
            get
            {
                // Absent means false.
                object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsGeneratingMetadata.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (value == null)
                    return false;

                return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
            set
            {
                // True moves the state to IsGeneratingMetadata; false leaves the state to be set
                // explicitly by the caller, as strasznyWsadDoKonstruktora does.
                if (value)
                    InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.IsGeneratingMetadata.Guid);

                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsGeneratingMetadata.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        // JPK IsSending Business Definition
        public bool IsSending
        {
            get
            {
                object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSending.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (value == null)
                    return false;

                return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
            set
            {
                // True moves the state to IsSending; strasznyWsadDoKonstruktora clears this flag
                // once an hour has passed since LastTrySentDate.
                if (value)
                    InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.IsSending.Guid);

                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSending.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }
        // JPK IsUnsend
        public bool IsUnsend
        {
            get
            {
                object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsUnsend.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (value == null)
                    return false;

                return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
            set
            {
                // True moves the state to IsUnsend; false leaves the state unchanged.
                if (value)
                    InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.IsUnsend.Guid);

                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsUnsend.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        // IJpkReport
        /// <summary>
        /// Nazwa pliku XML zapisanego na dysku
        /// </summary>
        public string FileName
        {
            get
            {
                // Drops the directory and the extension of HyperLink; a null link yields null.
                // Example: HyperLink "C:\jpk\raport.xml" gives "raport".
                return Path.GetFileNameWithoutExtension(HyperLink);
            }
        }

        /// <summary>
        /// data powstania dokumentu
        /// </summary>
        public DateTime? CreatedDate
        {
            get
            {
                object createdDate = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.CreatedDate.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                // Absent means null; otherwise an invariant-culture DateTime conversion.
                return (createdDate == null) ? default(DateTime?) : Convert.ToDateTime(createdDate, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.CreatedDate.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// bieżąca skrócona nazwa formularza
        /// </summary>
        public string FormCode
        {
            get
            {
                object formCode = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.FormCode.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (formCode == null)
                    return null;

                // Absent means null; otherwise the stored value is returned as a string.
                return Convert.ToString(formCode, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.FormCode.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// kod systemu, który utworzył dokument
        /// </summary>
        public string SystemCode
        {
            get
            {
                // Read from the JPKSystemCode dimension; absent means null.
                object systemCode = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.JPKSystemCode.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (systemCode == null)
                    return null;

                return Convert.ToString(systemCode, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.JPKSystemCode.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// wersja formularza
        /// </summary>
        public short FormVariant
        {
            get
            {
                object formVariant = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.FormVariant.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (formVariant == null)
                    return 0;

                // Absent means 0; otherwise converted to short with the invariant culture.
                return Convert.ToInt16(formVariant, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.FormVariant.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// data od
        /// </summary>
        public DateTime? FromDate
        {
            get
            {
                object fromDate = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.FromDate.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                // Absent means null; otherwise an invariant-culture DateTime conversion.
                return (fromDate == null) ? default(DateTime?) : Convert.ToDateTime(fromDate, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.FromDate.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// moduł systemu ERP
        /// </summary>
        public string Module
        {
            get
            {
                object module = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Module.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (module == null)
                    return null;

                // Absent means null; otherwise the stored value is returned as a string.
                return Convert.ToString(module, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Module.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// cel złożenia formularza
        /// </summary>
        public FormSubmittingPurpose SubmittingPurpose
        {
            get
            {
                object o = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SubmittingPurpose.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                // A missing or undefined value falls back to FormSubmittingPurpose.Sending; the
                // setter stores the value as short.
                if (o != null && Enum.IsDefined(typeof(FormSubmittingPurpose), Convert.ToInt32(o)))
                    return (FormSubmittingPurpose)Enum.Parse(typeof(FormSubmittingPurpose), o.ToString());
                return FormSubmittingPurpose.Sending;
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SubmittingPurpose.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, (short)value);
            }
        }

        /// <summary>
        /// data do
        /// </summary>
        public DateTime? ToDate
        {
            get
            {
                object toDate = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ToDate.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                // Absent means null; otherwise an invariant-culture DateTime conversion.
                return (toDate == null) ? default(DateTime?) : Convert.ToDateTime(toDate, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ToDate.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        /// <summary>
        /// Zwraca lub ustawia UPO dokumentu.
        /// </summary>
        public IAttachment Upo
        {
            get
            {
                // Backed by the attachment whose content type is Upo.
                return base.GetAttachmentByContentType(DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.Upo.Guid);
            }
            set
            {
                base.SetAttachmentByContentType(value, DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.Upo.Guid);
            }
        }

        /// <summary>
        /// kod błędu
        /// </summary>
        public int ErrorCode
        {
            get
            {
                object val = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ErrorCode.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                // The unboxing cast expects a boxed int; absent means 0.
                return (val == null) ? 0 : (int)val;
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ErrorCode.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }

        public string ErrorDescription
        {
            get
            {
                object error = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ErrorDescription.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
                if (error == null)
                    return null;

                return Convert.ToString(error, CultureInfo.InvariantCulture);
            }
            set
            {
                // Null becomes empty, so Description and the attribute never receive null.
                // Description gets the full text, while the attribute keeps at most the first 200
                // characters. Example: a 250-character message stays whole in Description and is
                // cut to 200 characters in the attribute.
                if (value == null)
                    value = string.Empty;

                Description = value;
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ErrorDescription.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value.Substring(0, (value.Length > 200 ? 200 : value.Length)));
            }
        }

        public short? Sequence
        {
            get
            {
                // Unboxed straight to short?, so absence yields null and a stored value must be a
                // boxed short.
                return (short?)GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Sequence.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Sequence.Guid, DocumentsHierarchy.Classifications.JpkReports.Guid, value);
            }
        }


        #region Metadata files

        /// <summary>
        /// Pobranie nazwy pliku z metadanymi.
        /// </summary>
        /// <returns></returns>
        public string GetMetadataFile()
        {
            // Appends "_metadata.xml" to FileName; Path.Combine with a single argument returns it
            // unchanged. Example: "raport" gives "raport_metadata.xml", and a null HyperLink gives
            // "_metadata.xml".
            return (Path.Combine(FileName + "_metadata.xml"));
        }
        /// <summary>
        /// Collects candidate metadata paths: the stored signed link, the given signed-metadata
        /// folder, a folder read from the current user's Explorer Shell Folders key, Downloads
        /// under the home path, the stored metadata link, the JPK file's folder, Desktop and
        /// Documents. The HashSet collapses duplicate paths.
        /// </summary>
        public List<string> GetPossibleMetadataFilenameList(string signedMetadataDocumentsPath)
        {
            HashSet<string> metadataFilenameList = new HashSet<string>();
            metadataFilenameList.Add(SignedMetadataHyperLink);

            string metadataFile = GetMetadataFile();
            metadataFilenameList.Add(Path.Combine(signedMetadataDocumentsPath, metadataFile));

            // The registry value falls back to an empty string when the named value is absent;
            // combining an empty base yields the bare file name, which is removed at the end.
            string path = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "{374DE290-123F-4565-9164-39C4925E467B}", String.Empty).ToString();
            metadataFilenameList.Add(Path.Combine(path, metadataFile));

            // The home directory is built from the HOMEDRIVE and HOMEPATH environment variables,
            // with Downloads appended.
            path = Path.Combine(Environment.ExpandEnvironmentVariables("%HOMEDRIVE%%HOMEPATH%"), "Downloads");
            metadataFilenameList.Add(Path.Combine(path, metadataFile));

            metadataFilenameList.Add(MetadataHyperLink);

            // Guarded because the JPK file's directory can only be taken from a non-empty
            // HyperLink.
            if (!string.IsNullOrEmpty(HyperLink))
            {
                metadataFilenameList.Add(Path.Combine(Path.GetDirectoryName(HyperLink), metadataFile));
            }

            metadataFilenameList.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), metadataFile));
            metadataFilenameList.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), metadataFile));
            // Drops the null or empty links and the bare file name, so no relative path resolved
            // against the current directory is ever probed.
            metadataFilenameList.Remove(null);
            metadataFilenameList.Remove(string.Empty);
            metadataFilenameList.Remove(metadataFile);
            return metadataFilenameList.ToList();
        }

        /// <summary>
        /// Tries the candidates in list order and returns the first existing file whose root
        /// element has a direct ds:Signature child; returns an empty string when none qualifies.
        /// </summary>
        public static string FindSignedMetadataFilename(List<string> metadataFilenameList)
        {
            string filename = string.Empty;
            foreach (string metadataFilenameItem in metadataFilenameList)
            {
                // Any exception while checking or parsing a candidate, such as an unreadable file
                // or malformed XML, just skips it and moves on to the next.
                try
                {
                    if (File.Exists(metadataFilenameItem))
                    {
                        XmlDocument xmlDocument = new XmlDocument();
                        // With no resolver, loading does not fetch external resources referenced
                        // by the file.
                        xmlDocument.XmlResolver = null;
                        xmlDocument.Load(metadataFilenameItem);
                        XmlNamespaceManager namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                        namespaceManager.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
                        // Only a Signature element directly under the root counts; one nested
                        // deeper is not found by this query.
                        XmlNode node = xmlDocument.DocumentElement.SelectSingleNode("ds:Signature", namespaceManager);
                        if (node != null)
                        {
                            filename = metadataFilenameItem;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // Empty string when nothing matched, which strasznyWsadDoKonstruktora then stores as
            // the signed link if it differs.
            return filename;
        }

        #endregion Metadata files
    }
}
