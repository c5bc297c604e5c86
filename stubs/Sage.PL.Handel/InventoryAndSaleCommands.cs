// Stand-in for the suite's routed commands of the inventory, sale and order card indexes and forms (Sage.PL.Handel.Interfaces.Commands.*, Sage.PL.Handel.Core.Interfaces.Commands.*).

namespace Sage.PL.Handel.Interfaces.Commands.InventoryDocuments
{
    public static class InventoryDocumentUICommands
    {
        public static readonly global::System.Windows.Input.ICommand CopyToClipboard = new global::System.Windows.Input.RoutedUICommand("CopyToClipboard", "CopyToClipboard", typeof(InventoryDocumentUICommands)),
            CreateTradeDocument = new global::System.Windows.Input.RoutedUICommand("CreateTradeDocument", "CreateTradeDocument", typeof(InventoryDocumentUICommands)),
            DeleteInventoryPosition = new global::System.Windows.Input.RoutedUICommand("DeleteInventoryPosition", "DeleteInventoryPosition", typeof(InventoryDocumentUICommands)),
            EditInventoryDocument = new global::System.Windows.Input.RoutedUICommand("EditInventoryDocument", "EditInventoryDocument", typeof(InventoryDocumentUICommands)),
            EditTempInventoryDocument = new global::System.Windows.Input.RoutedUICommand("EditTempInventoryDocument", "EditTempInventoryDocument", typeof(InventoryDocumentUICommands)),
            InventoryDocAttribution = new global::System.Windows.Input.RoutedUICommand("InventoryDocAttribution", "InventoryDocAttribution", typeof(InventoryDocumentUICommands)),
            InventoryDocumentAttribution = new global::System.Windows.Input.RoutedUICommand("InventoryDocumentAttribution", "InventoryDocumentAttribution", typeof(InventoryDocumentUICommands)),
            InventoryDocumentCorrection = new global::System.Windows.Input.RoutedUICommand("InventoryDocumentCorrection", "InventoryDocumentCorrection", typeof(InventoryDocumentUICommands)),
            NewInventoryDocument = new global::System.Windows.Input.RoutedUICommand("NewInventoryDocument", "NewInventoryDocument", typeof(InventoryDocumentUICommands)),
            NewInventoryDocumentWithMenu = new global::System.Windows.Input.RoutedUICommand("NewInventoryDocumentWithMenu", "NewInventoryDocumentWithMenu", typeof(InventoryDocumentUICommands)),
            PrintInventoryDocument = new global::System.Windows.Input.RoutedUICommand("PrintInventoryDocument", "PrintInventoryDocument", typeof(InventoryDocumentUICommands)),
            ReverseSelection = new global::System.Windows.Input.RoutedUICommand("ReverseSelection", "ReverseSelection", typeof(InventoryDocumentUICommands)),
            SelectAll = new global::System.Windows.Input.RoutedUICommand("SelectAll", "SelectAll", typeof(InventoryDocumentUICommands)),
            Separator = new global::System.Windows.Input.RoutedUICommand("Separator", "Separator", typeof(InventoryDocumentUICommands)),
            ShowAnaliticalDimensionsOfPositions = new global::System.Windows.Input.RoutedUICommand("ShowAnaliticalDimensionsOfPositions", "ShowAnaliticalDimensionsOfPositions", typeof(InventoryDocumentUICommands)),
            ShowInventoryDocumentsPositionsCardIndex = new global::System.Windows.Input.RoutedUICommand("ShowInventoryDocumentsPositionsCardIndex", "ShowInventoryDocumentsPositionsCardIndex", typeof(InventoryDocumentUICommands)),
            ShowPreviewCommand = new global::System.Windows.Input.RoutedUICommand("ShowPreviewCommand", "ShowPreviewCommand", typeof(InventoryDocumentUICommands)),
            TempNewInventoryDocument = new global::System.Windows.Input.RoutedUICommand("TempNewInventoryDocument", "TempNewInventoryDocument", typeof(InventoryDocumentUICommands)),
            ViewInventoryDocument = new global::System.Windows.Input.RoutedUICommand("ViewInventoryDocument", "ViewInventoryDocument", typeof(InventoryDocumentUICommands)),
            ViewInventoryDocumentFromPositionCardIndex = new global::System.Windows.Input.RoutedUICommand("ViewInventoryDocumentFromPositionCardIndex", "ViewInventoryDocumentFromPositionCardIndex", typeof(InventoryDocumentUICommands));
    }

