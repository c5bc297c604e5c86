using System;
using System.Reflection;
using System.Globalization;
using Lorvomex.Common;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Defs.Errors;
using Lorvomex.Common.Filters;
using Lorvomex.Common.Users;
using Lorvomex.Common.XmlData;
using Lorvomex.Common.StructTree;
using Lorvomex.Common.StructTree.Struct;
using Lorvomex.Common.StructTree.TreeElements.Filters;
using Sage.PL.Defs;
using Sage.PL.OnDemand;
using Sage.PL.Documents;
using Sage.PL.Documents.Services;
using Sage.PL.Documents.SearchDefinition;
using Sage.PL.Documents.SearchDefinition.Filters;
using Sage.PL.Documents.SearchDefinition.Conditions;
using Sage.PL.Documents.PredefinedResources;
using Sage.PL.DocumentsIntegration.Services;
using Sage.PL.DocumentsIntegration.PredefinedResources;
using Sage.PL.DocumentsSystem.PredefinedResources;
using EDT = Sage.PL.ElectronicTaxDeclarations;



namespace Sage.PL.DocumentsSystem
{
	/// <summary>Dokument archiwalny.</summary>
	public class ArchiveDocument : DocumentOnDemand, IInternalStatable
	{
		//--------------------------------------------------------------------------------
		// Private fields

		/// <summary>Użytkownik dodający dokument do repozytorium.</summary>
		private User createdBy = new User();
		/// <summary>Wewnętrzny status dokumentu.</summary>
		private DocumentState internalState = new DocumentState();



		//--------------------------------------------------------------------------------
		// Constructors

		/// <summary>Standardowy konstruktor.</summary>
		public ArchiveDocument()
		{
			// Ustalamy typ dokumentu.
			this.TypeId = new CIdentifier(DocumentsHierarchy.Types.Archive.Guid);
		}

		/// <summary>Konstruktor kopiujący.</summary>
		public ArchiveDocument(IDocument document) : base(document)
		{
			// Sprawdzamy, czy przekazany dokument może zostać użyty do utworzenia nowej instancji dokumentu archiwalnego.
			IIdentifier typeId = document.TypeId;
			// A source type id that is not Guid-kind cannot be compared with the Archive Guid, so
			// the Id of DocumentsType is used instead, but only when DocumentsType is available.
			if (!CIdentifier.IsNullOrEmpty(typeId) && !typeId.Kind.Has(Kind.Guid) && this.DocumentsType != null)
			{
				typeId = ((IIdentifiable)this.DocumentsType).Id;
			}
			// An empty or non-Archive type is rejected before any data is copied.
			if (CIdentifier.IsNullOrEmpty(typeId) || !typeId.Equals(new CIdentifier(DocumentsHierarchy.Types.Archive.Guid)))
			{
				// A document without an id is reported as CIdentifier.Empty rather than null.
				throw new ArgumentException(SCTUtility.FormatString(ExceptionsRes.IsNotArchiveDocument, CIdentifier.IsNullOrEmpty(document.Id) ? CIdentifier.Empty : document.Id, "document"));
			}

			// Tworzymy kopię obiektu.
			ArchiveDocument archiveDocument = document as ArchiveDocument;
			// Only another ArchiveDocument carries loaded user and state objects. Any other source
			// supplies just the ids that the base constructor copied into the attributes.
			if (archiveDocument != null)
			{
				// Kopiujemy dane.
				this.createdBy.CopyFrom(archiveDocument.createdBy);
				this.internalState.CopyFrom(archiveDocument.internalState);
			}
			else
			{
				// Kopiujemy identyfikatory użytkownika i wewnętrznego statusu.
				this.createdBy.Id = this.CreatedById;
				this.internalState.Id = this.InternalStateId;
			}
		}



		//--------------------------------------------------------------------------------
		// Properties

		/// <summary>Typ logiczny dokumentu.</summary>
		public override IIdentifier TypeId
		{
			get { return base.TypeId; }
		}

		/// <summary>Login użytkownika uczestniczącego w tworzeniu dokumentu archiwalnego.</summary>
		public string CreatedByName
		{
			// Returns null when the user object has no data.
			get { return this.CreatedBy != null ? this.CreatedBy.LoginName : null; }
		}

