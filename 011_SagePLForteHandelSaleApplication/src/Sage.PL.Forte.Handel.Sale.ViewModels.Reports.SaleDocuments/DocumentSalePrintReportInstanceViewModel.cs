/*
 * Prints a sale document. It hands the base view model's DocumentId and AdditionalData to the sale
 * document data source service, which returns the filled report source. Templates are tagged as
 * SaleDocument, and any chosen template is accepted.
 */
using Sage.PL.Forte.Handel.Sale.Services.Reports;
using Sage.PL.Handel.ApplicationLayer.ViewModels.Reports;
using Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates;
using Sage.PL.Handel.Interfaces.Services.Reports;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.Reports.SaleDocuments
{
    public class DocumentSalePrintReportInstanceViewModel : PrintReportInstanceViewModel
    {
        #region Constructors

        public DocumentSalePrintReportInstanceViewModel(
            IReportTemplateService reportTemplateService,
            ISaleDocumentDataSourceService saleDocumentDataSourceService)
            : base(reportTemplateService)
        {
            // Stored for GetReportDataSourceWithData, since the base constructor takes only the
            // template service.
            this.saleDocumentDataSourceService = saleDocumentDataSourceService;
        }

        #endregion

        #region Overrides

        public override object GetReportDataSourceWithData()
        {
            // Both arguments come from the base class and are read each time this is called.
            return saleDocumentDataSourceService.GetSaleDocumentReportDataSource(DocumentId, AdditionalData);
        }

        protected override ReportTemplateDocumentType ReportTemplateDocumentType => ReportTemplateDocumentType.SaleDocument;

        #endregion

        #region Public Methods

        public override bool IsValidTemplateChosen(object dataSource, string templateName)
        {
            // Accepts every template regardless of data source or name.
            return true;
        }

        #endregion
        
        #region Private Fields

        private readonly ISaleDocumentDataSourceService saleDocumentDataSourceService;

        #endregion
    }
}
