using System;
using System.Xml;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Users;
using Lorvomex.Common.StructTree;
using Sage.PL.OnDemand;
using Sage.PL.Documents;
using Sage.PL.ElectronicTaxDeclarations;
using Sage.PL.Security;
using Sage.PL.Security.CertificateStores;
using Documents = Sage.PL.Documents;

namespace Sage.PL.DocumentsSystem
{
	/// <summary>Business object representing declaration. This is a base class
	/// for all descendants</summary>
	public class TaxDeclaration : Documents.DocumentOnDemand, ITaxDeclaration2, ISignableDocument, IInternalStatable, ISendableDocument, IExternalConfirmable, Sage.PL.OnDemand.IAnonymizable
	{
		/// <summary>Creates new instance of this class</summary>
		public TaxDeclaration()
		{
			// The IDocument constructor requires exactly this type GUID.
			TypeId = new CIdentifier(DocumentsHierarchy.Types.Own.Declarations.Tax.Guid);
		}

		/// <summary>Initializes a new instance of this class with the data from
		/// <paramref name="document"/></summary>
		/// <param name="document">The document to load from.</param>
		/// <exception cref="ArgumentException"><paramref name="document"/> isn't 
		/// a declaration</exception>
		public TaxDeclaration(Documents.IDocument document)
			: base(document)
		{
			IIdentifier id = document.TypeId;
			// An identifier without the GUID kind is replaced by the loaded documents type's id so
			// it can be compared with the GUID below. If DocumentsType is null, the check fails.
			if (!CIdentifier.IsNullOrEmpty(id) && (id.Kind & Lorvomex.Common.Defs.CIdentifier.Kinds.Guid) != Lorvomex.Common.Defs.CIdentifier.Kinds.Guid && DocumentsType != null)
				id = DocumentsType.Id;
			if (CIdentifier.IsNullOrEmpty(id) || !id.Equals(new CIdentifier(DocumentsHierarchy.Types.Own.Declarations.Tax.Guid)))
				throw new ArgumentException(SCTUtility.FormatString("Dokument o identyfikatorze: {0} nie jest deklaracją",
					!CIdentifier.IsNullOrEmpty(document.Id) ? document.Id : CIdentifier.Empty, "document"));

			// A source of this same class hands over its loaded users. Any other document supplies
			// only the ids stored in its attributes.
			TaxDeclaration declaration = document as TaxDeclaration;
			if (declaration != null)
			{
				signedBy.CopyFrom(declaration.signedBy);
				sentBy.CopyFrom(declaration.sentBy);
			}
			else
			{
				// These getters read attributes filled by base(document), so they must run after
				// it.
				signedBy.Id = SignedById;
				sentBy.Id = SentById;
			}
		}
		
		/// <summary>
		/// Gets identifier of type object.
		/// </summary>
		public override IIdentifier TypeId
		{
			get
			{
				return base.TypeId;
			}
		}

        /// <summary>
        /// Gets name of user represented by SignedBy
        /// </summary>
        public string SignedByName
        {
            get
            {
                return SignedBy != null ? SignedBy.LoginName : null;
            }
        }

		/// <summary>User object that represents related user which signed the declaration
        /// and for which it is being sent to MF server.</summary>
		public IUser SignedBy
		{
			get
			{
				return signedBy.ObjectData;
			}
		}

        /// <summary>
        /// Gets name of user represented by SentBy
        /// </summary>
        public string SentByName
        {
            get
            {
                return SentBy != null ? SentBy.LoginName : null;
            }
        }

		/// <summary>User object that represents related user which sent the declaration.</summary>
		public IUser SentBy
		{
			get
			{
				return sentBy.ObjectData;
			}
		}

		#region ISendableDocument Members

		/// <summary>Gets/Sets whether the document is to be sent</summary>
		public bool IsSendingCommissioned
		{
			get
			{
				// Mirrors IsSent. The setter discards its value, so a declaration cannot be marked
				// as commissioned apart from being sent.
				return IsSent;
			}
			set
			{ }
		}

		/// <summary>
		/// Gets/Sets Recipient subject
		/// </summary>
		public Documents.IDocumentSubject Recipient
		{
			get
			{
				// Always returns null, and assignments are discarded.
				return null;
			}
			set
			{ }
		}