    public static class DeliveryDocumentUICommands
    {
        public static readonly global::System.Windows.Input.ICommand EditDeliveryDocument = new global::System.Windows.Input.RoutedUICommand("EditDeliveryDocument", "EditDeliveryDocument", typeof(DeliveryDocumentUICommands)),
            ExportDeliveryDocument = new global::System.Windows.Input.RoutedUICommand("ExportDeliveryDocument", "ExportDeliveryDocument", typeof(DeliveryDocumentUICommands)),
            PrintDeliveryDocument = new global::System.Windows.Input.RoutedUICommand("PrintDeliveryDocument", "PrintDeliveryDocument", typeof(DeliveryDocumentUICommands)),
            ReverseSelection = new global::System.Windows.Input.RoutedUICommand("ReverseSelection", "ReverseSelection", typeof(DeliveryDocumentUICommands)),
            SelectAll = new global::System.Windows.Input.RoutedUICommand("SelectAll", "SelectAll", typeof(DeliveryDocumentUICommands)),
            Separator = new global::System.Windows.Input.RoutedUICommand("Separator", "Separator", typeof(DeliveryDocumentUICommands)),
            ShowDeliveryDocuments = new global::System.Windows.Input.RoutedUICommand("ShowDeliveryDocuments", "ShowDeliveryDocuments", typeof(DeliveryDocumentUICommands)),
            ViewDeliveryDocument = new global::System.Windows.Input.RoutedUICommand("ViewDeliveryDocument", "ViewDeliveryDocument", typeof(DeliveryDocumentUICommands));
    }

    public static class IntrastatUICommands
    {
        public static readonly global::System.Windows.Input.ICommand ExportIntrastat = new global::System.Windows.Input.RoutedUICommand("ExportIntrastat", "ExportIntrastat", typeof(IntrastatUICommands)),
            ViewDocument = new global::System.Windows.Input.RoutedUICommand("ViewDocument", "ViewDocument", typeof(IntrastatUICommands));
    }
}

namespace Sage.PL.Handel.Core.Interfaces.Commands.Sales
{
    public static class SalesUICommands
    {
        public static readonly global::System.Windows.Input.ICommand CheckContractorVAT = new global::System.Windows.Input.RoutedUICommand("CheckContractorVAT", "CheckContractorVAT", typeof(SalesUICommands)),
            CheckContractorVIES = new global::System.Windows.Input.RoutedUICommand("CheckContractorVIES", "CheckContractorVIES", typeof(SalesUICommands)),
            CheckContractorVatInKas = new global::System.Windows.Input.RoutedUICommand("CheckContractorVatInKas", "CheckContractorVatInKas", typeof(SalesUICommands)),
            CopyToClipboard = new global::System.Windows.Input.RoutedUICommand("CopyToClipboard", "CopyToClipboard", typeof(SalesUICommands)),
            EditSales = new global::System.Windows.Input.RoutedUICommand("EditSales", "EditSales", typeof(SalesUICommands)),
            FiscalizationSale = new global::System.Windows.Input.RoutedUICommand("FiscalizationSale", "FiscalizationSale", typeof(SalesUICommands)),
            NewSales = new global::System.Windows.Input.RoutedUICommand("NewSales", "NewSales", typeof(SalesUICommands)),
            NewSalesCommandWithMenu = new global::System.Windows.Input.RoutedUICommand("NewSalesCommandWithMenu", "NewSalesCommandWithMenu", typeof(SalesUICommands)),
            PaymentDocument = new global::System.Windows.Input.RoutedUICommand("PaymentDocument", "PaymentDocument", typeof(SalesUICommands)),
            PrintSales = new global::System.Windows.Input.RoutedUICommand("PrintSales", "PrintSales", typeof(SalesUICommands)),
            PrintSalesMenu = new global::System.Windows.Input.RoutedUICommand("PrintSalesMenu", "PrintSalesMenu", typeof(SalesUICommands)),
            ReverseSelection = new global::System.Windows.Input.RoutedUICommand("ReverseSelection", "ReverseSelection", typeof(SalesUICommands)),
            SaleDocumentAttribution = new global::System.Windows.Input.RoutedUICommand("SaleDocumentAttribution", "SaleDocumentAttribution", typeof(SalesUICommands)),
            SaleDocumentCorrection = new global::System.Windows.Input.RoutedUICommand("SaleDocumentCorrection", "SaleDocumentCorrection", typeof(SalesUICommands)),
            SaleDocumentVATRegisters = new global::System.Windows.Input.RoutedUICommand("SaleDocumentVATRegisters", "SaleDocumentVATRegisters", typeof(SalesUICommands)),
            SelectAll = new global::System.Windows.Input.RoutedUICommand("SelectAll", "SelectAll", typeof(SalesUICommands)),
            Separator = new global::System.Windows.Input.RoutedUICommand("Separator", "Separator", typeof(SalesUICommands)),
            ShowAnaliticalDimensionsOfPositions = new global::System.Windows.Input.RoutedUICommand("ShowAnaliticalDimensionsOfPositions", "ShowAnaliticalDimensionsOfPositions", typeof(SalesUICommands)),
            ViewSaleDocument = new global::System.Windows.Input.RoutedUICommand("ViewSaleDocument", "ViewSaleDocument", typeof(SalesUICommands));
    }

