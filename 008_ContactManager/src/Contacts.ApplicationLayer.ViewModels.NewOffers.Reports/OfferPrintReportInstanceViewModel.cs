/*
 * Adapts the shared print-report view model to offer documents. Report data comes from the offer
 * data source service, using the inherited DocumentId and AdditionalData. The template type is
 * fixed to offer reports.
 */
using Contacts.ApplicationLayer.Managers.Interfaces;
using Sage.PL.Handel.ApplicationLayer.ViewModels.Reports;
using Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates;
using Sage.PL.Handel.Interfaces.Services.Reports;

namespace Contacts.ApplicationLayer.ViewModels.NewOffers.Reports
{
    public class OfferPrintReportInstanceViewModel : PrintReportInstanceViewModel
    {
        private readonly IOfferDataSourceService offerDocumentDataSourceService;

        public OfferPrintReportInstanceViewModel(IReportTemplateService reportTemplateService, IOfferDataSourceService offerDocumentDataSourceService) : base(reportTemplateService) => this.offerDocumentDataSourceService = offerDocumentDataSourceService;

        public override object GetReportDataSourceWithData()
            => offerDocumentDataSourceService.GetOfferDocumentReportDataSource(DocumentId, AdditionalData);

        protected override ReportTemplateDocumentType ReportTemplateDocumentType => ReportTemplateDocumentType.OfferReport;

        /// <summary>
        /// Returns true for every data source and template name, so no chosen template is ever
        /// rejected.
        /// </summary>
        public override bool IsValidTemplateChosen(object dataSource, string templateName) => true;
    }
}
