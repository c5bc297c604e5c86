// Stand-in for the trade core's contracts (Sage.PL.Handel.Interfaces.*): DTOs, repositories, services and view-model contracts of the documents.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sage.PL.Handel.Interfaces.DTO
{
    public interface IAccountingScheme
    {
        int AccountingSchemeId { get; }
        string AccountingPattern { get; }
    }
    public class FieldLookup { }
    public interface IDocumentContractorInfoDTO
    {
        int? PaymentFormId { get; }
        int? PaymentRegistryId { get; }
    }
}
namespace Sage.PL.Handel.Interfaces.DTO.AdditionalFields
{
    public class AdditionalField
    {
        public string DimensionSymbol { get; set; }
        public string Name { get; set; }
        public Type FieldType { get; set; }
        public void Initialize(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext) { }
    }
}
namespace Sage.PL.Handel.Interfaces.DTO.Sale
{
    public interface ICommonSaleDocumentDTO : Sage.PL.Handel.Interfaces.DTO.Positions.ISalePositionsDTO
    {
        int Id { get; set; }
        Guid Guid { get; set; }
        int TableId { get; set; }
        short BaseType { get; set; }
        bool IsIssued { get; set; }
        bool IsCanceled { get; set; }
        bool HmImported { get; set; }
        bool IsArchived { get; set; }
        int DepartmentId { get; set; }
        string DepartmentCode { get; set; }
        int? DocumentTypeId { get; set; }
        string DocumentTypeCode { get; set; }
        int? DocumentNumerationId { get; set; }
        string DocumentNumerationCode { get; set; }
        string DocumentNumber { get; set; }
        short DocumentStatus { get; set; }
        string DocumentStatusDescription { get; set; }
        int? CatalogId { get; set; }
        int? KindId { get; set; }
        string Tag { get; set; }
        string Description { get; set; }
        DateTime? IssueDate { get; set; }
        DateTime? SaleDate { get; set; }
        DateTime? InRegisterDate { get; set; }
        DateTime? Deadline { get; set; }
        int? ContractorId { get; set; }
        string ContractorCode { get; set; }
        Sage.PL.Handel.Interfaces.DTO.Contractors.ContractorAddressDataDTO ContractorAddressData { get; set; }
        Sage.PL.Handel.Interfaces.DTO.IDocumentContractorInfoDTO CurrentContractorInfo { get; set; }
        int? ReceiverId { get; set; }
        string ReceiverCode { get; set; }
        Sage.PL.Handel.Interfaces.DTO.Contractors.ContractorAddressDataDTO ReceiverAddressData { get; set; }
        string ReceivedBy { get; set; }
        int? PaymentRegisterId { get; set; }
        string PaymentRegisterCode { get; set; }
        int? PaymentFormId { get; set; }
        string PaymentFormName { get; set; }
        int PaymentFormDate { get; set; }
        string Currency { get; set; }
        decimal? CurrencyRate { get; set; }
        int? SellingPriceTypeId { get; set; }
        bool? IsGross { get; set; }
        short CalculateVatMethod { get; set; }
        decimal ValueNet { get; set; }
        decimal ValueNetInCurrency { get; set; }
        decimal ValueVat { get; set; }
        decimal ValueGrossInCurrency { get; set; }
        int ReservationType { get; set; }
        bool SplitPayment { get; set; }
        IDictionary<string, object> AdditionalFieldsValues { get; set; }
        IList<Sage.PL.Handel.Interfaces.DTO.Attachments.IAttachmentDTO> Attachments { get; set; }
        string NoticeText { get; set; }
        List<Sage.PL.App.Interfaces.Services.IAppLock> AppLocks { get; set; }
    }
    public interface ISaleDocumentDTO : ICommonSaleDocumentDTO
    {
        decimal? AmountToPay { get; set; }
        bool FromFiscalReceipt { get; set; }
        bool IsSettled { get; set; }
        string JpkV7 { get; set; }
        string AccountingPattern { get; set; }
        short FiscalizationState { get; set; }
        short PublishInventoryDocumentMode { get; set; }
    }
    public interface ISalePositionSettlementDTO
    {
        int Id { get; set; }
        int? SalePositionId { get; set; }
        DateTime? OperationDate { get; set; }
        string InventoryDocumentNumber { get; set; }
        int InventoryId { get; set; }
        decimal Quantity { get; set; }
        decimal Value { get; set; }
        decimal OriginalQuantity { get; set; }
        decimal OriginalValue { get; set; }
        Sage.PL.Handel.Interfaces.DTO.InventoryDocuments.WarehouseDeliveryDTO WarehouseDelivery { get; set; }
    }
    public class SalePositionSettlementDTO : ISalePositionSettlementDTO
    {
        public SalePositionSettlementDTO() { }

