// Stand-in for the trade business layer (Sage.PL.Handel.BusinessLayer.*, Sage.PL.HandelBusinessLayer.*): entities, enums and report DTOs of the sale documents.
using System;
using System.Collections.Generic;

namespace Sage.PL.HandelBusinessLayer.Enums
{
    public enum DocumentBaseTypeEnum { None, Sale, Order }
    public enum DocumentTypeEnum { }
    public enum ProductType { Normal, Service, Composite, NormalItem, Stock, Kit }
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
        NONE, INITIALIZE, PRODUCT, PRODUCT_ID, ISSUE_DATE, SALE_DATE, UPDATE_ROW, DISCOUNT_PERCENT
    }
}
namespace Sage.PL.HandelBusinessLayer.Entities
{
    public class DocumentType { }
    public class DocumentsTypesDescriptions { }
    public class CatalogLookup { }
    public class ContractorPostOfficeAddresses { }
    public class SaleDocument { }
    public class OrderDocument { }
    public class Inventory { }
    public class VatRate
    {
        public int Id { get; set; }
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
    public class Currency { }
}
namespace Sage.PL.Handel.BusinessLayer.Entities
{
    public class AccountingScheme { }
    public class Department { }
    public class WorkParameter
    {
        public int Id { get; set; }
        public decimal? NumericValue { get; set; }
        public string TextValue { get; set; }
    }
}
namespace Sage.PL.Handel.BusinessLayer.Entities.Pricing
{
    public class SellingPriceType { }
}
namespace Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates
{
    public class DocumentReportTemplate { }
    public enum ReportTemplateDocumentType { SaleDocument, OrderDocument }
}
namespace Sage.PL.Handel.BusinessLayer.DTO
{
    public class SaleDocumentNew { }
}
namespace Sage.PL.Handel.BusinessLayer.DTO.Report
{
    public class AdditionalDataForDocumentReport { }
    public class PositionDtoForReport { }
    public class SaleDocumentRootDtoForReport { }
    public class OrderDocumentRootDtoForReport { }
}
