// Stand-in for the suite's documents platform (Sage.PL.Documents): documents with features, attachments and subjects, on-demand elements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lorvomex.Common.Defs;
using Lorvomex.Common.StructTree.Struct;
using Lorvomex.Common.Users;

namespace Sage.PL.Documents
{
    public interface IDocumentsType : IIdentifiable, IBaseElement
    {
        string Name { get; }
    }

    public class DocumentsType : IDocumentsType, ITreeElement<IDocumentsType>
    {
        public DocumentsType(Guid id, string name, IDocumentsType parent)
        {
            Id = new CIdentifier(id);
            Name = name;
            Parent = parent;
        }

        public IIdentifier Id { get; }
        public string Name { get; }
        public IDocumentsType Parent { get; }
    }

    public enum DocumentComposition
    {
        Basket,
        Document
    }

    public interface IAttachment
    {
        IIdentifier Id { get; set; }
        /// <summary>A new stream over the content on each read; a write copies the stream.</summary>
        Stream Content { get; set; }
        string ContentFormat { get; set; }
        IElement ContentType { get; set; }
        string Description { get; set; }
        string Name { get; set; }
        string Type { get; set; }
        int Version { get; set; }
        long Size { get; }
    }

    public class Attachment : IAttachment
    {
        private byte[] content = new byte[0];

        public IIdentifier Id { get; set; } = CIdentifier.Empty;

        public Stream Content
        {
            get { return new MemoryStream(content, false); }
            set
            {
                var copy = new MemoryStream();
                value.CopyTo(copy);
                content = copy.ToArray();
            }
        }

        public string ContentFormat { get; set; }
        public IElement ContentType { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int Version { get; set; }
        public long Size => content.Length;
    }

    public interface IDocumentFeature
    {
        Guid ClassificationId { get; }
        Guid DimensionId { get; }
        object Value { get; set; }
    }

    public class DocumentFeature : IDocumentFeature
    {
        public DocumentFeature(Guid classificationId, Guid dimensionId, object value)
        {
            ClassificationId = classificationId;
            DimensionId = dimensionId;
            Value = value;
        }

        public DocumentFeature(IDocumentFeature source) : this(source.ClassificationId, source.DimensionId, source.Value)
        {
        }

        public Guid ClassificationId { get; }
        public Guid DimensionId { get; }
        public object Value { get; set; }
    }

    public interface ILinkedDocument
    {
        IIdentifier DocumentId { get; }
    }

    public class LinkedDocument : ILinkedDocument
    {
        public LinkedDocument(IIdentifier documentId)
        {
            DocumentId = documentId;
        }

        public LinkedDocument(ILinkedDocument source) : this(source.DocumentId)
        {
        }

        public IIdentifier DocumentId { get; }
    }

    public interface IDocumentSubject
    {
        IIdentifier SubjectId { get; set; }
        Guid RoleId { get; set; }
        string Name { get; set; }
        string NIP { get; set; }
    }

    public interface IDocument : IIdentifiable
    {
        new IIdentifier Id { get; set; }
        IIdentifier TypeId { get; }
        IDocumentsType DocumentsType { get; }
        string Number { get; set; }
        DateTime? IssueDate { get; set; }
        string Description { get; set; }
        DocumentComposition Composition { get; }
        ICollection<IAttachment> Attachments { get; }
        ICollection<IDocumentFeature> Features { get; }
        ICollection<IDocumentSubject> Subjects { get; }
        ICollection<ILinkedDocument> LinkedDocuments { get; }
        void RemoveAttachment(IAttachment attachment);
    }

    /// <summary>A document: its features (values by classification and dimension), attachments (by content type) and subjects (by role).</summary>
    public class Document : IDocument
    {
        private IDocumentsType documentsType;

        public Document()
        {
        }