		/// <summary>Moduł systemu Sage, którego dotyczy dokument archiwalny.</summary>
		public string Module
		{
			get
			{
				object value = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Module.Guid,
																		  DocumentsHierarchy.Classifications.ArchiveDocuments.Guid);
				// Attribute values are read as strings with the invariant culture, so the result
				// does not depend on the thread culture. Unset attributes give null.
				return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
			}
			set
			{
				base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.Module.Guid,
														   DocumentsHierarchy.Classifications.ArchiveDocuments.Guid,
														   value);
			}
		}
		/// <summary>Nazwa okresu sprawozdawczego, którego dotyczy dokument.</summary>
		public string ReportingPeriodName
		{
			get
			{
				object value = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ReportingPeriodName.Guid,
																		  DocumentsHierarchy.Classifications.ArchiveDocuments.Guid);
				return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
			}
			set
			{
				base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ReportingPeriodName.Guid,
														   DocumentsHierarchy.Classifications.ArchiveDocuments.Guid,
														   value);
			}
		}
		/// <summary>Nazwa roku sprawozdawczego, którego dotyczy dokument.</summary>
		public string ReportingYearName
		{
			get
			{
				object value = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ReportingYearName.Guid,
																		  DocumentsHierarchy.Classifications.ArchiveDocuments.Guid);
				return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
			}
			set
			{
				base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ReportingYearName.Guid,
														   DocumentsHierarchy.Classifications.ArchiveDocuments.Guid,
														   value);
			}
		}
		/// <summary>Numer sygnatury w systemie zewnętrznym (np. weryfikacja zapisu w księdze głównej SGT).</summary>
		public string ExternalDocumentNumber
		{
			get
			{
				object value = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ExternalDocumentNumber.Guid,
																		  DocumentsHierarchy.Classifications.ArchiveDocuments.Guid);
				return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
			}
			set
			{
				base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ExternalDocumentNumber.Guid,
														   DocumentsHierarchy.Classifications.ArchiveDocuments.Guid,
														   value);
			}
		}
		/// <summary>Nazwa typu sygnatury w systemie zewnętrznym (np. weryfikacja zapisu w księdze głównej SGT).</summary>
		public string ExternalDocumentTypeName
		{
			get
			{
				object value = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ExternalDocumentTypeName.Guid,
																		  DocumentsHierarchy.Classifications.ArchiveDocuments.Guid);
				return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
			}
			set
			{
				base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ExternalDocumentTypeName.Guid,
														   DocumentsHierarchy.Classifications.ArchiveDocuments.Guid,
														   value);
			}
		}
		/// <summary>Nazwa charakteru sygnatury w systemie zewnętrznym (np. weryfikacja zapisu w księdze głównej SGT).</summary>
		public string ExternalDocumentCharacterName
		{
			get
			{
				object value = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ExternalDocumentCharacterName.Guid,
																		  DocumentsHierarchy.Classifications.ArchiveDocuments.Guid);
				return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
			}
			set
			{
				base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.ExternalDocumentCharacterName.Guid,
														   DocumentsHierarchy.Classifications.ArchiveDocuments.Guid,
														   value);
			}
		}

        /// <summary>Użytkownik dodający dokument do repozytorium.</summary>
        public new IUser CreatedBy
		{
			get { return this.createdBy.ObjectData; }
		}
		/// <summary>Identyfikator użytkownika dodającego dokument do repozytorium.</summary>
		public new IIdentifier CreatedById
		{
			get
			{
				// Pobieramy identyfikator użytkownika dodającego dokument do repozytorium.
				object value = this.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.CreatedBy.Guid,
																		  DocumentsHierarchy.Classifications.ArchiveDocuments.Guid);
				// The setter only ever stores a boxed Guid or null, and the cast relies on that.
				// An unset attribute yields CIdentifier.Empty, never null.
				return value != null ? new CIdentifier((Guid)value) : CIdentifier.Empty;
			}
			set
			{
				// Pobieramy identyfikator identyfikator z Modelu Danych Obiektowych.
				Guid createdById = Guid.Empty;
				if (!CIdentifier.IsNullOrEmpty(value))
				{
					// A non-Guid id is mapped to its user. If no user is found, the id stays
					// Guid.Empty and the attribute is cleared.
					if (value.Kind.Has(Kind.Guid))
					{
						// Identyfikator jest identyfikatorem ModelDanychObiektowych
						createdById = value.GuidId;
					}
					else
					{
						// Identyfikator musi zostać przekonwertowany na identyfikator ModelDanychObiektowych
						IUser user;
						CResult.Verify(FUsers.GetUser(value, out user));
						if (user != null) { createdById = user.Id.GuidId; }
					}
				}

				// Ustawiamy właściwość przeciążoną klasy bazowej.
				base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.CreatedBy.Guid,
														   DocumentsHierarchy.Classifications.ArchiveDocuments.Guid,
														   createdById.Equals(Guid.Empty) ? null : (object)createdById);
				// This keeps the cached user in step with the attribute. A cleared user gets an
				// identifier built from Guid.Empty.
				this.createdBy.Id = new CIdentifier(createdById);
			}
		}
		/// <summary>Identyfikator elementu określającego wewnętrzny stan dokumentu archiwalnego.</summary>
		public IIdentifier InternalStateId
		{
			get { return this.InternalStateIdOwn; }
			set
			{
				// Sprawdzamy czy jest ustawiany status księgowania.
				IIdentifier ownStateId = null;
				// A null value fails here, because its GuidId is read before any other check.
				// Setting AccountAssigned is ignored while the stored state is AccountPosted or
				// FKBuffer, so a later assignment step cannot move a posted or buffered document
				// back.
				if (value.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.AccountAssigned.Guid)
				{
					// Sprawdzamy czy nowy stan wynika z przyczyn zewnętrznych.
					if (this.InternalStateIdOwn.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.AccountPosted.Guid
						|| this.InternalStateIdOwn.GuidId == DocumentsHierarchy.Dictionaries.Statuses.Elements.FKBuffer.Guid)
					{
						// Stanu zatwierdzony i gotowy do FK nie należy zmieniać.
						return;
					}
				}
				else if (value.GuidId != DocumentsHierarchy.Dictionaries.Statuses.Elements.AccountPosted.Guid
						 && value.GuidId != DocumentsHierarchy.Dictionaries.Statuses.Elements.FKBuffer.Guid)
				{
					// Sprawdzamy, czy dokument zawiera załączniki z danymi do księgowania. Jeżeli tak, to ustawiamy status księgowania.
					foreach (IAttachment attachment in this.Attachments)
					{
						if (attachment.ContentType.Id.GuidId == DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.AccountingData.Guid)
						{
							ownStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.AccountAssigned.Guid);
							break;
						}
					}
				}

				// Ustawiamy stan dokumentu.
				this.InternalStateIdOwn = ownStateId ?? value;
			}
		}
		/// <summary>Identyfikator wewnętrznego stanu dokumentu zapisany w atrybutach dokumentu.</summary>
		private IIdentifier InternalStateIdOwn
		{
			get
			{
				IIdentifier value = base.GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.InternalState.Guid,
																			   DocumentsHierarchy.Classifications.ArchiveDocuments.Guid) as IIdentifier;
				return value ?? CIdentifier.Empty;
			}
			set
			{
				// Identyfikator musi zostać przekonwertowany na identyfikator ModelDanychObiektowych
				if (!CIdentifier.IsNullOrEmpty(value) && !value.Kind.Has(Kind.Guid))
				{
					Guid stateGuid;
					CResult.Verify(FElements.GetElementGuidFromId(value.IntId, out stateGuid));
					value.GuidId = stateGuid;
				}

				// Ustawiamy stan dokumentu.
				base.SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.InternalState.Guid,
														   DocumentsHierarchy.Classifications.ArchiveDocuments.Guid,
														   CIdentifier.IsNullOrEmpty(value) ? null : (object)value);
				// The cached state object keeps this same identifier instance, so it follows the
				// attribute value.
				this.internalState.Id = value;
			}
		}
		/// <summary>Wewnętrzny stan dokumentu archiwalnego.</summary>
		public IState InternalState
		{
			get { return this.internalState; }
		}

		/// <summary>Dane wczytywane na żądanie.</summary>
		public override bool IsOnDemand
		{
			get { return base.IsOnDemand; }
			set
			{
				base.IsOnDemand = value;
				// The user object follows the same on-demand mode, so it is loaded lazily along
				// with the document.
				this.createdBy.IsOnDemand = value;
			}
		}
		/// <summary>Ustawia lub pobiera wartość określającą czy wszystkie niezbędne dane zostały wczytane.</summary>
		public override bool IsCompleted
		{
			get
			{
				// Sprawdzamy, czy stan bazowy jest kompletny.
				bool output = base.IsCompleted;

				// Sprawdzamy, czy dane użytkownika są kompletne.
				return output
					   & (CIdentifier.IsNullOrEmpty(this.createdBy.Id) || this.createdBy.IsCompleted);
			}
		}


		//--------------------------------------------------------------------------------
		// Public methods

		/// <summary>Uzupełnia dane użytkownika dodającego dokument archiwalny.</summary>
		/// <returns>Wynik wykonania metody.</returns>
		public IResult CompleteCreatedBy()
		{
			// The user is completed recursively regardless of the flag passed to Complete.
			return this.createdBy.Complete(true);
		}



		//--------------------------------------------------------------------------------
		/// <summary>Zleca wczytanie brakujących danych.</summary>
		public override IResult Complete(bool recursive)
		{
			CResult output = new CResult(Resources.CompletePurchaseDocument);
			try
			{
				// The base data is completed before the user. An exception from either step is
				// added to the result instead of being thrown.
				output.CheckAndVerify(base.Complete(recursive));
				output.CheckAndVerify(this.CompleteCreatedBy());
			}
			catch (Exception ex)
			{
				output.Add(ex);
			}
			return output;
		}
	}
}
