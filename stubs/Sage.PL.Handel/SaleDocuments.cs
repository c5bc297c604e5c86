// Stand-in for the trade core's sale-document and foreign-order contracts (Sage.PL.Handel.Interfaces.DTO/DBO.*, Sage.PL.Handel.Core.Interfaces.Services.*): the documents' DTOs and DBOs, attachments, locks and inventory state.
using System;
using System.Collections.Generic;
using Sage.PL.Handel.Interfaces.DTO.Attachments;
using Sage.PL.Handel.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Interfaces.DTO.Positions;
using Sage.PL.Handel.Interfaces.DTO.Sale;

namespace Sage.PL.Handel.Interfaces.DTO
{
    public class DocumentContractorInfoDTO : IDocumentContractorInfoDTO
    {
        public DocumentContractorInfoDTO() { }

        public DocumentContractorInfoDTO(Sage.PL.HandelBusinessLayer.Entities.Contractor contractor)
        {
            Id = contractor.Id;
            Shortcut = contractor.Shortcut;
            Name = contractor.Name;
            NIP = contractor.NIP;
        }

        public int Id { get; set; }
        public string Shortcut { get; set; }
        public string Name { get; set; }
        public string NIP { get; set; }
        public string ContactPerson { get; set; }
        public short? NaturalPerson { get; set; }
        public bool? CanNegotiatePrice { get; set; }
        public Sage.PL.HandelBusinessLayer.Enums.PriceKind PriceKind { get; set; }
        public int? PriceTypeId { get; set; }
        public int? PaymentFormId { get; set; }
        public int? PaymentRegistryId { get; set; }
    }

    /// <summary>The header that sale documents and foreign orders share.</summary>
    public abstract class CommonSaleDocumentDTO : Sage.PL.Handel.Interfaces.DTO.Sale.ICommonSaleDocumentDTO
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public int TableId { get; set; }
        public short BaseType { get; set; }
        public bool IsIssued { get; set; }
        public bool IsCanceled { get; set; }
        public bool HmImported { get; set; }
        public bool IsArchived { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentCode { get; set; }
        public int? DocumentTypeId { get; set; }
        public string DocumentTypeCode { get; set; }
        public int? DocumentNumerationId { get; set; }
        public string DocumentNumerationCode { get; set; }
        public string DocumentNumber { get; set; }
        public short DocumentStatus { get; set; }
        public string DocumentStatusDescription { get; set; }
        public int? CatalogId { get; set; }
        public int? KindId { get; set; }
        public string Tag { get; set; }
        public string Description { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? SaleDate { get; set; }
        public DateTime? InRegisterDate { get; set; }
        public DateTime? Deadline { get; set; }
        public int? ContractorId { get; set; }
        public string ContractorCode { get; set; }
        public ContractorAddressDataDTO ContractorAddressData { get; set; }
        public IDocumentContractorInfoDTO CurrentContractorInfo { get; set; }
        public int? ReceiverId { get; set; }
        public string ReceiverCode { get; set; }
        public ContractorAddressDataDTO ReceiverAddressData { get; set; }
        public string ReceivedBy { get; set; }
        public int? PaymentRegisterId { get; set; }
        public string PaymentRegisterCode { get; set; }
        public int? PaymentFormId { get; set; }
        public string PaymentFormName { get; set; }
        public int PaymentFormDate { get; set; }
        public string Currency { get; set; }
        public decimal? CurrencyRate { get; set; }
        public int? SellingPriceTypeId { get; set; }
        public bool? IsGross { get; set; }
        public short CalculateVatMethod { get; set; }
        public decimal ValueNet { get; set; }
        public decimal ValueNetInCurrency { get; set; }
        public decimal ValueVat { get; set; }
        public decimal ValueGrossInCurrency { get; set; }
        public int ReservationType { get; set; }
        public bool SplitPayment { get; set; }
        public IDictionary<string, object> AdditionalFieldsValues { get; set; } = new Dictionary<string, object>();
        public IList<IAttachmentDTO> Attachments { get; set; } = new List<IAttachmentDTO>();
        public string NoticeText { get; set; }
        public List<Sage.PL.App.Interfaces.Services.IAppLock> AppLocks { get; set; }
        public IList<ISalePositionDTO> Positions { get; set; } = new List<ISalePositionDTO>();
    }
}
namespace Sage.PL.Handel.Interfaces.DTO
{
    public class SaleDocumentDTO : CommonSaleDocumentDTO, ISaleDocumentDTO
    {
        public decimal? AmountToPay { get; set; }
        public bool FromFiscalReceipt { get; set; }
        public bool IsSettled { get; set; }
        public string JpkV7 { get; set; }
        public string AccountingPattern { get; set; }
        public short FiscalizationState { get; set; }
        public short PublishInventoryDocumentMode { get; set; }
    }
}
namespace Sage.PL.Handel.Interfaces.DTO.Orders
{
    public class ForeignOrderDTO : Sage.PL.Handel.Interfaces.DTO.CommonSaleDocumentDTO, IForeignOrderDTO { }
}
namespace Sage.PL.Handel.Interfaces.DTO.Positions
{
    public class SalePositionDTO : ISalePositionDTO
    {
        public SalePositionDTO() { }

