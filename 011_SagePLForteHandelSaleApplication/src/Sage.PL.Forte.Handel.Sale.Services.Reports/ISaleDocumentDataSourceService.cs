/*
 * Supplies sale document report data as untyped objects, with or without a document id.
 */
namespace Sage.PL.Forte.Handel.Sale.Services.Reports
{
	public interface ISaleDocumentDataSourceService
	{
		object GetSaleDocumentReportDataSource();
		object GetSaleDocumentReportDataSource(int documentId, object additionalReportData);
	}
}