        public SalePositionSettlementDTO(ISalePositionSettlementDTO settlement)
        {
            Id = settlement.Id;
            SalePositionId = settlement.SalePositionId;
            OperationDate = settlement.OperationDate;
            InventoryDocumentNumber = settlement.InventoryDocumentNumber;
            InventoryId = settlement.InventoryId;
            Quantity = settlement.Quantity;
            Value = settlement.Value;
            OriginalQuantity = settlement.OriginalQuantity;
            OriginalValue = settlement.OriginalValue;
            WarehouseDelivery = settlement.WarehouseDelivery;
        }
        public int Id { get; set; }
        public int? SalePositionId { get; set; }
        public DateTime? OperationDate { get; set; }
        public string InventoryDocumentNumber { get; set; }
        public int InventoryId { get; set; }
        public decimal Quantity { get; set; }
        public decimal Value { get; set; }
        public decimal OriginalQuantity { get; set; }
        public decimal OriginalValue { get; set; }
        public Sage.PL.Handel.Interfaces.DTO.InventoryDocuments.WarehouseDeliveryDTO WarehouseDelivery { get; set; }
    }
}
namespace Sage.PL.Handel.Interfaces.DTO.Orders
{
    using Sage.PL.Handel.Interfaces.DTO.Sale;
    public interface IForeignOrderDTO : ICommonSaleDocumentDTO { }
}
namespace Sage.PL.Handel.Interfaces.DTO.Positions
{
    public interface ISalePositionDTO
    {
        string PKWiU { get; set; }
        string PCN { get; set; }
        string EvidenceUnitOfMeasurement { get; set; }
        decimal EvidenceQuantity { get; set; }
        decimal DiscountPercent { get; set; }
        decimal DiscountAmountInCurrency { get; set; }
        int? VatRegister { get; set; }
        object ExtraData { get; set; }
        Sage.PL.Handel.Interfaces.DTO.Products.DocumentProductInfoDTO Product { get; set; }
        int? Id { get; set; }
        Guid Guid { get; set; }
        int OrdinalNumber { get; set; }
        int? ProductId { get; set; }
        string ProductCode { get; set; }
        string ProductName { get; set; }
        string ProductDescription { get; set; }
        string UnitOfMeasurement { get; set; }
        decimal Quantity { get; set; }
        int? PriceTypeId { get; set; }
        decimal PriceListPriceInCurrency { get; set; }
        decimal Price { get; set; }
        decimal ValueNet { get; set; }
        decimal ValueGross { get; set; }
        decimal ValueVat { get; set; }
        int? VatRateId { get; set; }
        int ReservationType { get; set; }
        bool ReverseCharge { get; set; }
        string JPK_V7 { get; set; }
        string AccountingPattern { get; set; }
        IList<Sage.PL.Handel.Interfaces.DTO.Sale.ISalePositionSettlementDTO> SalePositionSettlements { get; set; }
        dynamic DynamicFields { get; set; }
    }
    public interface ISalePositionsDTO
    {
        IList<ISalePositionDTO> Positions { get; set; }
    }
}
namespace Sage.PL.Handel.Interfaces.DTO.Products
{

}
namespace Sage.PL.Handel.Interfaces.DTO.Pricings
{

}
namespace Sage.PL.Handel.Interfaces.DTO.VAT
{

}
namespace Sage.PL.Handel.Interfaces.DBO.Documents
{
    public class DocumentProductInfoDBO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DefaultUoM { get; set; }
        public int? VatRateId { get; set; }
        public bool IsReverseCharge { get; set; }
        public string JPK_V7 { get; set; }
    }
    public class SalePositionDBO
    {
        public int Id { get; set; }
        public int OrdinalNumber { get; set; }
    }
    public class ForeignOrderPositionDBO
    {
        public int Id { get; set; }
        public int OrdinalNumber { get; set; }
    }
}
namespace Sage.PL.Handel.Interfaces.Repositories
{
    public interface IAdditionalFieldsRepository
    {
        IEnumerable<Sage.PL.Handel.Interfaces.DTO.AdditionalFields.AdditionalField> GetFields(Guid clasificationGuid, bool onlyActive);
        Dictionary<string, object> GetDocumentFieldsValues(Guid clasificationGuid, int documentId);
        void SaveDoucmentFieldsValues(Guid clasificationGuid, int documentId, IDictionary<string, object> values);
        Dictionary<int, dynamic> GetPositionsFieldsValues(Guid clasificationGuid, int documentId);
    }
    public interface IDocumentToXMLToSQLRepository
    {
        int SaveDocumentFromXML(string xml, int? id, Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum documentBaseType, bool calculateRequestOutValueMethod);
        object[] SaveJsonForRI(string json, Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum documentBaseType);
    }
    public interface IDocumentsKindsRepository
    {
        IEnumerable<Sage.PL.HandelBusinessLayer.Entities.DocumentsKinds> GetDocumentKindForSaleDocument(int kindId);
        IEnumerable<Sage.PL.HandelBusinessLayer.Entities.DocumentsKinds> GetDocumentKindForOrderDocument(int kindId);
    }
    public interface IFieldLookupRepository
    {
        IEnumerable<Sage.PL.Handel.Interfaces.DTO.FieldLookup> GetOrderKindLookup(int documentCharacterId);
        IEnumerable<Sage.PL.Handel.Interfaces.DTO.FieldLookup> GetSalesDocKindLookup(int documentCharacterId);
        IEnumerable<Sage.PL.Handel.Interfaces.DTO.FieldLookup> GetTagLookupByTagOwner(TagOwner.OwnerName owner, string tag);
        IEnumerable<Sage.PL.Handel.Interfaces.DTO.FieldLookup> GetLookupDataFromDictionaryByGuid(Guid dictionaryId);
        IEnumerable<Sage.PL.Handel.Interfaces.DTO.IAccountingScheme> GetAccountingSchemeLookup(AccountingSchemeOwner.AccountingSchemeOwnerName owner, string accountingPattern, int? documentTypeId);
    }
    public static class TagOwner
    {
        public enum OwnerName { Sales, Orders }
    }
    public static class AccountingSchemeOwner
    {
        public enum AccountingSchemeOwnerName { Sales, InventoryDocument, Orders }
    }
    public interface IRelatedDocumentsRepository
    {
        List<Sage.PL.Handel.Interfaces.DTO.RelatedDocuments> GetRelatedDocumentsForDocument(int documentId, Sage.PL.Handel.Interfaces.Enums.Tables table);
        List<Sage.PL.App.Interfaces.Services.IAppLock> LockDocumentWithRelatedDocuments(int documentId, Sage.PL.Handel.Interfaces.Enums.Tables table, Sage.PL.Users.Interfaces.Services.WorkingContext workingContext);
        void ReleaseDocumentsLocks(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext, List<Sage.PL.App.Interfaces.Services.IAppLock> locks);
    }
    public interface IDocumentsTypesDescriptionsRepository
    {
        IQueryable<Sage.PL.HandelBusinessLayer.Entities.DocumentsTypesDescriptions> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext);
        void SaveDocumentsTypesDescriptions(string description, char documentType);
    }
}
namespace Sage.PL.Handel.Interfaces.Repositories.WorkParameters
{
    public interface IWorkParametersRepository
    {
        Sage.PL.Handel.BusinessLayer.Entities.WorkParameter GetParameterById(int id);
        bool IssueDatePrices();
        bool ContractorPrices();
        decimal CashLimitValue();
        bool CanGetDefaultAddress();
        bool DefaultCalculateVatMethod();
        bool IsInventoryDocumentInMetadataView();
        Sage.PL.Handel.BusinessLayer.Enums.ContractorDataVerificationSource GetContractorDataVerificationSource();
    }
}
namespace Sage.PL.Handel.Interfaces.Repositories.Sales
{
    public interface ISaleDocumentRepository
    {
        DateTime? GetLatestDocumentIssueDate();
        Sage.PL.Handel.Core.Interfaces.Services.Sale.SaleDocumentDBO Get(int id);
        int GetConnectedDueDocumentId(int saleDocumentId);
        IEnumerable<Sage.PL.Handel.Interfaces.DTO.Sale.ISalePositionSettlementDTO> GetCartPositionReservations(Guid positionGuid);
        Sage.PL.Handel.BusinessLayer.DTO.SaleDocumentNew GetSaleDocumentNewById(int id);
        decimal GetDocumentAmountToPay(int id);
        decimal? GetDocumentPaymentsSum(int id);
        Sage.PL.Handel.Core.Interfaces.Services.Sale.SaleDocumentDBO GetSaleDocumentCurrentData(int id);
        System.Linq.IQueryable<SaleDocumentRow> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext context);
    }

    /// <summary>A row of the sale documents' table (HM.DK) as the form handler reads it.</summary>
    public class SaleDocumentRow
    {
        public int Id { get; set; }
        public int BaseType { get; set; }
        public bool IsArchived { get; set; }
        public int Canceled { get; set; }
        public int statusMig { get; set; }
    }
}
namespace Sage.PL.Handel.Interfaces.Repositories.Orders
{
    public interface IForeignOrderRepository
    {
        Sage.PL.Handel.Interfaces.DBO.Documents.ForeignOrderDBO Get(int id);
        System.Linq.IQueryable<ForeignOrderRow> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext context);
    }

    /// <summary>A row of the foreign orders' table (HM.ZO) as the form handler reads it.</summary>
    public class ForeignOrderRow
    {
        public int Id { get; set; }
        public int statusMig { get; set; }
    }
}
namespace Sage.PL.Handel.Interfaces.Repositories.Departments
{
    public interface IDepartmentRepository
    {
        Sage.PL.Handel.BusinessLayer.Entities.Department GetById(int id);
        IEnumerable<Sage.PL.Handel.BusinessLayer.Entities.Department> GetAllUserDepartments(int userId);
    }
}
namespace Sage.PL.Handel.Interfaces.Services.Reservations
{
    /// <summary>The reservations of a document's positions.</summary>
    public interface IDocumentReservationManager
    {
        void RemoveReservations(IEnumerable<IProductReservationContext> positions);
        void GetPositionReservationInventoryId(int documentId, Guid documentGuid, int positionId, Guid positionGuid, ref int inventoryId);
        void UpdateDocumentIssueDate(object document);
        void UpdateContractor(object document, int? contractorId);
        void CleanupReservationCart(object document);
        void CleanupLostReservationsAsync();
    }
    public interface IProductReservationService
    {
        void DeleteTemporaryProductReservationsForDocument(Guid documentGuid);
        void DeleteTemporaryProductReservationsForDocumentAsync(Guid documentGuid);
        void UpdateContractorAndIssueDateForPermanentReservationsForDocument(int tableId, int documentId, int? contractorId, DateTime? issueDate);
        void UpdateContractorForProductReservationsForDocument(int tableId, int documentId, Guid documentGuid, int? contractorId);
        void MergeProductReservationsForDocument(int tableId, int documentId);
        Sage.PL.HandelBusinessLayer.Entities.Inventories.InventoryState GetInventoryState(int productId, int inventoryId);
        void GetTotalInventoryState(int productId, out decimal amountInStore, out decimal amountToSale);
    }
}
namespace Sage.PL.Handel.Interfaces.Services.Documents
{
    public interface IDocumentRelatedDataInfoService
    {
        Sage.PL.Handel.Interfaces.DTO.Products.DocumentProductInfoDTO GetDocumentProductInfoDTO(int productId);
    }
    public interface IDynamicColumnService
    {
        IDictionary<string, DynamicColumnDef> GetDynamicColumnsDefinitions(string guid);
        IDictionary<string, DynamicColumnDef> GetDynamicPositionColumnsDefinitions(string guid);
    }
    public class DynamicColumnDef
    {
        public string Header { get; set; }
        public Type FieldType { get; set; }
        public string FieldTypeName { get; set; }
        public string Kind { get; set; }
        public string DimensionGuid { get; set; }
        public Guid? DictionaryId { get; set; }
        public IEnumerable<Sage.PL.Handel.Interfaces.DTO.FieldLookup> LookupData { get; set; }
    }
}
namespace Sage.PL.Handel.Interfaces.Services.Orders
{
    public interface IForeignOrdersService
    {
        bool Save(Sage.PL.Handel.Interfaces.DTO.Orders.IForeignOrderDTO foreignOrderDTO);
        object[] SaveJsonForRI(string json, Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum documentbasetypeenum);
        bool SaveXMLToSQL(string xml, int? id, Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum documentbasetypeenum, Sage.PL.Handel.Interfaces.DTO.Orders.IForeignOrderDTO foreignOrderDTO, Sage.PL.HandelBusinessLayer.Enums.DocumentTypeEnum documentType);
        bool Issue(Sage.PL.Handel.Interfaces.DTO.Orders.IForeignOrderDTO foreignOrderDTO);
        Sage.PL.Handel.Interfaces.DTO.Orders.IForeignOrderDTO Load(int orderId);
        void GetInventoryState(int productId, int inventoryId, out decimal amountInStore, out decimal amountToSale);
        void GetTotalInventoryState(int productId, out decimal amountInStore, out decimal amountToSale);
        void DeleteTemporaryProductReservationsForDocumentAsync(Guid documentGuid);
    }
    public interface IForeignOrderServicePlugin
    {
        void BeforeSave(Sage.PL.Handel.Interfaces.DTO.Orders.IForeignOrderDTO foreignOrderDTO);
        void Save(Sage.PL.Handel.Interfaces.DTO.Orders.IForeignOrderDTO foreignOrderDTO);
        void BeforeIssue(int orderId);
        void AfterIssue(int orderId);
    }
    public interface IForeignOrderViewModelPlugin : Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentPartViewModel<Sage.PL.Handel.Interfaces.DTO.Orders.IForeignOrderDTO>
    {
        string PluginUniqueKeyName { get; }
    }
}
namespace Sage.PL.Handel.Interfaces.Services.Reports
{
    /// <summary>The print templates.</summary>
    public interface IReportTemplateService
    {
        IEnumerable<Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.DocumentReportTemplate> GetTemplates(Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.ReportTemplateDocumentType documentType);
    }
}
namespace Sage.PL.Handel.Interfaces.Providers
{
    public interface IDocumentPositionPermissionsProvider
    {
        bool CanNegotiatePricesAndDiscounts { get; }
        bool CanNegotiatePricesForSelectedContractors { get; }
    }

}
namespace Sage.PL.Handel.Interfaces.ViewModels.Documents
{
    public interface IDirtyChecking
    {
        bool IsDirty { get; }
    }
    public interface IIssuableDocument
    {
        bool IsIssued { get; }
        short DocumentStatus { get; }
        int Publish(List<int> invoices);
    }
    public interface ILockAndReadOnlyCheck
    {
        bool HmImported { get; }

