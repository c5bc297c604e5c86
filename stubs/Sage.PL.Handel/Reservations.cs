// Stand-in for the suite's reservations and inventory settlements (Sage.PL.Forte.Handel.Reservations.Services, Sage.PL.Handel.ApplicationLayer.Services): product reservations and stock kept as rows of the company database.
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.Handel.Interfaces.DTO.InventoryDocuments;
using Sage.PL.HandelBusinessLayer.Entities.Inventories;
using static Sage.PL.Common.CompanyDatabase;

namespace Sage.PL.HandelBusinessLayer.Entities.Inventories
{
    /// <summary>A reservation of a product in an inventory for a document's position: temporary (the open editor's cart) or permanent (the saved document's).</summary>
    public class ProductReservation
    {
        public int ProductId { get; set; }
        public int InventoryId { get; set; }
        public decimal Quantity { get; set; }
        public int TableId { get; set; }
        public int DocumentId { get; set; }
        public Guid DocumentGuid { get; set; }
        public Guid PositionGuid { get; set; }
        public bool IsTemporary { get; set; }
        public int? ContractorId { get; set; }
        public DateTime? IssueDate { get; set; }
    }
}

namespace Sage.PL.Forte.Handel.Reservations.Services
{
    using Sage.PL.Handel.Interfaces.Services.Reservations;

    /// <summary>The product reservations of the documents; the inventory state is the stock of the deliveries (rows `(ProductId, WarehouseDeliveryDTO)`) less what is reserved.</summary>
    public class ProductReservationService : IProductReservationService
    {
        internal static List<ProductReservation> Reservations => Table<ProductReservation>();

        /// <summary>The stock of a product in an inventory (all inventories when null) and what of it is not reserved.</summary>
        internal static void GetStock(int productId, int? inventoryId, out decimal amountInStore, out decimal amountToSale)
        {
            amountInStore = Table<(int ProductId, WarehouseDeliveryDTO Delivery)>()
                .Where(r => r.ProductId == productId && (inventoryId == null || r.Delivery.InventoryId == inventoryId)).Sum(r => r.Delivery.StockQuantity);
            amountToSale = amountInStore - Reservations
                .Where(r => r.ProductId == productId && (inventoryId == null || r.InventoryId == inventoryId)).Sum(r => r.Quantity);
        }

        public void DeleteTemporaryProductReservationsForDocument(Guid documentGuid) =>
            Reservations.RemoveAll(r => r.IsTemporary && r.DocumentGuid == documentGuid);

        /// <summary>The rows are in memory: they are deleted at once.</summary>
        public void DeleteTemporaryProductReservationsForDocumentAsync(Guid documentGuid) =>
            DeleteTemporaryProductReservationsForDocument(documentGuid);

        public void UpdateContractorAndIssueDateForPermanentReservationsForDocument(int tableId, int documentId, int? contractorId, DateTime? issueDate)
        {
            foreach (var reservation in Reservations.Where(r => !r.IsTemporary && r.TableId == tableId && r.DocumentId == documentId))
            {
                reservation.ContractorId = contractorId;
                reservation.IssueDate = issueDate;
            }
        }

        /// <summary>The reservations of the document's guid belong to the saved document and take its contractor.</summary>
        public void UpdateContractorForProductReservationsForDocument(int tableId, int documentId, Guid documentGuid, int? contractorId)
        {
            foreach (var reservation in Reservations.Where(r => r.DocumentGuid == documentGuid || (r.TableId == tableId && r.DocumentId == documentId)))
            {
                reservation.TableId = tableId;
                reservation.DocumentId = documentId;
                reservation.ContractorId = contractorId;
            }
        }

        /// <summary>The document's temporary reservations become permanent: each is added to the permanent one of its position and inventory, or becomes that one.</summary>
        public void MergeProductReservationsForDocument(int tableId, int documentId)
        {
            var reservations = Reservations;
            foreach (var temporary in reservations.Where(r => r.IsTemporary && r.TableId == tableId && r.DocumentId == documentId).ToList())
            {
                var permanent = reservations.FirstOrDefault(r => !r.IsTemporary && r.TableId == tableId && r.DocumentId == documentId
                    && r.PositionGuid == temporary.PositionGuid && r.InventoryId == temporary.InventoryId);
                if (permanent == null)
                {
                    temporary.IsTemporary = false;
                    continue;
                }
                permanent.Quantity += temporary.Quantity;
                reservations.Remove(temporary);
            }
        }

