/*
 * Models a sending-invoices agreement as a document whose business fields live in classifiable
 * attributes of the base document, each keyed by a dimension Guid under the
 * SendingInvoicesAgreements classification. Each property getter reads one attribute and converts
 * it, with null meaning unset, while setters first normalise the value (dates to day boundaries,
 * user and element identifiers to Guids) and then write it back. Four lazily loaded helpers hold
 * the signer, the sender, the agreement source and the direction; the identifier setters keep each
 * helper's Id in step with its stored attribute, and IsOnDemand, IsCompleted and Complete fan out
 * to them. Constructors build an empty agreement of this type, copy content from a Document, or
 * wrap an existing document after checking its type.
 */
using System;
using System.Collections.Generic;
using Lorvomex.Common.Users;
using Sage.PL.OnDemand;
using Lorvomex.Common.StructTree.Struct ;
using Lorvomex.Common.Defs;
using Sage.PL.Documents;
using System.Globalization;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Klasa definiuje umowę w sferze dokumentów.
    /// </summary>
    public class SendingInvoicesAgreement : DocumentOnDemand, ISendingInvoicesAgreement
    {
        #region Pola prywatne
       
        /// <summary>
        /// Holder for the user who sent the document. Its Id follows SentById, and SentBy and
        /// SentByName read its ObjectData. It is initialised here, so it already exists when the
        /// IDocument constructor body runs after the base constructor.
        /// </summary>
        private User sentBy = new User();

        /// <summary>
        /// Same role as sentBy, but for the signer; it is kept in step with SignedById.
        /// </summary>
        private User signedBy = new User();

        /// <summary>
        /// Holder for the agreement source element. Its Id follows AgreementSourceId, and
        /// AgreementSource returns its ObjectData.
        /// </summary>
        private AgreementSource _source = new AgreementSource();

        /// <summary>
        /// Holder for the agreement direction element. It is kept in step with AgreementDirectionId
        /// and read by AgreementDirection.
        /// </summary>
        private AgreementsDirection _dir = new AgreementsDirection(); 
        #endregion
        #region Konstruktory
        /// <summary>
        /// Tworzy nową umowę w sferze dokumentów.
        /// </summary>
        public SendingInvoicesAgreement()
        {
            // Stamps the fixed agreement type. Every instance built through this constructor,
            // including the (Document, bool) overload that chains here, reports that type from
            // TypeId, which has no setter in this class.
            base.TypeId = new CIdentifier(DocumentsHierarchy.Types.Others.SendingInvoicesAgreements.Guid);
        }


        /// <summary>
        /// Tworzy nowy obiekt na podstawie obiektu typu Document
        /// </summary>
        /// <param name="document">instancja dokumentu</param>
        /// <param name="createCopy">tworzy kopię dla true</param>
        public SendingInvoicesAgreement(Document document, bool createCopy)
            : this()
        {
            // Without createCopy the source document is ignored, and the result is an empty
            // agreement carrying only the type set by the parameterless constructor.
            if (createCopy)
            {
                _CopyFrom(document);
            }
        }

        /// <summary>
        /// Inicjalizuje instancję obiektu.
        /// </summary>
        /// <param name="document">Dokument źródłowy.</param>
        public SendingInvoicesAgreement(IDocument document)
            : base(document)
        {
            // Runs after the base constructor has received document; the type check below starts
            // from the source's own TypeId.
            IIdentifier id = document.TypeId ;

            // When the type identifier is present but not Guid-based and the base exposes a
            // DocumentsType, the Id of that type object is used in its place for the check below.
            if (!CIdentifier.IsNullOrEmpty(id) && (id.Kind & IdentifierKind.GuidIdentifier) != IdentifierKind.GuidIdentifier && base.DocumentsType != null)
            {
                id = ((IIdentifiable)base.DocumentsType).Id;
            }

            // Rejects anything that is not a sending-invoices agreement. An empty type id, or one
            // unequal to the agreement type Guid, throws ArgumentException; the message gets the
            // document's Id (or CIdentifier.Empty when it has none) and the parameter name.
            if (CIdentifier.IsNullOrEmpty(id) || !id.Equals(new CIdentifier(DocumentsHierarchy.Types.Others.SendingInvoicesAgreements.Guid)))
            {
                throw new ArgumentException(SCTUtility.FormatString(ExceptionsRes.IsNotSendingInvoicesAgreementDocument, CIdentifier.IsNullOrEmpty(document.Id) ? CIdentifier.Empty : document.Id, "document"));
            }

            // When the source is itself a SendingInvoicesAgreement, its four helpers are copied
            // across with CopyFrom instead of being rebuilt from identifiers.
            if (document as SendingInvoicesAgreement != null)
            {
                var copied = (SendingInvoicesAgreement)document;
                signedBy.CopyFrom(copied.signedBy);
                sentBy.CopyFrom(copied.sentBy);
                _source.CopyFrom(copied._source);
                _dir.CopyFrom(copied._dir);
            }
            else
            {
                // For any other IDocument, only the helper identifiers are seeded, from the
                // attribute getters below. Loading the related user and element objects is left to
                // CompleteSignedBy, CompleteSentBy, CompleteSource and CompleteDirection.
                signedBy.Id = this.SignedById;
                sentBy.Id = this.SentById;
                _source.Id = this.AgreementSourceId;
                _dir.Id = this.AgreementDirectionId;
            }
        }

        /// <summary>
        /// Creates a new instance of the SigningInvoicesAgreement class from existing instance of the ISigningInvoicesAgreement interface implementation.
        /// Tworzy nowy obiekt na podstawie instancji obiektu implementującego interfejs ISigningInvoicesAgreement
        /// </summary>
        /// <param name="document">Source ISendingInvoicesAgreement instance./instancja dokumentu</param>
        public SendingInvoicesAgreement(ISendingInvoicesAgreement document)
            : this((IDocument)document)
        {
        }
        #endregion

        #region Właściwości
        /// <summary>
        /// The type of the document. Unable to set.
        /// / typ dokumentu
        /// </summary>
        public override IIdentifier TypeId
        {
            get { return base.TypeId; }
        }

        /// <summary>
        /// Gets the login name of the user who signed this document. Unable to set.
        /// Zwraca login użytkownika, który podpisał ten dokument.
        /// </summary>
        public string SignedByName
        {
            get
            {
                // Returns null rather than an empty string when no signer object is available.
                // SentByName follows the same rule, whereas AgreementSourceName and
                // AgreementDirectionName return an empty string instead.
                return  this.SignedBy != null ? this.SignedBy.LoginName : null;
            }
        }

        /// <summary>
        /// Gets the user who signed this document. Unable to set.
        /// / zwraca IUser, który podpisał ten dokument.
        /// </summary>
        public IUser SignedBy
        {
            get
            {
                // Exposes the helper's ObjectData; the helper's Id is the one last written by
                // SignedById or by the IDocument constructor.
                return this.signedBy.ObjectData;
            }
        }

        /// <summary>
        /// Zwraca login użytkownika, który wysłał ten dokument.
        /// </summary>
        public string SentByName
        {
            get
            {
                return this.SentBy != null ? this.SentBy.LoginName : null;
            }
        }

        /// <summary>
        /// / zwraca IUser, który wysłał ten dokument.
        /// </summary>
        public IUser SentBy
        {
            get
            {
                return this.sentBy.ObjectData;
            }
        }
        #endregion

        public override string ToString()
        {
            // Adds nothing to the base text.
            return base.ToString();
        }

        /// <summary>
        /// Tworzy kopię obiektu. 
        /// </summary>
        private void _CopyFrom(object source)
        {
            // A null source is ignored, and so is any object that is not a Document, because all
            // of the copying happens inside the Document branch below.
            if (source == null)
            {
                return;
            }

            /* kopiowanie z Document */
            Document s = source as Document;
            if (s != null)
            {
                // Header fields are assigned as they are, without going through copy constructors
                // like the collections below.
                this.Number = s.Number;
                this.IssueDate = s.IssueDate;
                this.Description = s.Description;
                this.DocumentsType = s.DocumentsType;
                this.IssuedBy = s.IssuedBy;

                this.State = s.State;

                /* Attachments */
                List<IAttachment> attachments = new List<IAttachment>();
                // Each attachment is rebuilt field by field into a new Attachment, so the copy
                // does not keep the source attachment's identity.
                foreach (IAttachment src_attachment in s.Attachments)
                {
                    IAttachment attach = new Attachment();
                    attach.Id = new CIdentifier(default(Guid));     /* wymuszenie dodania dokumentu */
                    attach.Content = src_attachment.Content;
                    attach.ContentFormat = src_attachment.ContentFormat;
                    attach.ContentType = src_attachment.ContentType;
                    attach.Description = src_attachment.Description;
                    attach.Name = src_attachment.Name;
                    attach.Type = src_attachment.Type;
                    attach.Version = src_attachment.Version;
                    attachments.Add(attach);
                }
                // Each Add call is skipped for an empty collection. A source without attachments,
                // features, linked documents or subjects therefore leaves those parts of this
                // document untouched.
                if (attachments.Count > 0)
                {
                    this.AddAttachments(attachments);
                }

                /* Features */
                List<IDocumentFeature> features = new List<IDocumentFeature>();
                // Features and linked documents go through their copy constructors, so this
                // document gets its own objects for them.
                foreach (IDocumentFeature src_feature in s.Features)
                {
                    IDocumentFeature f = new DocumentFeature(src_feature);
                    features.Add(f);
                }
                if (features.Count > 0)
                {
                    this.AddFeatures(features);
                }

                /* Linked documents */
                List<ILinkedDocument> linked_docs = new List<ILinkedDocument>();
                foreach (ILinkedDocument src_linked_doc in s.LinkedDocuments)
                {
                    ILinkedDocument l = new LinkedDocument(src_linked_doc);
                    linked_docs.Add(l);
                }
                if (linked_docs.Count > 0)
                {
                    this.AddLinkedDocuments(linked_docs);
                }

                /* Subjects */
                List<IDocumentSubject> subjects = new List<IDocumentSubject>();
                // Unlike the other collections, subjects are added as the same instances the
                // source holds.
                foreach (IDocumentSubject src_subject in s.Subjects)
                {
                    IDocumentSubject subject = null;
                    subject = src_subject;
                    subjects.Add(subject);
                }
                if (subjects.Count > 0)
                {
                    this.AddSubjects(subjects);
                }
            }
        }

        /// <summary>
        /// Czy umowa jest aktywna
        /// </summary>
        public bool IsActive
        {
            get
            {
                // Boolean attributes all follow one pattern. An unset value (null) reads as false;
                // anything else goes through Convert.ToBoolean with the invariant culture, so a
                // stored string "True" also reads as true. IsSent, IsSendingCommissioned,
                // IsConfirmed, IsObjection and IsSigned read the same way.
                object isActive = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsActive.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid);
                return isActive != null && (Convert.ToBoolean(isActive, CultureInfo.InvariantCulture));
            }
            set
            {
                // Writing false stores an explicit false, which reads back the same as an unset
                // attribute.
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsActive.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, value);
            }
        }

        /// <summary>
        /// Dana obowiązywania
        /// </summary>
        public DateTime? ValidFromDate
        {
            get
            {

                // An unset attribute yields null; otherwise the stored object is converted with
                // Convert.ToDateTime under the invariant culture.
                object validFrom = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ValidFromDate.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid);
                if (validFrom != null)
                {
                    return Convert.ToDateTime(validFrom, CultureInfo.InvariantCulture);
                }
                return default(DateTime?);
            }
            set
            {
                object validFrom = null;
                if (value.HasValue)
                {
                    // Drops the time of day: a value at 14:35 is stored as 00:00:00 of the same
                    // day, so the agreement counts from the start of that day. Assigning null
                    // clears the attribute.
                    validFrom = new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 0,0,0);  // zerujemy czasy do północy
                }
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ValidFromDate.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, validFrom);
            }
        }

        /// <summary>
        /// Dana obowiązywania
        /// </summary>
        public DateTime? ValidToDate
        {
            get
            {
                object validTo = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ValidToDate.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid);
                if (validTo != null)
                {
                    return Convert.ToDateTime(validTo, CultureInfo.InvariantCulture);
                }
                return default(DateTime?);
            }
            set
            {
                object validTo = null;
                if (value.HasValue)
                {
                    // Moves the time to 23:59:59 of the given day: a value at 08:10 becomes
                    // 23:59:59 that day, so the range from ValidFromDate covers whole days.
                    // Milliseconds are not set, so the stored value ends on a whole second.
                    validTo = new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 23,59,59);    // ustawiamy czas na koniec dnia
                }
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ValidToDate.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, validTo);
            }
        }



       /// <summary>
        /// Czy pismo było wysłane
        /// </summary>
        public bool IsSent
        {
            get
            {
                object isSent = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSent.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid);
                return isSent != null && (Convert.ToBoolean(isSent, CultureInfo.InvariantCulture));
            }
            set
            {
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSent.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, value);
            }
        }

        /// <summary>
        /// Czy zlecono wysłanie
        /// </summary>
        public bool IsSendingCommissioned
        {
            get
            {
                object isCommmissioned = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSendingCommissioned.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid);
                return isCommmissioned != null && (Convert.ToBoolean(isCommmissioned, CultureInfo.InvariantCulture));
            }
            set
            {
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSendingCommissioned.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, value);
            }
        }

        /// <summary>
        /// Czy pismo było potwierdzone
        /// </summary>
        public bool IsConfirmed
        {
            get
            {
                object isConfirmed = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsConfirmed.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid);
                return isConfirmed != null && (Convert.ToBoolean(isConfirmed, CultureInfo.InvariantCulture));
            }
            set
            {
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsConfirmed.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, value);
            }
        }

        /// <summary>
        /// Id wysyłającego
        /// </summary>
        public IIdentifier SentById
        {
            get
            {
                // The attribute is expected to hold a boxed Guid, and the direct cast throws
                // InvalidCastException for any other stored type. An unset attribute gives
                // CIdentifier.Empty.
                object val = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentBy.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid);
                if (val != null)
                {
                    return new CIdentifier((Guid)val);
                }

                return CIdentifier.Empty;
            }
            set
            {
                // Guid.Empty stands for "no user" until one of the branches below finds one.
                Guid id = Guid.Empty;
                if (!CIdentifier.IsNullOrEmpty(value))
                {
                    // A Guid-kind identifier is taken directly, without looking the user up.
                    if ((value.Kind & IdentifierKind.GuidIdentifier) == IdentifierKind.GuidIdentifier)
                    {
                        id = value.GuidId;
                    }
                    else
                    {
                        IUser s;
                        // Other identifier kinds are resolved through FUsers.GetUser, whose result
                        // is passed to CResult.Verify, and the found user's Guid is used. If no
                        // user comes back, the id stays empty.
                        CResult.Verify(FUsers.GetUser(value, out s));

                        if (s != null)
                        {
                            id = s.Id.GuidId;
                        }
                    }
                }
                // An empty Guid is stored as null, so the attribute reads back as unset.
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentBy.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, id.Equals(Guid.Empty) ? null : (object)id);
                // The helper's Id is set from the same Guid, so SentBy follows the new value; it
                // gets an empty CIdentifier when the sender is cleared.
                this.sentBy.Id = new CIdentifier(id);
            }
        }

        /// <summary>
        /// Data wysłania dokumentu
        /// </summary>
        public DateTime? SentDate
        {
            get
            {
                object val = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentDate.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid);
                if (val != null)
                {
                    return Convert.ToDateTime(val, CultureInfo.InvariantCulture);
                }

                return default(DateTime?);
            }
            set
            {
                // The nullable is stored boxed, so a null value is written as null and reads back
                // as null. Unlike the validity dates, the time of day is kept as given.
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentDate.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, value);
            }
        }

        /// <summary>
        /// Email adresata dokumentu
        /// </summary>
        public string RecipientEmail
        {
            get
            {
                object val = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.RecipientEmail.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid);
                return val != null ? Convert.ToString(val, CultureInfo.InvariantCulture) : null;
            }
            set
            {
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.RecipientEmail.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, value);
            }
        }

        /// <summary>
        /// Adresat dokumentu
        /// </summary>
        public IDocumentSubject Recipient
        {
            get
            {
                // The recipient is a subject of this document picked by the Recipient role, not a
                // classifiable attribute; the setter goes through the base subject handling for
                // the same role.
                return base.GetDocumentSubjectByRole(DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.Recipient.Guid);
            }
            set
            {
                base.SetDocumentSubjectByRole(value, DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.Recipient.Guid);
            }
        }

        /// <summary>
        /// Miejsce zawarcia
        /// </summary>
        public string ConcludePlace
        {
            get
            {
                object val = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ConcludePlace.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid);
                return val != null ? Convert.ToString(val, CultureInfo.InvariantCulture) : null;
            }
            set
            {
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ConcludePlace.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, value);
            }
        }

        /// <summary>
        /// Zgoda lub sprzeciw
        /// </summary>
        public bool IsObjection
        {
            get
            {
                // Reads the IsObjection dimension, and an unset value counts as false like the
                // other flags.
                object isActive = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsObjection.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid);
                return isActive != null && (Convert.ToBoolean(isActive, CultureInfo.InvariantCulture));
            }
            set
            {
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsObjection.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, value);
            }
        }

        /// <summary>
        /// Wyświetlanie zgoda lub sprzeciw
        /// </summary>
        public string ObjectionDisplay
        {
            get
            {
                // Maps the flag to display text: true gives the Polish label for objection, and
                // false, including unset, gives the label for consent.
                return IsObjection ? "Sprzeciw" : "Zgoda";
            }
        }
        /// <summary>
        /// Czy umowa została podpisana
        /// </summary>
        public bool IsSigned
        {
            get
            {
                object val = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSigned.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid);
                return val != null && (Convert.ToBoolean(val, CultureInfo.InvariantCulture));
            }
            set
            {
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSigned.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, value);
            }
        }

        /// <summary>
        /// Id osoby podpisującej
        /// </summary>
        public IIdentifier SignedById
        {
            get
            {
                object val = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SignedBy.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid);
                if (val != null)
                {
                    return new CIdentifier((Guid)val);
                }

                return CIdentifier.Empty;
            }
            set
            {
                // Mirrors the SentById setter: Guid identifiers are used directly, other kinds are
                // resolved through FUsers.GetUser, and an unresolved or empty value leaves
                // Guid.Empty.
                Guid id = Guid.Empty;
                if (!CIdentifier.IsNullOrEmpty(value))
                {
                    if ((value.Kind & IdentifierKind.GuidIdentifier) == IdentifierKind.GuidIdentifier)
                    {
                        id = value.GuidId;
                    }
                    else
                    {
                        IUser s;
                        CResult.Verify(FUsers.GetUser(value, out s));

                        if (s != null)
                        {
                            id = s.Id.GuidId;
                        }
                    }
                }
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SignedBy.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, id.Equals(Guid.Empty) ? null : (object)id);
                // Keeps the signer helper on the same Guid that was just stored, so SignedBy and
                // SignedByName follow this setter.
                this.signedBy.Id = new CIdentifier(id);
            }
        }

        /// <summary>
        /// Zwraca wersję XML dokumentu do podpisania.
        /// </summary>
        public IAttachment SignableXmlContent
        {
            get
            {
                // The three single-attachment properties each pick the attachment of one content
                // type: document data for the XML form, the signed document for SignedContent, and
                // the document visualisation for the PDF form.
                return base.GetAttachmentByContentType(PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid);
            }
            set
            {
                base.SetAttachmentByContentType(value, PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid);
            }
        }

        /// <summary>
        /// Zwraca podpisaną wersję dokumentu.
        /// </summary>
        public IAttachment SignedContent
        {
            get
            {
                return base.GetAttachmentByContentType(DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.SignedDocument.Guid);
            }
            set
            {
                base.SetAttachmentByContentType(value, DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.SignedDocument.Guid);
            }
        }

        /// <summary>
        /// Zwraca wersję PDF dokumentu do podpisania.
        /// </summary>
        public IAttachment SignablePdfContent
        {
            get
            {
                return base.GetAttachmentByContentType(PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentVisualisation.Guid);
            }
            set
            {
                base.SetAttachmentByContentType(value, PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentVisualisation.Guid);
            }
        }

		/// <summary>
		/// Czy obiekt jest na 'żądanie'.
		/// </summary>
		public override bool IsOnDemand
		{
            get
            {
                return base.IsOnDemand;
            }
            set
            {
                // The on-demand flag is also pushed to all four helpers, so the user and element
                // objects follow the same loading mode as the document.
                base.IsOnDemand = value;
                signedBy.IsOnDemand = value;
                sentBy.IsOnDemand = value;
                _source.IsOnDemand = value;
                _dir.IsOnDemand = value;
            }
        }

		public override bool IsCompleted
		{
			get 
			{
                // The agreement counts as completed only when the base is completed and each
                // helper either has an empty Id (nothing is linked) or is completed itself. For
                // example, a document with no signer but an uncompleted sender reports false.
                return base.IsCompleted
                    && (CIdentifier.IsNullOrEmpty(this.signedBy.Id) || this.signedBy.IsCompleted)
                    && (CIdentifier.IsNullOrEmpty(this.sentBy.Id) || this.sentBy.IsCompleted)
                    && (CIdentifier.IsNullOrEmpty(this._dir.Id) || this._dir.IsCompleted)
                    && (CIdentifier.IsNullOrEmpty(this._source.Id) || this._source.IsCompleted);
            }
		}

		public IResult CompleteSource()
		{
            // Each of the four Complete methods casts its helper to DataOnDemand, completes it
            // recursively and returns that call's result unchanged.
            return ((DataOnDemand)_source).Complete(true);
		}
		public IResult CompleteDirection()
		{
            return ((DataOnDemand)_dir).Complete(true);
		}

        public IResult CompleteSignedBy()
		{
            return ((DataOnDemand)signedBy).Complete(true);
    }

        public IResult CompleteSentBy()
		{
            return ((DataOnDemand)sentBy).Complete(true);
		}


		/// <summary>
		/// Uzupełnia dane obiektu wraz z danymi powiązanymi.
		/// </summary>
		public override IResult Complete(bool recursive)
		{
            // Collects the outcome of the whole chain in one result labelled with the
            // CompleteSendingInvoicesAgreement resource.
            CResult result = new CResult(Resources.CompleteSendingInvoicesAgreement);
			try
			{
				// Order matters: the base document comes first, then the signer, sender, source
				// and direction, and each result goes through CheckAndVerify before the next step
				// runs.
				result.CheckAndVerify(base.Complete(recursive));
                result.CheckAndVerify(this.CompleteSignedBy());
                result.CheckAndVerify(this.CompleteSentBy());
                result.CheckAndVerify(this.CompleteSource());
                result.CheckAndVerify(this.CompleteDirection());
			}
			catch (Exception e)
			{
				// An exception from any step is recorded in the result instead of propagating, and
				// the steps after it are not run, so callers have to inspect the returned result.
				result.Add(e);
			}
			return result;
		}


        /// <summary>
        /// Sposób pozyskania umowy.
        /// </summary>
        public IElement AgreementSource
        {
            get
            {
                return _source.ObjectData;
            }
        }

        /// <summary>
        /// Id sposobu pozyskania umowy z oferty.
        /// </summary>
        public IIdentifier AgreementSourceId
        {
            get
            {
                // Unlike the user ids, this attribute holds an IIdentifier object. A value of any
                // other type makes the as-cast yield null, which is reported as CIdentifier.Empty.
                var v = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.AgreementsSources.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid) as IIdentifier;
                if (v != null)
                {
                    return v;
                }

                return CIdentifier.Empty;
            }
            set
            {
                // An identifier with no Guid flag is resolved from its integer id through
                // FElements.GetElementGuidFromId, whose result is passed to CResult.Verify.
                if (!CIdentifier.IsNullOrEmpty(value) && (value.Kind & IdentifierKind.GuidIdentifier) == IdentifierKind.None)
                {
                    Guid g;
                    CResult.Verify(FElements.GetElementGuidFromId(value.IntId, out g));
                    // The Guid is written into the passed identifier itself, so the caller's
                    // object also carries it after the assignment.
                    value.GuidId = g;
                }

                // Empty identifiers clear the attribute, and the helper's Id then receives the
                // same object, which keeps AgreementSource in step with the stored value.
                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.AgreementsSources.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, CIdentifier.IsNullOrEmpty(value) ? (object)null : value);
                _source.Id = value;
            }
        }

        /// <summary>
        /// Nazwa sposobu pozyskania umowy z oferty.
        /// </summary>
        public string AgreementSourceName
        {
            get
            {
                // Returns an empty string when no element is available. AgreementSource is read
                // twice here, once for the check and once for Title.
                if (AgreementSource == null)
                    return "";

                return AgreementSource.Title;
            }
        }


        /// <summary>
        /// Kierunek umowy.
        /// </summary>
        public IElement AgreementDirection
        {
            get
            {
                return _dir.ObjectData;
            }
        }

        /// <summary>
        /// Id kierunku umowy.
        /// </summary>
        public IIdentifier AgreementDirectionId
        {
            get
            {
                // Same storage and conversion rules as AgreementSourceId, applied to the direction
                // dimension.
                var v = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.AgreementsDirection.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid) as IIdentifier;
                if (v != null)
                {
                    return v;
                }

                return CIdentifier.Empty;
            }
            set
            {
                // Integer-only identifiers are turned into Guid ones exactly as in
                // AgreementSourceId, again by writing into the passed object.
                if (!CIdentifier.IsNullOrEmpty(value) && (value.Kind & IdentifierKind.GuidIdentifier) == IdentifierKind.None)
                {
                    Guid g;
                    CResult.Verify(FElements.GetElementGuidFromId(value.IntId, out g));
                    value.GuidId = g;
                }

                base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.AgreementsDirection.Guid, DocumentsHierarchy.Classifications.SendingInvoicesAgreements.Guid, CIdentifier.IsNullOrEmpty(value) ? (object)null : value);
                _dir.Id = value;
            }
        }

        /// <summary>
        /// Nazwa kierunku umowy.
        /// </summary>
        public string AgreementDirectionName
        {
            get
            {
                if (AgreementDirection == null)
                    return "";

                return AgreementDirection.Title;
            }
        }

        /// <summary>
        /// Zwraca powodpisane załączniki.
        /// </summary>
        public ICollection<IAttachment> FixedSendingAttachments
        {
            get
            {
                // Returns every attachment of the FixedContractorSendContent content type as a
                // collection, whereas the single-attachment properties above each return one
                // attachment.
                return base.GetAttachmentsByContentType(PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.FixedContractorSendContent.Guid);
            }
        }
    }
}
