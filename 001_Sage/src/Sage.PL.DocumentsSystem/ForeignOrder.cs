/*
 * Implements the foreign order document on top of DocumentOnDemand, keeping nearly all of its data
 * as classifiable document attributes under the ForeignOrders classification, plus two fields
 * under Main and several attachments picked by content type. The acceptance, rejection and HMF
 * flags are tied to the internal state: the public flag setters go through the InternalStateId
 * setter, which decides the state to store and updates the flags. The order receiver is held
 * twice: as the ReceivedBy attribute and as a cached User object. The ReceivedById setter, the
 * copy constructor, IsOnDemand, IsCompleted and Complete keep that cached User in step with the
 * attribute.
 */
namespace Sage.PL.DocumentsSystem
{
    using System;
    using System.Globalization;
    using Sage.PL.Documents;
    using Sage.PL.Documents.Services;
    using Sage.PL.OnDemand;
    using Lorvomex.Common.Defs;
    using Lorvomex.Common.Users;

    /// <summary>
    /// Represents the foreign order document.  
    /// </summary>
    public class ForeignOrder : DocumentOnDemand, IForeignOrder
    {
        #region Constructor

        /// <summary>
        /// Default constructor for the ForeignOrder class.
        /// Sets the type of document to foreign order.
        /// </summary>
        public ForeignOrder()
        {
            // Sets the type to the foreign order type, so a new empty instance counts as a foreign
            // order.
            this.TypeId = new CIdentifier(DocumentsHierarchy.Types.Foreign.ForeignOrders.Guid);
        }

        /// <summary>
        /// Constructor for the ForeignOrder class.
        /// Initializes document by foreign order.
        /// </summary>
        /// <param name="document">
        /// Instance of the class that implements the IDocument interface and 
        /// contains all the necessary data to initialize ForeignOrder.
        /// </param>
        /// <exception cref="ArgumentException">
        /// If <paramref name="document"/> does not contain object of the type IForeignOrder.
        /// </exception>
        public ForeignOrder(IDocument document)
            : base(document)
        {
            // The check below compares against a GUID identifier, so a type id held in another id
            // kind must first be replaced.
            IIdentifier typeId = document.TypeId;

            // When the source type id has no GUID part, for example an integer id, the Id of
            // DocumentsType is used instead, provided DocumentsType is set.
            if (!CIdentifier.IsNullOrEmpty(typeId) && ((typeId.Kind & IdKind.Guid) != IdKind.Guid) && (this.DocumentsType != null))
            {
                typeId = this.DocumentsType.Id;
            }

            // Throws for an empty type id or any type other than foreign orders. The message names
            // the source document id, or an empty id when the source has none.
            if (CIdentifier.IsNullOrEmpty(typeId) || !typeId.Equals(new CIdentifier(DocumentsHierarchy.Types.Foreign.ForeignOrders.Guid)))
            {
                throw new ArgumentException(SCTUtility.FormatString(ExceptionsRes.IsNotForeignOrderDocument, !CIdentifier.IsNullOrEmpty(document.Id) ? document.Id : CIdentifier.Empty, "document"));
            }

            // A source that is already a ForeignOrder has a receiver object, which is copied
            // whole. Any other document only supplies the receiver id from the ReceivedBy
            // attribute, and the user data is left for CompleteReceivedBy to fill in.
            ForeignOrder orderSource = document as ForeignOrder;

            if (orderSource != null)
            {
                this.receivedBy.CopyFrom(orderSource.receivedBy);
            }
            else
            {
                this.receivedBy.Id = this.ReceivedById;
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// The cached receiver user, whose Id mirrors the ReceivedBy attribute. It is initialized
        /// inline, so it already exists when the constructor bodies run.
        /// </summary>
        private User receivedBy = new User();

        /// <summary>
        /// Gets the foreign order type identifier.
        /// </summary>
        public override IIdentifier TypeId
        {
            get
            {
                return base.TypeId;
            }
        }

        /// <summary>
        /// Gets or sets the foreign order issuer.
        /// </summary>
        public IDocumentSubject Issuer
        {
            get
            {
                // The issuer is kept among the document subjects and picked out by the Issuer
                // subject role, not stored as an attribute.
                return this.GetDocumentSubjectByRole(DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.Issuer.Guid);
            }
            set
            {
                this.SetDocumentSubjectByRole(value, DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.Issuer.Guid);
            }
        }

        /// <summary>
        /// Gets or sets the date of the document. 
        /// </summary>
        public DateTime? ReceivedDate
        {
            get
            {
                // A missing value gives null. Otherwise the stored object is converted with the
                // invariant culture.
                object result = this.GetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.ReceivedDate.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid);

                return result != null ? Convert.ToDateTime(result, CultureInfo.InvariantCulture) : (DateTime?)null;
            }

            set
            {
                this.SetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.ReceivedDate.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid,
                    value);
            }
        }