		/// <summary>Collection of attachments sent for this document</summary>
		public ICollection<Documents.IAttachment> FixedSendingAttachments
		{
			get
			{
				// A new empty list is created on each call, so items added to it are not kept.
				return new List<Documents.IAttachment>();
			}
		}
		#endregion

		#region IPersistent Members

		public override string ToString()
		{
			return base.ToString();
		}

		#endregion

		#region ITaxDeclaration Members

		/// <summary>
		/// Name of the document to label in beginning of module's name to help system
		/// to recognize of which module documents should be used to show particular documents.
		/// Returns string corresponding with DocumentsHierarchy.Dimensions.DocumentNameToModulesRecognition dimension.
		/// </summary>
		public string DocumentNameToModulesRecognition
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.DocumentNameToModulesRecognition.Guid,
					DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.DocumentNameToModulesRecognition.Guid,
					DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Stores unique 3-letter code of document's form. Field is nullable.
		/// </summary>
		public string FormCode
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.FormCode.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.FormCode.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Stores variant of 'FormCode'.
		/// </summary>
		public short FormVariant
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.FormVariant.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				// A missing attribute reads as 0; Quarter and Month follow the same rule.
				return value != null ? Convert.ToInt16(value, System.Globalization.CultureInfo.InvariantCulture) : (short)0;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.FormVariant.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}
		
