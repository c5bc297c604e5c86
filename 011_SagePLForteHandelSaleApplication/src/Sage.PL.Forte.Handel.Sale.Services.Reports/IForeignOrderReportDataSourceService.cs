/*
 * Supplies foreign order report data as untyped objects, with or without a document id.
 */
namespace Sage.PL.Forte.Handel.Sale.Services.Reports
{
	public interface IForeignOrderReportDataSourceService
	{
		object GetOrderDocumentReportDataSource();
		object GetOrderDocumentReportDataSource(int documentId, object additionalReportData);
	}
}