        bool IsArchived { get; }

        bool IsCancelled { get; }

        bool IsReadOnly { get; }

        bool GetAppLock();

        void ReleaseAppLocks();
    }
    public interface IDocumentContractorDataViewModel<T> : IDocumentPartViewModel<T>
    {
        Sage.PL.Handel.Interfaces.DTO.DocumentContractorInfoDTO CurrentContractorInfo { get; }
        int? ContractorId { get; }
    }
    /// <summary>The contractor and delivery part of a document editor.</summary>
    public interface IDocumentContractorAndDeliveryDataViewModel<T> : IDocumentContractorDataViewModel<T>
    {
        event ContractorChanged ContractorChanged;
        event ContractorChanged ContractorDataChanged;
        event ReceiverChanged ReceiverChanged;
        Action<Sage.PL.Handel.Interfaces.DTO.IDocumentContractorInfoDTO> AssignAdditionalDataFromContractor { get; set; }
        Sage.PL.Common.Wpf.Validation.ErrorInformation.ErrorSeverity MissingContractorSeverity { get; set; }
        bool IsIncidentalContractor { get; }
        bool IsIncidentalReceiver { get; }
        bool IsReceiverFromContractor { get; }
        string ContractorShortcut { get; }
        string ContractorName { get; }
        string ContractorStreet { get; }
        string ContractorStreetNumber { get; }
        string ContractorFlatNumber { get; }
        string ContractorNip { get; }
        string ContractorPostalCode { get; }
        string ContractorCity { get; }
        string ContractorCountry { get; }
        int? ReceiverId { get; }
        string ReceiverShortcut { get; }
        string ReceiverAddressName { get; }
        string ReceiverName { get; }
        string ReceiverStreet { get; }
        string ReceiverStreetNumber { get; }
        string ReceiverFlatNumber { get; }
        string ReceiverNip { get; }
        string ReceiverPostalCode { get; }
        string ReceiverCity { get; }
        void BlockReceiverEditionPosibility();
    }
    public interface ISettlementCheck
    {
        bool IsSettled { get; }
    }
    public class ContractorChangedEventArgs : EventArgs
    {
        public Sage.PL.Handel.Interfaces.DTO.DocumentContractorInfoDTO NewContractorInfo { get; set; }
    }
    public class ReceiverChangedEventArgs : EventArgs
    {
        public Sage.PL.Handel.Interfaces.DTO.DocumentContractorInfoDTO NewReceiverInfo { get; set; }
        public bool IsReceiverCopiedFromContractor { get; set; }
    }

}
namespace Sage.PL.Handel.Interfaces.ViewModels.Documents
{
    /// <summary>Whether the article positions are to be recalculated after a change of the document.</summary>
    public interface IPositionRecalculationChooser<T>
    {
        bool ShouldRecalculateArticlePositions(Sage.PL.Handel.ApplicationLayer.Interfaces.RecalculateContext context, Sage.PL.Handel.ApplicationLayer.Interfaces.IPositionRecalculationContext<T> recalculationContext);
    }
    public interface ICommonSaleMasterViewModel<T> { }
    /// <summary>A document editor as its parts see it.</summary>
    public interface IDocumentBaseViewModel<T>
    {
        bool IsIssued { get; }
        bool IsGoingIssue { get; }
        Sage.PL.Common.Interfaces.IShowMessage ShowMessageService { get; }
        Sage.PL.Users.Interfaces.Services.WorkingContext WorkingContext { get; }
        int? Id { get; }
        bool IsReadOnly { get; }
    }
    /// <summary>A part of a document editor: initialized with the editor, loaded from and collected into the document.</summary>
    public interface IDocumentPartViewModel<T>
    {
        void Initialize(IDocumentBaseViewModel<T> masterViewModel);
        void LoadData(T dto);
        void CollectData(T dto);
    }
    public interface IDocumentAdditionalFieldsViewModel<T> : IDocumentPartViewModel<T>
    {
        Guid ClasificationGuid { get; set; }
        Guid ClasificationDefGuid { get; set; }
    }

}
namespace Sage.PL.Handel.Interfaces.ViewModels.Documents.Plugins
{
    public interface ISaleDocumentViewModelPlugin
    {
        string PluginUniqueKeyName { get; }
    }
}
namespace Sage.PL.Handel.Interfaces.ViewModels.PositionsGrid
{
    public interface ISalePositionViewModel { }
}
namespace Sage.PL.Handel.Interfaces.DataPersistence
{
    public interface IViewModelToDTOMapper<T> { }
}
namespace Sage.PL.Handel.Interfaces.Enums
{
    /// <summary>The host's tables; the notes of a sale document are kept under its positions' table.</summary>
    /// <summary>The host's tables; the files of several versions name them differently, so each table has each of its names.</summary>
    public enum Tables
    {
        Sales = 16, Optim = Sales, tbDokumentHandlowyHeader = Sales,
        ZO = 45, Obdok = ZO, tbZlecenieObce = ZO,
        Document = (int)Sage.PL.HandelBusinessLayer.Enums.DocumentTablesEnum.PosisSprze,
        Dndok = 33, tbDokMagazynowyHeader = Dndok,
        Rozch = 32, tbRozliczenieHeader = Rozch,
        Nabyw = 18, tbDokumentZakupuHeader = Nabyw,
        Zodok = 46, tbZlecenieTowaruHeader = Zodok,
        WarehouseDocuments = Dndok,
        OrderDocuments = 44
    }
}
namespace Sage.PL.Handel.Interfaces.Repositories.Pricing
{
    public interface ISellingPriceTypesRepository
    {
        IQueryable<Sage.PL.Handel.BusinessLayer.Entities.Pricing.SellingPriceType> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext);
        Sage.PL.Handel.BusinessLayer.Entities.Pricing.SellingPriceType GetById(int id);
        bool IsIndividualSelingPriceForContractorActive(int contractorId, int productId);
    }
}
namespace Sage.PL.Handel.Interfaces.DTO
{
}
namespace Sage.PL.Handel.Interfaces.DTO.Sale
{
    public class VatRegister { }
}
namespace Sage.PL.Handel.Interfaces.DTO.InventoryDocuments
{
    public class WarehouseDeliveryDTO
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public DateTime? Date { get; set; }
        public int InventoryId { get; set; }
        public bool IsExhausted { get; set; }
        public bool IsIssued { get; set; }
        public bool IsQuantitativeReservation { get; set; }
        public decimal StockQuantity { get; set; }
        public decimal StockValue { get; set; }
        public decimal AvailableQuantity { get; set; }
        public decimal AvailableValue { get; set; }
        public decimal Price { get; set; }
        public dynamic DynamicFields { get; set; }
    }
}
namespace Sage.PL.Handel.Interfaces.DTO.Currency
{

}
namespace Sage.PL.Handel.Interfaces.Consts
{
    /// <summary>The classification identifiers of the trade documents' additional fields.</summary>
    public static class Clasifications
    {
        public static readonly Guid SaleDocumentsAdditionalFieldsClasificationGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c01");
        public static readonly Guid SaleDocumentsAdditionalFieldsClasificationDefinitionGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c02");
        public static readonly Guid SaleDocumentsPositionsAdditionalFieldsClasificationGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c03");
        public static readonly Guid SaleDocumentsPositionsAdditionalFieldsClasificationDefinitionGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c04");
        public static readonly Guid ForeignOrdersAdditionalFieldsClasificationGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c05");
        public static readonly Guid ForeignOrdersAdditionalFieldsClasificationDefinitionGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c06");
        public static readonly Guid ForeignOrdersPositionsAdditionalFieldsClasificationGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c07");
        public static readonly Guid ForeignOrdersPositionsAdditionalFieldsClasificationDefinitionGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c08");
        public static readonly Guid WarehouseDeliveryAdditonalFieldsClasificationGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c09");
        public static readonly Guid WarehouseDeliveryAdditionalFieldsClasificationDefinitionGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c0a");
        public static readonly Guid InventoryDocumentsAdditonalFieldsClasificationGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c0b");
        public static readonly Guid InventoryDocumentsAdditonalFieldsClasificationDefinitionGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c0c");
        public static readonly Guid InventoryDocumentsPositionsAdditonalFieldsClasificationGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c0d");
        public static readonly Guid InventoryDocumentsPositionsAdditonalFieldsClasificationDefinitionGuid = new Guid("5b0c6f6e-3c9f-4f55-8e0a-8f2b7d6a1c0e");
    }
}
