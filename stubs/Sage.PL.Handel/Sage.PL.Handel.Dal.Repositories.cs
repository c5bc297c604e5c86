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

namespace Sage.PL.Handel.Dal.Repositories
{
    public class ProductRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductRepository, global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductsNavigator
    {
        private readonly global::System.Collections.Generic.Dictionary<int, global::Sage.PL.HandelBusinessLayer.Entities.Products.Product> products = new global::System.Collections.Generic.Dictionary<int, global::Sage.PL.HandelBusinessLayer.Entities.Products.Product>();

        public global::Sage.PL.HandelBusinessLayer.Entities.Products.Product GetProduct(int productId) => products.TryGetValue(productId, out var product) ? product : null;

        public global::System.Linq.IQueryable<global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.ProductShort> GetProductsShortIQueryable() =>
            global::System.Linq.Queryable.AsQueryable(global::System.Linq.Enumerable.Select(products.Values, p => new global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.ProductShort { Id = p.Id, Name = p.Name }));
    }

    public class ContractorTypeRepository : ICardIndexKindRepository<global::Sage.PL.Handel.Core.Interfaces.DTO.Contractors.ContractorKind>, global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IContractorKindRepository
    {
        public global::System.Collections.Generic.List<global::Sage.PL.Handel.Core.Interfaces.DTO.Contractors.ContractorKind> GetAll() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }

    public class ContractorCatalogsRepository : ICardIndexCatalogRepository<global::Sage.PL.Subjects.Interfaces.Contractors.DTO.ContractorsCardIndexDTO>, global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IContractorCatalogsRepository
    {
        public global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.ContractorCatalog> GetAll() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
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
        private readonly global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.UnitOfMeasure> units = new global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.UnitOfMeasure>();

        public global::System.Linq.IQueryable<global::Sage.PL.HandelBusinessLayer.Entities.UnitOfMeasure> GetAll() => global::System.Linq.Queryable.AsQueryable(units);
    }

    public class ProductKindsRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductKindsNavigator, global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.IProductKindsRepository
    {
        private readonly global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.Products.ProductKind> kinds = new global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.Products.ProductKind>();

        public global::System.Linq.IQueryable<global::Sage.PL.HandelBusinessLayer.Entities.Products.ProductKind> GetIQueryable(global::Sage.PL.Users.Interfaces.Services.WorkingContext workingContext) => global::System.Linq.Queryable.AsQueryable(kinds);
    }

    public class CurrenciesRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.ICurrenciesRepository
    {
        public IEnumerable<Sage.PL.HandelBusinessLayer.Entities.Currency> GetAll() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }

    public class FieldLookupRepository : global::Sage.PL.Handel.Interfaces.Repositories.IFieldLookupRepository
    {
        private readonly global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.DTO.FieldLookup>> dictionaries = new global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.DTO.FieldLookup>>();

        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.Handel.Interfaces.DTO.FieldLookup> GetLookupDataFromDictionaryByGuid(global::System.Guid dictionaryId) =>
            dictionaries.TryGetValue(dictionaryId, out var elements) ? elements : new global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.DTO.FieldLookup>();

        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.Handel.Interfaces.DTO.IAccountingScheme> GetAccountingSchemeLookup(global::Sage.PL.Handel.Interfaces.Repositories.AccountingSchemeOwner.AccountingSchemeOwnerName owner, string accountingPattern, int? documentTypeId) =>
            new global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.DTO.IAccountingScheme>();

        public IEnumerable<Sage.PL.Handel.Interfaces.DTO.FieldLookup> GetOrderKindLookup(int documentCharacterId) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public IEnumerable<Sage.PL.Handel.Interfaces.DTO.FieldLookup> GetSalesDocKindLookup(int documentCharacterId) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public IEnumerable<Sage.PL.Handel.Interfaces.DTO.FieldLookup> GetTagLookupByTagOwner(TagOwner.OwnerName owner, string tag) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }

    public class CatalogLookupRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.ICatalogLookupRepository
    {
        public IEnumerable<Sage.PL.HandelBusinessLayer.Entities.CatalogLookup> GetCatalogLookupById(int rootId) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }

