using System;
using Lorvomex.Common;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Defs.Errors;
using Lorvomex.Common.Filters;
using Lorvomex.Common.Users;
using Lorvomex.Common.XmlData;
using Lorvomex.Common.StructTree.TreeElements.Filters;
using Lorvomex.Common.StructTree.TreeElements.EntityTreeElements;
using Sage.PL.Defs;
using Sage.PL.OnDemand;
using Sage.PL.Documents;
using Sage.PL.Documents.Services;
using Sage.PL.Documents.PredefinedResources;
using Sage.PL.Documents.SearchDefinition;
using Sage.PL.Documents.SearchDefinition.Conditions;
using Sage.PL.Documents.SearchDefinition.Filters;



namespace Sage.PL.DocumentsSystem
{
    /// <summary>Bazowa klasa dla dokumentów handlowych.</summary>
    public abstract class CommercialDocument : DocumentOnDemand, ICommercialDocument, IInternalStatable, IExternalStatable
    {
        //// Constructors

        protected CommercialDocument() { }
        /// <summary>
        /// The copy performs no type check. Any validation is left to derived constructors.
        /// </summary>
        protected CommercialDocument(IDocument document) : base(document) { }


        //// Properties

        /// <summary>Rodzaj dokumentu.</summary>
        public abstract IIdentifier KindId
        {
            // Derived classes decide where the kind is stored.
            get; set;
        }
        /// <summary>Właściwość definiuje czy dokument jest elektroniczny.</summary>
        public abstract bool IsElectronic
        {
            get; set;
        }
        /// <summary>Identyfikator wewnętrznego statusu.</summary>
        public abstract IIdentifier InternalStateId
        {
            // Internal and external states are kept as separate identifiers, each backing its own
            // interface.
            get; set;
        }
        
        /// <summary>Identyfikator zewnętrznego statusu.</summary>
        public abstract IIdentifier ExternalStateId
        {
            get; set;
        }



        //// Document properties

        /// <summary>Dane w formie obrazu, w którym są one przedstawiane operatorowi ERP, zapisane w postaci pliku PDF.</summary>
        public IAttachment Invoice
        {
            // Resolves the attachment whose content type is DocumentVisualisation. The setter
            // stores the attachment under that same content type.
            get { return this.GetAttachmentByContentType(Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentVisualisation.Guid); }
            set { this.SetAttachmentByContentType(value, Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentVisualisation.Guid); }
        }
        /// <summary>Dane w postaci wzorcowego formatu XML albo formatu EDI ISO 9735, zgodne z wymaganiami właściwych przepisów dotyczących podatku VAT</summary>
        public IAttachment InvoiceData
        {
            get { return this.GetAttachmentByContentType(Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid); }
            // Uses the DocumentData content type, so it never collides with Invoice, which uses
            // DocumentVisualisation.
            set { this.SetAttachmentByContentType(value, Sage.PL.Documents.PredefinedResources.Dictionaries.AttachmentContentTypes.Elements.DocumentData.Guid); }
        }
    }
}
