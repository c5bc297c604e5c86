namespace Sage.PL.DocumentsSystem
{
    using Sage.PL.Documents;
    using Lorvomex.Common.Defs;
    using Lorvomex.Common.StructTree.Struct;

    /// <summary>
    /// Source of the agreement documents.
    /// </summary>
    public class AgreementSource : BaseElementOnDemand
    {
        /// <summary>
        /// Initializes a new instance of the AgreementSource class.
        /// </summary>
        /// <param name="kindId">Element Id.</param>
        /// <param name="isOnDemand">True - is ondemand element.</param>
        public AgreementSource(IIdentifier kindId, bool isOnDemand)
        : base(kindId, isOnDemand)
        {
        }

        /// <summary>
        /// Initializes a new instance of the AgreementSource class.
        /// </summary>
        /// <param name="kindId">Element Id.</param>
        public AgreementSource(IIdentifier kindId)
            : this(kindId, false)
        {
        }

        /// <summary>
        /// Constructor for the AgreementSource class.
        /// </summary>
        public AgreementSource()
            : this(CIdentifier.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the AgreementSource class.
        /// </summary>
        /// <param name="documentKindElement">Document kind structured element.</param>
        public AgreementSource(IElement documentKindElement)
            : base(documentKindElement)
        {
        }

        /// <summary>
        /// Gets dictionary instance.
        /// </summary>
        public override IIdentifier DictionaryId
        {
            // A new identifier is built from the AgreementSources dictionary Guid on every read,
            // so callers never share an instance. The value is fixed for this type whatever
            // identifier or element the instance was constructed with, which ties every agreement
            // source to the same dictionary.
            get { return new CIdentifier(DocumentsHierarchy.Dictionaries.AgreementSources.Guid); }
        }
    }
}
