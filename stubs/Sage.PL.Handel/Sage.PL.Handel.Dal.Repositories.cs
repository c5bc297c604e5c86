// Stand-in for the suite's Sage.PL.Handel.Dal.Repositories: declarations that the first commit uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.App.Interfaces.Navigation;
using Sage.PL.Handel.Core.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Core.Interfaces.DTO.Products;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Inventories;
using Sage.PL.Handel.Core.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Core.Interfaces.ViewModels.Contractors;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Repositories.Departments;
using Sage.PL.Handel.Interfaces.Repositories.Pricing;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Entities.Prices;
using System;
using System.Collections.Generic;
using System.Linq;
using static Sage.PL.Common.CompanyDatabase;

namespace Sage.PL.Handel.Dal.Repositories
{
    public class ProductRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductRepository, global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductsNavigator
    {
        public global::Sage.PL.HandelBusinessLayer.Entities.Products.Product GetProduct(int productId) => Table<global::Sage.PL.HandelBusinessLayer.Entities.Products.Product>().FirstOrDefault(p => p.Id == productId);

        public global::System.Linq.IQueryable<global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.ProductShort> GetProductsShortIQueryable() =>
            Table<global::Sage.PL.HandelBusinessLayer.Entities.Products.Product>().Select(p => new global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.ProductShort { Id = p.Id, Name = p.Name }).AsQueryable();
    }

    public class ContractorTypeRepository : ICardIndexKindRepository<global::Sage.PL.Handel.Core.Interfaces.DTO.Contractors.ContractorKind>, global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IContractorKindRepository
    {
        public global::System.Collections.Generic.List<global::Sage.PL.Handel.Core.Interfaces.DTO.Contractors.ContractorKind> GetAll() => Table<global::Sage.PL.Handel.Core.Interfaces.DTO.Contractors.ContractorKind>();
    }

    public class ContractorCatalogsRepository : ICardIndexCatalogRepository<global::Sage.PL.Subjects.Interfaces.Contractors.DTO.ContractorsCardIndexDTO>, global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IContractorCatalogsRepository
    {
        public global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.ContractorCatalog> GetAll() => Table<global::Sage.PL.HandelBusinessLayer.Entities.ContractorCatalog>();
    }

    public class ForeignCodeRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IForeignCodeRepository
    {
    }

    public class DocTypeRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IDocTypeRepository
    {
    }

    public class RelatedElementsRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IRelatedElementsRepository
    {
    }

    public class RelatedAdvanceInvoiceRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IRelatedAdvanceInvoiceRepository
    {
    }

    public class RelatedForeignOrderRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IRelatedForeignOrderRepository
    {
    }

    public class ParametersAdvanceInvoiceRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IParametersAdvanceInvoiceRepository
    {
    }

    public class AdvanceInvoiceSettlementForeignOrderRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IAdvanceInvoiceSettlementForeignOrderRepository
    {
    }

    public class AdvanceInvoiceSettlementPositionsRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IAdvanceInvoiceSettlementPositionsRepository
    {
    }

    public class UnitOfMeasurementRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IUoMRepository
    {
        public global::System.Linq.IQueryable<global::Sage.PL.HandelBusinessLayer.Entities.UnitOfMeasure> GetAll() => Table<global::Sage.PL.HandelBusinessLayer.Entities.UnitOfMeasure>().AsQueryable();
    }

    public class ProductKindsRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductKindsNavigator, global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductKindsRepository
    {
        public global::System.Linq.IQueryable<global::Sage.PL.HandelBusinessLayer.Entities.Products.ProductKind> GetIQueryable(global::Sage.PL.Users.Interfaces.Services.WorkingContext workingContext) => Table<global::Sage.PL.HandelBusinessLayer.Entities.Products.ProductKind>().AsQueryable();
    }

