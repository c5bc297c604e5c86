// Stand-in for the documents platform's providers and services (Sage.PL.Documents, Sage.PL.Documents.Services): the document store, document types, search conditions and the provider base.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Lorvomex.Common.DAL;
using Lorvomex.Common.Defs;
using Lorvomex.Common.StructTree.Struct;
using Sage.PL.Documents.Services;

namespace Sage.PL.Documents.Services
{
    /// <summary>The documents kept by the platform, by id.</summary>
    public static class FDocuments
    {
        private static readonly List<IDocument> documents = new List<IDocument>();

        public static IResult SaveDocument(IDocument document)
        {
            lock (documents)
            {
                documents.RemoveAll(d => d.Id.Equals(document.Id));
                documents.Add(document);
            }
            return new CResult("FDocuments.SaveDocument");
        }

        public static IResult DocumentExists(IIdentifier id, ref bool exists)
        {
            lock (documents)
                exists = documents.Any(d => d.Id.Equals(id));
            return new CResult("FDocuments.DocumentExists");
        }

        public static IList<IDocument> GetDocuments()
        {
            lock (documents)
                return documents.ToList();
        }

        public static void Clear()
        {
            lock (documents)
                documents.Clear();
        }
    }

    /// <summary>The document types that the platform knows, with their parents.</summary>
    public static class FDocumentsTypes
    {
        private static readonly List<IDocumentsType> types = new List<IDocumentsType>();

        public static IResult AddDocumentsType(IDocumentsType type)
        {
            lock (types)
                types.Add(type);
            return new CResult("FDocumentsTypes.AddDocumentsType");
        }

        public static IResult GetDocumentsType(IIdentifier id, ref IDocumentsType type)
        {
            lock (types)
                type = types.FirstOrDefault(t => t.Id.Equals(id));
            return new CResult("FDocumentsTypes.GetDocumentsType");
        }
    }
}

namespace Sage.PL.Documents
{
    /// <summary>A document feature (classification, dimension) as a search column.</summary>
    public class DocumentFeatureColumn : DSColumn
    {
        public DocumentFeatureColumn(Guid classificationId, Guid dimensionId) : base(classificationId + "/" + dimensionId)
        {
            ClassificationId = classificationId;
            DimensionId = dimensionId;
        }

        public Guid ClassificationId { get; }
        public Guid DimensionId { get; }
    }

    public class DocumentFeatureCondition : CCondition
    {
        public DocumentFeatureCondition(DocumentFeatureColumn column, SSOperationType operation, object value) : base(column, operation, value)
        {
        }
    }

    public interface IDocumentProvider
    {
        IDocument CreateDocument();
        IDocument CreateDocument(IDocument document);
        IDocument CreateDocument(XmlReader documentData);
        IResult UpdateDocument(IDocument document, XmlReader documentData);
        bool CheckDocumentCorrectness(XmlReader documentData);
    }

    public interface IReversibleProvider
    {
        IDocumentProvider Reverse();
        bool CheckIfNeedReverse(XmlDocument documentData);
        bool IsReversed { get; }
    }

    public interface ITryDocumentProvider
    {
        bool TryCreateDocument(XmlReader documentData);
    }

    /// <summary>The base of the providers that the platform registers for document types.</summary>
    public abstract class DocumentProvider : IDocumentProvider
    {
        protected DocumentProvider()
        {
        }

        protected DocumentProvider(Guid supportedDocumentTypeUniqueId, bool withChildren, bool isAbstract)
        {
            SupportedDocumentTypeUniqueId = supportedDocumentTypeUniqueId;
            WithChildren = withChildren;
        }

        /// <summary>The document type that the provider is registered for.</summary>
        public Guid SupportedDocumentTypeUniqueId { get; set; }

        /// <summary>Whether the provider also serves the types below its type.</summary>
        public bool WithChildren { get; set; }

        public abstract IDocument CreateDocument();

        public abstract IDocument CreateDocument(IDocument document);

        public virtual IDocument CreateDocument(XmlReader documentData) =>
            throw new NotSupportedException(GetType().Name + " nie tworzy dokumentów z danych XML");

        public virtual IResult UpdateDocument(IDocument document, XmlReader documentData) =>
            CResult.Failed(GetType().Name + ".UpdateDocument", GetType().Name + " nie uaktualnia dokumentów z danych XML");

