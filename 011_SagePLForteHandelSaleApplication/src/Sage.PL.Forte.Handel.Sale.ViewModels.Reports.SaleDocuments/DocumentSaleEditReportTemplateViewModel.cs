/*
 * Adapts the shared report-template editor to sale documents. The base class receives the template
 * service, toolbar commands, message service and feature switch. This class keeps the sale
 * document data source service and answers which document type the templates belong to and which
 * data source the template designer works with.
 */
using System.Collections.Generic;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.Forte.Handel.Sale.Services.Reports;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates;
using Sage.PL.Common.Interfaces;
using Sage.PL.Handel.Interfaces.Providers;
using Sage.PL.Handel.Interfaces.Services.Reports;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.Reports.SaleDocuments
{
    public class DocumentSaleEditReportTemplateViewModel : EditReportTemplateViewModel
    {
        #region Constructors

        public DocumentSaleEditReportTemplateViewModel(
            IReportTemplateService reportTemplateService,
            IEnumerable<ICommandPlugin<DocumentReportTemplate>> toolbarCommands,
            IShowMessage showMessageService,
            ISaleDocumentDataSourceService saleDocumentDataSourceService,
            IHMFCardIndexFeaturesSwitch iHMFCardIndexFeaturesSwitch)
            : base(reportTemplateService, toolbarCommands, showMessageService, iHMFCardIndexFeaturesSwitch)
        {
            // Kept only for GetReportDataSource; it is not passed to the base constructor.
            this.saleDocumentDataSourceService = saleDocumentDataSourceService;
        }

        #endregion

        #region Overrides

        public override object GetReportDataSource()
        {
            // Uses the overload without a document id, whereas the sale print view model passes
            // DocumentId and AdditionalData.
            return saleDocumentDataSourceService.GetSaleDocumentReportDataSource();
        }

        /// <summary>
        /// SaleDocument, matching the type DocumentSalePrintReportInstanceViewModel returns.
        /// </summary>
        protected override ReportTemplateDocumentType ReportTemplateDocumentType => ReportTemplateDocumentType.SaleDocument;

        #endregion

        #region Private Fields

        private readonly ISaleDocumentDataSourceService saleDocumentDataSourceService;

        #endregion
    }
}