        public IIdentifier Id { get; set; } = CIdentifier.Empty;
        public virtual IIdentifier TypeId { get; set; } = CIdentifier.Empty;
        public string Number { get; set; }
        public DateTime? IssueDate { get; set; }
        public string Description { get; set; }
        public virtual Lorvomex.Common.Users.IUser IssuedBy { get; set; }
        public IIdentifier IssuedById { get; set; } = CIdentifier.Empty;
        public IIdentifier State { get; set; }
        public DocumentComposition Composition { get; set; } = DocumentComposition.Basket;
        public ICollection<IAttachment> Attachments { get; } = new List<IAttachment>();
        public ICollection<IDocumentFeature> Features { get; } = new List<IDocumentFeature>();
        public ICollection<IDocumentSubject> Subjects { get; } = new List<IDocumentSubject>();
        public ICollection<ILinkedDocument> LinkedDocuments { get; } = new List<ILinkedDocument>();

        /// <summary>The type set on the document, else the registered type of its <see cref="TypeId"/>.</summary>
        public IDocumentsType DocumentsType
        {
            get
            {
                if (documentsType == null && !CIdentifier.IsNullOrEmpty(TypeId))
                    Services.FDocumentsTypes.GetDocumentsType(TypeId, ref documentsType);
                return documentsType;
            }
            set { documentsType = value; }
        }

        public virtual bool IsOnDemand { get; set; }

        public virtual bool IsCompleted => true;

        public virtual IResult Complete(bool recursive) => new CResult("Document.Complete");

        public object GetClassifiableDocumentAttributeValue(Guid dimensionId, Guid classificationId) =>
            Features.FirstOrDefault(f => f.DimensionId == dimensionId && f.ClassificationId == classificationId)?.Value;

        /// <summary>Keeps the value of a feature; null removes it.</summary>
        public void SetClassifiableDocumentAttributeValue(Guid dimensionId, Guid classificationId, object value)
        {
            var feature = Features.FirstOrDefault(f => f.DimensionId == dimensionId && f.ClassificationId == classificationId);
            if (feature != null)
                Features.Remove(feature);
            if (value != null)
                Features.Add(new DocumentFeature(classificationId, dimensionId, value));
        }

        public IAttachment GetAttachmentByContentType(Guid contentTypeId) =>
            Attachments.FirstOrDefault(a => a.ContentType != null && a.ContentType.Id.GuidId == contentTypeId);

        public ICollection<IAttachment> GetAttachmentsByContentType(Guid contentTypeId) =>
            Attachments.Where(a => a.ContentType != null && a.ContentType.Id.GuidId == contentTypeId).ToList();

        /// <summary>Replaces the attachment of a content type; null removes it.</summary>
        public void SetAttachmentByContentType(IAttachment attachment, Guid contentTypeId)
        {
            var old = GetAttachmentByContentType(contentTypeId);
            if (old != null)
                Attachments.Remove(old);
            if (attachment != null)
            {
                attachment.ContentType = new CElement(new CIdentifier(contentTypeId));
                Attachments.Add(attachment);
            }
        }

        public void RemoveAttachment(IAttachment attachment) => Attachments.Remove(attachment);

        public IDocumentSubject GetDocumentSubjectByRole(Guid roleId) => Subjects.FirstOrDefault(s => s.RoleId == roleId);

        /// <summary>Replaces the subject in a role; null removes it.</summary>
        public void SetDocumentSubjectByRole(IDocumentSubject subject, Guid roleId)
        {
            var old = GetDocumentSubjectByRole(roleId);
            if (old != null)
                Subjects.Remove(old);
            if (subject != null)
            {
                subject.RoleId = roleId;
                Subjects.Add(subject);
            }
        }

        public void AddAttachments(IEnumerable<IAttachment> attachments)
        {
            foreach (var a in attachments)
                Attachments.Add(a);
        }

        public void AddFeatures(IEnumerable<IDocumentFeature> features)
        {
            foreach (var f in features)
                SetClassifiableDocumentAttributeValue(f.DimensionId, f.ClassificationId, f.Value);
        }

        public void AddLinkedDocuments(IEnumerable<ILinkedDocument> documents)
        {
            foreach (var d in documents)
                LinkedDocuments.Add(d);
        }

        public void AddSubjects(IEnumerable<IDocumentSubject> subjects)
        {
            foreach (var s in subjects)
                Subjects.Add(s);
        }
    }

