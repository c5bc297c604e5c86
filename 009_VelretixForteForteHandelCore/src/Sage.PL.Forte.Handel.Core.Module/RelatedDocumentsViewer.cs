/*
 * Opens documents and other records linked to a given one by routing each to the matching
 * IHmfNavigator call. OpenRelatedDocument first confirms that IRelatedDocumentsService lists the
 * pair. It then dispatches on the stored document type and falls back to an
 * ICustomRelatedDocumentsOpener for types it does not handle. OpenRelatedElement dispatches
 * directly on the element type it is given and has no fallback. Every navigator call that takes a
 * second argument receives false.
 */
using Sage.PL.Handel.Core.Interfaces.Services.Documents;
using Sage.PL.Handel.Interfaces.Enums;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Metadata.Repositories;
using Sage.PL.Handel.Interfaces.Services.Documents;
using Sage.PL.Handel.Interfaces.Views;
using System.Linq;
using Unity;

namespace Sage.PL.Forte.Handel.Core.Module
{
    public class RelatedDocumentsViewer : IRelatedDocumentsViewer, IRelatedElementsViewer
    {
        private readonly IHmfNavigator hmfNavigator;
        private readonly Unity.IUnityContainer container;
        /// <summary>
        /// Supplies the related-document records that OpenRelatedDocument searches for relDocId.
        /// </summary>
        private readonly IRelatedDocumentsService relatedDocumentsService;

        public RelatedDocumentsViewer(IHmfNavigator hmfNavigator, Unity.IUnityContainer container, IRelatedDocumentsService relatedDocumentsService)
        {
            this.hmfNavigator = hmfNavigator;
            this.container = container;
            this.relatedDocumentsService = relatedDocumentsService;
        }

        public void OpenRelatedDocument(int docId, Tables docTableId, int relDocId, int characterId)
        {
            // Id and CharakterDocumentId must both match, so a relDocId listed under another
            // character id counts as not related; if several records qualify, the first one wins.
            var relatedDocument = relatedDocumentsService.GetRelatedDocumentsForDocument(docId, docTableId).FirstOrDefault(x => x.Id == relDocId && x.CharakterDocumentId == characterId);

            // When there is no match, nothing is opened and no error is raised.
            if (relatedDocument == null) return;
            
            // The switch reads the record's DocumentTypeId rather than docTableId, which only
            // selects the list searched. relDocId here equals the matched record's Id.
            switch ((Tables)relatedDocument.DocumentTypeId)
            {
                case Tables.tbZlecenieObce:
                    hmfNavigator.OpenForeignOrder(relDocId, false);
                    break;
                case Tables.tbDokMagazynowyHeader:
                    hmfNavigator.OpenInventoryDocument(relDocId, false);
                    break;
                case Tables.tbDokumentHandlowyHeader:
                    hmfNavigator.OpenSalesDocument(relDocId, false);
                    break;
                case Tables.tbDokumentZakupuHeader:
                    hmfNavigator.OpenPurchaseDocument(relDocId, false);
                    break;                
                case Tables.tbRozliczenieHeader:
                    hmfNavigator.OpenPaymentDocument(relDocId, false);
                    break;
                case Tables.tbZlecenieTowaruHeader:
                    hmfNavigator.OpenOwnOrder(relDocId, false);
                    break;
                default:
                    // Resolved from the container whenever an unhandled type occurs, and given the
                    // whole record rather than just relDocId.
                    container.Resolve<ICustomRelatedDocumentsOpener>().OpenRelatedDocument(relatedDocument);
                    break;
            }

        }



        /// <summary>
        /// Twelve element types are handled, and any other value falls through the switch without
        /// opening anything.
        /// </summary>
        public void OpenRelatedElement(int elementId, RelatedElementType elementType)
        {
            switch (elementType)
            {
                case RelatedElementType.tbDokumentHandlowyHeader:
                    hmfNavigator.OpenSalesDocument(elementId, false);
                    break;
                case RelatedElementType.tbKontrahent:
                    hmfNavigator.OpenContractor(elementId, false);
                    break;
                case RelatedElementType.tbTowar:
                    hmfNavigator.OpenProduct(elementId, false);
                    break;
                case RelatedElementType.tbRozliczenieHeader:
                    hmfNavigator.OpenPaymentDocument(elementId, false);
                    break;
                case RelatedElementType.tbDokMagazynowyHeader:
                    hmfNavigator.OpenInventoryDocument(elementId, false);
                    break;
                case RelatedElementType.tbDokumentZakupuHeader:
                    hmfNavigator.OpenPurchaseDocument(elementId, false);
                    break;
                case RelatedElementType.tbZlecenieObce:
                    hmfNavigator.OpenForeignOrder(elementId, false);
                    break;
                case RelatedElementType.tbZlecenieTowaruHeader:
                    hmfNavigator.OpenOwnOrder(elementId, false);
                    break;
                case RelatedElementType.tbPracownik:
                    hmfNavigator.OpenEmployee(elementId, false);
                    break;
                case RelatedElementType.tbUrzadSkarbowy:
                    hmfNavigator.OpenTaxOffice(elementId, false);
                    break;
                case RelatedElementType.tbProwizja:
                    // OpenCommission and OpenOffer take only the id, so these two calls pass no
                    // false flag.
                    hmfNavigator.OpenCommission(elementId);
                    break;
                case RelatedElementType.tbOfertaDokument:
                    hmfNavigator.OpenOffer(elementId);
                    break;
            }
        }

    }
}
