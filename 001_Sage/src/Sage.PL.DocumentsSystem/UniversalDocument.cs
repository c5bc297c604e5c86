using System;

using Lorvomex.Common.Defs;
using Lorvomex.Common.Subjects;
using Lorvomex.Common.StructTree;

using Sage.PL.Documents;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Represents any document.
    /// </summary>
    public class UniversalDocument : DocumentOnDemand
    {
        /// <summary>
        /// Creates new instance of <see cref="UniversalDocument"/>.
        /// </summary>
        /// <param name="documentTypeId">Document type id.</param>
        public UniversalDocument(Guid documentTypeId)
        {
            // Only the type identifier is set here. The rest of the document keeps the base
            // defaults.
            TypeId = new CIdentifier(documentTypeId);
        }

        /// <summary>
        /// Creates instance of <see cref="UniversalDocument"/> based on source <see cref="IDocument"/>.
        /// </summary>
        /// <param name="document">Source document.</param>
        public UniversalDocument(IDocument document)
            : base(document)
        {

        }

        /// <summary>
        /// Gets document type name.
        /// </summary>
        public string TypeName
        {
            // Yields null, not an empty string, while DocumentsType is unset. Callers must handle
            // that case.
            get { return DocumentsType == null ? null : DocumentsType.Name; }
        }
    }
}