        /// <summary>
        /// Gets the login name of the order recipient.
        /// </summary>
        public string ReceivedByName
        {
            get
            {
                // Gives null when no receiver user data is loaded.
                return ReceivedBy != null ? ReceivedBy.LoginName : null;
            }
        }

        /// <summary>
        /// Gets the order receiver.
        /// </summary>
        public IUser ReceivedBy
        {
            get 
            {
                // Returns the cached user's data object, not the attribute, so it shows only what
                // was copied or completed.
                return this.receivedBy.ObjectData;
            }
        }

        /// <summary>
        /// Gets or sets the ids of the first user accepted the order,
        /// i.e. the identifier in the reference table.
        /// </summary>
        public IIdentifier ReceivedById
        {
            get
            {
                // A missing attribute gives CIdentifier.Empty. A present value is cast directly,
                // so it must be a boxed Guid.
                var value = this.GetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.ReceivedBy.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid);

                return value != null ? new CIdentifier((Guid)value) : CIdentifier.Empty;
            }

            set
            {
                // Guid.Empty stays as the result for an empty identifier and for a non-GUID id
                // whose user lookup returns no user.
                Guid userId = Guid.Empty;

                if (!CIdentifier.IsNullOrEmpty(value))
                {
                    // GUID ids are taken as they are. Other ids are resolved through the user
                    // lookup, whose result is verified before the user is read.
                    if ((value.Kind & IdKind.Guid) == IdKind.Guid)
                    {
                        userId = value.GuidId;
                    }
                    else
                    {
                        IUser user;

                        CResult.Verify(FUsers.GetUser(value, out user));

                        if (user != null)
                        {
                            userId = user.Id.GuidId;
                        }
                    }
                }

                // An empty GUID is stored as null, which clears the attribute instead of holding
                // Guid.Empty. The cached user id is then updated to match, even when it becomes
                // empty.
                this.SetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.ReceivedBy.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid,
                    userId.Equals(Guid.Empty) ? null : (object)userId);
                this.receivedBy.Id = new CIdentifier(userId);
            }
        }

        private bool IsInHMF
        {
            get
            {
                // A private flag that the InternalStateId setter keeps in step with the HM state.
                // A missing attribute reads as false.
                var value = this.GetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.IsInHMF.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid);

                return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }

            set
            {
                this.SetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.IsInHMF.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid,
                    value);
            }
        }
 
        /// <summary>
        /// Gets or sets the acceptance flag.
        /// </summary>
        public bool IsAccepted
        {
            get
            {
                return this.IsAcceptedOwn;
            }

            set
            {
                // Only a real change touches the state, so setting the current value again leaves
                // InternalStateId as it is.
                if (this.IsAcceptedOwn != value)
                {
                    this.IsAcceptedOwn = value;

                    // This goes through the public InternalStateId setter. Clearing the flag asks
                    // for Registered, which may still end in Rejected or HM if those flags are
                    // set. For example, with IsRejected true, setting IsAccepted to false stores
                    // Rejected.
                    this.InternalStateId = value
                        ? new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Accepted.Guid)
                        : new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Registered.Guid);
                }
            }
        }

        /// <summary>
        /// Gets the acceptation cancellation possibility flag.
        /// </summary>
        public bool CanCancelAcceptation
        {
            get
            {
                // True only while the flag is set and the stored state is exactly Accepted. Once
                // the state has moved on, for example to HM, acceptance can no longer be
                // cancelled.
                return this.IsAcceptedOwn &&
                    (this.InternalStateIdOwn != null) &&
                    (this.InternalStateIdOwn.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.Accepted.Guid);
            }
        }

        private bool IsAcceptedOwn
        {
            get
            {
                // Raw flag storage without the state update. The InternalStateId setter uses it so
                // that the IsAccepted setter does not call back into InternalStateId.
                var value = this.GetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.IsAccepted.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid);

                return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }

            set
            {
                this.SetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.IsAccepted.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid,
                    value);
            }
        }

        /// <summary>
        /// Gets or sets the rejection flag.
        /// </summary>
        public bool IsRejected
        {
            get
            {
                return this.IsRejectedOwn;
            }

            set
            {
                if (this.IsRejectedOwn != value)
                {
                    this.IsRejectedOwn = value;

                    // Works like IsAccepted. Setting the flag asks for Rejected, which is stored
                    // as given. Clearing it asks for Registered, which may then become HM or
                    // Accepted from the remaining flags.
                    this.InternalStateId = value
                        ? new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Rejected.Guid)
                        : new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Registered.Guid);
                }
            }
        }

        /// <summary>
        /// Gets the rejection cancellation possibility flag.
        /// </summary>
        public bool CanCancelRejection
        {
            get
            {
                // The same rule as CanCancelAcceptation, applied to the Rejected state.
                return this.IsRejected &&
                    this.InternalStateIdOwn != null &&
                    this.InternalStateIdOwn.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.Rejected.Guid;
            }
        }

        private bool IsRejectedOwn
        {
            get
            {
                // Raw flag storage. A missing attribute reads as false.
                var value = this.GetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.IsRejected.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid);

                return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }

            set
            {
                this.SetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.IsRejected.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid,
                    value);
            }
        }

        /// <summary>
        /// Gets or sets the on demand flag.
        /// </summary>
        public override bool IsOnDemand
        {
            get
            {
                return base.IsOnDemand;
            }

            set
            {
                // The receiver is switched together with the document, so both load in the same
                // on-demand mode.
                base.IsOnDemand = value;
                receivedBy.IsOnDemand = value;
            }
        }

        /// <summary>
        /// Gets the properties completed flag.
        /// </summary>
        public override bool IsCompleted
        {
            get
            {
                // The receiver counts only when its id is set, so a document with no receiver is
                // complete as soon as the base is. The non-short-circuit & also evaluates the
                // receiver part when the base is incomplete.
                return base.IsCompleted
                    & (CIdentifier.IsNullOrEmpty(receivedBy.Id)
                    || receivedBy.IsCompleted);
            }
        }

        /// <summary>
        /// Gets or sets the flag for the source from which comes from.
        /// </summary>
        public bool IsFromOutside
        {
            get
            {
                // ForeignOrderProvider.UpdateDocument leaves Number and IssueDate unchanged when
                // this is true. A missing attribute reads as false.
                var value = this.GetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.IsFromOutside.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid);

                return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }

            set
            {
                this.SetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.IsFromOutside.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid,
                    value);
            }
        }

        /// <summary>
        /// Gets or sets the attachment related to the document.
        /// </summary>
        public IAttachment OriginalDocument
        {
            get
            {
                // Looked up by the OriginalDocument content type from DocumentsHierarchy, while
                // Visualisation and OrderData use content types from PredefinedResources.
                return this.GetAttachmentByContentType(DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.OriginalDocument.Guid);
            }

            set
            {
                this.SetAttachmentByContentType(value, DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.OriginalDocument.Guid);
            }
        }

        /// <summary>
        /// Gets or sets the attachment with document representation.
        /// </summary>
        public IAttachment Visualisation
        {
            get
            {
                return this.GetAttachmentByContentType(PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentVisualisation.Guid);
            }

            set
            {
                this.SetAttachmentByContentType(value, PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentVisualisation.Guid);
            }
        }

        /// <summary>
        /// Gets or sets the document identifier.
        /// </summary>
        public Guid OriginalDocumentId
        {
            get
            {
                var value = this.GetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.ForeignDocument.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid);

                // A missing value gives Guid.Empty. The setter stores Guid.Empty as a value and
                // does not clear the attribute.
                return value != null ? (Guid)value : Guid.Empty;
            }

            set
            {
                this.SetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.ForeignDocument.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid, value);
            }
        }

        /// <summary>
        /// Gets or sets the attachment with the foreign order in xml format.
        /// </summary>
        public IAttachment OrderData
        {
            get
            {
                // This is the DocumentData attachment that ForeignOrderProvider rewrites with the
                // order XML.
                return this.GetAttachmentByContentType(
                    PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid);
            }

            set
            {
                this.SetAttachmentByContentType(
                    value,
                    PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid);
            }
        }

        /// <summary>
        /// Gets or sets a document UUID on PO-OH server, which is
        /// used for communication with PO-OH.
        /// </summary>
        public Guid? PoohDocumentUUID
        {
            get
            {
                // Stored under the Main classification, not ForeignOrders, and cast directly, so
                // the attribute must hold a Guid.
                var value = this.GetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.PoohDocumentUUID.Guid,
                    DocumentsHierarchy.Classifications.Main.Guid);

                return value != null ? (Guid?)value : null;
            }

            set
            {
                this.SetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.PoohDocumentUUID.Guid,
                    DocumentsHierarchy.Classifications.Main.Guid,
                    value);
            }
        }

        /// <summary>
        /// Gets or sets a date of the last event for the document on
        /// PO-OH server.
        /// </summary>
        public DateTime? RecentPoohEventDate
        {
            get
            {
                // Also kept under the Main classification. The stored object is cast, not
                // converted as in ReceivedDate.
                var value = this.GetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.RecentPoohEventDate.Guid,
                    DocumentsHierarchy.Classifications.Main.Guid);

                return value != null ? (DateTime?)value : null;
            }

            set
            {
                this.SetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.RecentPoohEventDate.Guid,
                    DocumentsHierarchy.Classifications.Main.Guid,
                    value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a string representation.
        /// </summary>
        /// <returns>String representation of the current object.</returns>
        public override string ToString()
        {
            // Adds nothing to the base representation.
            return base.ToString();
        }

        /// <summary>
        /// Complete document and it's properties with data found in referenced lists by Id.
        /// </summary>
        /// <param name="recursive">Indicates that sub-properties must be completed also.</param>
        /// <returns>Results object.</returns>
        public override IResult Complete(bool recursive)
        {
            // The results of the base completion and of the receiver completion are gathered in
            // one result. An exception from either step is added to it instead of propagating, and
            // any step after it is skipped.
            var result = new CResult(Resources.CompleteForeignOrder);

            try
            {
                result.CheckAndVerify(base.Complete(recursive));
                result.CheckAndVerify(this.CompleteReceivedBy());
            }
            catch (Exception exc)
            {
                result.Add(exc);
            }

            return result;
        }

        /// <summary>
        /// Completes the person that has accepted the order.
        /// </summary>
        /// <returns>The result of the operation.</returns>
        public IResult CompleteReceivedBy()
        {
            // Completes recursively, filling the cached user's data from its id.
            return this.receivedBy.Complete(true);
        }

        /// <summary>
        /// Gets or sets the internal state representation.
        /// </summary>
        public IIdentifier InternalStateId
        {
            get
            {
                return InternalStateIdOwn;
            }

            set
            {
                // Stays null unless a Registered request is narrowed below. A null value means the
                // requested state is stored as given.
                IIdentifier stateId = null;

                // An identifier without a GUID part is resolved from its integer id, and the GUID
                // is written into the passed identifier itself, so the caller's object changes
                // too.
                if (!CIdentifier.IsNullOrEmpty(value) && ((value.Kind & IdKind.Guid) == IdKind.None))
                {
                    Guid id;

                    CResult.Verify(Lorvomex.Common.StructTree.Struct.FElements.GetElementGuidFromId(value.IntId, out id));

                    value.GuidId = id;
                }

                // An empty state clears the HMF flag and leaves the acceptance and rejection flags
                // as they are.
                if (value.GuidId == Guid.Empty)
                {
                    IsInHMF = false;
                }
                else if (value.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.Registered.Guid)
                {
                    // A Registered request is narrowed in this order of priority: Rejected, then
                    // HM, then Accepted. For example, with IsRejected false, IsInHMF true and
                    // IsAccepted true, the stored state is HM.
                    if (IsRejected)
                    {
                        stateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Rejected.Guid);
                    }

                    if ((stateId == null) && IsInHMF)
                    {
                        stateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.HM.Guid);
                    }

                    if ((stateId == null) && IsAccepted)
                    {
                        stateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Accepted.Guid);
                    }
                }
                else if (value.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.HM.Guid)
                {
                    // Asking for HM or Accepted sets the matching flag. Rejected and any other
                    // state is stored without changing a flag.
                    IsInHMF = true;
                }
                else if (value.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.Accepted.Guid)
                {
                    // Uses the raw flag so that the IsAccepted setter does not call back into this
                    // setter.
                    IsAcceptedOwn = true;
                }

                InternalStateIdOwn = stateId == null ? value : stateId;
            }
        }

        private IIdentifier InternalStateIdOwn
        {
            get
            {
                // A missing value, or one that is not an identifier, reads as CIdentifier.Empty,
                // so callers get a non-null identifier.
                IIdentifier stateId = GetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.InternalState.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid) as IIdentifier;

                return stateId != null ? stateId : CIdentifier.Empty;

            }

            set
            {
                // The same integer-to-GUID resolution as in InternalStateId, applied here because
                // the flag setters store the state directly. An empty value clears the attribute.
                if (!CIdentifier.IsNullOrEmpty(value) && ((value.Kind & IdKind.Guid) == IdKind.None))
                {
                    Guid id;

                    CResult.Verify(Lorvomex.Common.StructTree.Struct.FElements.GetElementGuidFromId(value.IntId, out id));

                    value.GuidId = id;
                }

                this.SetClassifiableDocumentAttributeValue(
                    DocumentsHierarchy.Dimensions.InternalState.Guid,
                    DocumentsHierarchy.Classifications.ForeignOrders.Guid,
                    CIdentifier.IsNullOrEmpty(value) ? null : value);
            }
        }
        #endregion
    }
}
