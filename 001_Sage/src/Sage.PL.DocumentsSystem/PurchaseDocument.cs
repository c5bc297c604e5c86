#define TRACE

using Sage.PL.Documents;
using Sage.PL.Documents.Services;
using Sage.PL.OnDemand;
using Lorvomex.Common.Defs;
using Lorvomex.Common.StructTree.Struct;
using Lorvomex.Common.Users;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Sage.PL.DocumentsSystem
{
	/// <summary>
	/// Dokument zakupowy.
	/// </summary>
	public class PurchaseDocument : CommercialDocument, IPurchaseDocument
	{
		#region Fields

		/// <summary>
		/// The sub-objects are created with the document, so these fields are never null, though
		/// their ObjectData may be.
		/// </summary>
		private User receivedBy = new User();
		private DocumentKind kind = new DocumentKind();
		private DocumentState internalState = new DocumentState();
		private DocumentState externalState = new DocumentState();
		#endregion

		#region Constructors

		/// <summary>
		/// Inicjalizuje nową instancję klasy <see cref="PurchaseDocument"/> .
		/// </summary>
		public PurchaseDocument()
		{
			TypeId = new CIdentifier(DocumentsHierarchy.Types.Foreign.PurchaseDocuments.Guid);
			// The private setter is used so that construction does not set the external state to
			// NotVerified.
			this.IsVerifiedOwn = false;
		}

		/// <summary>
		/// Inicjalizuje nową instancję klasy <see cref="PurchaseDocument"/> jako kopię 
		/// przekazanego dokumentu <see cref="IDocument"/>.
		/// </summary>
		/// <param name="document">Kopiowany dokument.</param>
		public PurchaseDocument(IDocument document) :
			this(document, DocumentsHierarchy.Types.Foreign.PurchaseDocuments.Guid)
		{
		}

		/// <summary>
		/// Inicjalizuje nową instancję klasy <see cref="PurchaseDocument"/> jako kopię 
		/// przekazanego dokumentu <see cref="IPurchaseDocument"/>.
		/// </summary>
		/// <param name="document">Kopiowany dokument.</param>
		public PurchaseDocument(IPurchaseDocument document) :
			this((IDocument)document)
		{
		}

		/// <summary>
		/// Inicjalizuje nową instancję klasy <see cref="PurchaseDocument"/> jako kopię 
		/// przekazanego dokumentu <see cref="IDocument"/>.
		/// </summary>
		/// <param name="document">Kopiowany dokument typu <see cref="IDocument"/>.</param>
		/// <param name="requestedDocumentTypeIdentifier">Identyfikator żądanego dokumentu.
		/// </param>
		protected PurchaseDocument(IDocument document, Guid requestedDocumentTypeIdentifier)
			: base(document)
		{
			// A type id holding only an integer id is replaced by the resolved documents type id,
			// so the parent check can compare guids.
			IIdentifier currDocTypeId = document.TypeId;
			if (!CIdentifier.IsNullOrEmpty(currDocTypeId) &&
				((currDocTypeId.Kind & CIdentifier.TKind.Guid) != CIdentifier.TKind.Guid) && this.DocumentsType != null)
				currDocTypeId = this.DocumentsType.Id;

			// Any type that is the requested type, or has it as an ancestor, is accepted.
			// Otherwise ArgumentException is thrown naming the source document id.
			if (!CheckDocumentParent(currDocTypeId, new CIdentifier(requestedDocumentTypeIdentifier)))
				throw new ArgumentException(SCTUtility.FormatString(ExceptionsRes.IsNotPurchaseDocument,
					CIdentifier.IsNullOrEmpty(document.Id) ? CIdentifier.Empty : document.Id, "document"));

			// From another PurchaseDocument the sub-objects are copied whole. From any other
			// source only their ids are set, read from the attributes the base constructor copied.
			var purchaseDocument = document as PurchaseDocument;
			if (purchaseDocument != null)
			{
				kind.CopyFrom(purchaseDocument.kind);
				receivedBy.CopyFrom(purchaseDocument.receivedBy);
				internalState.CopyFrom(purchaseDocument.internalState);
				externalState.CopyFrom(purchaseDocument.externalState);
			}
			else
			{
				kind.Id = this.KindId;
				receivedBy.Id = this.ReceivedById;
				internalState.Id = this.InternalStateId;
				externalState.Id = this.ExternalStateId;
			}
		}
		#endregion

		#region Properties

		#region Public Properties
		/// <summary>
		/// Pobiera i ustawia typ dokumentu.
		/// Pole dostępne w dokumentach podrzędnych. W dokumentach nadrzędnych zawsze zwraca <b>null</b> 
		/// i nie podlega modyfikacji. 
		/// </summary>
		/// <value>Wartość typu IIdentifier.</value>
		public override IIdentifier TypeId
		{
			get
			{
				return base.TypeId;
			}
		} //TypeId 

		/// <summary>
		/// Pobiera i ustawia identyfikator rodzaju dokumentu zakupowego.
		/// </summary>
		/// <value>Wartość typu IIdentifier.</value>
		public override IIdentifier KindId
		{
			get
			{
				return GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.InvoiceKind.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid) as IIdentifier
					   ?? CIdentifier.Empty;
			}
			set
			{
				// An identifier with only an integer id is resolved to its element guid before
				// storing. The caller's identifier object is updated in place, and a failed lookup
				// throws through Verify.
				if (!CIdentifier.IsNullOrEmpty(value) && ((value.Kind & CIdentifier.TKind.Guid) != CIdentifier.TKind.Guid))
				{
					Guid guidId;
					CResult.Verify(FElements.GetElementGuidFromId(value.IntId, out guidId));
					value.GuidId = guidId;
				}
				// An empty identifier clears the attribute by storing null.
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.InvoiceKind.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, 
					CIdentifier.IsNullOrEmpty(value) ? null : value);
				kind.Id = value;
			}
		} //KindId

		/// <summary>
		/// Informacja o obiekcie, określającym rodzaj dokumentu. Nie można wykorzystać celem zmiany tego rodzaju.
		/// Dostępne tylko w dokumentach dokumentach podrzędnych. W dokumentach nadrzędnych zawsze zwraca <b>null</b>. 
		/// </summary>
		public IElement Kind
		{
			get { return kind.ObjectData; }
		} //Kind

		/// <summary>
		/// Informuje, czy dokument jest elektroniczny.
		/// </summary>
		/// <value>Wartość typu bool (True, jeżeli dokument jest elektroniczny).</value>
		public override bool IsElectronic
		{
			get { return this.IsElectronicOwn; }
			set 
			{
				// The external state is set before the flag. It replaces any Verified or
				// NotVerified state, while the stored verified flag itself is unchanged.
				this.ExternalStateId = new CIdentifier(value ? DocumentsHierarchy.Dictionaries.Statuses.Elements.Electronic.Guid
					: DocumentsHierarchy.Dictionaries.Statuses.Elements.Paper.Guid);
				this.IsElectronicOwn = value; 
			}
		} // IsElectronic

		private bool IsElectronicOwn
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsElectronic.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				// A missing attribute reads as false.
				return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
			}
			set
			{ 
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsElectronic.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value);
			}
		} //IsElectronicOwn

		private bool IsInHMF
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsInHMF.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsInHMF.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value);
			}
		} //IsInHMF

		/// <summary>
		/// Nazwa pracownika, przyjmującego dokument.
		/// Dostępne tylko w dokumentach podrzędnych
		/// W dokumentach nadrzędnych zawsze zwraca null. 
		/// </summary>
		/// <value>Wartość typu string.</value>
		public string ReceivedByName
		{
			get
			{
				return ReceivedBy != null
					? ReceivedBy.LoginName
					: null;
			}
		} //ReceivedByName

		/// <summary>
		/// Obiekt pracownika, przyjmującego dokument.
		/// Dostępne tylko w dokumentach podrzędnych.
		/// W dokumentach nadrzędnych zawsze zwraca null. 
		/// </summary>
		/// <value>Wartość typu IUser.</value>
		public IUser ReceivedBy
		{
			get
			{
				return receivedBy.ObjectData;
			}
		} //ReceivedBy

		/// <summary>
		/// Informacja o identyfikatorze stanu wewnętrznego dokumentu.
		/// Dostępny tylko w dokumentach podrzędnych. 
		/// </summary>
		/// <value>Wartość typu IIdentifier.
		/// </value>
		public override IIdentifier InternalStateId
		{
			get
			{
				return this.InternalStateIdOwn;
			}
			set
			{
				if (!CIdentifier.IsNullOrEmpty(value) && ((value.Kind & CIdentifier.TKind.Guid) != CIdentifier.TKind.Guid))
				{
					Guid guidId;
					CResult.Verify(FElements.GetElementGuidFromId(value.IntId, out guidId));
					value.GuidId = guidId;
				}
				// Registered is never stored as given. It is refined in priority order: Rejected
				// if the rejected flag is set, else AccountAssigned if any attachment carries
				// accounting data, else HM if the HMF flag is set, else Accepted if accepted.
				// Registered itself is stored only when none of these applies.
				IIdentifier localInternalStateIdOwn = null;
				// A null value is not accepted, as its GuidId is read directly. An empty guid
				// clears the HMF flag and then stores the value, which the private setter turns
				// into a cleared attribute.
				if (value.GuidId == Guid.Empty)
					this.IsInHMF = false;
				else if (value.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.Registered.Guid)
				{
					if (this.IsRejected)
						localInternalStateIdOwn = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Rejected.Guid);
					if (localInternalStateIdOwn == null)
					{
						foreach (IAttachment item in this.Attachments)
						{
							if (item.ContentType.Id.GuidId == DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.AccountingData.Guid)
							{
								localInternalStateIdOwn = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.AccountAssigned.Guid);
								break;
							}
						}
					}
					if (localInternalStateIdOwn == null && this.IsInHMF)
						localInternalStateIdOwn = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.HM.Guid);
					if (localInternalStateIdOwn == null && this.IsAccepted)
						localInternalStateIdOwn = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Accepted.Guid);
				}
				else if (value.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.HM.Guid)
					this.IsInHMF = true;
				else if (value.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.AccountAssigned.Guid)
				{
					// AccountAssigned does not overwrite AccountPosted or FKBuffer. The setter
					// returns without storing anything, so the current state stays.
					if (this.InternalStateIdOwn.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.AccountPosted.Guid ||
						this.InternalStateIdOwn.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.FKBuffer.Guid)
						return;
				} 
				// A derived state takes precedence over the requested one. Setting HM also raises
				// the HMF flag, so a later Registered resolves back to HM unless the document is
				// rejected or carries accounting data.
				this.InternalStateIdOwn = localInternalStateIdOwn ?? value;
			}
		} //InternalStateId

		private IIdentifier InternalStateIdOwn
		{
			get
			{
				return GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.InternalState.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid) as IIdentifier
					   ?? CIdentifier.Empty;
			}
			set
			{
				if (!CIdentifier.IsNullOrEmpty(value) && ((value.Kind & CIdentifier.TKind.Guid) != CIdentifier.TKind.Guid))
				{
					Guid guidId;
					CResult.Verify(FElements.GetElementGuidFromId(value.IntId, out guidId));
					value.GuidId = guidId;
				}
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.InternalState.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, 
					CIdentifier.IsNullOrEmpty(value) ? null : value);
				internalState.Id = value;
			}
		} //InternalStateIdOwn

		/// <summary>
		/// Informacja o obiekcie, określającym stan wewnętrzny dokumentu.
		/// Dostępne tylko w dokumentach podrzędnych.
		/// W dokumentach nadrzędnych zawsze zwraca null. 
		/// </summary>
		public IState InternalState
		{
			get { return internalState; }
		} //InternalState

		/// <summary>
		/// Informacja o identyfikatorze stanu zewnętrznego dokumentu.
		/// Dostępny tylko w dokumentach podrzędnych. 
		/// W dokumentach nadrzędnych zawsze zwraca <b>null</b>. 
		/// </summary>
		public override IIdentifier ExternalStateId
		{
			get { return this.ExternalStateIdOwn; }
			set
			{
				// The comparison is on IIdentifier references, so a new identifier with the same
				// guid still counts as a change and runs PopulatePropertiesByExtState.
				if (this.ExternalStateIdOwn != value)
				{
					this.ExternalStateIdOwn = value;
					this.PopulatePropertiesByExtState(value != null ? value.GuidId : Guid.Empty);
				}
			}
		} // ExternalStateId

		private IIdentifier ExternalStateIdOwn
		{
			get
			{
				return GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ExternalState.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid) as IIdentifier
					   ?? CIdentifier.Empty;
			}
			set
			{
				if (!CIdentifier.IsNullOrEmpty(value) && ((value.Kind & CIdentifier.TKind.Guid) != CIdentifier.TKind.Guid))
				{
					Guid guidId;
					CResult.Verify(FElements.GetElementGuidFromId(value.IntId, out guidId));
					value.GuidId = guidId;
				}
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ExternalState.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, 
					CIdentifier.IsNullOrEmpty(value) ? null : value);
				externalState.Id = value;
			}
		} //ExternalStateIdOwn

		/// <summary>
		/// Informacja o obiekcie, określającym stan zewnętrzny dokumentu.
		/// Dostępne tylko w dokumentach podrzędnych.
		/// W dokumentach nadrzędnych zawsze zwraca <b>null</b>. 
		/// </summary>
		public IState ExternalState
		{
			get { return externalState; }
		} //ExternalState

		/// <summary>
		/// Załączona do dokumentu kopia oryginalnego dokumentu (eFaktura, fakturaePIT, dane ewidencyjne itp.).
		/// </summary>
		public IAttachment OriginalDocument
		{
			get { return GetAttachmentByContentType(DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.OriginalDocument.Guid); }
			set { SetAttachmentByContentType(value, DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.OriginalDocument.Guid); }
		} //OriginalDocument

		/// <summary>
		/// Załączona do dokumentu wizualizacja dokumentu elektronicznego (eFaktura).
		/// Alias pola <see cref="Invoice"/>.
		/// </summary>
		public IAttachment Visualisation
		{
			get { return this.Invoice; }
			set { this.Invoice = value; }
		} //Visualisation

		/// <summary>
		/// Identyfikator UUID obcego dokumentu.
		/// </summary>
		public Guid OriginalDocumentId
		{
			get { var value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ForeignDocument.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				// Same unboxing rule: the stored value must be a boxed Guid, and an absent value
				// reads as Guid.Empty.
				if (value != null)
					return (Guid)value;
				else
					return Guid.Empty;
			}
			set { SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ForeignDocument.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value); }
		} //OriginalDocumentId

		/// <summary>
		/// Guid dokumentu PooH.
		/// </summary>
		public Guid? PoohDocumentUUID
		{
			get {
				// Unlike the other attributes here, this one is kept under the Main
				// classification.
				object value = this.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.PoohDocumentUUID.Guid, DocumentsHierarchy.Classifications.Main.Guid);
				return value == null ? (Guid?)null : (Guid?)value; }
			set {
				this.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.PoohDocumentUUID.Guid, DocumentsHierarchy.Classifications.Main.Guid, value);
			}
		} //PoohDocumentUUID

		/// <summary>
		/// Data ostatniego zdarzenia Poh związonego z tym dokumentem.
		/// </summary>
		public DateTime? RecentPoohEventDate
		{
			get
			{
				object value = this.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.RecentPoohEventDate.Guid, DocumentsHierarchy.Classifications.Main.Guid);
				return value == null ? (DateTime?)null : (DateTime?)value;
			}
			set
			{
				this.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.RecentPoohEventDate.Guid, DocumentsHierarchy.Classifications.Main.Guid, value);
			}
		} //RecentPoohEventDate

		#endregion
		#endregion

		#region Common Methods

		/// <summary>
		/// Zwraca tekstową reprezentację dokumentu.
		/// </summary>
		/// <returns>Wartość typu string.</returns>
		public override string ToString()
		{
			return base.ToString();
		}

		/// <summary>
		/// Writes the received date into the invoice data XML. Failures are only traced, so the
		/// ReceivedDate attribute is still set by the caller even when the XML is left unchanged.
		/// </summary>
		private void UpdateReceivedDateInInvoiceData(DateTime? newDate)
		{
			try
			{
				if (this.InvoiceData == null)
					return;

				DateTime? oldDate = this.ReceivedDate;
				// Null and DateTime.MinValue compare equal here, so changing between them leaves
				// the XML unchanged.
				if (newDate.GetValueOrDefault().Equals(oldDate.GetValueOrDefault()))
					return; // nie potrzeba nic modyfikować

				XmlDocument doc = new XmlDocument();
				// With no resolver, external DTDs and entities referenced by the stored XML are
				// not fetched.
				doc.XmlResolver = null;
				Encoding encoding;
				using (Stream fileStream = this.InvoiceData.Content)
				{
					doc.Load(fileStream);
				}

				// The content is written back as UTF-8 bytes, so an existing declaration is
				// rewritten to name the same encoding.
				encoding = Encoding.UTF8;
				if (doc.FirstChild.NodeType == XmlNodeType.XmlDeclaration)
				{
					((XmlDeclaration)doc.FirstChild).Encoding = encoding.WebName;
				}

				XmlNode dataWplywu = null;
				// Only the first DataWplywu whose parent is DokumentHandlowy and whose grandparent
				// is FormatXML is changed, with names compared case-insensitively. If there is no
				// such element, the XML is left as it was.
				foreach (XmlNode n in doc.GetElementsByTagName("DataWplywu"))
				{
					var dhNode = n.ParentNode;
					if (dhNode == null || dhNode.Name == null ||
						(string.Compare(dhNode.Name, "DokumentHandlowy", StringComparison.OrdinalIgnoreCase) != 0))
						continue;

					var formatXmlNode = n.ParentNode.ParentNode; //ParentNode of <DokumentHandlowy>
					if (formatXmlNode == null || formatXmlNode.Name == null ||
						(string.Compare(formatXmlNode.Name, "FormatXML", StringComparison.OrdinalIgnoreCase) != 0))
						continue;

					dataWplywu = n;
					break;
				}

				if (dataWplywu == null)
					return;

				// A null date empties the element rather than removing it.
				string dateStr = String.Empty; // jeżeli newDate == null - czyścimy wartość
				if (newDate.HasValue)
				{
					dateStr = InvoiceXml.XsdDateFormat(newDate.Value);
				}

				dataWplywu.InnerText = dateStr;

				using (MemoryStream ms = new MemoryStream(encoding.GetBytes(doc.OuterXml)))
				{
					this.InvoiceData.Content = ms;
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceWarning(ex.Message);
			}
		}

		private void PopulatePropertiesByExtState(Guid guid)
		{
			// Only Verified and NotVerified affect other properties. Any other external state,
			// such as Electronic or Paper, leaves the verified flag unchanged.
			if (guid == DocumentsHierarchy.Dictionaries.Statuses.Elements.Verified.Guid)
			{
				// These checks stop a loop. The IsVerified setter assigns ExternalStateId, which
				// calls back here; IsVerifiedOwn is already written by then, so IsVerified is not
				// set again.
				if (!IsVerified) 
					IsVerified = true;
			}
			else if (guid == DocumentsHierarchy.Dictionaries.Statuses.Elements.NotVerified.Guid)
			{
				if (IsVerified) 
					IsVerified = false;
			}
		}

		/// <summary>
		/// Walks up the documents type tree until the requested id matches or a type has no parent,
		/// which returns false. An empty current id never matches directly and is still looked up;
		/// a failed lookup throws through Verify.
		/// </summary>
		private bool CheckDocumentParent(IIdentifier currentDocumentTypeId, IIdentifier requestedDocumentTypeId)
		{
			if (!CIdentifier.IsNullOrEmpty(currentDocumentTypeId) && ((currentDocumentTypeId.Equals(requestedDocumentTypeId))))
				return true;
			else
			{
				IDocumentsType objectDataTypes = null;
				CResult.Verify(FDocumentsTypes.GetDocumentsType(currentDocumentTypeId, ref objectDataTypes));
				var treeElement = objectDataTypes as ITreeElement<IDocumentsType>;
				return (treeElement != null && treeElement.Parent != null)
					? CheckDocumentParent(treeElement.Parent.Id, requestedDocumentTypeId)
					: false;
			}
		}
		#endregion

		#region CommercialDocument

		/// <summary>
		/// Informacja o obiekcie określającym pracownika, który wystawił dokument.
		/// </summary>
		public IDocumentSubject Issuer
		{
			get { return GetDocumentSubjectByRole(DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.Issuer.Guid); }
			set { SetDocumentSubjectByRole(value, DocumentsHierarchy.Dictionaries.SubjectRoles.Elements.Issuer.Guid); }
		} //Issuer

		#endregion

		#region IPurchaseDocument

		/// <summary>
		/// Data przyjęcia dokumentu przez Odbiorce
		/// </summary>
		public DateTime? ReceivedDate
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(
					DocumentsHierarchy.Dimensions.ReceivedDate.Guid, 
					DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				return value != null ? (DateTime?)Convert.ToDateTime(value, CultureInfo.InvariantCulture) : null;
			}
			set
			{
				// This must run before the attribute is written, because it compares against the
				// ReceivedDate still stored.
				this.UpdateReceivedDateInInvoiceData(value);
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ReceivedDate.Guid, 
					DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value);
			}
		} //ReceivedDate

		/// <summary>
		/// Informuje czy dokument zosatał zweryfikowany.
		/// </summary>
		/// <value>Wartość typu bool (True, jeżeli dokument został zweryfikowany).</value>
		public bool IsVerified
		{
			get
			{
				return this.IsVerifiedOwn;
			}
			set 
			{
				this.IsVerifiedOwn = value;
				// The external state becomes Verified or NotVerified, replacing an Electronic or
				// Paper state set through IsElectronic. The two flags are stored separately, so
				// both stay readable after the state is replaced.
				this.ExternalStateId = new CIdentifier(value ? DocumentsHierarchy.Dictionaries.Statuses.Elements.Verified.Guid
					: DocumentsHierarchy.Dictionaries.Statuses.Elements.NotVerified.Guid);
			}
		} //IsVerified

		private bool IsVerifiedOwn
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsVerified.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsVerified.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value);
			}
		} //IsVerifiedOwn

		/// <inheritdoc />
		public bool IsAccepted
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsAccepted.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsAccepted.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value);
				// Accepting only moves the internal state from Registered to Accepted, and
				// unaccepting only from Accepted back to Registered; any other state is kept. The
				// private setter is used so that the derivation in InternalStateId does not run.
				if (value)
				{
					if (this.InternalStateId.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.Registered.Guid)
					{
						this.InternalStateIdOwn = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Accepted.Guid);
					}
				}
				else if (this.InternalStateId.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.Accepted.Guid)
				{
					this.InternalStateIdOwn = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Registered.Guid);
				}
			}
		}

		/// <inheritdoc />
		public bool CanCancelAcceptation
		{
			get
			{
				return this.IsAccepted && this.InternalStateIdOwn != null && 
					this.InternalStateIdOwn.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.Accepted.Guid;
			}
		}

		/// <inheritdoc />
		public bool IsRejected
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsRejected.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsRejected.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value);
				// Same rule as IsAccepted, applied between Registered and Rejected.
				if (value)
				{
					if (this.InternalStateId.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.Registered.Guid)
					{
						this.InternalStateIdOwn = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Rejected.Guid);
					}
				}
				else if (this.InternalStateId.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.Rejected.Guid)
				{
					this.InternalStateIdOwn = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Registered.Guid);
				}
			}
		}

		/// <inheritdoc />
		public bool CanCancelRejection
		{
			get
			{
				return this.IsRejected && this.InternalStateIdOwn != null &&
					this.InternalStateIdOwn.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.Rejected.Guid;
			}
		}

		/// <summary>
		/// Identyfikator pracownika, który otrzymał ten dokument.
		/// </summary>
		/// <value>Wartość typu IIdentifier.</value>
		public IIdentifier ReceivedById
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ReceivedBy.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				// The attribute holds a boxed Guid; an absent value reads as CIdentifier.Empty.
				if (value != null) return new CIdentifier((Guid)value);
				return CIdentifier.Empty;
			}
			set
			{
				// A guid id is stored as is; an integer id is resolved through the user lookup. An
				// empty or unresolved id clears the attribute and leaves receivedBy with an empty
				// guid identifier.
				var theFINId = Guid.Empty;
				if (!CIdentifier.IsNullOrEmpty(value))
				{
					if ((value.Kind & CIdentifier.TKind.Guid) == CIdentifier.TKind.Guid)
						theFINId = value.GuidId;
					else
					{
						IUser user;
						CResult.Verify(FUsers.GetUser(value, out user));
						if (user != null)
							theFINId = user.Id.GuidId;
					}
				}
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ReceivedBy.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, 
					theFINId.Equals(Guid.Empty) ? (object)null : theFINId);
				receivedBy.Id = new CIdentifier(theFINId);
			}
		} //ReceivedById

		/// <summary>
		/// Informuje czy dokument został wystawiony na zewnątrz.
		/// </summary>
		/// <value>Wartość typu logicznego.</value>
		public bool IsFromOutside
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsFromOutside.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsFromOutside.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value);
			}
		} //IsFromOutside

		/// <summary>
		/// Informuje czy dokument został wystawiony na zewnątrz.
		/// </summary>
		/// <value>Wartość typu logicznego.</value>
		public bool IsRecipientIssued
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsRecipientIssued.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsRecipientIssued.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value);
			}
		} //IsRecipientIssued
		#endregion

		#region ProblemDocument

		/// <summary>
		/// Pobiera i ustawia atrybut typu bool.
		/// </summary>
		/// <value>Wartośc typu bool.</value>
		public override bool IsOnDemand
		{
			get { return base.IsOnDemand; }
			set
			{
				base.IsOnDemand = value;
				// Keeps the four sub-objects in the same on-demand mode as the document.
				receivedBy.IsOnDemand = value;
				kind.IsOnDemand = value;
				internalState.IsOnDemand = value;
				externalState.IsOnDemand = value;
			}
		} //IsOnDemand

		/// <summary>
		/// Pobiera czy dokument jest kompletny.
		/// </summary>
		/// <remarks>Dokument jest kompletny gdy w trakcie próby odwołania się do właściwości
		/// dokumentu wszystkie obiekty internetowe dostarczyły otrzymane dane</remarks>
		/// <value>Wartość bool (true, gdy brak obiektów niekompletnych; w innym wypadku false).</value>
		public override bool IsCompleted
		{
			get
			{
				// The non-short-circuit & means every sub-object's IsCompleted is read. A
				// sub-object with an empty id counts as complete.
				return base.IsCompleted &
					(CIdentifier.IsNullOrEmpty(kind.Id) || kind.IsCompleted) &
					(CIdentifier.IsNullOrEmpty(receivedBy.Id) || receivedBy.IsCompleted) &
					(CIdentifier.IsNullOrEmpty(internalState.Id) || internalState.IsCompleted) &
					(CIdentifier.IsNullOrEmpty(externalState.Id) || externalState.IsCompleted);
			}
		} //IsCompleted
		#endregion

		#region PurchaseDocument

		/// <summary>
		/// Numer faktry nadany przez odbiorcę.
		/// </summary>
		/// <value>Wartość typu string.</value>
		public string OwnDocumentNumber
		{
			get
			{
				object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.OwnDocumentNumber.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				// A missing number reads as an empty string, not null.
				return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : "";
			}
			set
			{
				SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.OwnDocumentNumber.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value);
			}
		} //OwnDocumentNumber

		/// <summary>
		/// Identyfier of Ksef status of current PurchaseDocument.
		/// </summary>
		public short ? KsefStatus
		{
			get
			{
				var value = this.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.KsefStatus.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				// Unboxing requires the stored value to be a boxed short; any other type throws
				// InvalidCastException.
				return value != null ? (short?)value : null;
			}

			set
			{
				this.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.KsefStatus.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value);
			}
		}

		/// <summary>
		/// Ksef number (KSeF number) for KSeF document status = 5..7.
		/// </summary>
		public string KsefNumber
		{
			get
			{
				var value = this.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.KsefNumber.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : "";
			}
			set
			{
				this.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.KsefNumber.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value);
			}
		}

		/// <summary>
		/// Issue date from KSeF for KSeF document status = 5..7.
		/// </summary>
		public DateTime ?KsefIssueDate
		{
			get
			{
				var value = this.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.KsefIssueDate.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				return value != null ? (DateTime?)Convert.ToDateTime(value, CultureInfo.InvariantCulture) : null;
			}
			set
			{
				this.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.KsefIssueDate.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value);
			}
		}

		/// <summary>
		/// GUID of archival converted document for KSeF document status = 5..7.
		/// </summary>
		public string EArchiveGuid
		{
			get
			{
				var value = this.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.EArchiveGuid.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid);
				return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : "";
			}
			set
			{
				this.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.EArchiveGuid.Guid, DocumentsHierarchy.Classifications.PurchaseDocuments.Guid, value);
			}
		}

		#endregion

		#region Complete Methods

		/// <summary>
		/// Kompletuje obiekt podrzędny przyjmujący obiekt docelowy.
		/// </summary>
		/// <returns>Wartość typu <see cref="IResult"/>.</returns>
		public IResult CompleteReceivedBy()
		{
			return receivedBy.Complete(true);
		}

		/// <summary>
		/// Kompletuje obiekt podrzędny rodzaj dokumentu.
		/// </summary>
		/// <returns>Wartość typu <see cref="IResult"/>.</returns>
		public IResult CompleteKind()
		{
			return kind.Complete(true);
		}

		/// <summary>
		/// Kompletuje obiekt podrzędny stan wewnętrzny.
		/// </summary>
		/// <returns>Wartość typu <see cref="IResult"/>.</returns>
		public IResult CompleteInternalState()
		{
			return internalState.Complete(true);
		}

		/// <summary>
		/// Kompletuje obiekt podrzędny stan zewnętrzny.
		/// </summary>
		/// <returns>Wartość typu <see cref="IResult"/>.</returns>
		public IResult CompleteExternalState()
		{
			return externalState.Complete(true);
		}

		/// <summary>
		/// Metoda kompletująca dokument.
		/// Jeżeli zostanie przekazana wartość <b>true</b>, to wszystkie obiekty powiązane oraz
		/// dziedziczone także ulegają kompletacji. W przeciwnym wypadku zakłada się, że kompletowane
		/// są tylko właściwości obiektu bezpośrednio.
		/// </summary>
		/// <param name="recursive">parametr recursive (jeżeli <b>true</b> to kompletowanie również
		/// poziomu dziedziczenia).
		/// </param>
		/// <returns>Wartość typu <see cref="IResult"/></returns>
		public override IResult Complete(bool recursive)
		{
			CResult result = new CResult(Resources.CompletePurchaseDocument);
			try
			{
				// Base data is completed before the sub-objects. Exceptions are added to the
				// result instead of being thrown.
				result.CheckAndVerify(base.Complete(recursive));
				result.CheckAndVerify(CompleteKind());
				result.CheckAndVerify(CompleteReceivedBy());
				result.CheckAndVerify(CompleteInternalState());
				result.CheckAndVerify(CompleteExternalState());
			}
			catch (Exception ex)
			{
				result.Add(ex);
			}
			return result;
		}
		#endregion
	}
}
