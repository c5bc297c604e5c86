/*
 * Models a sale document whose properties are kept as classifiable attribute values in the base
 * document, each keyed by a dimension GUID plus the sale-documents classification GUID. Six helper
 * objects (kind, signed-by user, sent-by user, and internal, external and canceling state) hold
 * the matching identifiers, and each is loaded only when its Complete method runs. The status
 * flags and ExternalStateId drive each other. The public flag setters push an external state, and
 * the ExternalStateId setter calls PopulatePropertiesByExtState, which sets the matching flag
 * through a private accessor so the chain stops there. Identifiers that carry no GUID are resolved
 * to one before they are stored.
 */
using System;
using Lorvomex.Common.Defs;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Koszyk dokumentu sprzeda¿y.
    /// </summary>
    public class SaleDocument : CommercialDocument, ISaleDocument
    {
        #region Fields

        /// <summary>
        /// First of six helper objects, each created here so the field is never null. Its Id is
        /// kept in step with the matching attribute by the id setters or the copy constructor, and
        /// its data is loaded by the matching Complete method.
        /// </summary>
        private DocumentKind kind = new DocumentKind();
        /// <summary>
        /// Helper for the signing user; its Id is written by SignedById and its data is read by
        /// SignedBy once CompleteSignedBy has run.
        /// </summary>
        private Sage.PL.Documents.User signedBy = new Sage.PL.Documents.User();
        /// <summary>
        /// Helper for the sending user; its Id is written by SentById and its data is read by
        /// SentBy once CompleteSentBy has run.
        /// </summary>
        private Sage.PL.Documents.User sentBy = new Sage.PL.Documents.User();
        /// <summary>
        /// Helper for the internal state; its Id is written by InternalStateIdOwn.
        /// </summary>
        private Sage.PL.Documents.DocumentState internalState = new Sage.PL.Documents.DocumentState();
        /// <summary>
        /// Helper for the external state; its Id is written by ExternalStateIdOwn.
        /// </summary>
        private Sage.PL.Documents.DocumentState externalState = new Sage.PL.Documents.DocumentState();
        /// <summary>
        /// Helper for the canceling state; its Id is written by CancelingStateId.
        /// </summary>
        private Sage.PL.Documents.DocumentState cancelingState = new Sage.PL.Documents.DocumentState();

        #endregion

        #region Constructors

        /// <summary>
        /// Konstruuje now¹ instancjê na potrzeby nowych dokumentów w bazie.
        /// </summary>
        public SaleDocument() : base()
        {
            // Marks the instance with the sale-documents type, which is the same type the copy
            // constructor insists on.
            this.TypeId = new CIdentifier(DocumentsSystem.DocumentsHierarchy.Types.Own.SaleDocuments.Guid);
            // The private accessors write false straight into the attributes. This bypasses the
            // public setters, which could push an external state, and stores explicit values that
            // the getters also return for absent attributes.
            this.IsSignedOwn = false;
            this.IsSentOwn = false;
            this.IsCanceled = false;
        }

        /// <summary>
        /// Konstruuje now¹ instancjê na potrzeby wyci¹gania za³¹czników dokumentów.
        /// </summary>
        /// <param name="document">Oryginalny koszyk.</param>
        public SaleDocument(Sage.PL.Documents.IDocument document) : base(document)
        {
            // The source's type id may carry only a non-GUID part. In that case the GUID-bearing
            // DocumentsType.Id is used, if available, so the comparison below can match the
            // sale-documents GUID.
            IIdentifier typeId = document.TypeId;
            if (!CIdentifier.IsNullOrEmpty(typeId) && (typeId.Kind & EIdentifierKind.GuidId) != EIdentifierKind.GuidId && this.DocumentsType != null)
            {
                typeId = this.DocumentsType.Id;
            }

            // Rejects any source whose type is empty or is not sale documents. The message uses
            // the document Id, or the empty identifier when the Id is missing.
            if (CIdentifier.IsNullOrEmpty(typeId) || !typeId.Equals(new CIdentifier(DocumentsSystem.DocumentsHierarchy.Types.Own.SaleDocuments.Guid)))
                throw new System.ArgumentException(Lorvomex.Common.Defs.SCTUtility.FormatString(ExceptionsRes.IsNotSaleDocument, CIdentifier.IsNullOrEmpty(document.Id) ? CIdentifier.Empty : document.Id, "document"));

            // When the source is already a SaleDocument, its helpers are copied with CopyFrom, so
            // any data they had already loaded comes along. Control then returns early.
            SaleDocument saleDocument = document as SaleDocument;
            if (saleDocument != null)
            {
                this.kind.CopyFrom(saleDocument.kind);
                this.signedBy.CopyFrom(saleDocument.signedBy);
                this.sentBy.CopyFrom(saleDocument.sentBy);
                this.internalState.CopyFrom(saleDocument.internalState);
                this.externalState.CopyFrom(saleDocument.externalState);
                this.cancelingState.CopyFrom(saleDocument.cancelingState);

                return;
            }

            // For any other document, each helper receives only its Id, read back through this
            // instance's attribute getters after the base constructor has run. The data behind
            // each Id is loaded later by the Complete methods.
            this.kind.Id = this.KindId;
            this.signedBy.Id = this.SignedById;
            this.sentBy.Id = this.SentById;
            this.internalState.Id = this.InternalStateId;
            this.externalState.Id = this.ExternalStateId;
            this.cancelingState.Id = this.CancelingStateId;
        }

        /// <summary>
        /// Konstruuje now¹ instancjê na potrzeby wyci¹gania za³¹czników dokumentów.
        /// </summary>
        /// <param name="document">Oryginalny koszyk.</param>
        public SaleDocument(ISaleDocument document) : this((Sage.PL.Documents.IDocument)document) { }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// Overrides only the getter, which returns the base value unchanged.
        /// </summary>
        public override IIdentifier TypeId
        {
            get { return base.TypeId; }
        }

        /// <summary>
        /// Reads the InvoiceKind attribute. It returns CIdentifier.Empty, never null, when the
        /// attribute is missing or holds something that is not an IIdentifier.
        /// </summary>
        public override IIdentifier KindId
        {
            get
            {
                var id = this.GetClassifiableDocumentAttributeValue(
                    DocumentsSystem.DocumentsHierarchy.Dimensions.InvoiceKind.Guid,
                    DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid) as IIdentifier;

                if (id != null)
                {
                    return id;
                }
                else
                {
                    return CIdentifier.Empty;
                }
            }
            set
            {
                // An identifier without a GUID part is resolved from its integer id through the
                // element lookup, whose result goes to CResult.Verify. The GUID is then written
                // into the passed identifier object itself, so the caller's object changes too.
                if (!CIdentifier.IsNullOrEmpty(value) && (value.Kind & EIdentifierKind.GuidId) != EIdentifierKind.GuidId)
                {
                    Guid guid;
                    CResult.Verify(Lorvomex.Common.StructTree.Struct.FElements.GetElementGuidFromId(value.IntId, out guid));
                    value.GuidId = guid;
                }

                // An empty identifier is stored as null, so clearing the kind clears the
                // attribute.
                this.SetClassifiableDocumentAttributeValue(
                    DocumentsSystem.DocumentsHierarchy.Dimensions.InvoiceKind.Guid,
                    DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid,
                    CIdentifier.IsNullOrEmpty(value) ? null : value);

                // Keeps the kind helper on the same Id; Kind reflects the new value only after
                // CompleteKind.
                this.kind.Id = value;
            }
        }

        /// <summary>
        /// Returns the loaded element of the kind helper, so it depends on CompleteKind having run.
        /// </summary>
        public Lorvomex.Common.StructTree.Struct.IElement Kind
        {
            get { return this.kind.ObjectData; }
        }

        /// <summary>
        /// The setter writes an external state when the value changes, and also every time false is
        /// set. For example, switching true to false stores Paper, and PopulatePropertiesByExtState
        /// then clears the rejected, confirmed, signed, sent and electronic flags. Switching false
        /// to true stores Electronic, which sets the electronic flag before the last line sets it
        /// again.
        /// </summary>
        public override bool IsElectronic
        {
            get
            {
                return IsElectronicOwn;
            }
            set
            {
                if (value != IsElectronicOwn || value == false)
                {
                    ExternalStateId = new CIdentifier(value ? DocumentsHierarchy.Dictionaries.Statuses.Elements.Electronic.Guid : DocumentsHierarchy.Dictionaries.Statuses.Elements.Paper.Guid);
                }
                IsElectronicOwn = value;
            }
        }

        /// <summary>
        /// Reads and writes the IsElectronic attribute directly, with no external-state side
        /// effect; a missing value reads as false. PopulatePropertiesByExtState uses it so that it
        /// does not call back into the external-state setter.
        /// </summary>
        private bool IsElectronicOwn
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsElectronic.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsElectronic.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }


        /// <summary>
        /// Null while the signing user is not loaded or not set.
        /// </summary>
        public string SignedByName
        {
            get { return (this.SignedBy != null ? this.SignedBy.LoginName : null); }
        }

        /// <summary>
        /// Available only after CompleteSignedBy has loaded the user for SignedById.
        /// </summary>
        public Lorvomex.Common.Users.IUser SignedBy
        {
            get { return signedBy.ObjectData; }
        }

        /// <summary>
        /// Null while the sending user is not loaded or not set.
        /// </summary>
        public string SentByName
        {
            get { return (this.SentBy != null ? this.SentBy.LoginName : null); }
        }

        public Lorvomex.Common.Users.IUser SentBy
        {
            get { return sentBy.ObjectData; }
        }


        /// <summary>
        /// The setter first resolves a non-GUID identifier, then applies the accounting rules. The
        /// value must not be null, because its GuidId is read directly below.
        /// </summary>
        public override IIdentifier InternalStateId
        {
            get
            {
                return this.InternalStateIdOwn;
            }
            set
            {
                if (!CIdentifier.IsNullOrEmpty(value) && (value.Kind & EIdentifierKind.GuidId) != EIdentifierKind.GuidId)
                {
                    Guid guid;
                    CResult.Verify(Lorvomex.Common.StructTree.Struct.FElements.GetElementGuidFromId(value.IntId, out guid));
                    value.GuidId = guid;
                }

                IIdentifier internalState = null;
                // AccountAssigned cannot overwrite AccountPosted or FKBuffer. For example, with
                // AccountPosted stored, setting AccountAssigned returns and leaves the state
                // unchanged.
                if (value.GuidId == DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.AccountAssigned.Guid)
                {
                    if (InternalStateIdOwn.GuidId == DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.AccountPosted.Guid ||
                            InternalStateIdOwn.GuidId == DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.FKBuffer.Guid)
                        return;
                }
                else if (value.GuidId != DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.AccountPosted.Guid &&
                         value.GuidId != DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.FKBuffer.Guid)
                {
                    foreach (var attachment in this.Attachments)
                    {
                        if (attachment.ContentType.Id.GuidId == DocumentsSystem.DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.AccountingData.Guid)
                        {
                            internalState = new CIdentifier(DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.AccountAssigned.Guid);
                            break;
                        }
                    }
                }

                // Stores the substituted AccountAssigned when one was chosen, and the given value
                // otherwise. AccountPosted and FKBuffer always pass through as given.
                this.InternalStateIdOwn = internalState ?? value;
            }
        }

        /// <summary>
        /// Raw access to the InternalState attribute. It returns CIdentifier.Empty when the
        /// attribute is absent, and its setter stores empty as null and keeps the internalState
        /// helper on the same Id.
        /// </summary>
        private IIdentifier InternalStateIdOwn
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.InternalState.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                IIdentifier id = value as IIdentifier;

                if (id != null)
                {
                    return id;
                }
                else
                {
                    return CIdentifier.Empty;
                }
            }
            set
            {
                if (!CIdentifier.IsNullOrEmpty(value) && (value.Kind & EIdentifierKind.GuidId) != EIdentifierKind.GuidId)
                {
                    Guid guid;
                    CResult.Verify(Lorvomex.Common.StructTree.Struct.FElements.GetElementGuidFromId(value.IntId, out guid));
                    value.GuidId = guid;
                }

                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.InternalState.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid,
                    CIdentifier.IsNullOrEmpty(value) ? null : value);

                this.internalState.Id = value;
            }
        }

        /// <summary>
        /// True only for a basket whose internal state is set and is neither FKBuffer nor
        /// AccountPosted. For example, a basket in AccountAssigned gives true, while one with no
        /// internal state gives false.
        /// </summary>
        public bool Possible2Remove()
        {
            bool retVal =
                   this.Composition == Sage.PL.Documents.DocumentComposition.Basket &&
                   this.InternalStateId.GuidId != Guid.Empty &&
                   this.InternalStateId.GuidId != DocumentsHierarchy.Dictionaries.Statuses.Elements.FKBuffer.Guid &&
                   this.InternalStateId.GuidId != DocumentsHierarchy.Dictionaries.Statuses.Elements.AccountPosted.Guid;

            return retVal;
        }

        /// <summary>
        /// Exposes the helper object, which carries loaded state data only after
        /// CompleteInternalState.
        /// </summary>
        public Sage.PL.Documents.IState InternalState
        {
            get { return this.internalState; }
        }

        /// <summary>
        /// The setter compares the stored and new identifiers with the != operator. When they
        /// differ, it stores the new one first and then lets PopulatePropertiesByExtState set the
        /// matching flag, passing Guid.Empty for null.
        /// </summary>
        public override IIdentifier ExternalStateId
        {
            get
            {
                return ExternalStateIdOwn;
            }
            set
            {
                if (ExternalStateIdOwn != value)
                {
                    ExternalStateIdOwn = value;
                    PopulatePropertiesByExtState(value != null ? value.GuidId : Guid.Empty);
                }
            }
        }

        /// <summary>
        /// Raw access to the ExternalState attribute. It resolves non-GUID identifiers, stores
        /// empty as null and keeps the externalState helper on the same Id, without touching any
        /// flag.
        /// </summary>
        private IIdentifier ExternalStateIdOwn
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.ExternalState.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                IIdentifier id = value as IIdentifier;

                if (id != null)
                {
                    return id;
                }
                else
                {
                    return CIdentifier.Empty;
                }
            }
            set
            {
                if (!CIdentifier.IsNullOrEmpty(value) && (value.Kind & EIdentifierKind.GuidId) != EIdentifierKind.GuidId)
                {
                    Guid guid;
                    CResult.Verify(Lorvomex.Common.StructTree.Struct.FElements.GetElementGuidFromId(value.IntId, out guid));
                    value.GuidId = guid;
                }

                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.ExternalState.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid,
                    CIdentifier.IsNullOrEmpty(value) ? null : value);

                this.externalState.Id = value;
            }
        }

        /// <summary>
        /// Exposes the helper object, which carries loaded state data only after
        /// CompleteExternalState.
        /// </summary>
        public Sage.PL.Documents.IState ExternalState
        {
            get { return this.externalState; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Adds nothing to the base text.
        /// </summary>
        public override string ToString() //for debugging purpose
        {
            return base.ToString();
        }

        /// <summary>
        /// Maps an external state GUID to its flag and sets that flag only if it is not already
        /// set. It writes through the private accessors, so the public setters, which would write
        /// ExternalStateId again, are not re-entered. GUIDs outside the listed states, including
        /// Guid.Empty, change nothing.
        /// </summary>
        void PopulatePropertiesByExtState(Guid guid)
        {
            if (guid == DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.Rejected.Guid)
            {
                if (!this.IsRejected)
                {
                    this.IsRejectedOwn = true;
                    return;
                }
            }
            else if (guid == DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.Confirmed.Guid)
            {
                if (!this.IsConfirmed)
                {
                    this.IsConfirmedOwn = true;
                    return;
                }

            }
            else if (guid == DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.Delivered.Guid)
            {
                if (!this.IsDelivered)
                {
                    this.IsDeliveredOwn = true;
                    return;
                }

            }
            else if (guid == DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.Sent.Guid)
            {
                if (!this.IsSent)
                {
                    this.IsSentOwn = true;
                    return;
                }
            }
            else if (guid == DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.Signed.Guid)
            {
                if (!this.IsSigned)
                {
                    this.IsSignedOwn = true;
                    return;
                }
            }
            else if (guid == DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.Electronic.Guid)
            {
                // IsElectronic only reads IsElectronicOwn, so this branch checks the raw flag.
                if (!this.IsElectronic)
                {
                    this.IsElectronicOwn = true;
                    return;
                }
            }
            else if (guid == DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.Paper.Guid)
            {
                // Paper changes flags only when the document is currently electronic.
                if (this.IsElectronic)
                {
                    // The chained assignment clears rejected, confirmed, signed and sent together;
                    // the delivered flag is left as it is.
                    this.IsRejectedOwn = this.IsConfirmedOwn = this.IsSignedOwn = this.IsSentOwn = false;
                    this.IsElectronicOwn = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Reads and writes the document subject held under the Recipient role.
        /// </summary>
        public Sage.PL.Documents.IDocumentSubject Recipient
        {
            get
            {
                return this.GetDocumentSubjectByRole(DocumentsSystem.DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.Recipient.Guid);
            }
            set
            {
                this.SetDocumentSubjectByRole(value, DocumentsSystem.DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.Recipient.Guid);
            }
        }

        /// <summary>
        /// Null when no sent date is stored; otherwise the value is converted with the invariant
        /// culture.
        /// </summary>
        public DateTime? SentDate
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.SentDate.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null ? (DateTime?)Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture) : null;
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.SentDate.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }

        /// <summary>
        /// Stored under the LastSentDate dimension; null when absent.
        /// </summary>
        public DateTime? LastTrySentDate
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.LastSentDate.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null ? (DateTime?)Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture) : null;
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.LastSentDate.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }

        /// <summary>
        /// Setting true pushes the Sent external state only while the document is neither rejected
        /// nor confirmed. For example, on a confirmed document the external state stays Confirmed
        /// and only the flag becomes true. Setting false clears the flag alone and leaves the
        /// external state as it is.
        /// </summary>
        public bool IsSent
        {
            get
            {
                return IsSentOwn;
            }
            set
            {
                if (value == true && this.IsRejected == false && this.IsConfirmed == false)
                {
                    this.ExternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Sent.Guid);
                }
                IsSentOwn = value;
            }
        }

        /// <summary>
        /// Raw IsSent attribute; a missing value reads as false.
        /// </summary>
        private bool IsSentOwn
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsSent.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsSent.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }

        /// <summary>
        /// Follows the same rule as IsSent, but with the Delivered state: it is pushed only when
        /// the document is neither rejected nor confirmed.
        /// </summary>
        public bool IsDelivered
        {
            get
            {
                return IsDeliveredOwn;
            }
            set
            {
                if (value == true && this.IsRejected == false && this.IsConfirmed == false)
                {
                    this.ExternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Delivered.Guid);
                }
                IsDeliveredOwn = value;
            }
        }

        /// <summary>
        /// Raw IsDelivered attribute; a missing value reads as false.
        /// </summary>
        private bool IsDeliveredOwn
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsDelivered.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsDelivered.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }

        /// <summary>
        /// A plain attribute flag with no link to the external state.
        /// </summary>
        public bool IsSendingCommissioned
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsSendingCommissioned.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsSendingCommissioned.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }

        /// <summary>
        /// Setting true pushes Confirmed whatever the other flags are; setting false clears only
        /// the flag.
        /// </summary>
        public bool IsConfirmed
        {
            get
            {
                return IsConfirmedOwn;
            }
            set
            {
                if (value == true)
                {
                    this.ExternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Confirmed.Guid);
                }
                IsConfirmedOwn = value;
            }
        }

        /// <summary>
        /// Raw IsConfirmed attribute; a missing value reads as false.
        /// </summary>
        private bool IsConfirmedOwn
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsConfirmed.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsConfirmed.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }

        /// <summary>
        /// Setting true pushes Rejected whatever the other flags are; setting false clears only the
        /// flag.
        /// </summary>
        public bool IsRejected
        {
            get
            {
                return IsRejectedOwn;
            }
            set
            {
                if (value == true)
                {
                    this.ExternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Rejected.Guid);
                }
                IsRejectedOwn = value;
            }
        }

        /// <summary>
        /// Raw IsRejected attribute; a missing value reads as false.
        /// </summary>
        private bool IsRejectedOwn
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsRejected.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsRejected.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }

        /// <summary>
        /// Null, not an empty string, when no reason is stored.
        /// </summary>
        public string RejectReason
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.RejectReason.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.RejectReason.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }

        /// <summary>
        /// Null when no confirmation date is stored.
        /// </summary>
        public DateTime? ConfirmationDate
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.ConfirmationDate.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null ? (DateTime?)Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture) : null;
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.ConfirmationDate.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }

        /// <summary>
        /// The private setter is used only by the constructor and by CancelingStateId, so this flag
        /// always follows the canceling state.
        /// </summary>
        public bool IsCanceled
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(
                    DocumentsSystem.DocumentsHierarchy.Dimensions.IsCanceled.Guid,
                    DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);

                return value != null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            private set
            {
                this.SetClassifiableDocumentAttributeValue(
                    DocumentsSystem.DocumentsHierarchy.Dimensions.IsCanceled.Guid,
                    DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }

        /// <summary>
        /// Identyfikator u¿ytkownika, który wys³a³ dokument.
        /// </summary>
        public IIdentifier SentById
        {
            // Casts the stored value to Guid, which matches what the setter writes; it returns
            // CIdentifier.Empty when nothing is stored.
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.SentBy.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null ? new Lorvomex.Common.Defs.CIdentifier((Guid)value) : CIdentifier.Empty;
            }
            // A GUID identifier is used as given. Any other non-empty identifier is resolved to
            // the GUID of the user returned by FUsers.GetUser. An empty input, or a lookup that
            // yields no user, leaves Guid.Empty, which clears the attribute and gives the helper
            // an empty-GUID identifier.
            set
            {
                Guid guid = Guid.Empty;

                if (!CIdentifier.IsNullOrEmpty(value))
                {
                    if ((value.Kind & EIdentifierKind.GuidId) == EIdentifierKind.GuidId)
                    {
                        guid = value.GuidId;
                    }
                    else
                    {
                        Lorvomex.Common.Users.IUser user;
                        CResult.Verify(Lorvomex.Common.Users.FUsers.GetUser(value, out user));
                        if (user != null)
                        {
                            guid = user.Id.GuidId;
                        }
                    }
                }

                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.SentBy.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid,
                    guid.Equals(Guid.Empty) ? null : (object)guid);

                this.sentBy.Id = new CIdentifier(guid);
            }
        }

        /// <summary>
        /// Unboxes the stored object directly as a short, so the attribute must hold a short; it
        /// returns null when absent.
        /// </summary>
        public short? KsefStatus
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.KsefStatus.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null ? (short?)(short)value : null;
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.KsefStatus.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }
        /// <summary>
        /// Returns an empty string, not null, when nothing is stored.
        /// </summary>
        public string KsefNumber
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.KsefNumber.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : "";
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.KsefNumber.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }
        /// <summary>
        /// Null when no issue date is stored.
        /// </summary>
        public DateTime? KsefIssueDate
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.KsefIssueDate.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null ? (DateTime?)Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture) : null;
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.KsefIssueDate.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }
        /// <summary>
        /// Kept as a string attribute; returns an empty string when absent.
        /// </summary>
        public string EArchiveGuid
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.EArchiveGuid.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : "";
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.EArchiveGuid.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }

        /// <summary>
        /// Setting true on a document that is neither rejected nor confirmed pushes Signed only
        /// when the document is not yet sent, or when the product line is finances. For example, a
        /// sent document on another line keeps the Sent external state while the flag becomes true.
        /// </summary>
        public bool IsSigned
        {
            get
            {
                return IsSignedOwn;
            }
            set
            {
                if (value == true && this.IsRejected == false && this.IsConfirmed == false)
                {
                    if (!this.IsSent || Sage.PL.Tools.ApplicationLineResourcesManager.Line == EConfigurationProductLine.finances)
                        this.ExternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Signed.Guid);
                }
                IsSignedOwn = value;
            }
        }

        /// <summary>
        /// Raw IsSigned attribute; a missing value reads as false.
        /// </summary>
        private bool IsSignedOwn
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsSigned.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.IsSigned.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid, value);
            }
        }

        /// <summary>
        /// Identyfikator u¿ytkownika, który podpisa³ dokument/wyda³.
        /// </summary>
        public IIdentifier SignedById
        {
            // Same storage as SentById, but under the SignedBy dimension.
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.SignedBy.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                return value != null ? new Lorvomex.Common.Defs.CIdentifier((Guid)value) : CIdentifier.Empty;
            }
            // Resolves non-GUID identifiers through the user lookup, exactly as SentById does, and
            // syncs the signedBy helper.
            set
            {
                Guid guid = Guid.Empty;

                if (!CIdentifier.IsNullOrEmpty(value))
                {
                    if ((value.Kind & EIdentifierKind.GuidId) == EIdentifierKind.GuidId)
                    {
                        guid = value.GuidId;
                    }
                    else
                    {
                        Lorvomex.Common.Users.IUser user;
                        CResult.Verify(Lorvomex.Common.Users.FUsers.GetUser(value, out user));
                        if (user != null)
                        {
                            guid = user.Id.GuidId;
                        }
                    }
                }

                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.SignedBy.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid,
                    guid.Equals(Guid.Empty) ? null : (object)guid);

                this.signedBy.Id = new CIdentifier(guid);
            }
        }

        /// <summary>
        /// The attachment whose content type is DocumentData.
        /// </summary>
        public Sage.PL.Documents.IAttachment SignableXmlContent
        {
            get
            {
                return this.GetAttachmentByContentType(Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid);
            }
            set
            {
                this.SetAttachmentByContentType(value, Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid);
            }
        }

        /// <summary>
        /// The attachment whose content type is SignedDocument.
        /// </summary>
        public Sage.PL.Documents.IAttachment SignedContent
        {
            get
            {
                return this.GetAttachmentByContentType(DocumentsSystem.DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.SignedDocument.Guid);
            }
            set
            {
                this.SetAttachmentByContentType(value, DocumentsSystem.DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.SignedDocument.Guid);
            }
        }

        /// <summary>
        /// The attachment whose content type is DocumentVisualisation.
        /// </summary>
        public Sage.PL.Documents.IAttachment SignablePdfContent
        {
            get
            {
                return this.GetAttachmentByContentType(Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentVisualisation.Guid);
            }
            set
            {
                this.SetAttachmentByContentType(value, Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentVisualisation.Guid);
            }
        }


        /// <summary>
        /// Every attachment whose content type is FixedContractorSendContent.
        /// </summary>
        public System.Collections.Generic.ICollection<Sage.PL.Documents.IAttachment> FixedSendingAttachments
        {
            get
            {
                return this.GetAttachmentsByContentType(Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.FixedContractorSendContent.Guid);
            }
        }
        #endregion

        #region Overridden Properties and Methods

        public override bool IsOnDemand
        {
            get { return base.IsOnDemand; }
            // Applies the on-demand setting to the base and to all six helpers, so they share one
            // loading mode.
            set
            {
                base.IsOnDemand = value;
                this.kind.IsOnDemand = value;
                this.signedBy.IsOnDemand = value;
                this.sentBy.IsOnDemand = value;
                this.internalState.IsOnDemand = value;
                this.externalState.IsOnDemand = value;
                this.cancelingState.IsOnDemand = value;
            }
        }

        /// <summary>
        /// True only when the base is completed and each helper with a non-empty Id is completed.
        /// Helpers with no Id never block completion.
        /// </summary>
        public override bool IsCompleted
        {
            get
            {
                return
                  base.IsCompleted &&
                  (CIdentifier.IsNullOrEmpty(this.kind.Id) || this.kind.IsCompleted) &&
                  (CIdentifier.IsNullOrEmpty(this.signedBy.Id) || this.signedBy.IsCompleted) &&
                  (CIdentifier.IsNullOrEmpty(this.sentBy.Id) || this.sentBy.IsCompleted) &&
                  (CIdentifier.IsNullOrEmpty(this.internalState.Id) || this.internalState.IsCompleted) &&
                  (CIdentifier.IsNullOrEmpty(this.externalState.Id) || this.externalState.IsCompleted) &&
                  (CIdentifier.IsNullOrEmpty(this.cancelingState.Id) || this.cancelingState.IsCompleted);
            }
        }

        /// <summary>
        /// Uzupe³nia rodzaj dokumentu
        /// </summary>
        public IResult CompleteKind()
        {

            // Each of these methods loads one helper's data for its current Id.
            return this.kind.Complete(true);
        }

        public IResult CompleteSignedBy()
        {

            return this.signedBy.Complete(true);
        }

        public IResult CompleteSentBy()
        {
            return this.sentBy.Complete(true);
        }

        public IResult CompleteInternalState()
        {
            return this.internalState.Complete(true);
        }

        public IResult CompleteExternalState()
        {
            return this.externalState.Complete(true);
        }

        public IResult CompleteCancelingState()
        {
            return this.cancelingState.Complete(true);
        }

        /// <summary>
        /// Completes the base first, then each helper in a fixed order, checking every result. If
        /// any step throws, the later steps do not run and the exception is added to the returned
        /// result instead of propagating.
        /// </summary>
        public override IResult Complete(bool recursive)
        {
            CResult result = new CResult(Resources.CompleteSaleDocument);
            try
            {
                result.CheckAndVerify(base.Complete(recursive));

                result.CheckAndVerify(this.CompleteKind());

                result.CheckAndVerify(this.CompleteSignedBy());
                result.CheckAndVerify(this.CompleteSentBy());

                result.CheckAndVerify(this.CompleteInternalState());
                result.CheckAndVerify(this.CompleteExternalState());
                result.CheckAndVerify(this.CompleteCancelingState());
            }
            catch (Exception e)
            {
                result.Add(e);
            }
            return result;
        }

        /// <summary>
        /// Raw access to the CancelingState attribute, which reads as CIdentifier.Empty when
        /// absent.
        /// </summary>
        public IIdentifier CancelingStateId
        {
            get
            {
                object value = this.GetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.CancelingState.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid);
                IIdentifier id = value as IIdentifier;

                if (id != null)
                {
                    return id;
                }
                else
                {
                    return CIdentifier.Empty;
                }
            }
            // Resolves a non-GUID identifier, stores empty as null and syncs the helper. It then
            // sets IsCanceled to true only when the GUID is Canceled; null or any other state sets
            // it to false.
            set
            {
                if (!CIdentifier.IsNullOrEmpty(value) && (value.Kind & EIdentifierKind.GuidId) != EIdentifierKind.GuidId)
                {
                    Guid guid;
                    CResult.Verify(Lorvomex.Common.StructTree.Struct.FElements.GetElementGuidFromId(value.IntId, out guid));
                    value.GuidId = guid;
                }

                this.SetClassifiableDocumentAttributeValue(DocumentsSystem.DocumentsHierarchy.Dimensions.CancelingState.Guid, DocumentsSystem.DocumentsHierarchy.Classifications.SaleDocuments.Guid,
                    CIdentifier.IsNullOrEmpty(value) ? null : value);

                this.cancelingState.Id = value;

                IsCanceled = value != null && value.GuidId == DocumentsSystem.DocumentsHierarchy.Dictionaries.Statuses.Elements.Canceled.Guid;
            }
        }
        #endregion
    }
}
