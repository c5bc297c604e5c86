/*
 * Wraps a document of the unknown-documents type and exposes its attached original file, its
 * receiving user, its dates and its UUID, reading and writing each value as an attribute keyed by
 * a dimension GUID and a classification GUID. The constructor that converts an existing document
 * checks the type and then sets up the receivedBy helper. That helper holds only the user id until
 * it is completed. IsOnDemand, IsCompleted and Complete drive the helper together with the base
 * document, and the ReceivedById setter keeps its id in step with the stored attribute.
 */
using System;

using Sage.PL.Documents;
using Sage.PL.Attributes;

using Lorvomex.Common.Users;

using Lorvomex.Common.Defs;
using Basic = Sage.PL.DocumentsSystem.Utils.BasicOperations;
using Sage.PL.Core.SagaInt;

namespace Sage.PL.DocumentsSystem {
	public class UnknownDocument : DocumentOnDemand, IUnknownDocument {
        /// <summary>
        /// ReceivedBy and ReceivedByName read this helper's ObjectData, but the constructors and
        /// the ReceivedById setter set only its Id; CompleteReceivedBy is what calls Complete(true)
        /// on it.
        /// </summary>
        private User receivedBy = new User();

        public UnknownDocument() {
            // Fixing the type here means a document created this way passes the type check in the
            // converting constructor.
            TypeId = new CIdentifier( DocumentsHierarchy.Types.Others.UnknownDocuments.Guid );
        }

        public UnknownDocument( IDocument document ) : base( document ) {
            // Forth, further initialization.
            IIdentifier documentsTypeId = document.TypeId;
            // A type id without the Guid flag in Kind, such as an integer id, is swapped for the
            // resolved DocumentsType.Id, because the check below compares against a GUID-based
            // identifier.
            if( !CIdentifier.IsNullOrEmpty( documentsTypeId ) && ( documentsTypeId.Kind & CEntityId.Identifier.Guid ) != CEntityId.Identifier.Guid && DocumentsType != null ) {
                documentsTypeId = DocumentsType.Id;
            }
            // An empty type id or any other type throws ArgumentException; the message uses the
            // document id, or CIdentifier.Empty when the document has none.
            if( CIdentifier.IsNullOrEmpty( documentsTypeId ) || !documentsTypeId.Equals( new CIdentifier( DocumentsHierarchy.Types.Others.UnknownDocuments.Guid ) ) ) {
                throw new ArgumentException( SCTUtility.FormatString( ExceptionsRes.IsNotUnknownDocument, !CIdentifier.IsNullOrEmpty( document.Id ) ? document.Id : CIdentifier.Empty, "document" ) );
            }

            // A source that is already an UnknownDocument has its helper state copied; otherwise
            // only the id is taken from the stored ReceivedBy attribute, and the user is left for
            // a later Complete.
            UnknownDocument receivableDocument = document as UnknownDocument;
            if( receivableDocument != null ) {
                receivedBy.CopyFrom( receivableDocument.receivedBy );
            } else {
                receivedBy.Id = ReceivedById;
            }
        }

        public UnknownDocument( IUnknownDocument document ) : this( (IDocument)document ) { }

        public override IIdentifier TypeId {
			get { return base.TypeId; }
		}

        public string ReceivedByName {
            get {
                // Returns null instead of throwing when no user object is available.
                if( ReceivedBy != null ) {
                    return ReceivedBy.LoginName;
                } else {
                    return null;
                }
            }
        }

        public IUser ReceivedBy {
            get { return receivedBy.ObjectData; }
        }

        public string File {
            get {
                // Both File and FileSize return a fixed placeholder text when there is no
                // original-document attachment.
                var file = UnknownFile;
                if( file == null ) {
                    return "<brak>";
                }

                return file.Name;
            }
        }

        /// <summary>
        /// Size of File formatted to readable format.
        /// </summary>
        public string FileSize {
            get {
                var file = UnknownFile;
                if( file == null ) {
                    return "<brak>";
                }

                // file.Size is rendered through the custom "fs" specifier of
                // FileSizeFormatProvider.
                return string.Format( new Sage.PL.Tools.FileSizeFormatProvider(), "{0:fs}", file.Size );
            }
        }