        public SalePositionDTO(Sage.PL.Handel.Interfaces.DBO.Documents.SalePositionDBO position)
        {
            Id = position.Id;
            OrdinalNumber = position.OrdinalNumber;
        }

        public SalePositionDTO(Sage.PL.Handel.Interfaces.DBO.Documents.ForeignOrderPositionDBO position)
        {
            Id = position.Id;
            OrdinalNumber = position.OrdinalNumber;
        }

        public string PKWiU { get; set; }
        public string PCN { get; set; }
        public string EvidenceUnitOfMeasurement { get; set; }
        public decimal EvidenceQuantity { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal DiscountAmountInCurrency { get; set; }
        public int? VatRegister { get; set; }
        public object ExtraData { get; set; }
        public Sage.PL.Handel.Interfaces.DTO.Products.DocumentProductInfoDTO Product { get; set; }
        public int? Id { get; set; }
        public Guid Guid { get; set; }
        public int OrdinalNumber { get; set; }
        public int? ProductId { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string ProductDescription { get; set; }
        public string UnitOfMeasurement { get; set; }
        public decimal Quantity { get; set; }
        public int? PriceTypeId { get; set; }
        public decimal PriceListPriceInCurrency { get; set; }
        public decimal Price { get; set; }
        public decimal ValueNet { get; set; }
        public decimal ValueGross { get; set; }
        public decimal ValueVat { get; set; }
        public int? VatRateId { get; set; }
        public int ReservationType { get; set; }
        public bool ReverseCharge { get; set; }
        public string JPK_V7 { get; set; }
        public string AccountingPattern { get; set; }
        public IList<ISalePositionSettlementDTO> SalePositionSettlements { get; set; }
        public dynamic DynamicFields { get; set; }
    }
}
namespace Sage.PL.Handel.Interfaces.DTO.Contractors
{
    public class ContractorAddressDataDTO
    {
        public string Name { get; set; }
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string FlatNumber { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string CountrySymbol { get; set; }
        public string NIP { get; set; }
        public string AddressName { get; set; }
    }
}
namespace Sage.PL.Handel.Interfaces.DTO.Attachments
{
    public interface IAttachmentDTO
    {
        int Id { get; set; }
        DateTime AddTime { get; set; }
        string Description { get; set; }
        byte[] File { get; set; }
        string FileName { get; set; }
        byte[] PictureThumbnail { get; set; }
        int State { get; set; }
        string TemporaryFilePath { get; set; }
        int UserId { get; set; }
        string UserInfo { get; set; }
    }
    public class AttachmentDTO : IAttachmentDTO
    {
        public int Id { get; set; }
        public DateTime AddTime { get; set; }
        public string Description { get; set; }
        public byte[] File { get; set; }
        public string FileName { get; set; }
        public byte[] PictureThumbnail { get; set; }
        public int State { get; set; }
        public string TemporaryFilePath { get; set; }
        public int UserId { get; set; }
        public string UserInfo { get; set; }
    }
}
namespace Sage.PL.Handel.Interfaces.DBO.Documents
{
    public class DocumentAddressDBO
    {
        public string ContractorName { get; set; }
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string FlatNumber { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string CountryCode { get; set; }
        public string Nip { get; set; }
        public string AddressName { get; set; }
    }