    public class CurrenciesRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.ICurrenciesRepository
    {
        public IEnumerable<Sage.PL.HandelBusinessLayer.Entities.Currency> GetAll() => Table<Sage.PL.HandelBusinessLayer.Entities.Currency>();
    }

    public class FieldLookupRepository : global::Sage.PL.Handel.Interfaces.Repositories.IFieldLookupRepository
    {
        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.Handel.Interfaces.DTO.FieldLookup> GetLookupDataFromDictionaryByGuid(global::System.Guid dictionaryId) =>
            Table<(global::System.Guid DictionaryId, Sage.PL.Handel.Interfaces.DTO.FieldLookup Element)>().Where(r => r.DictionaryId == dictionaryId).Select(r => r.Element);

        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.Handel.Interfaces.DTO.IAccountingScheme> GetAccountingSchemeLookup(global::Sage.PL.Handel.Interfaces.Repositories.AccountingSchemeOwner.AccountingSchemeOwnerName owner, string accountingPattern, int? documentTypeId) =>
            Table<(global::Sage.PL.Handel.Interfaces.Repositories.AccountingSchemeOwner.AccountingSchemeOwnerName Owner, global::Sage.PL.Handel.Interfaces.DTO.IAccountingScheme Scheme)>().Where(r => r.Owner == owner).Select(r => r.Scheme);

        public IEnumerable<Sage.PL.Handel.Interfaces.DTO.FieldLookup> GetOrderKindLookup(int documentCharacterId) =>
            Table<(Sage.PL.Handel.Interfaces.Enums.Tables Table, int DocumentCharacterId, Sage.PL.Handel.Interfaces.DTO.FieldLookup Kind)>().Where(r => r.Table == Sage.PL.Handel.Interfaces.Enums.Tables.ZO && r.DocumentCharacterId == documentCharacterId).Select(r => r.Kind);

        public IEnumerable<Sage.PL.Handel.Interfaces.DTO.FieldLookup> GetSalesDocKindLookup(int documentCharacterId) =>
            Table<(Sage.PL.Handel.Interfaces.Enums.Tables Table, int DocumentCharacterId, Sage.PL.Handel.Interfaces.DTO.FieldLookup Kind)>().Where(r => r.Table == Sage.PL.Handel.Interfaces.Enums.Tables.Sales && r.DocumentCharacterId == documentCharacterId).Select(r => r.Kind);

        public IEnumerable<Sage.PL.Handel.Interfaces.DTO.FieldLookup> GetTagLookupByTagOwner(TagOwner.OwnerName owner, string tag) =>
            Table<(TagOwner.OwnerName Owner, string Tag, Sage.PL.Handel.Interfaces.DTO.FieldLookup Element)>().Where(r => r.Owner == owner && r.Tag == tag).Select(r => r.Element);
    }

    public class CatalogLookupRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.ICatalogLookupRepository
    {
        public IEnumerable<Sage.PL.HandelBusinessLayer.Entities.CatalogLookup> GetCatalogLookupById(int rootId) =>
            Table<(int RootId, Sage.PL.HandelBusinessLayer.Entities.CatalogLookup Catalog)>().Where(r => r.RootId == rootId).Select(r => r.Catalog);
    }

    public class DocumentsTypesDescriptionsRepository : global::Sage.PL.Handel.Interfaces.Repositories.IDocumentsTypesDescriptionsRepository
    {
        public IQueryable<Sage.PL.HandelBusinessLayer.Entities.DocumentsTypesDescriptions> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext) => Table<Sage.PL.HandelBusinessLayer.Entities.DocumentsTypesDescriptions>().AsQueryable();

