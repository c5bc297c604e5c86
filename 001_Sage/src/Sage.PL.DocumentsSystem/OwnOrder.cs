using System;
using System.Collections.Generic;
using System.Globalization;

using Lorvomex.Common.Defs;
using Lorvomex.Common.StructTree;
using Lorvomex.Common.Users;
using System.Collections;

namespace Sage.PL.DocumentsSystem
{
	/// <summary>
	/// Represents own order.
	/// </summary>
	public class OwnOrder : Documents.DocumentOnDemand, IOwnOrder
	{
		#region Class Data

		/// <summary>
		/// Lazily loaded companions of SentById and ExternalStateId. Their Id is kept in step with
		/// those attributes by the setters and the constructors.
		/// </summary>
		private Documents.User _sentBy = new Sage.PL.Documents.User();
		private Documents.DocumentState _externalState = new Sage.PL.Documents.DocumentState();

		#endregion



		#region Constructors

		/// <summary>
		/// Creates an instance of <see cref="OwnOrder"/> class.
		/// </summary>
		public OwnOrder()
		{
			TypeId = new CIdentifier(DocumentsHierarchy.Types.Own.OwnOrders.Guid);
		}

		/// <summary>
		/// Creats an instance of <see cref="OwnOrder"/> class by using data from <see cref="IDocument"/> object.
		/// </summary>
		/// <param name="document">Object that contains source data.</param>
		public OwnOrder(Documents.IDocument document)
			: base(document)
		{
			IIdentifier tempId = document.TypeId;

			// A type id that is not GUID-based is replaced by the DocumentsType id, so that the
			// GUID comparison below can match.
			if (!CIdentifier.IsNullOrEmpty(tempId) && ((tempId.Kind & IdentifierKind.IsGuid) != IdentifierKind.IsGuid) && DocumentsType != null)
				tempId = ((IIdentifiable)DocumentsType).Id;

			// Any document whose type is not own order is refused. A missing document id is
			// reported as CIdentifier.Empty.
			if (CIdentifier.IsNullOrEmpty(tempId) || !tempId.Equals(new CIdentifier(DocumentsHierarchy.Types.Own.OwnOrders.Guid)))
				throw new ArgumentException(SCTUtility.FormatString(ExceptionsRes.IsNotSaleDocument, (CIdentifier.IsNullOrEmpty(document.Id) ? CIdentifier.Empty : document.Id), "document"));

			OwnOrder sourceOwnOrder = document as OwnOrder;

			// Copying from another OwnOrder takes over its loaded sender and state data. Otherwise
			// only the ids are set from the stored attributes, and the data is loaded later by
			// Complete.
			if (sourceOwnOrder != null)
			{
				this._sentBy.CopyFrom(sourceOwnOrder._sentBy);
				this._externalState.CopyFrom(sourceOwnOrder._externalState);
			}
			else
			{
				this._sentBy.Id = SentById;
				this._externalState.Id = ExternalStateId;
			}
		}

		#endregion



		#region IDocument Implementation	

		/// <summary>
		/// Gets type id.
		/// </summary>
		public override IIdentifier TypeId
		{
			get { return base.TypeId; }
		}

		#endregion



		#region IOwnOrder Members

		/// <summary>
		/// Gets name of person or organization which sent document.
		/// </summary>
		public string SentByName
		{
			get
			{
				return this.SentBy != null ? this.SentBy.LoginName : null;
			}
		}

		/// <summary>
		/// Gets object containing information about person or organization which sent document.
		/// </summary>
		public IUser SentBy
		{
			get
			{
				return this._sentBy.ObjectData;
			}
		}