    /// <summary>The header of a stored sale document or foreign order.</summary>
    public abstract class CommonSaleDocumentDBO
    {
        public Guid Guid { get; set; }
        public Sage.PL.HandelBusinessLayer.Entities.Contractor Contractor { get; set; }
        public short BaseType { get; set; }
        public bool IsNotIssued { get; set; }
        public int? DepartmentId { get; set; }
        public string DocumentTypeShortcut { get; set; }
        public string NumerationShortcut { get; set; }
        public short DocumentStatus { get; set; }
        public string DocumentStatusDescription { get; set; }
        public string DocumentNumber { get; set; }
        public int? ContractorId { get; set; }
        public int? ReceiverId { get; set; }
        public string RecipientName { get; set; }
        public string Description { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? OperationDate { get; set; }
        public DateTime? Deadline { get; set; }
        public int? PaymentFormId { get; set; }
        public int? PaymentRegisterId { get; set; }
        public short Tag { get; set; }
        public int CatalogId { get; set; }
        public int KindId { get; set; }
        public string Currency { get; set; }
        public decimal? CurrencyRateVAT { get; set; }
        public decimal ValueNet { get; set; }
        public decimal ValueNetInCurrency { get; set; }
        public decimal ValueVat { get; set; }
        public decimal ValueGrossInCurrency { get; set; }
        public short Canceled { get; set; }
        public short CalculateVatMethod { get; set; }
        public int? PriceTypeId { get; set; }
        public short PriceKind { get; set; }
        public short ReservationType { get; set; }
        public bool SplitPayment { get; set; }
        public bool HmImported { get; set; }
        public DocumentAddressDBO ContractorAddress { get; set; }
        public DocumentAddressDBO ReceiverAddress { get; set; }
    }

    public class ForeignOrderDBO : CommonSaleDocumentDBO
    {
        public List<ForeignOrderPositionDBO> Positions { get; set; }
    }
}
namespace Sage.PL.Handel.Core.Interfaces.Services.Sale
{
    public class SaleDocumentDBO : Sage.PL.Handel.Interfaces.DBO.Documents.CommonSaleDocumentDBO
    {
        public DateTime? InRegisterDate { get; set; }
        public bool FromFiscalReceipt { get; set; }
        public string JpkV7 { get; set; }
        public bool IsSettled { get; set; }
        public short FiscalizationState { get; set; }
        public short PublishInventoryDocumentMode { get; set; }
        public string AccountingPattern { get; set; }
        public bool IsArchived { get; set; }
        public decimal? AmountToPay { get; set; }
        public List<Sage.PL.Handel.Interfaces.DBO.Documents.SalePositionDBO> Positions { get; set; }
    }
}
namespace Sage.PL.Handel.Core.Interfaces.Services.Documents
{
    public class DocumentAttachment
    {
        public int Id { get; set; }
        public int DocumentId { get; set; }
        public int TableId { get; set; }
        public DateTime AddTime { get; set; }
        public string Description { get; set; }
        public byte[] File { get; set; }
        public string FileName { get; set; }
        public byte[] PictureThumbnail { get; set; }
        public int State { get; set; }
        public string TemporaryFilePath { get; set; }
        public int UserId { get; set; }
        public string UserInfo { get; set; }
    }
}
namespace Sage.PL.HandelBusinessLayer.Entities.Inventories
{
    public class InventoryState
    {
        public decimal? AmountInStore { get; set; }
        public decimal? AmountToSale { get; set; }
    }
}
namespace Sage.PL.HandelBusinessLayer.Enums
{
    /// <summary>The reservation kinds as the IORec record numbers them; the versions name the reservation by deliveries FIFO and ForOrder.</summary>
    public static class ReservationTypeEnum
    {
        public const int FIFO = (int)Sage.PL.Handel.BusinessLayer.Enums.ReservationType.DocumentReservation;
        public const int ForOrder = (int)Sage.PL.Handel.BusinessLayer.Enums.ReservationType.DocumentReservation;
    }

    /// <summary>The host's table of the sale documents' positions.</summary>
    public enum DocumentTablesEnum { PosisSprze = 17 }
}
namespace Sage.PL.Handel.Interfaces.Enums
{
    public enum DepartmentFlag { DepartmentAtWork, Other, Closed }
}
namespace Sage.PL.Handel.Interfaces.Enums.Documents
{
    public enum EntityWithAttachments { ForeignOrder = 45 }
}
