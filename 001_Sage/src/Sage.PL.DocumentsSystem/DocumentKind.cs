using System;

using Lorvomex.Common.Defs;
using Lorvomex.Common.StructTree;

namespace Sage.PL.DocumentsSystem
{
	/// <summary>
	/// Represents document kind.
	/// </summary>
	public class DocumentKind : Sage.PL.Documents.BaseElementOnDemand
	{
		///<summary>
		/// Initializes a new instance of the <see cref="DocumentKind"/> class.
		/// </summary>
		/// <param name="kindId">Kind identifier.</param>
		/// <param name="isOnDemand">Flag indicating that data are loaded on demand.</param>
		public DocumentKind(IIdentifier kindId, bool isOnDemand)
			: base(kindId, isOnDemand)
		{
		}

		///<summary>
		/// Initializes a new instance of the <see cref="DocumentKind"/> class.
		/// </summary>
		/// <param name="kindId">Kind identifier.</param>
		public DocumentKind(IIdentifier kindId)
			: this(kindId, false)
		{
		}
    
		///<summary>
		/// Initializes a new instance of the <see cref="DocumentKind"/> class.
		/// </summary>
		public DocumentKind()
			: this(CIdentifier.Empty)
		{
		}

		///<summary>
		/// Initializes a new instance of the <see cref="DocumentKind"/> class.
		/// </summary>
		/// <param name="documentKindElement">A structure element containing
		/// the document kind data.</param>
		public DocumentKind(Lorvomex.Common.StructTree.Struct.IElement documentKindElement) : base(documentKindElement)
		{
		}

		///<summary>
		/// Gets the dictionary identifier.
		/// </summary>
		public override IIdentifier DictionaryId
		{
			// Overridden so every DocumentKind reports the same dictionary, whichever constructor
			// built it.
			get
			{
				// Document kinds are looked up in the invoice kinds dictionary. A new CIdentifier
				// is built on every read, so callers comparing identifiers should use value
				// equality rather than reference identity.
				return new CIdentifier(DocumentsHierarchy.Dictionaries.InvoiceKinds.Guid);
			}
		}
	}
}
