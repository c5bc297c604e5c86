// Stand-in for the trade business layer (Sage.PL.Handel.BusinessLayer.*, Sage.PL.HandelBusinessLayer.*): entities, enums and report DTOs of the sale documents.
using System;
using System.Collections.Generic;

namespace Sage.PL.HandelBusinessLayer.Enums
{

    public enum DocumentBaseTypeEnum { None, Sale, Order, ForeignOrder, Inventory, Purchase, ZO = ForeignOrder }
    /// <summary>The document types (the host's numbers are not known: the stand-in's, but for the four that the sale editors store).</summary>
    public enum DocumentTypeEnum
    {
        SalePosition = 40,
        SaleInvoice = 41,
        ForeignOrder = 70,
        ForeignOrderForexes = 71,
        Undefined = 100,
        MMkm,
        MM,
        SalesOrder,
        RIP_Inventory,
        Order,
        Offer,
        MMw,
        MMp,
        CashSale,
        ServiceOrder,
        SalesRecipeOrder,
        SalesRecipe,
        SalesProFormOrder,
        SalesOutOfWarehouse,
        SalesInvoiceRec,
        SaleVat7112,
        RIP_Release,
        PreOrder,
        MWz,
        MWp,
        MMz,
        Invoice71,
        Invoice,
        IncomeOffer,
        ForeignOrder33,
        ForeignOrder21
    }
    public enum ProductType { Normal, Service, Composite, NormalItem, Stock, Kit,
        Article,
        ProductSetWithoutPrice,
        ProductsSetWithPrice,
        MarginService,
        ServiceSet
    }
    public enum ProductSaleMethod { FIFO, LIFO }
}
namespace Sage.PL.Handel.BusinessLayer.Enums
{
    public enum ReservationType
    {
        [System.ComponentModel.Description("Bez rezerwacji")]
        NoReservation,
        [System.ComponentModel.Description("Rezerwacja ilościowa")]
        QuantityReservation,
        [System.ComponentModel.Description("Rezerwacja dokumentowa")]
        DocumentReservation
    }
    public enum RecalculateVariant
    {
        Undefined, UnitPrice, NetAndQuantity, GrossAndPrice, Quantity, Discount,
        NONE, INITIALIZE, PRODUCT, PRODUCT_ID, ISSUE_DATE, SALE_DATE, UPDATE_ROW, DISCOUNT_PERCENT,
        ChangeProduct,
        ChangeDocumentBaseDocument,
        ChangeCurrencyPrice,
        ChangePriceGross,
        None, Brutto2Netto, NetToBrutto, ChangeContractor, EditNet, EditGross
    }
}
namespace Sage.PL.HandelBusinessLayer.Entities
{
    public class DocumentType
    {
        public int? Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int Flag { get; set; }
        public bool Active { get; set; }
        public Sage.PL.HandelBusinessLayer.Enums.DocumentTypeEnum Type { get; set; }
        public Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum BaseType { get; set; }
        public int? AccountingSchemaId { get; set; }
        public int? RegisterId { get; set; }
        public Sage.PL.Handel.BusinessLayer.Enums.DocumentTypeInRegisterDateEnum? InRegisterDate { get; set; }
    }
    public class DocumentsTypesDescriptions
    {
        public char IdDocumentType { get; set; }
        public string Description { get; set; }
    }
    public class CatalogLookup { }
    public class ContractorPostOfficeAddresses
    {
        public int Khid { get; set; }
    }
    public class SaleDocument { }
    public class OrderDocument
    {
        public int Id { get; set; }
        public int SubType { get; set; }
        public string DocumentNumber { get; set; }
        public Contractor Buyer { get; set; }
        public Contractor BuyerAddress { get; set; }
        public Contractor Recipient { get; set; }
        public Contractor DeliveryAddress { get; set; }
        public List<OrderPosition> Elements { get; set; }
    }
    public class OrderPosition { }
    public class Inventory
    {
        public int Id { get; set; }
        public string Shortcut { get; set; }
    }
    public class VatRate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Symbol { get; set; }
        public decimal Rate { get; set; }
        public short Type { get; set; }
        public double Value { get; set; }
    }
    public class UnitOfMeasure
    {
        public string Shortcut { get; set; }
        public bool? IsActive { get; set; }
    }
    public class Currency
    {
        public string Shortcut { get; set; }
        public bool IsActive { get; set; }
    }
    public class City
    {
        public string Title { get; set; }
    }
}
namespace Sage.PL.Handel.BusinessLayer.Entities
{
    public class AccountingScheme { }
    public class Department
    {
        public int Id { get; set; }
        public string Shortcut { get; set; }
        public Sage.PL.Handel.Interfaces.Enums.DepartmentFlag Flag { get; set; }
        public string DepartmentCity { get; set; }
        public string Street { get; set; }
        public string HouseNo { get; set; }
        public string ApartmentNo { get; set; }
        public string PostalCode { get; set; }
        public bool IsActive { get; set; }
        public int? PaymentFormId { get; set; }
        public int? PaymentRegisterId { get; set; }
    }
    public class WorkParameter
    {
        public int Id { get; set; }
        public double? NumericValue { get; set; }
    }
}
namespace Sage.PL.Handel.BusinessLayer.Entities.Pricing
{

}
namespace Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates
{
    /// <summary>A print template of a document type.</summary>
    public class DocumentReportTemplate
    {
        public string Name { get; set; }
        public ReportTemplateDocumentType DocumentType { get; set; }
    }
    public enum ReportTemplateDocumentType { SaleDocument, OrderDocument, ForeignOrder, OfferReport }
}
namespace Sage.PL.Handel.BusinessLayer.DTO
{
    public class SaleDocumentNew
    {
        public Sage.PL.Handel.Interfaces.DTO.SaleDocumentDTO Document { get; set; }
        public List<Sage.PL.Handel.Interfaces.DTO.Positions.SalePositionDTO> Positions { get; set; } = new List<Sage.PL.Handel.Interfaces.DTO.Positions.SalePositionDTO>();
        public Sage.PL.HandelBusinessLayer.Entities.Contractor Buyer { get; set; }
        public Sage.PL.HandelBusinessLayer.Entities.Contractor BuyerAddress { get; set; }
        public Sage.PL.HandelBusinessLayer.Entities.Contractor Recipient { get; set; }
        public Sage.PL.HandelBusinessLayer.Entities.Contractor RecipientAddress { get; set; }
    }
}
namespace Sage.PL.Handel.BusinessLayer.DTO.Report
{
    public class AdditionalDataForDocumentReport
    {
        public decimal? NetValue { get; set; }
        public decimal? VatValue { get; set; }
        public decimal? GrossValue { get; set; }
        public decimal? AmountToPay { get; set; }
        public string PaymentFormName { get; set; }
        public int? RegisterTypeId { get; set; }
        public string AccountNumber { get; set; }
        public string BankName { get; set; }
        public bool SplitPayment { get; set; }
        public DateTime? SaleDate { get; set; }
        public List<PositionDtoForReport> PositionsDtoForReport { get; set; } = new List<PositionDtoForReport>();
    }
    public class PositionDtoForReport
    {
        public double? VatRateValue { get; set; }
        public string VatRateName { get; set; }
        public decimal ValueNet { get; set; }
        public decimal ValueVat { get; set; }
        public decimal ValueGross { get; set; }
    }
    public class DocumentDtoForReport
    {
        public decimal? NetValue { get; set; }
        public decimal? VatValue { get; set; }
        public decimal? GrossValue { get; set; }
        public string PaymentFormName { get; set; }
        public string AccountNumber { get; set; }
        public string BankName { get; set; }
        public string ProductVersion { get; set; }
        public string NoticeForReport { get; set; }
    }
    public class SaleDocumentDtoForReport : DocumentDtoForReport
    {
        public string DocumentNumber { get; set; }
        public int? RegisterTypeId { get; set; }
        public bool SplitPayment { get; set; }
        public decimal? AmountToPay { get; set; }
        public string AmountToPayInWords { get; set; }
        public string GrassValueInWords { get; set; }
        public DateTime? SaleDate { get; set; }
        public DateTime? SaleDate1 { get; set; }
        public string DepartmentCity { get; set; }
    }
    public class OrderDocumentDtoForReport : DocumentDtoForReport
    {
        public string DocumentNumber { get; set; }
    }
    public class CompanyDtoForReport
    {
        public string City { get; set; }
        public string Street { get; set; }
        public string HouseNo { get; set; }
        public string ApartmentNo { get; set; }
        public string PostalCode { get; set; }
    }
    public class ContractorDtoForReport
    {
        public string Name { get; set; }
        public string NIP { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
    }
    public class VatValuesSummary
    {
        public string VatRateName { get; set; }
        public decimal SummedValueNet { get; set; }
        public decimal SummedValueVat { get; set; }
        public decimal SummedValueGross { get; set; }
    }
    public class RelatedDocumentForReport
    {
        public string DocumentCode { get; set; }
        public DateTime? DateW { get; set; }
    }
    public class SaleDocumentRootDtoForReport { }
    public class OrderDocumentRootDtoForReport { }
}
