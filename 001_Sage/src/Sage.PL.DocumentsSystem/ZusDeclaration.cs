/*
 * Implements every ZUS declaration type listed in supportedTypes as one document class, and
 * rejects any other type in both constructors. The application date, year, month, order number,
 * internal state and anonymized flag are stored as attribute values keyed by a dimension GUID and
 * a classification GUID. Two helpers, issuedBy and internalState, hold only ids after construction
 * or after an InternalStateId assignment. IsOnDemand, IsCompleted and Complete drive these helpers
 * together with the base document. ZusDeclarationProvider creates instances through these
 * constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Sage.PL.Documents;
using Sage.PL.Attributes;
using Sage.PL.OLE;
using Sage.PL.OnDemand;

using Lorvomex.Common.Defs;
using Lorvomex.Common.Subjects;
using Lorvomex.Common.Users;
using Lorvomex.Common.Users.Information;
using Lorvomex.Common.StructTree.Struct;
using Lorvomex.Common.StructTree;

using Sage.PL.DocumentsRepository.Services;
using Sage.PL.DocumentsRepository.BO;


namespace Sage.PL.DocumentsSystem {
    /// <summary>
    /// This type supports all kinds of ZUS declarations - based on hierarchy definitions
    /// </summary>
    public class ZusDeclaration : DocumentOnDemand, IZusDeclaration {
        /// <summary>
        /// Backs the IssuedBy override. Its Id is either copied from a source ZusDeclaration or
        /// taken from IssuedById.
        /// </summary>
        private User issuedBy = new User( );
        /// <summary>
        /// InternalState returns this object directly, and its Id mirrors the InternalState
        /// attribute.
        /// </summary>
        private DocumentState internalState = new DocumentState( );

        /// <summary>
        /// Lists twelve accepted type GUIDs: five financial and seven notification types. Field
        /// initializers run before the base constructor call, so IsZusDeclaration can use this list
        /// inside both constructors.
        /// </summary>
        private List<System.Guid> supportedTypes = new List<Guid>( new Guid[] { 
                DocumentsHierarchy.Types.Own.Declarations.Zus.Financial.Dra.Guid,
                DocumentsHierarchy.Types.Own.Declarations.Zus.Financial.Rca.Guid,
                DocumentsHierarchy.Types.Own.Declarations.Zus.Financial.Rpa.Guid,
                DocumentsHierarchy.Types.Own.Declarations.Zus.Financial.Rsa.Guid,
                DocumentsHierarchy.Types.Own.Declarations.Zus.Financial.Ria.Guid,
                DocumentsHierarchy.Types.Own.Declarations.Zus.Notification.Zua.Guid,
                DocumentsHierarchy.Types.Own.Declarations.Zus.Notification.Zza.Guid,
                DocumentsHierarchy.Types.Own.Declarations.Zus.Notification.Ziua.Guid,
                DocumentsHierarchy.Types.Own.Declarations.Zus.Notification.Zcna.Guid,
                DocumentsHierarchy.Types.Own.Declarations.Zus.Notification.Zswa.Guid,
                DocumentsHierarchy.Types.Own.Declarations.Zus.Notification.Zwua.Guid,
                DocumentsHierarchy.Types.Own.Declarations.Zus.Notification.Osw.Guid
            } );

        public ZusDeclaration( Guid zusDeclarationTypeUniqueId ) {
            // Any GUID outside supportedTypes, such as the unknown-documents type, throws
            // ArgumentException.
            if( !IsZusDeclaration( zusDeclarationTypeUniqueId ) ) {
                throw new ArgumentException( ExceptionsRes.ItsNotZusDeclarationTypeGuid
                    , "zusDeclarationTypeUniqueId" );
            }

            TypeId = new CIdentifier( zusDeclarationTypeUniqueId );
        }

        /// <summary>
        /// Converts Document into Declaration (if possible).
        /// </summary>
        /// <param name="document">Reference to original document.</param>
        public ZusDeclaration( IDocument document ) : base( document ) {
            // Forth, further initialization.
            IIdentifier documentsTypeId = document.TypeId;
            // A type id without the Guid flag is replaced by DocumentsType.Id, because
            // IsZusDeclaration compares only GuidId.
            if( !CIdentifier.IsNullOrEmpty( documentsTypeId ) && ( documentsTypeId.Kind & CEntityId.Identifier.Guid ) != CEntityId.Identifier.Guid && DocumentsType != null ) {
                documentsTypeId = DocumentsType.Id;
            }
            if( CIdentifier.IsNullOrEmpty( documentsTypeId ) || !IsZusDeclaration( documentsTypeId.GuidId ) ) {
                throw new ArgumentException( SCTUtility.FormatString( ExceptionsRes.ItsNotZusDeclaration, !CIdentifier.IsNullOrEmpty( document.Id ) ? document.Id : CIdentifier.Empty, "document" ) );
            }

            // A source ZusDeclaration has both helpers copied; any other document gives only ids
            // read from its attributes.
            ZusDeclaration zusDeclaration = document as ZusDeclaration;
            if( zusDeclaration != null ) {
                issuedBy.CopyFrom( zusDeclaration.issuedBy );
                internalState.CopyFrom( zusDeclaration.internalState );
            } else {
                issuedBy.Id = IssuedById;
                internalState.Id = InternalStateId;
            }
        }

        /// <summary>
        /// Name of Type (or nulls).
        /// </summary>
        /// <returns>Name of Type (or nulls).</returns>
        public string TypeName {
            get {
                // Returns null while DocumentsType is unresolved.
                return DocumentsType != null ? ((IBaseElement)DocumentsType).Name : null;
            }
        }        

        /// <summary>
        /// Issuer of Document!
        /// </summary>
        public override IUser IssuedBy {
            get { return issuedBy.ObjectData; }
        }

        public IState InternalState {
            get { return internalState; }
        }

        /// <summary>
        /// Name of Status.
        /// </summary>
        public string InternalStatusName {
            get {
                // Returns null until the state object has been completed and its ObjectData is
                // available.
                return ( internalState.ObjectData != null ? internalState.ObjectData.Title : null );
            }
        }

        private bool IsZusDeclaration( Guid documentsTypeUniqueId ) 
        {
            // Uses a linear search of the twelve GUIDs.
            return supportedTypes.Contains(documentsTypeUniqueId);
        }

        /// <summary>
        /// Gets or sets application date.
        /// </summary>
        public DateTime? ApplicationDate {
            get {
                var result = GetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.ApplicationDate.Guid, DocumentsHierarchy.Classifications.ZusDeclarations.Guid );

                // A missing attribute gives null; a stored value is converted with the invariant
                // culture.
                return result != null ? Convert.ToDateTime( result, System.Globalization.CultureInfo.InvariantCulture ) : (DateTime?)null;
            }
            set {
                SetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.ApplicationDate.Guid, DocumentsHierarchy.Classifications.ZusDeclarations.Guid, value );
            }
        }

        /// <summary>
        /// Gets or sets year of generating ZUS statement from ZUS declaration.
        /// </summary>
        public int Year {
            get {
                var result = GetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.Year.Guid, DocumentsHierarchy.Classifications.ZusDeclarations.Guid );
                // The cast unboxes, so it expects a stored int; a missing attribute gives 0.
                return result != null ? (int)result : default( int );
            }
            set {
                SetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.Year.Guid, DocumentsHierarchy.Classifications.ZusDeclarations.Guid, value );
            }
        }

        /// <summary>
        /// Gets or sets month of generating ZUS statement from ZUS declaration.
        /// </summary>
        public short Month {
            get {
                var result = GetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.Month.Guid, DocumentsHierarchy.Classifications.ZusDeclarations.Guid );
                // Unlike Year, this uses Convert.ToInt16, so any convertible stored number is
                // accepted; a missing attribute gives 0.
                return result != null ? Convert.ToInt16(result, System.Globalization.CultureInfo.InvariantCulture) : default( short );
            }
            set {
                SetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.Month.Guid, DocumentsHierarchy.Classifications.ZusDeclarations.Guid, value );
            }
        }
        
        /// <summary>
        /// Gets or sets order number attribute from ZUS declaration.
        /// </summary>
        public int OrderNumber {
            get {
                var result = GetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.OrderNumber.Guid, DocumentsHierarchy.Classifications.ZusDeclarations.Guid );
                // Like Year, this expects a boxed int and gives 0 when the attribute is missing.
                return result != null ? (int)result : default( int );
            }
            set {
                SetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.OrderNumber.Guid, DocumentsHierarchy.Classifications.ZusDeclarations.Guid, value );
            }
        }

        /// <summary>
        /// Marks document as anonymized.
        /// Dimension value is set to 1 (true).
        /// </summary>
        /// <remarks>Classification is set to DocumentsHierarchy.Classifications.Main.Guid.</remarks>
        public void Anonymize() {
            // Stores 1 under Main, which IsAnonymized reads back as true.
            SetClassifiableDocumentAttributeValue( 
                DocumentsHierarchy.Dimensions.Anonymized.Guid, 
                DocumentsHierarchy.Classifications.Main.Guid, 
                1 );
        }

        /// <summary>
        /// Checks if document is anonymized.
        /// Uses DocumentsHierarchy.Dimensions.Anonymized.Guid dimension for checking.
        /// </summary>
        /// <returns>True if document is anonymized.</returns>
        public bool IsAnonymized() {
            object dimensionValue = GetClassifiableDocumentAttributeValue( 
                DocumentsHierarchy.Dimensions.Anonymized.Guid, 
                DocumentsHierarchy.Classifications.Main.Guid );
            // A missing attribute means not anonymized. Convert.ToBoolean makes any nonzero number
            // true.
            return dimensionValue != null && Convert.ToBoolean( dimensionValue, System.Globalization.CultureInfo.InvariantCulture );
        }

        #region communication with declaration state

        public IIdentifier InternalStateId {
            get {
                // The as-cast gives CIdentifier.Empty both when the attribute is missing and when
                // the stored value is not an IIdentifier.
                IIdentifier stateId = GetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.InternalState.Guid, DocumentsHierarchy.Classifications.ZusDeclarations.Guid ) as IIdentifier;
                return stateId != null ? stateId : CIdentifier.Empty;
            }
            set {
                // A non-GUID id is resolved through FElements.GetElementGuidFromId using its
                // IntId. The GUID is then written into the passed identifier object itself, so the
                // caller's instance is changed.
                if( !CIdentifier.IsNullOrEmpty( value ) && ( value.Kind & CEntityId.Identifier.Guid ) != CEntityId.Identifier.Guid ) {
                    Guid elementGuidId;
                    CResult.Verify( FElements.GetElementGuidFromId( value.IntId, out elementGuidId ) );
                    value.GuidId = elementGuidId;
                }
                // Null or empty values clear the attribute. internalState.Id is set to the same
                // value either way.
                SetClassifiableDocumentAttributeValue( DocumentsHierarchy.Dimensions.InternalState.Guid, DocumentsHierarchy.Classifications.ZusDeclarations.Guid, CIdentifier.IsNullOrEmpty( value ) ? null : value );
                internalState.Id = value;
            }
        }

        #endregion

        #region IDataOnDemand Members

        public override bool IsOnDemand {
            get { return base.IsOnDemand; }
            set {
                // Puts both helpers in the same on-demand mode as the document.
                base.IsOnDemand = value;
                issuedBy.IsOnDemand = value;
                internalState.IsOnDemand = value;
            }
        }

        public override bool IsCompleted {
            get {
                // An empty helper id counts as complete. For example, a declaration with no state
                // id depends only on the base state and the issuer.
                return base.IsCompleted &&
                    ( ( CIdentifier.IsNullOrEmpty( issuedBy.Id ) || issuedBy.IsCompleted ) &&
                    ( CIdentifier.IsNullOrEmpty( internalState.Id ) || internalState.IsCompleted ) );
            }
        }

        #endregion

        public IResult CompleteIssuedBy() {
            // Completes the issuer with recursive set to true, whatever value Complete received.
            return issuedBy.Complete( true );
        }

        public IResult CompleteInternalState() {
            return internalState.Complete( true );
        }

        public override IResult Complete( bool recursive ) {
            // Steps run in order: base, issuer, state. An exception is added to the result, and
            // the remaining steps are skipped.
            CResult result = new CResult( Resources.CompleteZusDeclaration );
            try {
                result.CheckAndVerify( base.Complete( recursive ) );
                result.CheckAndVerify( CompleteIssuedBy() );
                result.CheckAndVerify( CompleteInternalState() );
            } catch( Exception exception ) {
                result.Add( exception );
            }

            return result;
        }
    }
}