    public class DocumentsTypesDescriptionsRepository : global::Sage.PL.Handel.Interfaces.Repositories.IDocumentsTypesDescriptionsRepository
    {
        public IQueryable<Sage.PL.HandelBusinessLayer.Entities.DocumentsTypesDescriptions> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public void SaveDocumentsTypesDescriptions(string description, char documentType)
        {
        }
    }

    public class ContractorPostOfficeAddressesRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IContractorPostOfficeAddressesRepository
    {
        public IQueryable<Sage.PL.HandelBusinessLayer.Entities.ContractorPostOfficeAddresses> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }

    public class OrderRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IOrderRepository
    {
        private readonly global::System.Collections.Generic.Dictionary<int, global::Sage.PL.HandelBusinessLayer.Entities.OrderDocument> items = new global::System.Collections.Generic.Dictionary<int, global::Sage.PL.HandelBusinessLayer.Entities.OrderDocument>();

        public global::Sage.PL.HandelBusinessLayer.Entities.OrderDocument GetOrderById(int id) => items.TryGetValue(id, out var item) ? item : null;

        public short GetOrderStateById(int id) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
        public global::Sage.PL.HandelBusinessLayer.Entities.OrderDocument GetOrderWithoutPosById(int id) => GetOrderById(id);
    }

    public class ForeignOrderRepository : global::Sage.PL.Handel.Interfaces.Repositories.Orders.IForeignOrderRepository
    {
        private readonly global::System.Collections.Generic.Dictionary<int, global::Sage.PL.Handel.Interfaces.DBO.Documents.ForeignOrderDBO> items = new global::System.Collections.Generic.Dictionary<int, global::Sage.PL.Handel.Interfaces.DBO.Documents.ForeignOrderDBO>();

        public global::Sage.PL.Handel.Interfaces.DBO.Documents.ForeignOrderDBO Get(int id) => items.TryGetValue(id, out var item) ? item : null;

        public global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.Repositories.Orders.ForeignOrderRow> Rows { get; } = new global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.Repositories.Orders.ForeignOrderRow>();

        public global::System.Linq.IQueryable<global::Sage.PL.Handel.Interfaces.Repositories.Orders.ForeignOrderRow> GetQueryable(global::Sage.PL.Users.Interfaces.Services.WorkingContext context) => global::System.Linq.Queryable.AsQueryable(Rows);
    }

    public class SaleDocumentRepository : IRepositoryWithCatalogs<global::Sage.PL.Handel.BusinessLayer.DTO.SaleDocumentListDto>, global::Sage.PL.Handel.Interfaces.Repositories.Sales.ISaleDocumentRepository
    {
        /// <summary>The issue date of the newest sale document; none is stored here.</summary>
        public global::System.DateTime? GetLatestDocumentIssueDate() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.Repositories.Sales.SaleDocumentRow> Rows { get; } = new global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.Repositories.Sales.SaleDocumentRow>();

        public global::System.Linq.IQueryable<global::Sage.PL.Handel.Interfaces.Repositories.Sales.SaleDocumentRow> GetQueryable(global::Sage.PL.Users.Interfaces.Services.WorkingContext context) => global::System.Linq.Queryable.AsQueryable(Rows);

        private readonly global::System.Collections.Generic.Dictionary<int, global::Sage.PL.Handel.Core.Interfaces.Services.Sale.SaleDocumentDBO> documents = new global::System.Collections.Generic.Dictionary<int, global::Sage.PL.Handel.Core.Interfaces.Services.Sale.SaleDocumentDBO>();

        public global::Sage.PL.Handel.Core.Interfaces.Services.Sale.SaleDocumentDBO Get(int id) => documents.TryGetValue(id, out var document) ? document : null;

        public int GetConnectedDueDocumentId(int saleDocumentId) => 0;

        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.Handel.Interfaces.DTO.Sale.ISalePositionSettlementDTO> GetCartPositionReservations(global::System.Guid positionGuid) =>
            new global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.DTO.Sale.ISalePositionSettlementDTO>();

        public global::Sage.PL.Handel.BusinessLayer.DTO.SaleDocumentNew GetSaleDocumentNewById(int id) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public decimal GetDocumentAmountToPay(int id) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public decimal? GetDocumentPaymentsSum(int id) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public Sage.PL.Handel.Core.Interfaces.Services.Sale.SaleDocumentDBO GetSaleDocumentCurrentData(int id) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }

    public class SalePositionRepository : global::Sage.PL.Handel.Interfaces.Repositories.Sales.ISalePositionRepository
    {
    }

