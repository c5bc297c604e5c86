// Stand-in for the suite's Sage.PL.Common.Metadata.API.Services: declarations that the first commit uses.

namespace Sage.PL.Common.Metadata.API.Services
{
    public interface IServiceFactory
    {
    }
}

namespace Sage.PL.Common.Metadata.API.Services
{
    public interface IMainDataOperationsService
    {
    }

    public class ProductUIMetadataService
    {
    }

    public class BaseDocumentUIMetadataService
    {
    }

    public class TradeBaseDocumentUIMetadataService
    {
    }

    public class SaleDocumentUIMetadataService
    {
    }

    public class ForeignOrderDocumentUIMetadataService
    {
    }

    public class AdvanceInvoiceParametersUIMetadataService
    {
    }

    public class InventoryDocumentUIMetadataService
    {
    }

    public class PurchaseDocumentUIMetadataService
    {
    }

    public interface IDataNotificationsService
    {
    }

    public interface ICanExecuteChecker
    {
    }

    public interface IDataOperationsService
    {
    }
}
