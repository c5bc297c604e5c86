// Stand-in for the trade core's contracts (Sage.PL.Handel.Interfaces.*): DTOs, repositories, services and view-model contracts of the documents.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sage.PL.Handel.Interfaces.DTO
{
    public interface IAccountingScheme { }
    public class FieldLookup { }
    public interface IDocumentContractorInfoDTO { }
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
    public interface ICommonSaleDocumentDTO { }
    public interface ISaleDocumentDTO : ICommonSaleDocumentDTO { }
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
    public interface ISalePositionDTO { }
    public interface ISalePositionsDTO { }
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
    public class DocumentProductInfoDBO { }
    public class SalePositionDBO { }
    public class ForeignOrderPositionDBO { }
}
namespace Sage.PL.Handel.Interfaces.Repositories
{
    public interface IAdditionalFieldsRepository
    {
        IEnumerable<Sage.PL.Handel.Interfaces.DTO.AdditionalFields.AdditionalField> GetFields(Guid clasificationGuid, bool onlyActive);
        Dictionary<string, object> GetDocumentFieldsValues(Guid clasificationGuid, int documentId);
    }
    public interface IDocumentToXMLToSQLRepository { }
    public interface IDocumentsKindsRepository { }
    public interface IFieldLookupRepository
    {
        IEnumerable<Sage.PL.Handel.Interfaces.DTO.FieldLookup> GetLookupDataFromDictionaryByGuid(Guid dictionaryId);
        IEnumerable<Sage.PL.Handel.Interfaces.DTO.IAccountingScheme> GetAccountingSchemeLookup(AccountingSchemeOwner.AccountingSchemeOwnerName owner, string accountingPattern, int? documentTypeId);
    }
    public static class AccountingSchemeOwner
    {
        public enum AccountingSchemeOwnerName { Sales, InventoryDocument, Orders }
    }
    public interface IRelatedDocumentsRepository { }
    public interface IDocumentsTypesDescriptionsRepository { }
}
namespace Sage.PL.Handel.Interfaces.Repositories.WorkParameters
{
    public interface IWorkParametersRepository
    {
        Sage.PL.Handel.BusinessLayer.Entities.WorkParameter GetParameterById(int id);
        bool IssueDatePrices();
        bool ContractorPrices();
        decimal CashLimitValue();
    }
}
namespace Sage.PL.Handel.Interfaces.Repositories.Sales
{
    public interface ISaleDocumentRepository
    {
        DateTime? GetLatestDocumentIssueDate();
    }
}
namespace Sage.PL.Handel.Interfaces.Repositories.Orders
{
    public interface IForeignOrderRepository { }
}
namespace Sage.PL.Handel.Interfaces.Repositories.Departments
{
    public interface IDepartmentRepository { }
}
namespace Sage.PL.Handel.Interfaces.Services.Reservations
{
    public interface IDocumentReservationManager { }
    public interface IProductReservationService { }
}
namespace Sage.PL.Handel.Interfaces.Services.Documents
{
    public interface IDocumentRelatedDataInfoService { }
    public interface IDynamicColumnService { }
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
    public interface IForeignOrdersService { }
    public interface IForeignOrderServicePlugin { }
    public interface IForeignOrderViewModelPlugin { }
}
namespace Sage.PL.Handel.Interfaces.Services.Reports
{
    public interface IReportTemplateService { }
}
namespace Sage.PL.Handel.Interfaces.Providers
{

}
namespace Sage.PL.Handel.Interfaces.ViewModels.Documents
{
    public interface IDirtyChecking { }
    public interface IIssuableDocument { }
    public interface ILockAndReadOnlyCheck
    {
        bool HmImported { get; }

        bool IsArchived { get; }
    }
    public interface IDocumentContractorDataViewModel<T> { }
    public interface IDocumentContractorAndDeliveryDataViewModel<T> : IDocumentContractorDataViewModel<T> { }
    public interface ISettlementCheck { }
    public class ContractorChangedEventArgs : EventArgs { }
    public class ReceiverChangedEventArgs : EventArgs { }
}
namespace Sage.PL.Handel.Interfaces.ViewModels.Documents
{
    public interface IPositionRecalculationChooser<T> { }
    public interface ICommonSaleMasterViewModel<T> { }
    public interface IDocumentBaseViewModel<T> { }
    public interface IDocumentPartViewModel<T> { }
    public interface IDocumentAdditionalFieldsViewModel<T> { }
}
namespace Sage.PL.Handel.Interfaces.ViewModels.Documents.Plugins
{
    public interface ISaleDocumentViewModelPlugin { }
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
    public enum Tables { }
    public enum DocumentTablesEnum { }
}
namespace Sage.PL.Handel.Interfaces.Repositories.Pricing
{
    public interface ISellingPriceTypesRepository { }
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
    }
}
