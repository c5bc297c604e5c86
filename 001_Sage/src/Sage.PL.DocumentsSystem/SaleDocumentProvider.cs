/*
 * Builds sale documents and fills them from XML data. Creating from XML makes an empty sale
 * document, passes it through UpdateDocument, and then sets the paper external status and the new
 * internal status on documents that support those states. UpdateDocument reads the number, issue
 * date, recipient, kind and KSeF attributes, and stores the XML as an attachment. It also clears
 * any rejection, confirmation, signing and sending, and gives an id-less document the provider's
 * id. GetConcreteDocument completes the kind, sender and signer of sale documents that the base
 * class returns.
 */
using Sage.PL.Documents;
using Sage.PL.Documents.Services;
using Lorvomex.Common.Defs;
using System;
using System.Globalization;
using System.Xml;

namespace Sage.PL.DocumentsSystem
{
	public class SaleDocumentProvider : DocumentProvider
	{
		//===================================================================================
		public override IDocument CreateDocument()
		{
			return new SaleDocument();
		}

		//-----------------------------------------------------------------------------------
		public override IDocument CreateDocument(IDocument document)
		{
			return new SaleDocument(document);
		}

		//-----------------------------------------------------------------------------------
		protected override IDocument GetConcreteDocument(IDocument sourceDocument)
		{
			var concreteDocument = base.GetConcreteDocument(sourceDocument);

			var saleDoc = concreteDocument as SaleDocument;
			if(saleDoc != null)
			{
				// These completion steps run only when the base result is a SaleDocument. Any
				// other document is returned unchanged.
				CResult.Verify(saleDoc.CompleteKind());
				CResult.Verify(saleDoc.CompleteSentBy());
				CResult.Verify(saleDoc.CompleteSignedBy());
			}

			return concreteDocument;
		}

		//-----------------------------------------------------------------------------------
		public override IDocument CreateDocument(XmlReader documentData)
		{
			IDocument document = CreateDocument();
			// UpdateDocument may set ExternalStateId while clearing flags. The assignments below
			// come afterwards, so they override it.
			CResult.Verify(UpdateDocument(document, documentData));

			IExternalStatable externalStatableDocument = document as IExternalStatable;
			if(externalStatableDocument != null)
			{
				externalStatableDocument.ExternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Paper.Guid);
			}

			IInternalStatable internalStatableDocument = document as IInternalStatable;
			if(internalStatableDocument != null)
			{
				internalStatableDocument.InternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.New.Guid);
			}

			return document;
		}

		//-----------------------------------------------------------------------------------
		public override IResult UpdateDocument(IDocument document, XmlReader documentData)
		{
			// Errors from validation, parsing and the existence check, and any exception caught
			// below, are collected in result. The method returns result instead of throwing.
			IResult result = SCTParamsValidator.Validate(
				"SaleDocumentProvider.UpdateDocument",
				new IParamValidator[]
					{
						new CParamValidator("document", document),
						new CParamValidator("documentData", documentData)
					});

			try
			{
				ISaleDocument doc = document as ISaleDocument;
				if(doc == null)
				{
					throw new ArgumentException(
						string.Format(CultureInfo.CurrentCulture, ExceptionsRes.DocumentTypeMismatch, typeof(ISaleDocument).Name), "document");
				}

				Guid providerDocId = Guid.Empty;
				string docNumber = null;
				DateTime? docIssueDate;
				// The reader is read only here. The resulting xmlSource feeds every parser call
				// and the attachment.
				var xmlSource = ReadDocumentWithCorrectEncoding(documentData);
				result.CheckAndVerify(
					DocumentsXmlDataParser.GetPrimaryDataForCommercialDocument(xmlSource, out providerDocId, out docNumber, out docIssueDate));

				doc.Number = docNumber;
				doc.IssueDate = docIssueDate;

				UpdateDocumentAttachment(document, PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid, null, xmlSource, docNumber);

				IDocumentSubject saleRecipient;
				result.CheckAndVerify(DocumentsXmlDataParser.GetSubjectForSaleDocument(xmlSource, out saleRecipient));
				doc.Recipient = saleRecipient;

				IIdentifier invoiceKindId;
				CResult.Verify(DocumentsXmlDataParser.GetInvoiceKindForCommercialDocument(xmlSource, out invoiceKindId));
				doc.KindId = invoiceKindId;

				//Referencja ewidencyjna
				KsefFeatures ksefAttributes;
				result.CheckAndVerify(DocumentsXmlDataParser.GetKsefAttributes(xmlSource, out ksefAttributes));
				// If the parser yields no KSeF attributes, the document's KSeF fields keep their
				// previous values.
				if (ksefAttributes != null)
				{
					doc.KsefStatus = ksefAttributes.KsefStatus;
					doc.KsefNumber = ksefAttributes.KsefNumber;
					doc.KsefIssueDate = ksefAttributes.KsefIssueDate;
					doc.EArchiveGuid = ksefAttributes.EArchiveGuid;
				}

				// The flag records whether any of the four states below was cleared, so the
				// external state is reset only once. For example, a signed but unsent electronic
				// document ends with IsSigned false, an empty signer and the electronic status.
				bool clearExternalConfirmation = false;
				if(doc.IsRejected)
				{
					doc.IsRejected = false;
					doc.RejectReason = null;
					doc.ConfirmationDate = null;
					clearExternalConfirmation = true;
				}

				if(doc.IsConfirmed)
				{
					doc.IsConfirmed = false;
					doc.ConfirmationDate = null;
					clearExternalConfirmation = true;
				}

				if(doc.IsSigned)
				{
					doc.IsSigned = false;
					doc.SignedById = CIdentifier.Empty;
					clearExternalConfirmation = true;
				}

				if(doc.IsSent)
				{
					doc.IsSent = false;
					doc.SentById = CIdentifier.Empty;
					doc.SentDate = null;
					clearExternalConfirmation = true;
				}

				if(clearExternalConfirmation)
				{
					if (doc.IsElectronic)
					{
						doc.ExternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Electronic.Guid);
					}
					else
					{
						doc.ExternalStateId = new CIdentifier(DocumentsHierarchy.Dictionaries.Statuses.Elements.Paper.Guid);
					}
				}

				//Jezeli w dokumencie mamy podpis to kasujemy
				if (doc.SignedContent != null)
				{
					doc.RemoveAttachment(doc.SignedContent);
				}

				// Only a document without an id takes the provider's id, and only when no stored
				// document already has that id. If the existence check fails, result is returned
				// at once and the id stays unset. An empty provider guid skips the check, and the
				// document receives an identifier built from Guid.Empty.
				if(CIdentifier.IsNullOrEmpty(doc.Id))
				{
					bool docExists = false;
					var docId = new CIdentifier(providerDocId);
					if(!CIdentifier.IsNullOrEmpty(docId))
					{
						if (result.Check(FDocuments.DocumentExists(docId, ref docExists)).Error)
						{
							return result;
						}
					}

					if (!docExists)
					{
						doc.Id = new CIdentifier(providerDocId);
					}
				}
			}
			catch (Exception ex)
			{
				result.Add(ex);
			}

			return result;
		}

		//===================================================================================
	}
}