    /// <summary>A document whose related objects load on demand; made from another document it takes over that one's data.</summary>
    public class DocumentOnDemand : Document
    {
        public DocumentOnDemand()
        {
        }

        public DocumentOnDemand(IDocument document)
        {
            Id = document.Id;
            TypeId = document.TypeId;
            Number = document.Number;
            IssueDate = document.IssueDate;
            Description = document.Description;
            Composition = document.Composition;
            if (document is Document source && source.DocumentsType != null)
                DocumentsType = source.DocumentsType;
            AddAttachments(document.Attachments);
            AddFeatures(document.Features);
            AddSubjects(document.Subjects);
            AddLinkedDocuments(document.LinkedDocuments);
        }
    }

    public interface IState : IIdentifiable
    {
        IElement ObjectData { get; }
    }

    /// <summary>An object given by its id whose data load on demand (on first use) or by <see cref="Complete"/>.</summary>
    public abstract class OnDemandObject<T> : Sage.PL.OnDemand.DataOnDemand where T : class
    {
        private IIdentifier id = CIdentifier.Empty;
        private T objectData;

        public IIdentifier Id
        {
            get { return id; }
            set
            {
                id = value ?? CIdentifier.Empty;
                objectData = null;
            }
        }

        public bool IsCompleted => objectData != null;

        public T ObjectData
        {
            get
            {
                if (objectData == null && IsOnDemand && !CIdentifier.IsNullOrEmpty(id))
                    Complete(true);
                return objectData;
            }
        }

        /// <summary>Loads the data of the id.</summary>
        public override IResult Complete(bool recursive)
        {
            if (CIdentifier.IsNullOrEmpty(id))
            {
                objectData = null;
                return new CResult(GetType().Name + ".Complete");
            }
            return Load(id, out objectData);
        }

        protected abstract IResult Load(IIdentifier id, out T data);

        protected void SetLoaded(T data) => objectData = data;

        protected void CopyData(OnDemandObject<T> source)
        {
            id = source.id;
            objectData = source.objectData;
            IsOnDemand = source.IsOnDemand;
        }
    }

    /// <summary>A dictionary element (e.g. a kind or a state) loaded on demand.</summary>
    public abstract class BaseElementOnDemand : OnDemandObject<IElement>
    {
        protected BaseElementOnDemand(IIdentifier id, bool isOnDemand)
        {
            Id = id;
            IsOnDemand = isOnDemand;
        }

        protected BaseElementOnDemand(IElement element) : this(element.Id, false)
        {
            SetLoaded(element);
        }

        public abstract IIdentifier DictionaryId { get; }

        public void CopyFrom(BaseElementOnDemand source) => CopyData(source);

        protected override IResult Load(IIdentifier id, out IElement data) => FElements.GetElement(id, out data);
    }

    /// <summary>A document state (an element of the statuses dictionary).</summary>
    public class DocumentState : BaseElementOnDemand, IState
    {
        public DocumentState() : base(CIdentifier.Empty, false)
        {
        }

        public override IIdentifier DictionaryId => CIdentifier.Empty;
    }

    /// <summary>A user related to a document, loaded on demand.</summary>
    public class User : OnDemandObject<IUser>
    {
        public void CopyFrom(User source) => CopyData(source);

        protected override IResult Load(IIdentifier id, out IUser data) => FUsers.GetUser(id, out data);
    }
}

namespace Sage.PL.Documents.PredefinedResources.Dictionaries
{
    public static class AttachmentContentTypes
    {
        public static class Elements
        {
            public static class DocumentData
            {
                public static readonly Guid Guid = new Guid("6f0e5c0a-3b8e-4f57-9d0b-2a61c4e1b901");
            }

            public static class DocumentVisualisation
            {
                public static readonly Guid Guid = new Guid("0b7d3e41-92c5-4a8e-b1f6-5d2e7a9c4b02");
            }

            public static class FixedContractorSendContent
            {
                public static readonly Guid Guid = new Guid("c54a1f2e-7d93-4b60-8e2a-91f3b6d0c703");
            }
        }
    }
}