		/// <summary>
		/// Gets or sets id of document external state.
		/// </summary>
		public IIdentifier ExternalStateId
		{
			get
			{
				return ExternalStateIdOwn;
			}
			set
			{
				// The comparison is by reference, so a different identifier object with the same
				// value still counts as a change. A null id passes Guid.Empty, which matches no
				// status, so no flag is set.
				if (this.ExternalStateIdOwn != value)
				{
					ExternalStateIdOwn = value;
					PopulatePropertiesByExtState(value != null ? value.GuidId : Guid.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets id of document external state.
		/// </summary>
		private IIdentifier ExternalStateIdOwn
		{
			get
			{
				// A missing attribute reads as CIdentifier.Empty, never null.
				IIdentifier result = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ExternalState.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid) as IIdentifier;

				return (result != null) ? result : CIdentifier.Empty;
			}
			set
			{
				// An id carrying only an integer is translated to its GUID through the structure
				// tree before it is stored. The GUID is written into the object passed in. An
				// empty id clears the attribute.
				if (!CIdentifier.IsNullOrEmpty(value) && ((value.Kind & IdentifierKind.IsGuid) == 0))
				{
					Guid guid;
					CResult.Verify(Lorvomex.Common.StructTree.Struct.FElements.GetElementGuidFromId(value.IntId, out guid));
					value.GuidId = guid;
				}
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ExternalState.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid, (CIdentifier.IsNullOrEmpty(value) ? null : value));
				// Keeps the cached state object pointing at the stored id.
				this._externalState.Id = value;
			}
		}

		/// <summary>
		/// Gets object containing information about document external state.
		/// </summary>
		public Documents.IState ExternalState
		{
			get
			{
				return this._externalState;
			}
		}

		/// <summary>
		/// Gets or sets object containing information about document recipient.
		/// </summary>
		public Documents.IDocumentSubject Recipient
		{
			get
			{
				return GetDocumentSubjectByRole(DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.Recipient.Guid);
			}
			set
			{
				SetDocumentSubjectByRole(value, DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.Recipient.Guid);
			}
		}

		/// <summary>
		/// Gets or sets document data sent date.
		/// </summary>
		public DateTime? SentDate
		{
			get
			{
				object result = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentDate.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid);

				if (result != null)
					return Convert.ToDateTime(result, CultureInfo.InvariantCulture);
				else
					return null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentDate.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid, value);
			}
		}