    public class WaybillsRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IWaybillsRepository
    {
    }

    public class InventoryRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Inventories.IInventoryRepository
    {
        private readonly global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.Inventory> inventories = new global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.Inventory>();

        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.HandelBusinessLayer.Entities.Inventory> GetAll() => inventories;

        public IEnumerable<Sage.PL.HandelBusinessLayer.Entities.Inventory> GetAllUserInventories(int userId) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }

    public class InventorySettlementsRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Inventories.IInventorySettlementsRepository
    {
    }

    public class DepartmentRepository : global::Sage.PL.Handel.Interfaces.Repositories.Departments.IDepartmentRepository
    {
        private readonly global::System.Collections.Generic.Dictionary<int, global::Sage.PL.Handel.BusinessLayer.Entities.Department> items = new global::System.Collections.Generic.Dictionary<int, global::Sage.PL.Handel.BusinessLayer.Entities.Department>();

        public global::Sage.PL.Handel.BusinessLayer.Entities.Department GetById(int id) => items.TryGetValue(id, out var item) ? item : null;

        public IEnumerable<Sage.PL.Handel.BusinessLayer.Entities.Department> GetAllUserDepartments(int userId) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }

    public class InventoryDocumentsRepository : global::Sage.PL.Handel.Interfaces.Repositories.Inventories.IInventoryDocumentsRepository, IRepositoryWithCatalogs<global::Sage.PL.Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>
    {
        public global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentRow> Rows { get; } = new global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentRow>();

        public global::System.Linq.IQueryable<global::Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentRow> GetQueryable(global::Sage.PL.Users.Interfaces.Services.WorkingContext context) => global::System.Linq.Queryable.AsQueryable(Rows);
    }

    public class ContractorRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IContractorRepository, IRepositoryWithCatalogs<global::Sage.PL.Subjects.Interfaces.Contractors.DTO.ContractorsCardIndexDTO>, global::Sage.PL.HandelBusinessLayer.Interfaces.Navigators.IContractorsNavigator
    {
        private readonly global::System.Collections.Generic.Dictionary<int, global::Sage.PL.HandelBusinessLayer.Entities.Contractor> contractors = new global::System.Collections.Generic.Dictionary<int, global::Sage.PL.HandelBusinessLayer.Entities.Contractor>();

        public global::Sage.PL.HandelBusinessLayer.Entities.Contractor NewContractor() => new global::Sage.PL.HandelBusinessLayer.Entities.Contractor();

        public global::Sage.PL.HandelBusinessLayer.Entities.Contractor GetContractor(int contractorId) =>
            contractors.TryGetValue(contractorId, out var contractor) ? contractor : null;

        /// <summary>The length of the symbol column.</summary>
        public int MaxLengthShortcut() => 40;

        public void Save(global::Sage.PL.HandelBusinessLayer.Entities.Contractor contractor)
        {
            if (contractor.Id <= 0)
                contractor.Id = contractors.Count + 1;
            contractors[contractor.Id] = contractor;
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
        public Sage.PL.HandelBusinessLayer.Entities.BankAccount GetById(int id) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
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
        private readonly global::System.Collections.Generic.Dictionary<string, string> settings = new global::System.Collections.Generic.Dictionary<string, string>();

        public void ReadSettings(string key, out string value) => settings.TryGetValue(key, out value);
    }

    public class DocumentTypePermissionRepository : global::Sage.PL.Handel.Core.Interfaces.Services.Documents.IDocumentTypePermissionRepository
    {
    }

    public class ContractorGroupPermissionRepository : global::Sage.PL.Handel.Interfaces.Repositories.IContractorGroupPermissionRepository
    {
        public bool HasPermission(int? contractorId) => throw new global::System.NotSupportedException("Uprawnienia do grup kontrahentów czyta serwer SQL");
    }
}

namespace Sage.PL.Handel.Dal.Repositories
{
    public class InventoryStateRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Inventories.IInventoryStateRepository
    {
    }

    public class SellingPriceTypesRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Products.ISellingPriceTypesRepository, global::Sage.PL.HandelBusinessLayer.Interfaces.Navigators.ISellingPriceTypesNavigator
    {
        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.HandelBusinessLayer.Entities.Prices.SellingPriceType> GetActiveSellingPriceTypes() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }
}