        public InventoryState GetInventoryState(int productId, int inventoryId)
        {
            GetStock(productId, inventoryId, out var amountInStore, out var amountToSale);
            return new InventoryState { AmountInStore = amountInStore, AmountToSale = amountToSale };
        }

        public void GetTotalInventoryState(int productId, out decimal amountInStore, out decimal amountToSale) =>
            GetStock(productId, null, out amountInStore, out amountToSale);
    }

    /// <summary>The reservations of the document that an editor holds (its positions grid's manager); the document is the editor, read by its `Guid`.</summary>
    public class DocumentReservationManager : IDocumentReservationManager
    {
        private readonly IProductReservationService productReservationService;

        public DocumentReservationManager(IProductReservationService productReservationService)
        {
            this.productReservationService = productReservationService;
        }

        private static IEnumerable<ProductReservation> OfDocument(object document)
        {
            Guid documentGuid = ((dynamic)document).Guid;
            return ProductReservationService.Reservations.Where(r => r.DocumentGuid == documentGuid);
        }

        /// <summary>The removed positions' reservations in the cart are released; the saved document's ones go when it is saved.</summary>
        public void RemoveReservations(IEnumerable<IProductReservationContext> positions)
        {
            var guids = positions.Select(p => p.Guid).ToList();
            ProductReservationService.Reservations.RemoveAll(r => r.IsTemporary && guids.Contains(r.PositionGuid));
        }

        public void GetPositionReservationInventoryId(int documentId, Guid documentGuid, int positionId, Guid positionGuid, ref int inventoryId)
        {
            var reservation = ProductReservationService.Reservations.FirstOrDefault(r => r.PositionGuid == positionGuid);
            if (reservation != null)
                inventoryId = reservation.InventoryId;
        }

        public void UpdateDocumentIssueDate(object document)
        {
            DateTime? issueDate = ((dynamic)document).IssueDate;
            foreach (var reservation in OfDocument(document))
                reservation.IssueDate = issueDate;
        }

        public void UpdateContractor(object document, int? contractorId)
        {
            foreach (var reservation in OfDocument(document))
                reservation.ContractorId = contractorId;
        }

        /// <summary>The editor's cart is the document's temporary reservations.</summary>
        public void CleanupReservationCart(object document) =>
            productReservationService.DeleteTemporaryProductReservationsForDocument((Guid)((dynamic)document).Guid);

        /// <summary>Only the editors call it, as they start (WPF); the rows keep no session whose end would leave a cart lost, and an editor's own cart is emptied by <see cref="CleanupReservationCart"/>.</summary>
        public void CleanupLostReservationsAsync()
        {
        }
    }
}

namespace Sage.PL.Handel.ApplicationLayer.Services
{
    using Sage.PL.Forte.Handel.Reservations.Services;

    /// <summary>The stock of a product from its deliveries (rows `(ProductId, WarehouseDeliveryDTO)` of the company database).</summary>
    public class InventorySettlementsService : global::Sage.PL.Handel.Core.Interfaces.Services.Inventories.IInventorySettlementsService
    {
        /// <summary>The quantity in stock and, as `value`, the quantity free to sell (the stock less what is reserved), which the position-properties dialog shows as available.</summary>
        public void GetInventoryState(int productId, int inventoryId, out decimal quantity, out decimal value) =>
            ProductReservationService.GetStock(productId, inventoryId, out quantity, out value);

        public void GetTotalInventoryState(int productId, out decimal quantity, out decimal value) =>
            ProductReservationService.GetStock(productId, null, out quantity, out value);

        public IList<WarehouseDeliveryDTO> LoadProductDeliveriesFromInventory(int productId, int inventoryId) =>
            Table<(int ProductId, WarehouseDeliveryDTO Delivery)>().Where(r => r.ProductId == productId && r.Delivery.InventoryId == inventoryId).Select(r => r.Delivery).ToList();
    }
}