        public virtual IResult PreprocessDocument(IDocument document) => new CResult(GetType().Name + ".PreprocessDocument");

        public virtual IResult UpdateDocumentData(IDocument document) => new CResult(GetType().Name + ".UpdateDocumentData");

        public virtual bool CheckDocumentCorrectness(XmlReader documentData) => true;

        /// <summary>Gives the document of the provider's own class for a document read from the store.</summary>
        protected virtual IDocument GetConcreteDocument(IDocument sourceDocument) => CreateDocument(sourceDocument);

        /// <summary>Reads a kept document by id, as the provider's own class.</summary>
        public IResult GetDocument(IIdentifier id, out IDocument document)
        {
            document = FDocuments.GetDocuments().FirstOrDefault(d => d.Id.Equals(id));
            if (document == null)
                return CResult.Failed("DocumentProvider.GetDocument", "Brak dokumentu o identyfikatorze " + id);
            document = GetConcreteDocument(document);
            return new CResult("DocumentProvider.GetDocument");
        }

        /// <summary>Reads the kept documents of the provider's type that meet all conditions, as the provider's own class.</summary>
        public IResult GetDocuments(ref IList<IDocument> documents, IEnumerable<ICondition> conditions, IEnumerable<IJoinCriteria> joinCriteria)
        {
            var result = new CResult("DocumentProvider.GetDocuments");
            try
            {
                documents = FDocuments.GetDocuments()
                    .Where(d => IsSupportedType(d.TypeId))
                    .Where(d => conditions.All(c => c.Matches(column => FeatureValue(d, column))))
                    .Select(GetConcreteDocument)
                    .ToList();
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }
            return result;
        }

        private static object FeatureValue(IDocument document, object column)
        {
            var feature = (DocumentFeatureColumn)column;
            return document.Features.FirstOrDefault(f => f.ClassificationId == feature.ClassificationId && f.DimensionId == feature.DimensionId)?.Value;
        }

        private bool IsSupportedType(IIdentifier typeId)
        {
            while (!CIdentifier.IsNullOrEmpty(typeId))
            {
                if (typeId.GuidId == SupportedDocumentTypeUniqueId)
                    return true;
                if (!WithChildren)
                    return false;
                IDocumentsType type = null;
                FDocumentsTypes.GetDocumentsType(typeId, ref type);
                typeId = (type as ITreeElement<IDocumentsType>)?.Parent?.Id;
            }
            return false;
        }

        protected XmlDocument ReadDocumentWithCorrectEncoding(XmlReader documentData)
        {
            var document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(documentData);
            return document;
        }

        /// <summary>Keeps the XML as the document's attachment of the content type (replacing the one there).</summary>
        protected void UpdateDocumentAttachment(IDocument document, Guid contentTypeId, string description, XmlDocument data, string name)
        {
            var attachment = CreateDocumentAttachment(data, contentTypeId, name);
            attachment.Description = description;
            ((Document)document).SetAttachmentByContentType(attachment, contentTypeId);
        }

        protected IAttachment CreateDocumentAttachment(XmlDocument data, Guid contentTypeId, string name)
        {
            var attachment = new Attachment { Name = name, ContentFormat = "xml", ContentType = new CElement(new CIdentifier(contentTypeId)) };
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(data.OuterXml)))
                attachment.Content = stream;
            return attachment;
        }

        /// <summary>Validates a document against an XSD; the errors go to <paramref name="errors"/>.</summary>
        protected bool ValidateDocumentWithSchema(XmlDocument document, XmlReader schema, ref IResult errors)
        {
            var result = new CResult("DocumentProvider.ValidateDocumentWithSchema");
            try
            {
                var schemas = new XmlSchemaSet();
                schemas.Add(null, schema);
                var copy = new XmlDocument();
                copy.LoadXml(document.OuterXml);
                copy.Schemas = schemas;
                copy.Validate((s, e) => { if (e.Severity == XmlSeverityType.Error) result.Add(e.Exception); });
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }
            errors = result;
            return result.Success;
        }

        protected bool ValidateDocumentWithSchema(XmlReader documentData, XmlReader schema, ref IResult errors)
        {
            var document = new XmlDocument();
            document.Load(documentData);
            return ValidateDocumentWithSchema(document, schema, ref errors);
        }
    }
}