		/// <summary>
		/// Date of creation of the document
		/// </summary>
		public DateTime? CreatedDate
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.CreatedDate.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture) : (DateTime?)null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.CreatedDate.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Indicates module which created this document
		/// </summary>
		public string Module
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Module.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Module.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Indicates register or register part, where this declaration is stored
		/// </summary>
		public string Repository
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Directory.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Directory.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Artificial declaration's attribute, indicating submitting purpose.
		/// </summary>
		public FormSubmittingPurpose SubmittingPurpose
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SubmittingPurpose.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				// Falls back to New when the attribute is missing or its number is not a defined
				// member. Any numeric stored type is accepted through Convert.ToInt32.
				return (value != null && Enum.IsDefined(typeof(FormSubmittingPurpose), Convert.ToInt32(value))) ? (FormSubmittingPurpose)Enum.Parse(typeof(FormSubmittingPurpose), value.ToString()) : FormSubmittingPurpose.New;
			}
			set
			{
				// Stored as a short; the getter converts it back through its numeric value.
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SubmittingPurpose.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, (short)value);
			}
		}

		/// <summary>
		/// Year of creation of the document
		/// </summary>
		public int Year
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Year.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				// Unboxing needs a boxed int. A stored value of any other numeric type throws
				// InvalidCastException; ErrorCode has the same rule.
				return value != null ? (int)value : 0;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Year.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Quarter of creation of the document
		/// </summary>
		public short Quarter
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Quarter.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToInt16(value, System.Globalization.CultureInfo.InvariantCulture) : (short)0;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Quarter.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Month of creation of the document
		/// </summary>
		public short Month
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Month.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToInt16(value, System.Globalization.CultureInfo.InvariantCulture) : (short)0;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Month.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// 'From' date when this document was created.
		/// </summary>
		public DateTime? FromDate
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.FromDate.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture) : (DateTime?)null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.FromDate.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// 'To' date when this document was created.
		/// </summary>
		public DateTime? ToDate
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ToDate.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture) : (DateTime?)null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ToDate.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Day for which tax declaration is created.
		/// </summary>
		public DateTime? AsOfDate
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.AsOfDate.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture) : (DateTime?)null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.AsOfDate.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Stores period for which the declaration is valid.
		/// </summary>
		public string ForPeriod
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ForPeriod.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ForPeriod.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Number of a tax office to which is the document submitted. 
		/// </summary>
		public string TaxOfficeCode
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.TaxOfficeCode.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.TaxOfficeCode.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Retrieves/Set document subject which is a subject for whom the tax declaration is created.
		/// </summary>
		public Documents.IDocumentSubject TaxPayer
		{
			get
			{
				return GetDocumentSubjectByRole(DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.TaxPayer.Guid);
			}
			set
			{
				SetDocumentSubjectByRole(value, DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.TaxPayer.Guid);
			}
		}

		/// <summary>
		/// Retrieves/Set document subject who submits the tax declaration.
		/// </summary>
		public Documents.IDocumentSubject TaxRemitter
		{
			get
			{
				return GetDocumentSubjectByRole(DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.TaxRemitter.Guid);
			}
			set
			{
				SetDocumentSubjectByRole(value, DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.TaxRemitter.Guid);
			}
		}
		
		/// <summary>
		/// Stores gate which should be used to send this document. Retrieved from form source file.
		/// </summary>
		public GateType GateType
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.MFGateType.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				if (value != null)
				{
					int gateType = Convert.ToInt32(value);
					// A missing or undefined gate number reads as PlatformMinisterstwaFinansow.
					if (Enum.IsDefined(typeof(GateType), gateType))
						return (GateType)Enum.Parse(typeof(GateType), value.ToString());
				}
				return GateType.PlatformMinisterstwaFinansow;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.MFGateType.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Reference number of a tax declaration.
		/// </summary>
		public string ReferenceNumber
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ReferenceNumber.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ReferenceNumber.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Flag indicating if this declaration is valid
		/// </summary>
		public bool IsValid
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsValid.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			set
			{
				// The Valid or Invalid status is derived only while the state is New or Invalid.
				// In any other state, changing IsValid leaves the state as it is; for example, a
				// Valid declaration set to false stays Valid.
				if (InternalStateId.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.Invalid.Guid || InternalStateId.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.New.Guid)
				{
					if (value)
						InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Valid.Guid);
					else
						InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Invalid.Guid);
				}

				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsValid.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Flag indicating if this declaration was sent to offices
		/// </summary>
		public bool IsSent
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSent.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			set
			{
				// Only true moves the state to Sent. Setting false keeps the current state and
				// clears nothing but the flag.
				if (value)
					InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Sent.Guid);
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSent.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}
	
		/// <summary>Flag informing whether the declaration was rejected by a
		/// tax office</summary>
		public bool IsRejected
		{
			get 
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsRejected.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			set
			{
				// Only true moves the state to Rejected; false changes just the flag.
				if (value)
					InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Rejected.Guid);
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsRejected.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>Flag informing whether the declaration was confirmed in which
		/// tax office</summary>
		public bool IsConfirmed
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsConfirmed.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			set
			{
				// Only true moves the state to Confirmed; false changes just the flag.
				if (value)
					InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Confirmed.Guid);
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsConfirmed.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Reason for rejecting the declaration (from UPO file). Field is nullable.
		/// </summary>
		public string RejectReason
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.RejectReason.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.RejectReason.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Date and time when this document was confirmed (from UPO file). Field is nullable.
		/// </summary>
		public DateTime? ConfirmationDate
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ConfirmationDate.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture) : (DateTime?)null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ConfirmationDate.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Holds id of a user who sent the document.
		/// </summary>
		public IIdentifier SentById
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentBy.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				// The stored value must be a boxed Guid; the cast throws for any other type.
				return (value != null) ? new CIdentifier((Guid)value) : CIdentifier.Empty;
			}
			set
			{
				Guid guidId = Guid.Empty;
				// A GUID-kind id is stored directly. Any other non-empty id is resolved to a user,
				// and that user's GUID is stored. If no user is found, the attribute is cleared
				// instead of holding Guid.Empty.
				if (!CIdentifier.IsNullOrEmpty(value))
				{
					if ((value.Kind & Lorvomex.Common.Defs.CIdentifier.Kinds.Guid) == Lorvomex.Common.Defs.CIdentifier.Kinds.Guid)
					{
						guidId = value.GuidId;
					}
					else
					{
						IUser user;
						CResult.Verify(FUsers.GetUser(value, out user));
						if (user != null)
							guidId = user.Id.GuidId;
					}
				}
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentBy.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, guidId.Equals(Guid.Empty) ? null : (object)guidId);
				// This keeps the sentBy holder in step with the attribute, so SentBy loads the new
				// user.
				sentBy.Id = new CIdentifier(guidId);
			}
		}

		/// <summary>
		/// Stores error code of last operation.
		/// </summary>
		public int ErrorCode
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ErrorCode.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? (int)value : 0;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ErrorCode.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		/// <summary>
		/// Stores error description of last operation. Field is nullable.
		/// </summary>
		public string ErrorDescription
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ErrorDescription.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
			}
			set
			{
				// Null becomes empty so that Substring below cannot fail.
				if (value == null)
				{
					value = string.Empty;
				}

				// The full text goes to Description; only the attribute is shortened.
				Description = value;

				// Only the first 100 characters are stored, so a 250-character message keeps its
				// first 100 here.
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ErrorDescription.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid,
					value.Substring(0, value.Length > 100 ? 100 : value.Length));
			}
		}

	    /// <summary>
		/// Retrieves/Set attachment for original content (received from other system/application).
		/// </summary>
		public Documents.IAttachment OriginalContent
		{
			get
			{
				return GetAttachmentByContentType(Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid);
			}
			set
			{
				SetAttachmentByContentType(value, Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid);
			}
		}

		/// <summary>
		/// Retrieves/Set attachment for signed content of the declaration.
		/// </summary>
		public Documents.IAttachment SignedContent
		{
			get
			{
				return GetAttachmentByContentType(DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.SignedDocument.Guid);
			}
			set
			{
				SetAttachmentByContentType(value, DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.SignedDocument.Guid);
			}
		}

		/// <summary>
		/// Retrieves/Set attachment for confirmation declaration - returned when form is sent 
		/// to a Tax Office. Optional field. Field is nullable.
		/// </summary>
		public Documents.IAttachment Upo
		{
			get
			{
				return GetAttachmentByContentType(DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.Upo.Guid);
			}
			set
			{
				SetAttachmentByContentType(value, DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.Upo.Guid);
			}
		}

		/// <summary>
		/// Holds id of a current document's internal state
		/// </summary>
		public IIdentifier InternalStateId
		{
			get
			{
				return (GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.InternalState.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid) as IIdentifier) ?? CIdentifier.Empty;
			}
			set
			{
				// An integer-only state id is resolved to the element's GUID, and the GUID is
				// written into the caller's identifier object. A null or empty id clears the
				// attribute.
				if (!CIdentifier.IsNullOrEmpty(value) && (value.Kind & CIdentifier.Kinds.Guid) == 0)
				{
					Guid guidId;
					CResult.Verify(Lorvomex.Common.StructTree.Struct.FElements.GetElementGuidFromId(value.IntId, out guidId));
					value.GuidId = guidId;
				}
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.InternalState.Guid,
					DocumentsHierarchy.Classifications.TaxDeclarations.Guid,
					CIdentifier.IsNullOrEmpty(value) ? null : value);
			}
		}

        /// <summary>
        /// Retrieves a certificate used to sign the declaration.
        /// </summary>
        public X509Certificate2 Certificate
        {
            get
            {
                X509Certificate2 certificate = null;

                // Returns null when there is no signed content, when it is empty, or when it does
                // not hold exactly one ds:X509Certificate element.
                if (SignedContent == null)
                    return null;

                if (SignedContent.Size == 0)
                    return certificate;

                XmlDocument xml = new XmlDocument();
                xml.PreserveWhitespace = false;

                xml.Load(SignedContent.Content);

                // GetElementsByTagName matches the qualified name, so the element is found only
                // when it carries the ds prefix literally.
                XmlNodeList xmlNodeList = xml.GetElementsByTagName("ds:X509Certificate");

                if (xmlNodeList != null && xmlNodeList.Count == 1)
                    certificate = new X509Certificate2(Convert.FromBase64String(xmlNodeList.Item(0).InnerText));

                return certificate;
            }
        }

		public IAuthorizationData AuthorizationData
		{
			get
			{
				IAuthorizationData authorizationData = null;
				// Returns null when the service reports that no authorization data could be read.
				if (!AuthorizationDataService.GetAuthorizationDataFromSignedDeclartion(this, ref authorizationData))
					return null;

				return authorizationData;
			}
		}

		#endregion

		#region OnDemand.IAnonymizable Members

		public void Anonymize()
		{
			// The flag is stored under the Main classification, not TaxDeclarations, and
			// IsAnonymized reads it from the same place.
			SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Anonymized.Guid,
				DocumentsHierarchy.Classifications.Main.Guid,
				1);
		}

		public bool IsAnonymized()
		{
			object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Anonymized.Guid, DocumentsHierarchy.Classifications.Main.Guid);
			return value != null ? Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture) : false;
		}

		#endregion

		#region ISignableDocument Members

		public bool IsSigned
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSigned.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid); 
    			return value != null ? Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture) : false;
			}
			set
			{
				// Only true moves the state to Signed; false changes just the flag.
				if (value)
					InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Signed.Guid);
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSigned.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		public IIdentifier SignedById
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SignedBy.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				// The stored value must be a boxed Guid; the cast throws for any other type.
				return (value != null) ? new CIdentifier((Guid)value) : CIdentifier.Empty;
			}
			set
			{
				// Same resolution rules as SentById, applied to the SignedBy attribute and the
				// signedBy holder.
				Guid guidId = Guid.Empty;
				if (!CIdentifier.IsNullOrEmpty(value))
				{
					if ((value.Kind & Lorvomex.Common.Defs.CIdentifier.Kinds.Guid) == Lorvomex.Common.Defs.CIdentifier.Kinds.Guid)
					{
						guidId = value.GuidId;
					}
					else
					{
						IUser user;
						CResult.Verify(FUsers.GetUser(value, out user));
						if (user != null)
							guidId = user.Id.GuidId;
					}
				}
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SignedBy.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, guidId.Equals(Guid.Empty) ? null : (object) guidId);
				signedBy.Id = new CIdentifier(guidId);
			}
		}

		/// <summary>
		/// Gets or sets SentDate of the tax declaration.
		/// </summary>
		public DateTime? SentDate
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentDate.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid);
				return value != null ? Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture) : (DateTime?)null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentDate.Guid, DocumentsHierarchy.Classifications.TaxDeclarations.Guid, value);
			}
		}

		public Documents.IAttachment SignableXmlContent
		{
			get
			{
				// The XML to sign is the OriginalContent attachment; both names refer to the
				// DocumentData content type.
				return this.OriginalContent;
			}
			set
			{
				this.OriginalContent = value;
			}
		}

		public Documents.IAttachment SignablePdfContent
		{
			get
			{
				// Always returns null, and assignments are discarded.
				return null;
			}
			set
			{}
		}

		#endregion

		/// <summary>
		/// Gets/Sets whether the data is already loaded.
		/// </summary>
		public override bool IsOnDemand
		{
			get
			{
				return base.IsOnDemand;
			}
			set
			{
				// Only the two user holders follow the document's on-demand state.
				base.IsOnDemand = value;
				signedBy.IsOnDemand = value;
				sentBy.IsOnDemand = value;
			}
		}

		/// <summary>Gets whether the object is completely filled up with data</summary>
		public override bool IsCompleted
		{
			get
			{
				// A user reference with an empty id counts as complete.
				return base.IsCompleted
					&& (CIdentifier.IsNullOrEmpty(signedBy.Id) || signedBy.IsCompleted)
					&& (CIdentifier.IsNullOrEmpty(sentBy.Id) || sentBy.IsCompleted);
			}
		}

		/// <summary>User which sent the declaration</summary>
		private Documents.User sentBy = new Documents.User();

		/// <summary>User which signed the declaration</summary>
		private Documents.User signedBy = new Documents.User();

		/// <summary>Loads the SignedBy user</summary>
		/// <returns>Result of the operation</returns>
		public IResult ReadSignedBy()
		{
			return signedBy.Complete(true);
		}

		/// <summary>Loads the SentBy user</summary>
		/// <returns>Result of the operation</returns>
		public IResult ReadSentBy()
		{
			return sentBy.Complete(true);
		}

		public override IResult Complete(bool recursive)
		{
			// The base document is completed first, then the signer and sender. Any exception is
			// added to the returned result rather than thrown.
			CResult result = new CResult(Resources.CompleteTaxDeclaration);
			try
			{
				result.CheckAndVerify(base.Complete(recursive));
				result.CheckAndVerify(ReadSignedBy());
				result.CheckAndVerify(ReadSentBy());
			}
			catch (Exception ex)
			{
				result.Add(ex);
			}
			return result;
		}
	}

}
