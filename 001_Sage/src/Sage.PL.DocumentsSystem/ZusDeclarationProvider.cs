/*
 * Creates ZusDeclaration instances for the document provider, either a new one of
 * SupportedDocumentTypeUniqueId or one converted from an existing document.
 */
using Sage.PL.Documents;

namespace Sage.PL.DocumentsSystem {
    /// <summary>
    /// Provider, that creates/converts ZusDeclaration type
    /// </summary>
    public class ZusDeclarationProvider : DocumentProvider 
    {

        public ZusDeclarationProvider() {
            WithChildren = true;
        }

        public override IDocument CreateDocument() {
            // Throws ArgumentException through the constructor unless
            // SupportedDocumentTypeUniqueId is one of the listed ZUS types.
            return new ZusDeclaration( SupportedDocumentTypeUniqueId );
        }

        public override IDocument CreateDocument( IDocument document ) {
            return new ZusDeclaration( document );
        }
    }
}
