namespace Sage.PL.DocumentsSystem
{
    using Sage.PL.Documents;
    using Lorvomex.Common.Defs;
    using Lorvomex.Common.StructTree;

    /// <summary>
    /// Document provider for the agreement documents.
    /// </summary>
    public class SendingInvoicesAgreementProvider : DocumentProvider
    {
        #region Public methods

        /// <summary>
        /// Creates new sending invoice agreement document object.
        /// </summary>
        /// <returns>Object with the type IDocument.</returns>
        public override IDocument CreateDocument()
        {
            // The default constructor sets the agreement type id, so a new document is recognized
            // as this type.
            return new SendingInvoicesAgreement();
        }

        /// <summary>
        /// Creates a new document by the source document object.
        /// </summary>
        /// <param name="document">The source document object.</param>
        /// <returns>The new document.</returns>
        public override IDocument CreateDocument(IDocument document)
        {
            // Throws ArgumentException when the source document is not of the agreement type.
            return new SendingInvoicesAgreement(document);
        }

        /// <summary>
        /// Converts source document to the concrete type and returns concrete representation of the document.
        /// </summary>
        /// <param name="sourceDocument">Source document.</param>
        /// <returns>Concrete document representation.</returns>
        protected override IDocument GetConcreteDocument(IDocument sourceDocument)
        {
            // The base may return a document of another class; only agreements get their
            // references loaded.
            IDocument document = base.GetConcreteDocument(sourceDocument);

            SendingInvoicesAgreement sendingInvoicesAgreementSource = document as SendingInvoicesAgreement;

            if (sendingInvoicesAgreementSource != null)
            {
                // All four references are loaded eagerly, each passed through Verify in turn:
                // source, direction, sender, then signer.
                CResult.Verify(sendingInvoicesAgreementSource.CompleteSource());
                CResult.Verify(sendingInvoicesAgreementSource.CompleteDirection());
                CResult.Verify(sendingInvoicesAgreementSource.CompleteSentBy());
                CResult.Verify(sendingInvoicesAgreementSource.CompleteSignedBy());
            }

            return document;
        }
        #endregion
    }
}