        public void SaveDocumentsTypesDescriptions(string description, char documentType)
        {
            Table<Sage.PL.HandelBusinessLayer.Entities.DocumentsTypesDescriptions>().RemoveAll(d => d.IdDocumentType == documentType);
            Table<Sage.PL.HandelBusinessLayer.Entities.DocumentsTypesDescriptions>().Add(new Sage.PL.HandelBusinessLayer.Entities.DocumentsTypesDescriptions { IdDocumentType = documentType, Description = description });
        }
    }

    public class ContractorPostOfficeAddressesRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IContractorPostOfficeAddressesRepository
    {
        public IQueryable<Sage.PL.HandelBusinessLayer.Entities.ContractorPostOfficeAddresses> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext) => Table<Sage.PL.HandelBusinessLayer.Entities.ContractorPostOfficeAddresses>().AsQueryable();
    }

    public class OrderRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IOrderRepository
    {
        public global::Sage.PL.HandelBusinessLayer.Entities.OrderDocument GetOrderById(int id) => Table<global::Sage.PL.HandelBusinessLayer.Entities.OrderDocument>().FirstOrDefault(o => o.Id == id);

        public short GetOrderStateById(int id) => Table<(int Id, global::Sage.PL.Handel.Interfaces.DBO.Documents.ForeignOrderDBO Order)>().First(r => r.Id == id).Order.DocumentStatus;
        public global::Sage.PL.HandelBusinessLayer.Entities.OrderDocument GetOrderWithoutPosById(int id) => GetOrderById(id);
    }

    public class ForeignOrderRepository : global::Sage.PL.Handel.Interfaces.Repositories.Orders.IForeignOrderRepository
    {
        public global::Sage.PL.Handel.Interfaces.DBO.Documents.ForeignOrderDBO Get(int id) => Table<(int Id, global::Sage.PL.Handel.Interfaces.DBO.Documents.ForeignOrderDBO Order)>().FirstOrDefault(r => r.Id == id).Order;

        public global::System.Linq.IQueryable<global::Sage.PL.Handel.Interfaces.Repositories.Orders.ForeignOrderRow> GetQueryable(global::Sage.PL.Users.Interfaces.Services.WorkingContext context) => Table<global::Sage.PL.Handel.Interfaces.Repositories.Orders.ForeignOrderRow>().AsQueryable();
    }

    public class SaleDocumentRepository : IRepositoryWithCatalogs<global::Sage.PL.Handel.BusinessLayer.DTO.SaleDocumentListDto>, global::Sage.PL.Handel.Interfaces.Repositories.Sales.ISaleDocumentRepository
    {
        /// <summary>The issue date of the newest sale document.</summary>
        public global::System.DateTime? GetLatestDocumentIssueDate() => Table<(int Id, global::Sage.PL.Handel.Core.Interfaces.Services.Sale.SaleDocumentDBO Document)>().Max(r => r.Document.IssueDate);

        public global::System.Linq.IQueryable<global::Sage.PL.Handel.Interfaces.Repositories.Sales.SaleDocumentRow> GetQueryable(global::Sage.PL.Users.Interfaces.Services.WorkingContext context) => Table<global::Sage.PL.Handel.Interfaces.Repositories.Sales.SaleDocumentRow>().AsQueryable();

        public global::Sage.PL.Handel.Core.Interfaces.Services.Sale.SaleDocumentDBO Get(int id) => Table<(int Id, global::Sage.PL.Handel.Core.Interfaces.Services.Sale.SaleDocumentDBO Document)>().FirstOrDefault(r => r.Id == id).Document;

        /// <summary>The due document (rows of sale document and due document) that the sale document settles; 0 without one.</summary>
        public int GetConnectedDueDocumentId(int saleDocumentId) => Table<(int SaleDocumentId, int DueDocumentId)>().FirstOrDefault(r => r.SaleDocumentId == saleDocumentId).DueDocumentId;

        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.Handel.Interfaces.DTO.Sale.ISalePositionSettlementDTO> GetCartPositionReservations(global::System.Guid positionGuid) =>
            Table<(global::System.Guid PositionGuid, global::Sage.PL.Handel.Interfaces.DTO.Sale.ISalePositionSettlementDTO Reservation)>().Where(r => r.PositionGuid == positionGuid).Select(r => r.Reservation);

        public global::Sage.PL.Handel.BusinessLayer.DTO.SaleDocumentNew GetSaleDocumentNewById(int id) => Table<(int Id, global::Sage.PL.Handel.BusinessLayer.DTO.SaleDocumentNew Document)>().FirstOrDefault(r => r.Id == id).Document;

        public decimal GetDocumentAmountToPay(int id) => Get(id).AmountToPay ?? 0;

        /// <summary>What is paid of the document: its gross value less what is left to pay.</summary>
        public decimal? GetDocumentPaymentsSum(int id) => Get(id).ValueNet + Get(id).ValueVat - Get(id).AmountToPay;

        public Sage.PL.Handel.Core.Interfaces.Services.Sale.SaleDocumentDBO GetSaleDocumentCurrentData(int id) => Get(id);
    }

    public class SalePositionRepository : global::Sage.PL.Handel.Interfaces.Repositories.Sales.ISalePositionRepository
    {
    }

    public class WaybillsRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IWaybillsRepository
    {
    }

    public class InventoryRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Inventories.IInventoryRepository
    {
        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.HandelBusinessLayer.Entities.Inventory> GetAll() => Table<global::Sage.PL.HandelBusinessLayer.Entities.Inventory>();

        /// <summary>The inventories that the user is given (rows of user and inventory).</summary>
        public IEnumerable<Sage.PL.HandelBusinessLayer.Entities.Inventory> GetAllUserInventories(int userId) =>
            Table<(int UserId, Sage.PL.HandelBusinessLayer.Entities.Inventory Inventory)>().Where(r => r.UserId == userId).Select(r => r.Inventory);
    }

    public class InventorySettlementsRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Inventories.IInventorySettlementsRepository
    {
    }

    public class DepartmentRepository : global::Sage.PL.Handel.Interfaces.Repositories.Departments.IDepartmentRepository
    {
        public global::Sage.PL.Handel.BusinessLayer.Entities.Department GetById(int id) => Table<global::Sage.PL.Handel.BusinessLayer.Entities.Department>().FirstOrDefault(d => d.Id == id);

        /// <summary>The departments that the user is given (rows of user and department).</summary>
        public IEnumerable<Sage.PL.Handel.BusinessLayer.Entities.Department> GetAllUserDepartments(int userId) =>
            Table<(int UserId, Sage.PL.Handel.BusinessLayer.Entities.Department Department)>().Where(r => r.UserId == userId).Select(r => r.Department);
    }

    public class InventoryDocumentsRepository : global::Sage.PL.Handel.Interfaces.Repositories.Inventories.IInventoryDocumentsRepository, IRepositoryWithCatalogs<global::Sage.PL.Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>
    {
        public global::System.Linq.IQueryable<global::Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentRow> GetQueryable(global::Sage.PL.Users.Interfaces.Services.WorkingContext context) => Table<global::Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentRow>().AsQueryable();
    }

    public class ContractorRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IContractorRepository, IRepositoryWithCatalogs<global::Sage.PL.Subjects.Interfaces.Contractors.DTO.ContractorsCardIndexDTO>, global::Sage.PL.HandelBusinessLayer.Interfaces.Navigators.IContractorsNavigator
    {
        public global::Sage.PL.HandelBusinessLayer.Entities.Contractor NewContractor() => new global::Sage.PL.HandelBusinessLayer.Entities.Contractor();

        public global::Sage.PL.HandelBusinessLayer.Entities.Contractor GetContractor(int contractorId) =>
            Table<global::Sage.PL.HandelBusinessLayer.Entities.Contractor>().FirstOrDefault(c => c.Id == contractorId);

        /// <summary>The length of the symbol column.</summary>
        public int MaxLengthShortcut() => 40;

        public void Save(global::Sage.PL.HandelBusinessLayer.Entities.Contractor contractor)
        {
            var contractors = Table<global::Sage.PL.HandelBusinessLayer.Entities.Contractor>();
            if (contractor.Id <= 0)
                contractor.Id = contractors.Select(c => c.Id).DefaultIfEmpty().Max() + 1;
            contractors.RemoveAll(c => c.Id == contractor.Id);
            contractors.Add(contractor);
        }
    }

    public interface IRepositoryWithCatalogs<T>
    {
    }

    public interface ICardIndexCatalogRepository<T>
    {
    }

    public class ContractorBankAccountRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IContractorBankAccountRepository
    {
    }

    public class BankAccountsRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IBankAccountsRepository
    {
        public Sage.PL.HandelBusinessLayer.Entities.BankAccount GetById(int id) => Table<(int Id, Sage.PL.HandelBusinessLayer.Entities.BankAccount Account)>().FirstOrDefault(r => r.Id == id).Account;
    }

    public class KindSaleRepository : global::Sage.PL.Handel.Interfaces.Repositories.Sales.IKindSaleRepository
    {
    }

    public class KindInventoryRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Inventories.IKindInventoryRepository
    {
    }

    public class KindOrderRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IKindOrderRepository
    {
    }

    public class AccountingSchemeRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IAccountingSchemeRepository
    {
    }

    public interface ICardIndexKindRepository<T>
    {
    }

    public class DocumentAttachmentsRepository : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.IDocumentAttachmentsRepository
    {
    }

    public class DocumentNoticesRepository : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.IDocumentNoticesRepository
    {
    }

    public class UserSettingsRepository : global::Sage.PL.Common.Interfaces.ILayoutSettingsRepository, global::Sage.PL.Common.Interfaces.ISettingsRepository
    {
        /// <summary>The logged-on user's setting (rows of user, key and value); null when the user has not set it.</summary>
        public void ReadSettings(string key, out string value)
        {
            global::Lorvomex.Common.Users.FLoginService.GetCurrentUserIdWithoutLogon(out var userId);
            value = Table<(global::Lorvomex.Common.Defs.IIdentifier UserId, string Key, string Value)>().FirstOrDefault(r => Equals(r.UserId, userId) && r.Key == key).Value;
        }
    }

    public class DocumentTypePermissionRepository : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.IDocumentTypePermissionRepository
    {
    }

    public class ContractorGroupPermissionRepository : global::Sage.PL.Handel.Interfaces.Repositories.IContractorGroupPermissionRepository
    {
        /// <summary>Whether the logged-on user may see the group (catalog) that the contractor is in (rows of user and group); a document without a contractor, or a contractor outside any group, passes.</summary>
        public bool HasPermission(int? contractorId)
        {
            var groupId = Table<global::Sage.PL.HandelBusinessLayer.Entities.Contractor>().FirstOrDefault(c => c.Id == contractorId)?.CatalogId;
            global::Lorvomex.Common.Users.FLoginService.GetCurrentUserIdWithoutLogon(out var userId);
            return groupId == null || Table<(global::Lorvomex.Common.Defs.IIdentifier UserId, int ContractorGroupId)>().Any(r => Equals(r.UserId, userId) && r.ContractorGroupId == groupId);
        }
    }
}

namespace Sage.PL.Handel.Dal.Repositories
{
    public class InventoryStateRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Inventories.IInventoryStateRepository
    {
    }

    public class SellingPriceTypesRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.ISellingPriceTypesRepository, global::Sage.PL.HandelBusinessLayer.Interfaces.Navigators.ISellingPriceTypesNavigator
    {
        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.HandelBusinessLayer.Entities.Prices.SellingPriceType> GetActiveSellingPriceTypes() =>
            Table<global::Sage.PL.Handel.BusinessLayer.Entities.Pricing.SellingPriceType>().Where(t => t.IsActive == true);
    }
}
