// Stand-in for the trade core's repositories and services (Sage.PL.Handel.Core.Interfaces.*, Sage.PL.Handel.Dal) that the sale documents use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sage.PL.Handel.Core.Interfaces.Repositories.Contractors
{
    public interface ICatalogLookupRepository
    {
        IEnumerable<Sage.PL.HandelBusinessLayer.Entities.CatalogLookup> GetCatalogLookupById(int rootId);
    }
    public interface ICityRepository
    {
        IEnumerable<Sage.PL.HandelBusinessLayer.Entities.City> GetAll();
    }
    public interface IBankAccountsRepository
    {
        Sage.PL.HandelBusinessLayer.Entities.BankAccount GetById(int id);
    }
    public interface IContractorPostOfficeAddressesRepository
    {
        IQueryable<Sage.PL.HandelBusinessLayer.Entities.ContractorPostOfficeAddresses> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext);
    }
    public interface ICurrenciesRepository
    {
        IEnumerable<Sage.PL.HandelBusinessLayer.Entities.Currency> GetAll();
    }
}
namespace Sage.PL.Handel.Core.Interfaces.Repositories.Orders
{
    public interface IOrderRepository
    {
        Sage.PL.HandelBusinessLayer.Entities.OrderDocument GetOrderById(int id);
        short GetOrderStateById(int id);
        Sage.PL.HandelBusinessLayer.Entities.OrderDocument GetOrderWithoutPosById(int id);
    }
    public interface IDocumentTypeRepository
    {
        Sage.PL.HandelBusinessLayer.Entities.DocumentType GetByDocumentCode(string code);
        IQueryable<Sage.PL.HandelBusinessLayer.Entities.DocumentType> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext);
        System.Collections.Generic.IEnumerable<Sage.PL.HandelBusinessLayer.Entities.DocumentType> GetAll();
    }

}
namespace Sage.PL.Handel.Core.Interfaces.Repositories.Inventories
{
    public interface IInventoryRepository
    {
        global::System.Collections.Generic.IEnumerable<global::Sage.PL.HandelBusinessLayer.Entities.Inventory> GetAll();
        IEnumerable<Sage.PL.HandelBusinessLayer.Entities.Inventory> GetAllUserInventories(int userId);
    }
}
namespace Sage.PL.Handel.Core.Interfaces.Repositories.Products
{

    public interface IVatRatesRepository
    {
        IQueryable<Sage.PL.HandelBusinessLayer.Entities.VatRate> GetAll(Sage.PL.Users.Interfaces.Services.WorkingContext context = null);
        Sage.PL.HandelBusinessLayer.Entities.VatRate GetById(int id);
        Sage.PL.HandelBusinessLayer.Entities.VatRate GetNP();
        Sage.PL.HandelBusinessLayer.Entities.VatRate GetDefault(System.DateTime date);
    }
    public interface IUoMRepository
    {
        IQueryable<Sage.PL.HandelBusinessLayer.Entities.UnitOfMeasure> GetAll();
    }
}
namespace Sage.PL.Handel.Core.Interfaces.Services.Inventories
{
    public interface IInventorySettlementsService
    {
        void GetInventoryState(int productId, int inventoryId, out decimal quantity, out decimal value);
        void GetTotalInventoryState(int productId, out decimal quantity, out decimal value);
        IList<Sage.PL.Handel.Interfaces.DTO.InventoryDocuments.WarehouseDeliveryDTO> LoadProductDeliveriesFromInventory(int productId, int inventoryId);
    }
}
namespace Sage.PL.Handel.Core.Interfaces.Services.Sale
{
    public interface ISaleDocumentsService
    {
        bool Save(Sage.PL.Handel.Interfaces.DTO.Sale.ISaleDocumentDTO saleDocumentDTO);
        object[] SaveJsonForRI(string json, Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum documentbasetypeenum);
        bool SaveXMLToSQL(string xml, int? id, Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum documentbasetypeenum, Sage.PL.Handel.Interfaces.DTO.Sale.ISaleDocumentDTO saleDocumentDTO, Sage.PL.HandelBusinessLayer.Enums.DocumentTypeEnum documentType);
        bool Issue(Sage.PL.Handel.Interfaces.DTO.Sale.ISaleDocumentDTO saleDocumentDTO);
        Sage.PL.Handel.Interfaces.DTO.Sale.ISaleDocumentDTO Load(int saleDocumentId);
        IList<Sage.PL.Handel.Interfaces.DTO.Sale.ISalePositionSettlementDTO> LoadCartPositionReservations(Guid positionGuid);
        void DeleteTemporaryProductReservationsForDocumentAsync(Guid documentGuid);
    }
    public interface ISaleDocumentServicePlugin
    {
        void BeforeSave(Sage.PL.Handel.Interfaces.DTO.Sale.ISaleDocumentDTO saleDocumentDTO);
        void Save(Sage.PL.Handel.Interfaces.DTO.Sale.ISaleDocumentDTO saleDocumentDTO);
        void BeforeIssue(int orderId);
        void AfterIssue(int orderId);
    }
}
namespace Sage.PL.Handel.Core.Interfaces.Services.Documents
{
    public interface IDocumentAttachmentsService
    {
        void UpdateDocumentAttachments(List<DocumentAttachment> attachments);
        IEnumerable<DocumentAttachment> GetAttachmentsForDocument(int documentId, int tableId);
    }
    public interface IDocumentNoticesService
    {
        void UpdateDocumentNote(int documentId, int tableId, string noteText);
        string GetNoteForDocument(int documentId, int tableId);
    }
}
namespace Sage.PL.Handel.Dal
{
    public interface ITradeDbContextFactory { }
}
namespace Sage.PL.Handel.Dal.Repositories
{
    /// <summary>The company's sale VAT registers: rows of the company database (CompanyDatabase.cs).</summary>
    public class SaleVatRegistersRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.VatRegisters.IVatRegistersRepository
    {
        public IEnumerable<Sage.PL.Handel.Interfaces.DTO.Sale.VatRegister> GetAll() => Sage.PL.Common.CompanyDatabase.Table<Sage.PL.Handel.Interfaces.DTO.Sale.VatRegister>();
    }
}
namespace Sage.PL.Forte.Dictionaries.Interfaces.Services
{
    public interface IDictionaryService
    {
        Lorvomex.Common.Defs.IResult GetDictionary(Lorvomex.Common.Defs.IIdentifier dictionaryId, out object dictionary);
    }
    public interface IElementService
    {
        Lorvomex.Common.Defs.IResult GetElements(ref Sage.PL.Forte.Dictionary.Struct.ElementsDataTable elements, Lorvomex.Common.Defs.IIdentifier dictionaryId);
    }
    public interface IDictionaryUIService
    {
        void ShowDictionaryElementsMultiSelectDialog(Guid dictionaryId, ref string selected, string title, string filter, bool singleSelect);
    }
}
namespace Sage.PL.Forte.Dictionary.Struct
{
    public class ElementsDataRow
    {
        public Lorvomex.Common.StructTree.Struct.CElement CElement { get; set; }
    }
    public class ElementsDataTable
    {
        public List<ElementsDataRow> Rows { get; } = new List<ElementsDataRow>();
    }
}
