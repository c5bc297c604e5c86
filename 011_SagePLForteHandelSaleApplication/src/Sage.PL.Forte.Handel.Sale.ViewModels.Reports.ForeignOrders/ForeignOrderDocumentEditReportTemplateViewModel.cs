/*
 * Adapts the shared report-template editor to order documents. The base editor gets the template
 * service, toolbar commands, message service and feature switch through the constructor. This
 * class keeps the foreign-order data source service and answers the two questions the base asks:
 * which document type the templates belong to, and which data source the template designer binds
 * to.
 */
using System.Collections.Generic;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.Common.Interfaces;
using Sage.PL.Forte.Handel.Sale.Services.Reports;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates;
using Sage.PL.Handel.Interfaces.Providers;
using Sage.PL.Handel.Interfaces.Services.Reports;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.Reports.ForeignOrders
{
    public class ForeignOrderDocumentEditReportTemplateViewModel : EditReportTemplateViewModel
    {
        #region Constructors

        public ForeignOrderDocumentEditReportTemplateViewModel(
            IReportTemplateService reportTemplateService,
            IEnumerable<ICommandPlugin<DocumentReportTemplate>> toolbarCommands,
            IShowMessage showMessageService,
            IForeignOrderReportDataSourceService reportDataSourceService,
            IHMFCardIndexFeaturesSwitch iHMFCardIndexFeaturesSwitch)
            : base(reportTemplateService, toolbarCommands, showMessageService, iHMFCardIndexFeaturesSwitch)
        {
            // Kept only for GetReportDataSource; the base constructor does not receive it.
            this.reportDataSourceService = reportDataSourceService;
        }

        #endregion

        #region Overrides

        public override object GetReportDataSource()
        {
            // Uses the overload without a document id, whereas the order print view model passes
            // DocumentId and AdditionalData.
            return reportDataSourceService.GetOrderDocumentReportDataSource();
        }

        /// <summary>
        /// OrderDocument, the same type ForeignOrderDocumentPrintReportInstanceViewModel returns.
        /// </summary>
        protected override ReportTemplateDocumentType ReportTemplateDocumentType => ReportTemplateDocumentType.OrderDocument;

        #endregion

        #region Private Fields

        private readonly IForeignOrderReportDataSourceService reportDataSourceService;

        #endregion
    }
}
