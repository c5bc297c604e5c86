using System;
using System.Globalization;
using System.Xml;

using Lorvomex.Common.Defs;

using Sage.PL.Documents;

namespace Sage.PL.DocumentsSystem
{
	/// <summary>
	/// Implements logic of documents provider for own orders.
	/// </summary>
	public class OwnOrderProvider : DocumentProvider
	{
		public OwnOrderProvider()
		{
		}

		/// <summary>
		/// Creates empty own order.
		/// </summary>
		/// <returns>Own order document.</returns>
		public override IDocument CreateDocument()
		{
			return new OwnOrder();
		}

		/// <summary>
		/// Creates own order based on source document.
		/// </summary>
		/// <param name="document">Source document.</param>
		/// <returns>Own order document.</returns>
		public override IDocument CreateDocument(IDocument document)
		{
			return new OwnOrder(document);
		}

		protected override IDocument GetConcreteDocument(IDocument sourceDocument)
		{
			IDocument document = base.GetConcreteDocument(sourceDocument);

			OwnOrder ownOrder = document as OwnOrder;

			// Only own orders get their sender completed; other results from the base pass through
			// unchanged.
			if (ownOrder != null)
				CResult.Verify(ownOrder.CompleteSentBy());

			return document;
		}

		/// <summary>
		/// Creates own order based on source xml data.
		/// </summary>
		/// <param name="documentData">Source xml data.</param>
		/// <returns>An <see cref="IDocument"/> object if operation success, otherwise null.</returns>
		public override IDocument CreateDocument(XmlReader documentData)
		{
			IDocument document = CreateDocument();

			CResult.Verify(UpdateDocument(document, documentData));

			// UpdateDocument always stores New as the external state. This step then replaces it
			// with Sent when the parsed order is already marked sent, so the two steps must stay
			// in this order.
			IExternalStatable otherDocument = document as IExternalStatable;
			if (otherDocument != null)
				otherDocument.ExternalStateId = new CIdentifier((document as ISendableDocument).IsSent ?
					DocumentsHierarchy.Dictionaries.Statuses.Elements.Sent.Guid :
					DocumentsHierarchy.Dictionaries.Statuses.Elements.New.Guid);

			return document;
		}

		/// <summary>
		/// Updates document using documents xml data.
		/// </summary>
		/// <param name="document">Document.</param>
		/// <param name="documentData">Xml data.</param>
		/// <returns><see cref="IResult"/> containing no error information if succeded; otherwise <see cref="IResult"/>
		/// containing information about cause of failure.</returns>
		public override IResult UpdateDocument(IDocument document, XmlReader documentData)
		{
			CResult result = SCTParamsValidator.Validate("OwnOrderProvider.UpdateDocument",
				new CParamValidator("document", document),
				new CParamValidator("documentData", documentData));

			try
			{
				IOwnOrder ownOrderDocument = document as IOwnOrder;

				// The check sits inside the try, so a type mismatch comes back as an error in the
				// result instead of being thrown.
				if (!(document is IOwnOrder))
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, ExceptionsRes.DocumentTypeMismatch, typeof(IOwnOrder).Name), "document");

				XmlDocument xmlDocument = ReadDocumentWithCorrectEncoding(documentData);

				Guid typeGuid;
				string number;
				DateTime? issueDate;
				result.CheckAndVerify(DocumentsXmlDataParser.GetPrimaryDataForOrder(xmlDocument, out typeGuid, out number, out issueDate));

				ownOrderDocument.Number = number;
				ownOrderDocument.IssueDate = issueDate;
				IExternalStatable statableDocument = ownOrderDocument;
				if (statableDocument != null)
					statableDocument.ExternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.New.Guid);

				// The parsed XML is kept as the document-data attachment, with the parsed number
				// passed along.
				UpdateDocumentAttachment(document, Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid, null, xmlDocument, number);

				IDocumentSubject recipient;
				result.CheckAndVerify(DocumentsXmlDataParser.GetSubjectForOwnOrder(xmlDocument, out recipient));

				ownOrderDocument.Recipient = recipient;
			}
			catch (Exception exception)
			{
				result.Add(exception);
			}

			return result;
		}
	}
}
