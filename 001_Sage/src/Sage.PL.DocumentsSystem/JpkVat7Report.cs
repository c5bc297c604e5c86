/*
 * Represents a JPK_V7 report document: a JpkReport whose type identifier is the JpkVat7 type, with
 * four extra values kept as classifiable document attributes under the JpkVat7Reports
 * classification, each keyed by its own dimension GUID. The constructor that wraps an existing
 * document takes the type from that document and throws ArgumentException when the type is empty
 * or not JpkVat7. Each property getter reads its attribute and substitutes a default when the
 * attribute is absent. Each setter writes the value straight back, and no field in this class
 * holds a copy.
 */
using System;
using System.Globalization;
using Sage.PL.DocumentsRepository;
using Sage.PL.DocumentsRepository.BO.Providers;
using Sage.PL.DocumentsSystem.Definitions;
using Sage.PL.Defs;
using Sage.PL.Documents;
using Sage.PL.ElectronicTaxDeclarations;
using Sage.PL.Security.CertificateStores;
using Sage.PL.Security.Definitions;
using Lorvomex.Common.DAL;
using Lorvomex.Common.Defs;
using Lorvomex.Common.StructTree;
using Lorvomex.Common.Subjects;
using Lorvomex.Common.Users;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Klasa dokumentu sprawozdania JPK (w postaci XML).
    /// </summary>
    public class JpkVat7Report : JpkReport, IJpkVat7Report
    {
        #region Construction

        /// <summary>
        /// Tworzy nową instancję klasy <see cref="JpkVat7Report"/>.
        /// </summary>
        public JpkVat7Report()
            : base()
        {
            // typ dokumentu
            TypeId = new CIdentifier(DocumentsHierarchy.Types.Jpk.JpkVat7.Guid);
        }

        /// <summary>
        /// Tworzy nową instancję klasy <see cref="JpkVat7Report"/> na podstawie istniejącego dokumentu.
        /// </summary>
        /// <param name="document">Dokument źródłowy.</param>
        /// <exception cref="ArgumentNullException">Parametr <i>document</i> przyjmuje wartość <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Dokument <paramref name="document"/> nie jest obsługiwany przez klasę <see cref="JpkVat7Report"/>.</exception>
        public JpkVat7Report(IDocument document)
            : base(document, true)
        {
            // typ dokumentu
            TypeId = document.DocumentsType.Id;
            // jeżeli dokument źródłowy nie jest dokumentem JPK VAT7... to zgłaszamy wyjątek
            if (CIdentifier.IsNullOrEmpty(TypeId) || TypeId.GuidId != DocumentsHierarchy.Types.Jpk.JpkVat7.Guid)
                throw new ArgumentException(SCTUtility.FormatString("Dokument o identyfikatorze: {0} nie jest dokumentem JPK_V7..", CIdentifier.IsNullOrEmpty(document.Id) ? CIdentifier.Empty : document.Id), "document");
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Rodzaj okresu
        /// </summary>
        public JPKVAT7PreiodKind PeriodKind
        {
            get
            {
                object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.DimJPKVAT7PreiodKind.Guid, DocumentsHierarchy.Classifications.JpkVat7Reports.Guid);

                // No stored value yields Month. The cast is an unboxing conversion, so the stored
                // object must be this enum or its underlying integral type, boxed; any other type,
                // such as a string, throws InvalidCastException.
                return value == null ? JPKVAT7PreiodKind.Month : (JPKVAT7PreiodKind)value;
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.DimJPKVAT7PreiodKind.Guid, DocumentsHierarchy.Classifications.JpkVat7Reports.Guid, value);

            }
        }

        /// <summary>
        /// Zawiera deklarację
        /// </summary>
        public bool ContainsDeclaration
        {
            get
            {
                object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.DimJPKVAT7ContainsDeclaration.Guid, DocumentsHierarchy.Classifications.JpkVat7Reports.Guid);

                // A missing attribute means false. Convert.ToBoolean with the invariant culture
                // accepts a bool, a number (0 gives false, 5 gives true) or the text "True" or
                // "False" in any letter case; any other string throws FormatException.
                return value == null ? false : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.DimJPKVAT7ContainsDeclaration.Guid, DocumentsHierarchy.Classifications.JpkVat7Reports.Guid, value);

            }
        }

        /// <summary>
        /// Zawiera ewidencję
        /// </summary>
        public bool ContainsEvidence
        {
            get
            {
                object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.DimJPKVAT7ContainsEvidence.Guid, DocumentsHierarchy.Classifications.JpkVat7Reports.Guid);

                // Uses the same conversion and false default as ContainsDeclaration, but reads
                // from the DimJPKVAT7ContainsEvidence dimension.
                return value == null ? false : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.DimJPKVAT7ContainsEvidence.Guid, DocumentsHierarchy.Classifications.JpkVat7Reports.Guid, value);

            }
        }

        /// <summary>
        /// Czy osoba fizyczna
        /// </summary>
        public bool? IsNaturalPerson
        {
            get
            {
                object value = GetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsNaturalPerson.Guid, DocumentsHierarchy.Classifications.JpkVat7Reports.Guid);

                // Unlike the two flags above, a missing attribute yields null rather than false,
                // so callers can tell a value that was never set from an explicit false.
                return value == null ? default(Nullable<bool>) : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
            set
            {
                SetClassifiableDocumentAttributeValue(DocumentsHierarchy.Dimensions.IsNaturalPerson.Guid, DocumentsHierarchy.Classifications.JpkVat7Reports.Guid, value);

            }
        }

        #endregion
    }
}