    public static class PeriodicSalesReportsUICommands
    {
        public static readonly global::System.Windows.Input.ICommand ViewAttribution = new global::System.Windows.Input.RoutedUICommand("ViewAttribution", "ViewAttribution", typeof(PeriodicSalesReportsUICommands)),
            ViewPeriodicSaleReportDocument = new global::System.Windows.Input.RoutedUICommand("ViewPeriodicSaleReportDocument", "ViewPeriodicSaleReportDocument", typeof(PeriodicSalesReportsUICommands)),
            ViewRejestrVat = new global::System.Windows.Input.RoutedUICommand("ViewRejestrVat", "ViewRejestrVat", typeof(PeriodicSalesReportsUICommands));
    }
}

namespace Sage.PL.Handel.Core.Interfaces.Commands.Orders
{
    public static class ForeignOrderUICommands
    {
        public static readonly global::System.Windows.Input.ICommand EditOrder = new global::System.Windows.Input.RoutedUICommand("EditOrder", "EditOrder", typeof(ForeignOrderUICommands)),
            NewForeignOrderCommandWithMenu = new global::System.Windows.Input.RoutedUICommand("NewForeignOrderCommandWithMenu", "NewForeignOrderCommandWithMenu", typeof(ForeignOrderUICommands)),
            NewOrder = new global::System.Windows.Input.RoutedUICommand("NewOrder", "NewOrder", typeof(ForeignOrderUICommands)),
            ViewOrder = new global::System.Windows.Input.RoutedUICommand("ViewOrder", "ViewOrder", typeof(ForeignOrderUICommands));
    }

    public static class OrderUICommands
    {
        public static readonly global::System.Windows.Input.ICommand CreateInvoice = new global::System.Windows.Input.RoutedUICommand("CreateInvoice", "CreateInvoice", typeof(OrderUICommands)),
            PublishDocument = new global::System.Windows.Input.RoutedUICommand("PublishDocument", "PublishDocument", typeof(OrderUICommands)),
            ShowAnaliticalDimensionsOfPositions = new global::System.Windows.Input.RoutedUICommand("ShowAnaliticalDimensionsOfPositions", "ShowAnaliticalDimensionsOfPositions", typeof(OrderUICommands));
    }
}

namespace Sage.PL.Handel.Interfaces.Commands.Documents
{
    public static class DocumentsDetailsViewCommands
    {
        public static readonly global::System.Windows.Input.ICommand AddProductsFromCardIndex = new global::System.Windows.Input.RoutedUICommand("AddProductsFromCardIndex", "AddProductsFromCardIndex", typeof(DocumentsDetailsViewCommands));
    }
}