		[VoidType]
		public Guid? PoohDocumentUUID {
			get {
				// The value is stored under the Main classification, and a missing attribute gives
				// null.
				var result = GetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.PoohDocumentUUID.Guid, DocumentsHierarchy.Classifications.Main.Guid );
				return (result != null) ? (Guid?)result : null;
			}
			set {
				SetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.PoohDocumentUUID.Guid, DocumentsHierarchy.Classifications.Main.Guid, value );
			}
		}

        [VoidType]
        public DateTime? RecentPoohEventDate
        {
            get
            {
                // This is also stored under Main, unlike ReceivedDate and ReceivedById, which use
                // the UnknownDocuments classification.
                var result = GetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.RecentPoohEventDate.Guid, DocumentsHierarchy.Classifications.Main.Guid );
                return (result != null) ? (DateTime?)result : null;
            }
            set
            {
                SetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.RecentPoohEventDate.Guid, DocumentsHierarchy.Classifications.Main.Guid, value );
            }
        }

        /// <summary>
        /// Name of File instead of type name.
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // Falls back to the base text when there is no attachment.
            var file = UnknownFile;
            if( file == null ) {
                return base.ToString();
            }

            return file.Name;
        }

        public DateTime? ReceivedDate {
			get {
				var result = GetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.ReceivedDate.Guid, DocumentsHierarchy.Classifications.UnknownDocuments.Guid );
				// Convert.ToDateTime with the invariant culture accepts a stored DateTime or a
				// string in invariant format.
				return result != null ? Convert.ToDateTime( result, System.Globalization.CultureInfo.InvariantCulture ) : (DateTime?)null;
			}
			set {
                SetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.ReceivedDate.Guid, DocumentsHierarchy.Classifications.UnknownDocuments.Guid, value );
			}
		}

		public IIdentifier ReceivedById {
			get {
				var result = GetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.ReceivedBy.Guid, DocumentsHierarchy.Classifications.UnknownDocuments.Guid );
				// A missing attribute gives CIdentifier.Empty rather than null, so callers can
				// test it with IsNullOrEmpty.
				return ( result != null ) ? new CIdentifier( (Guid)result ) : CIdentifier.Empty;
			}
			set {
				var receivedByGuid = Guid.Empty;
				// An id with the Guid flag is used directly. Any other id is resolved to a user
				// through FUsers.GetUser, with the result passed to CResult.Verify. If no user is
				// found, Guid.Empty remains.
				if( !CIdentifier.IsNullOrEmpty( value ) ) {
					if( ( value.Kind & CEntityId.Identifier.Guid ) == CEntityId.Identifier.Guid ) {
						receivedByGuid = value.GuidId;
					} else {
						IUser receivedByUser;
						CResult.Verify( Lorvomex.Common.Users.FUsers.GetUser( value, out receivedByUser ) );
						if( receivedByUser != null ) {
							receivedByGuid = receivedByUser.Id.GuidId;
						}
					}
				}
				// Guid.Empty clears the attribute by storing null, but receivedBy.Id still becomes
				// an identifier built from Guid.Empty.
				SetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.ReceivedBy.Guid, DocumentsHierarchy.Classifications.UnknownDocuments.Guid, !receivedByGuid.Equals( Guid.Empty ) ? (object)receivedByGuid : null );
                receivedBy.Id = new CIdentifier( receivedByGuid );
			}
        }

		// File.
        public IAttachment UnknownFile {
			// The original-document attachment; File, FileSize and ToString all read it through
			// this property.
			get { return GetAttachmentByContentType( DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.OriginalDocument.Guid ); }
            set { SetAttachmentByContentType( value, DocumentsHierarchy.Dictionaries.AttachmentContentTypes.Elements.OriginalDocument.Guid ); }
		}

		#region IDataOnDemand Members

		public override bool IsOnDemand {
			get { return base.IsOnDemand; }
			set {
				base.IsOnDemand = value;
                // Keeps the helper in the same on-demand mode as the document.
                receivedBy.IsOnDemand = value;
			}
		}

		public override bool IsCompleted {
			get {
				// An empty user id counts as complete, so a document with no receiver depends only
				// on the base state.
				return base.IsCompleted &&
					( ( CIdentifier.IsNullOrEmpty( receivedBy.Id ) || receivedBy.IsCompleted ) );
			}
		}

		#endregion

		public IResult CompleteReceivedBy() {
			return receivedBy.Complete( true );
		}

		public override IResult Complete( bool recursive ) {
			CResult result = new CResult( Resources.CompletePurchaseDocument );
			try {
				// The base document is completed first, then the user. An exception from either
				// step is added to the result instead of being thrown, and any step after it is
				// skipped.
				result.CheckAndVerify( base.Complete( recursive ) );
				result.CheckAndVerify( CompleteReceivedBy() );
			} catch( Exception exception ) {
				result.Add( exception );
			}

			return result;
		}
	}
}
