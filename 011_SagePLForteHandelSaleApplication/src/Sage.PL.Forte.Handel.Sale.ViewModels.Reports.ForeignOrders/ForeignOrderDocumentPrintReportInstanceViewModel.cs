/*
 * Prints an order document. The base print view model holds DocumentId and AdditionalData, and
 * this class passes both to the foreign-order data source service to get the filled report source.
 * It tags templates as OrderDocument and accepts whichever template is chosen.
 */
using Sage.PL.Forte.Handel.Sale.Services.Reports;
using Sage.PL.Handel.ApplicationLayer.ViewModels.Reports;
using Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates;
using Sage.PL.Handel.Interfaces.Services.Reports;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.Reports.ForeignOrders
{
    public class ForeignOrderDocumentPrintReportInstanceViewModel : PrintReportInstanceViewModel
    {
        #region Constructors

        public ForeignOrderDocumentPrintReportInstanceViewModel(IReportTemplateService reportTemplateService, IForeignOrderReportDataSourceService reportDataSourceService) : base(reportTemplateService)
        {
            // Stored for GetReportDataSourceWithData, because the base constructor takes only the
            // template service.
            this.reportDataSourceService = reportDataSourceService;
        }

        #endregion

        #region Overrides

        public override object GetReportDataSourceWithData()
        {
            return reportDataSourceService.GetOrderDocumentReportDataSource(DocumentId, AdditionalData);
        }

        protected override ReportTemplateDocumentType ReportTemplateDocumentType => ReportTemplateDocumentType.OrderDocument;

        #endregion

        #region Public Methods

        public override bool IsValidTemplateChosen(object dataSource, string templateName)
        {
            // Returns true for any data source and name, so no template choice is rejected here.
            return true;
        }

        #endregion

        #region Private Fields

        private readonly IForeignOrderReportDataSourceService reportDataSourceService;

        #endregion
    }
}
