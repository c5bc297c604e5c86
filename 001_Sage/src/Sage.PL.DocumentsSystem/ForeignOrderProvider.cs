namespace Sage.PL.DocumentsSystem
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;
    using Sage.PL.Documents;
    using Sage.PL.Documents.Services;
    using Lorvomex.Common.Defs;

    /// <summary>
    /// Specific document provider for the foreign order document type.
    /// </summary>
    public class ForeignOrderProvider : DocumentProvider
    {
        #region Public methods
        /// <summary>
        /// Creates new foreign order document.
        /// </summary>
        /// <returns>The foreign order document object.</returns>
        public override IDocument CreateDocument()
        {
            return new ForeignOrder();
        }

        /// <summary>
        /// Creates a new document by the source document object.
        /// </summary>
        /// <param name="document">The source document object.</param>
        /// <returns>The new document.</returns>
        public override IDocument CreateDocument(IDocument document)
        {
            return new ForeignOrder(document);
        }

        /// <summary>
        /// Converts source document to the concrete type and returns concrete representation of the document.
        /// </summary>
        /// <param name="sourceDocument">Source document.</param>
        /// <returns>Concrete document representation.</returns>
        protected override IDocument GetConcreteDocument(IDocument sourceDocument)
        {
            return base.GetConcreteDocument(sourceDocument);
        }

        /// <summary>
        /// Gets the document from the XML document.
        /// </summary>
        /// <param name="documentData">XML data.</param>
        /// <returns>The object representation of the foreign order document.</returns>
        public override IDocument CreateDocument(XmlReader documentData)
        {
            IDocument document = CreateDocument();

            // This overload returns the document rather than an IResult, so the update result is
            // passed to CResult.Verify instead of being handed back to the caller.
            CResult.Verify(this.UpdateDocument(document, documentData));

            // The Registered state is set only when the created document implements
            // IInternalStatable. Otherwise it is returned without an internal state.
            IInternalStatable stateable = document as IInternalStatable;

            if (stateable != null)
            {
                stateable.InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Registered.Guid);
            }

            return document;
        }

        /// <summary>
        /// Updates the document with received xml data.
        /// </summary>
        /// <param name="document">The source document.</param>
        /// <param name="documentData">Document data as an XML reader.</param>
        /// <returns>The operation result.</returns>
        public override IResult UpdateDocument(IDocument document, XmlReader documentData)
        {
            // Null parameter checks are recorded in this validator, and the same object is
            // returned as the operation result.
            var validator_ = SCTParamsValidator.Validate(
                "ForeignOrderProvider.UpdateDocument",
                new IParamValidator[]
                {
                    new CParamValidator("document", document, null),
                    new CParamValidator("documentData", documentData, null)
                });

            // Any exception in the body, including the type mismatch below, is added to the
            // returned result instead of propagating. Callers must inspect the result.
            try
            {
                var foreignOrder_ = document as IForeignOrder;

                if (foreignOrder_ == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, ExceptionsRes.DocumentTypeMismatch, typeof(IForeignOrder).Name), "document");
                }

                var xmlDocument_ = this.ReadDocumentWithCorrectEncoding(documentData);

                Guid id_;
                string number_;
                DateTime? date_;

                validator_.CheckAndVerify(DocumentsXmlDataParser.GetPrimaryDataForOrder(xmlDocument_, out id_, out number_, out date_));

                // Number and issue date from the XML overwrite the document's values only for
                // documents not marked IsFromOutside. The number read here still names the
                // attachment either way.
                if (!foreignOrder_.IsFromOutside)
                {
                    foreignOrder_.Number = number_;
                    foreignOrder_.IssueDate = date_;
                }

                this.UpdateDocumentAttachment(
                    document,
                    PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid,
                    null,
                    xmlDocument_,
                    number_);

                // issuer
                IDocumentSubject issuer_;
                validator_.CheckAndVerify(DocumentsXmlDataParser.GetSubjectForForeignOrder(xmlDocument_, out issuer_));
                foreignOrder_.Issuer = issuer_;

                // date of receipt
                DateTime? dateOfReceiving_ = null;
                validator_.CheckAndVerify(DocumentsXmlDataParser.GetDateOfReceiptForForeignOrder(xmlDocument_, out dateOfReceiving_));
                foreignOrder_.ReceivedDate = dateOfReceiving_;

                // If the XML carries no receipt date, the local current time is used, so
                // ReceivedDate always has a value after a successful update.
                if (!foreignOrder_.ReceivedDate.HasValue)
                {
                    foreignOrder_.ReceivedDate = DateTime.Now;
                }

                // The Guid from the XML is applied unless the document already has an Id that
                // exists in storage. An empty Id leaves registered_ false, so the XML Guid is
                // used.
                bool registered_ = false;

                // check document ID for existence
                if (!CIdentifier.IsNullOrEmpty(foreignOrder_.Id))
                {
                    validator_.CheckAndVerify(
                        FDocuments.DocumentExists(foreignOrder_.Id, ref registered_));
                }

                // set guid id to the document
                if (!registered_)
                {
                    foreignOrder_.Id = new CIdentifier(id_);
                }
            }
            catch (Exception exc)
            {
                validator_.Add(exc);
            }

            return validator_;
        }

        /// <summary>
        /// Executes the preprocess actions for the document.
        /// </summary>
        /// <param name="document">The source document.</param>
        /// <returns>The operation result.</returns>
        public override IResult PreprocessDocument(IDocument document)
        {
            var validator_ = SCTParamsValidator.Validate(
                "ForeignOrderProvider.PreprocessDocument",
                new IParamValidator[]
                {
                    new CParamValidator("document", document, null)
                });

            try
            {
                var foreignOrder_ = document as IForeignOrder;

                if (foreignOrder_ == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, ExceptionsRes.DocumentTypeMismatch, typeof(IForeignOrder).Name), "document");
                }

                XmlDocument xmlDocument_;

                // If extracting the XML fails, the method returns at once, so neither the
                // attachment nor the state is touched.
                if (validator_.CheckAndVerify(DocumentsXmlDataParser.GetXmlDataByForeignOrder(foreignOrder_, out xmlDocument_)).Error)
                {
                    return validator_;
                }

                this.UpdateDocumentAttachment(
                    document,
                    PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid,
                    null,
                    xmlDocument_,
                    document.Number);

                // The state follows IsAccepted, with true giving Accepted and false giving
                // Registered. The attachment has already been updated at this point.
                foreignOrder_.InternalStateId = new CIdentifier(
                    foreignOrder_.IsAccepted ?
                    DocumentsHierarchy.Dictionaries.Statuses.Elements.Accepted.Guid
                    : DocumentsHierarchy.Dictionaries.Statuses.Elements.Registered.Guid);
            }
            catch (Exception exc)
            {
                validator_.Add(exc);
            }

            return validator_;
        }

        /// <summary>
        /// Builds actual version of the document data with foreign order data.
        /// </summary>
        /// <param name="document">The source document.</param>
        /// <returns>The operation result.</returns>
        public override IResult UpdateDocumentData(IDocument document)
        {
            var validator_ = SCTParamsValidator.Validate(
                "ForeignOrderProvider.UpdateDocumentData",
                new IParamValidator[]
                {
                    new CParamValidator("document", document, null)
                });

            try
            {
                var foreignOrder_ = document as IForeignOrder;

                if (foreignOrder_ == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, ExceptionsRes.DocumentTypeMismatch, typeof(IForeignOrder).Name), "document");
                }

                XmlDocument xmlDocument_ = null;

                validator_.CheckAndVerify(
                    DocumentsXmlDataParser.GetUpdatedXmlDataForForeignOrder(
                        foreignOrder_,
                        out xmlDocument_));

                // Unlike the other methods, which use the order number, the attachment here is
                // named by OrderData.Name.
                this.UpdateDocumentAttachment(
                    document,
                    PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid,
                    null,
                    xmlDocument_,
                    foreignOrder_.OrderData.Name);
            }
            catch (Exception exc)
            {
                validator_.Add(exc);
            }

            return validator_;
        }

        /// <summary>
        /// Checks validity of the order with provider xsd scheme.
        /// </summary>
        /// <param name="documentData">Order data to check.</param>
        /// <returns>True - if order is valid.</returns>
        public override bool CheckDocumentCorrectness(XmlReader documentData)
        {
            IResult result_ = null;

            // The order schema text is encoded as UTF-8 into a memory stream. The stream is
            // disposed when validation returns, and only the boolean is passed back, while result_
            // is discarded.
            using (var memoryStream_ = new MemoryStream(Encoding.UTF8.GetBytes(DocumentSchemaResources.Order)))
            {
                return this.ValidateDocumentWithSchema(
                    documentData,
                    XmlReader.Create(memoryStream_),
                    ref result_);
            }
        }
        #endregion
    }
}
