/*
 * Adapts the shared report template editor to offer documents. It passes its dependencies to the
 * base class and supplies the offer document data source. It reports its document type as
 * OfferReport, so the base editor works with offer report templates.
 */
using System.Collections.Generic;
using Contacts.ApplicationLayer.Managers.Interfaces;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.Common.Interfaces;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates;
using Sage.PL.Handel.Interfaces.Providers;
using Sage.PL.Handel.Interfaces.Services.Reports;

namespace Contacts.ApplicationLayer.ViewModels.NewOffers.Reports
{
    public class OfferEditReportTemplateViewModel : EditReportTemplateViewModel
    {
        private readonly IOfferDataSourceService offerDocumentDataSourceService;

        public OfferEditReportTemplateViewModel(IReportTemplateService reportTemplateService, IEnumerable<ICommandPlugin<DocumentReportTemplate>> toolbarCommands,
            IShowMessage showMessageService, IOfferDataSourceService offerDocumentDataSourceService, IHMFCardIndexFeaturesSwitch iHMFCardIndexFeaturesSwitch)
            : base(reportTemplateService, toolbarCommands, showMessageService, iHMFCardIndexFeaturesSwitch)
            => this.offerDocumentDataSourceService = offerDocumentDataSourceService;

        /// <summary>
        /// The data source is requested from the offer data source service on every call.
        /// </summary>
        public override object GetReportDataSource() => offerDocumentDataSourceService.GetOfferDocumentReportDataSource();

        protected override ReportTemplateDocumentType ReportTemplateDocumentType => ReportTemplateDocumentType.OfferReport;
    }
}