		/// <summary>
		/// Gets or sets last attempt sending document data date.
		/// </summary>
		public DateTime? LastTrySentDate
		{
			get
			{
				object result = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.LastSentDate.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid);

				if (result != null)
					return Convert.ToDateTime(result, CultureInfo.InvariantCulture);
				else
					return null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.LastSentDate.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid, value);
			}
		}

		/// <summary>
		/// Gets or sets flag indicating that document is send.
		/// </summary>
		public bool IsSent
		{
			get
			{
				return IsSentOwn;
			}
			set
			{
				// Once the document is rejected or confirmed, IsSent no longer moves the external
				// state. Otherwise false moves the state back to New. The state is set first;
				// PopulatePropertiesByExtState also writes IsSentOwn, and the assignment below
				// then stores the final value.
				if (!IsRejected && !IsConfirmed)
					ExternalStateId = new CIdentifier(value ? DocumentsHierarchy.Dictionaries.Statuses.Elements.Sent.Guid : DocumentsHierarchy.Dictionaries.Statuses.Elements.New.Guid);
				IsSentOwn = value;
			}
		}

		/// <summary>
		/// Gets or sets flag indicating that document is send.
		/// </summary>
		private bool IsSentOwn
		{
			get
			{
				object result = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSent.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid);

				return (result != null) && Convert.ToBoolean(result, CultureInfo.InvariantCulture);
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSent.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating that sending document has been commissioned.
		/// </summary>
		public bool IsSendingCommissioned
		{
			get
			{
				object result = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSendingCommissioned.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid);

				return (result != null) && Convert.ToBoolean(result, CultureInfo.InvariantCulture);
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsSendingCommissioned.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid, value);
			}
		}

		/// <summary>
		/// Gets or sets id of person or organization which sent document data.
		/// </summary>
		public IIdentifier SentById
		{
			get
			{
				object result =  GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentBy.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid);

				// The stored attribute is cast directly to Guid. A missing attribute yields an
				// empty identifier.
				if (result != null)
					return new CIdentifier((Guid)result);
				else
					return CIdentifier.Empty;
			}
			set
			{
				Guid guid = Guid.Empty;

				// GUID ids are stored as they are. Other ids are resolved through FUsers to the
				// user's GUID. An empty or unresolved id stores null, and _sentBy gets an empty
				// GUID id.
				if (!CIdentifier.IsNullOrEmpty(value))
				{
					if ((value.Kind & IdentifierKind.IsGuid) == IdentifierKind.IsGuid)
						guid = value.GuidId;
					else
					{
						IUser sentBy;
						CResult.Verify(FUsers.GetUser(value, out sentBy));
						if (sentBy != null)
							guid = sentBy.Id.GuidId;
					}
				}

				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.SentBy.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid, (guid.Equals(Guid.Empty) ? null : (object)guid));
				this._sentBy.Id = new CIdentifier(guid);
			}
		}

		/// <summary>
		/// Gets or sets flag indicating that document is delivered.
		/// </summary>
		public bool IsDelivered
		{
			get
			{
				return IsDeliveredOwn;
			}
			set
			{
				// Clearing the flag never changes the external state. Setting it does nothing to
				// the state once the document is rejected or confirmed.
				if (value && !IsRejected && !IsConfirmed)
					ExternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Delivered.Guid);
				IsDeliveredOwn = value;
			}
		}


		/// <summary>
		/// Gets or sets flag indicating that document is delivered.
		/// </summary>
		private bool IsDeliveredOwn
		{
			get
			{
				object result = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsDelivered.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid);

				return (result != null) && Convert.ToBoolean(result, CultureInfo.InvariantCulture);
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsDelivered.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid, value);
			}
		}

		/// <summary>
		/// Gets or sets flag indicating that document is confirmed.
		/// </summary>
		public bool IsConfirmed
		{
			get
			{
				return IsConfirmedOwn;
			}
			set
			{
				// Confirmation replaces any state, including Rejected. Clearing the flag leaves
				// the state as it was.
				if (value)
					ExternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Confirmed.Guid);
				IsConfirmedOwn = value;
			}
		}

		/// <summary>
		/// Gets or sets flag indicating that document is confirmed.
		/// </summary>
		private bool IsConfirmedOwn
		{
			get
			{
				object result = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsConfirmed.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid);

				return (result != null) && Convert.ToBoolean(result, CultureInfo.InvariantCulture);
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsConfirmed.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid, value);
			}
		}

		/// <summary>
		/// Gets or sets flag indicating that document is rejected.
		/// </summary>
		public bool IsRejected
		{
			get
			{
				return IsRejectedOwn;
			}
			set
			{
				// Rejection replaces any state, including Confirmed. Clearing the flag leaves the
				// state as it was.
				if (value)
					ExternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Rejected.Guid);
				IsRejectedOwn = value;
			}
		}

		/// <summary>
		/// Gets or sets flag indicating that document is rejected.
		/// </summary>
		private bool IsRejectedOwn
		{
			get
			{
				object result = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsRejected.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid);

				return (result != null) && Convert.ToBoolean(result, CultureInfo.InvariantCulture);
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsRejected.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid, value);
			}
		}

		/// <summary>
		/// Gets or sets the explanation for the rejection.
		/// </summary>
		public string RejectReason
		{
			get
			{
				object result = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.RejectReason.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid);

				if (result != null)
					return Convert.ToString(result, CultureInfo.InvariantCulture);
				else
					return null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.RejectReason.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid, value);
			}
		}

		/// <summary>
		/// Gets or sets date of confirmation.
		/// </summary>
		public DateTime? ConfirmationDate
		{
			get
			{
				object result = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ConfirmationDate.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid);

				if (result != null)
					return Convert.ToDateTime(result, CultureInfo.InvariantCulture);
				else
					return null;
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ConfirmationDate.Guid, DocumentsHierarchy.Classifications.OwnOrders.Guid, value);
			}
		}

		#endregion



		#region IDataOnDemand Members

		/// <summary>
		/// Gets or sets flag indicating that data are loaded on demand.
		/// </summary>
		public override bool IsOnDemand
		{
			get
			{
				return base.IsOnDemand;
			}
			set
			{
				// Passed on to the nested sender and state objects so that they load on demand in
				// the same way as the document.
				base.IsOnDemand = value;
				this._sentBy.IsOnDemand = value;
				this._externalState.IsOnDemand = value;
			}
		}

		/// <summary>
		/// Gets flag indicating that all data is load.
		/// </summary>
		public override bool IsCompleted
		{
			get
			{
				// The non-short-circuit & evaluates every operand. A companion with an empty id
				// does not count as incomplete.
				return base.IsCompleted
					& (CIdentifier.IsNullOrEmpty(this._sentBy.Id) || this._sentBy.IsCompleted)
					& (CIdentifier.IsNullOrEmpty(this._externalState.Id) || this._externalState.IsCompleted);
			}
		}

		#endregion



		#region Additional Properities
		/// <summary>
		/// Gets a collection of fixed sending attachments
		/// </summary>
		public ICollection<Sage.PL.Documents.IAttachment> FixedSendingAttachments
		{
			get { return GetAttachmentsByContentType(Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.FixedContractorSendContent.Guid); }
		}
		#endregion



		#region Methods

		/// <summary>
		/// Gets a text representation of this object.
		/// </summary>
		/// <returns>The object string representation.</returns>
		public override string ToString()
		{
			return base.ToString();
		}

		#endregion


		#region Load data functions

		/// <summary>
		/// Load sender related data.
		/// </summary>
		/// <returns>
		/// If succeeded, <see cref="IResult"/> containing no error information; otherwise <see cref="IResult"/>
		/// containing information about cause of failure.
		/// </returns>
		public IResult CompleteSentBy()
		{
			return _sentBy.Complete(true);
		}

		/// <summary>
		/// Load external state related data.
		/// </summary>
		/// <returns>
		/// If succeeded, <see cref="IResult"/> containing no error information; otherwise <see cref="IResult"/>
		/// containing information about cause of failure.
		/// </returns>
		public IResult CompleteExternalState()
		{
			return _externalState.Complete(true);
		}

		/// <summary>
		/// Load related data. If flag is set, all related data are loaded in nested manner.
		/// </summary>
		/// <param name="recursive">Flag indicating that related data are loaded in nested manner</param>
		/// <returns>
		/// If succeeded, <see cref="Lorvomex.Common.Defs.IResult"/> containing no error information; 
		/// otherwise <see cref="Lorvomex.Common.Defs.IResult"/> containing information about cause of failure.
		/// </returns>
		public override IResult Complete(bool recursive)
		{
			// An exception from any step is recorded in the returned result instead of
			// propagating, and the remaining steps are skipped. The base data is completed before
			// the sender and the state.
			CResult result = new CResult(Resources.CompleteSaleDocument);

			try
			{
				result.CheckAndVerify(base.Complete(recursive));
				result.CheckAndVerify(CompleteSentBy());
				result.CheckAndVerify(CompleteExternalState());
			}
			catch (Exception exception)
			{
				result.Add(exception);
			}

			return result;
		}

		/// <summary>
		/// Sets the flag that matches the new state through the private attributes. Going through
		/// the public setters would assign ExternalStateId again. Only Sent and New touch IsSent.
		/// Rejected, Confirmed and Delivered only ever set their flag, so flags set earlier stay
		/// set. Empty or unknown GUIDs change nothing.
		/// </summary>
		private void PopulatePropertiesByExtState(Guid guid)
		{
			if (guid == DocumentsHierarchy.Dictionaries.Statuses.Elements.Rejected.Guid)
			{
				if (!this.IsRejected)
					IsRejectedOwn = true;
			}
			else if (guid == DocumentsHierarchy.Dictionaries.Statuses.Elements.Confirmed.Guid)
			{
				if (!this.IsConfirmed)
					IsConfirmedOwn = true;
			}
			else if (guid == DocumentsHierarchy.Dictionaries.Statuses.Elements.Delivered.Guid)
			{
				if (!this.IsDelivered)
					IsDeliveredOwn = true;
			}
			else if (guid == DocumentsHierarchy.Dictionaries.Statuses.Elements.Sent.Guid)
			{
				IsSentOwn = true;
			}
			else if (guid == DocumentsHierarchy.Dictionaries.Statuses.Elements.New.Guid)
			{
				IsSentOwn = false;
			}
		}

		#endregion
	}
}
