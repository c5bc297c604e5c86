/*
 * Backs the properties view of one sale-document position, where the VAT register, accounting
 * pattern, reservation type and dictionary element are edited and the position's quantity is
 * settled against warehouse deliveries and inventory documents. LoadViewModelDataFromDTO must run
 * first, once the injected PositionsViewModel is set. It copies the DTO, sorts the existing
 * settlements and routes each one into the shared Positions, PositionsDeliveries and
 * PositionsInventoryDocuments collections or into QuantityReservationSettlement. When the position
 * is editable, it also adds empty rows for other deliveries that have stock and spreads the
 * position quantity over the delivery rows. SaveViewModelDataToDTO writes the edited fields back
 * and rebuilds the settlements from the delivery rows alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Common.Application;
using Lorvomex.Common.Defs;
using System.Collections.ObjectModel;
using Lorvomex.Common.Dictionaries;
using Sage.PL.Forte.Dictionaries.Interfaces.Services;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.HandelBusinessLayer.Enums;
using Sage.PL.Handel.BusinessLayer.Services;
using Lorvomex.Common.Defs.Errors;
using Sage.PL.Common.Interfaces;
using System.Collections;
using Sage.PL.Wpf.Core.ViewModel;
using Sage.PL.Handel.BusinessLayer.Enums;
using Microsoft.Practices.Unity;
using Sage.PL.Users.Interfaces.Services;
using Lorvomex.Common.StructTree.Struct;
using Sage.PL.Forte.Dictionary.Struct;
using Sage.PL.Handel.BusinessLayer.Entities;
using Sage.PL.Handel.Interfaces.DTO.InventoryDocuments;
using System.Dynamic;
using Sage.PL.Handel.Core.Interfaces.Services.Inventories;
using Sage.PL.Handel.Dal.Repositories;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Entities.CDNForteConfig;
using Sage.PL.Handel.Interfaces.Services.Reservations;
using Sage.PL.Handel.Reservations.ApplicationLayer.Messages;

namespace Sage.PL.SaleDocuments.ApplicationLayer.ViewModels.Documents
{
    /// <summary>
    /// The derived flags at the end of the class read the collections of PositionsViewModel and
    /// QuantityReservationSettlement, so they only give meaningful results after a load has filled
    /// them.
    /// </summary>
    public class SaleDocumentPositionPropertiesMasterViewModel : DirtyCheckViewModel
    {
        #region Klasy pomocnicze

        /// <summary>
        /// Pairs a reservation type with its display text so that a picker can bind to
        /// ReservationTypesSource.
        /// </summary>
        public class ReservationTypeItem
        {
            public ReservationType Type { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// One element of the dictionary loaded in the constructor, which lists these elements
        /// sorted by Shortcut.
        /// </summary>
        public class ProductGroupDictionaryElementType
        {
            public string Shortcut { get; set; }
            public string Title { get; set; }
        }

        #endregion

        #region Pola wewnętrzne

        private WorkingContext workingContext = new WorkingContext();
        /// <summary>
        /// Starts as true and is replaced by the DTO flag during a load. While it is true, the load
        /// skips adding spare deliveries and redistributing quantities.
        /// </summary>
        private bool isReadOnly = true;

        private readonly IFieldLookupRepository fieldLookupRepository;
        private readonly IDictionaryService dictionaryService;
        private readonly IElementService elementService;

        /// <summary>
        /// Fixed list of three entries; their order here is the order offered to the user, and each
        /// name comes from GetDescription.
        /// </summary>
        private readonly List<ReservationTypeItem> reservationTypesSource = new List<ReservationTypeItem>
                { new ReservationTypeItem{ Type = ReservationType.NoReservation, Name = ReservationType.NoReservation.GetDescription() },
                  new ReservationTypeItem{ Type = ReservationType.QuantityReservation, Name = ReservationType.QuantityReservation.GetDescription() },
                  new ReservationTypeItem{ Type = ReservationType.DocumentReservation, Name = ReservationType.DocumentReservation.GetDescription() },
                };

        private int? vatRegister;
        private string accountingPattern;
        private string productGroupDictionaryElement;
        private ReservationType reservationType = ReservationType.NoReservation;
        /// <summary>
        /// Changed only by LoadViewModelDataFromDTO. FIFO sorts deliveries oldest first, and any
        /// other method sorts them newest first.
        /// </summary>
        private ProductSaleMethod settlementMethod = ProductSaleMethod.FIFO;
        private IList<ISalePositionSettlementDTO> salePositionSettlements;
        private SaleDocumentPositionPropertiesPositionsViewModel positionsViewModel;
        private ObservableCollection<ProductGroupDictionaryElementType> productGroupDictionaryElements;

        /// <summary>
        /// The single row for a quantitative reservation. It is never added to the Positions
        /// collections, and it is set either from an existing settlement or from a new row when the
        /// load finds none.
        /// </summary>
        public SaleDocumentPositionPropertiesPositionViewModel QuantityReservationSettlement;

        #endregion

        #region Pola publiczne

        public WorkingContext WorkingContext
        {
            get { return workingContext; }
        }

        public int? VatRegister
        {
            get { return vatRegister; }
            set
            {
                if (vatRegister != value)
                {
                    vatRegister = value;
                    OnPropertyChanged("VatRegister");
                }
            }
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
            protected set
            {
                if (isReadOnly != value)
                {
                    isReadOnly = value;
                    OnPropertyChanged("IsReadOnly");
                }
            }
        }

        public string AccountingPattern
        {
            get { return accountingPattern; }
            set
            {
                if (accountingPattern != value)
                {
                    accountingPattern = value;
                    OnPropertyChanged("AccountingPattern");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises the notification even when the value has not
        /// changed.
        /// </summary>
        public string ProductGroupDictionaryElement
        {
            get { return productGroupDictionaryElement; }
            set
            {
                productGroupDictionaryElement = value;
                OnPropertyChanged("ProductGroupDictionaryElement");
            }
        }

        /// <summary>
        /// Raises the three derived flags, which depend on the reservation type, instead of the
        /// property's own name.
        /// </summary>
        public ReservationType ReservationType
        {
            get { return reservationType; }
            set
            {
                if (reservationType != value)
                {
                    reservationType = value;
                    OnPropertyChanged("IsWorkingWithSettlementsDelivery");
                    OnPropertyChanged("IsWorkingWithSettlementsQuantitative");
                    OnPropertyChanged("IsWorkingWithSettlementsInventoryDocument");
                }
            }
        }

        /// <summary>
        /// Read-only to callers; the load writes the field directly.
        /// </summary>
        public ProductSaleMethod SettlementMethod
        {
            get { return settlementMethod; }
        }

        public IList<ISalePositionSettlementDTO> SalePositionSettlements
        {
            get { return salePositionSettlements; }
            set
            {
                if (salePositionSettlements != value)
                {
                    salePositionSettlements = value;
                    OnPropertyChanged("SalePositionSettlements");
                }
            }
        }

        /// <summary>
        /// Filled by Unity property injection. It must be set before LoadViewModelDataFromDTO,
        /// which initializes it and fills its collections.
        /// </summary>
        [Dependency]
        public SaleDocumentPositionPropertiesPositionsViewModel PositionsViewModel
        {
            get { return positionsViewModel; }
            set
            {
                if (positionsViewModel != value)
                {
                    positionsViewModel = value;
                    OnPropertyChanged("PositionsViewModel");
                }
            }
        }

        public IList<ReservationTypeItem> ReservationTypesSource
        {
            get { return reservationTypesSource; }
        }

        public ObservableCollection<ProductGroupDictionaryElementType> ProductGroupDictionaryElements
        {
            get => productGroupDictionaryElements;
            set
            {
                productGroupDictionaryElements = value;
                OnPropertyChanged("ProductGroupDictionaryElements");
            }
        }

        [Dependency]
        public IInventorySettlementsService InventorySettlementsService { get; set; }

        [Dependency]
        public IPermissionsManager PermissionManager { get; set; }

        [Dependency]
        public IShowMessage ShowMessageService { get; set; }

        [Dependency]
        public SaleVatRegistersRepository saleVatRegistersRepository { get; set; }

        [Dependency]
        public IProductReservationService ReservationService { get; set; }

        /// <summary>
        /// Queries the repository again on every read, and nothing is cached.
        /// </summary>
        public IEnumerable<VatRegister> SaleVatRegistersSource
        {
            get { return saleVatRegistersRepository.GetAll(); }
        }

        public bool IsIssued { get; private set; }

        public bool CanChangeAccountingScheme { get; set; }

        public bool CanChangeReservationMode { get; set; }

        public decimal Price { get; private set; }

        public int? DocumentPositionId { get; private set; }

        public int SaleDocumentId { get; private set; }

        public DateTime? DocumentOperationDate { get; private set; }

        public int? ProductId { get; private set; }

        public string ProductCode { get; private set; }

        public string ProductDescription { get; private set; }

        public ProductType ProductType { get; private set; }

        public DocumentTypeEnum DocumentType { get; private set; }

        public DocumentBaseTypeEnum DocumentBaseType { get; private set; }

        public Guid Guid { get; private set; }

        public Guid DocumentGuid { get; private set; }

        public string PKWiU { get; private set; }

        public string UnitOfMeasurement { get; private set; }

        public string EvidenceUnitOfMeasurement { get; private set; }

        /// <summary>
        /// Used by the load to separate this warehouse's settlements from other warehouses'
        /// reservations and to choose which deliveries to offer. Save also copies it into every
        /// delivery.
        /// </summary>
        public int InventoryId { get; set; }

        public string InventoryCode { get; private set; }

        /// <summary>
        /// Rezerwacja w innych magazynach
        /// </summary>
        public decimal ReservationsInOtherInventoriesQuantity { get; set; }

        /// <summary>
        /// Dostępna ilość łączna we wszystkich magazynach
        /// </summary>
        public decimal AvaliableQuantityInAllInventories { get; set; }

        /// <summary>
        /// Queries the lookup on every read for the inventory-document owner, filtered by the
        /// current AccountingPattern, so a changed pattern gives a different list.
        /// </summary>
        public IEnumerable<IAccountingScheme> AccountingSchemeSource
        {
            get
            {
                return fieldLookupRepository.GetAccountingSchemeLookup
                        (AccountingSchemeOwner.AccountingSchemeOwnerName.InventoryDocument, AccountingPattern, null);
            }
        }

        /// <summary>
        /// Sums the free remainder of every row in Positions, which holds both delivery rows and
        /// inventory-document rows, and then adds the reservation row's availability. For example,
        /// rows with available 10 and quantity 4 and with available 5 and quantity 5 give 6 + 0 =
        /// 6, and a reservation row with 3 available brings the total to 9.
        /// </summary>
        public decimal AvailableQuantity
        {
            get
            {
                decimal availableQuantity = 0;
                foreach (var position in PositionsViewModel.Positions)
                {
                    availableQuantity += position.AvailableQuantity - position.Quantity;
                }

                if (QuantityReservationSettlement != null)
                    availableQuantity += QuantityReservationSettlement.AvailableQuantity;

                return availableQuantity;
            }
        }

        #endregion

        #region Konstruktory

        /// <summary>
        /// Keeps the three services and then fills ProductGroupDictionaryElements from a dictionary
        /// with a fixed identifier. If GetDictionary fails or returns no dictionary, the collection
        /// stays null.
        /// </summary>
        public SaleDocumentPositionPropertiesMasterViewModel(IFieldLookupRepository fieldLookupRepository,
                                                             IDictionaryService dictService,
                                                             IElementService elemService)
        {
            this.fieldLookupRepository = fieldLookupRepository;
            this.dictionaryService = dictService;
            this.elementService = elemService;

            var dictionaryId = new CIdentifier(new Guid("14196CC6-2477-40F2-9178-ED1B33232538"));
            if (dictionaryService.GetDictionary(dictionaryId,
               out var iDict).Success && iDict != null)
            {
                ProductGroupDictionaryElements =
                    GetDictionaryElements(dictionaryId);
            }
        }

        #endregion

        #region Metody prywatne

        /// <summary>
        /// Set only by LoadViewModelDataFromDTO and exposed read-only below. positionQuantity is
        /// the target total that UpdatePositionsQuantitites spreads over the delivery rows.
        /// </summary>
        decimal positionQuantity;
        bool isPositionNotEditable;

        public decimal PositionQuantity => positionQuantity;

        public bool IsPositionNotEditable => isPositionNotEditable;
        public decimal EvidencePositionQuantity { get; private set; }

        /// <summary>
        /// Fills an ElementsDataTable through the service's ref parameter and maps each row to a
        /// shortcut and title pair. It returns a new collection ordered by Shortcut, so the
        /// intermediate collection is not the one returned.
        /// </summary>
        private ObservableCollection<ProductGroupDictionaryElementType> GetDictionaryElements(CIdentifier dictionaryId)
        {

            var elementsDTO = new ElementsDataTable();
            var p = new ObservableCollection<ProductGroupDictionaryElementType>();
            elementService.GetElements(ref elementsDTO, dictionaryId);
            foreach (ElementsDataRow row in elementsDTO.Rows)
            {
                p.Add(new ProductGroupDictionaryElementType() { Shortcut = row.CElement.Shortcut, Title = row.CElement.Title });
            }

            return new ObservableCollection<ProductGroupDictionaryElementType>(p.OrderBy(x => x.Shortcut));
        }

        /// <summary>
        /// Initialize has to run before anything else, because every step below adds rows to
        /// PositionsViewModel's collections. The order of the later steps also matters: settlements
        /// are routed first, then the free deliveries are added, then the rows are re-sorted, and
        /// only after that are quantities redistributed.
        /// </summary>
        public void LoadViewModelDataFromDTO(SaleDocumentPositionPropertiesDto positionPropertiesDTO,
                                             bool canChangeAccountingScheme, bool canChangeReservationMode)
        {
            PositionsViewModel.Initialize(this);

            DocumentOperationDate = positionPropertiesDTO.DocumentOperationDate;
            IsReadOnly = positionPropertiesDTO.IsReadOnly;
            IsIssued = positionPropertiesDTO.IsIssued;
            DocumentPositionId = positionPropertiesDTO.Id;
            ProductId = positionPropertiesDTO.ProductId;
            ProductCode = positionPropertiesDTO.ProductCode;
            ProductDescription = positionPropertiesDTO.ProductDescription;
            ProductType = positionPropertiesDTO.ProductType;
            DocumentType = positionPropertiesDTO.DocumentType;
            DocumentBaseType = positionPropertiesDTO.DocumentBaseType;
            PKWiU = positionPropertiesDTO.PKWiU;
            UnitOfMeasurement = positionPropertiesDTO.UnitOfMeasurement;
            EvidenceUnitOfMeasurement = positionPropertiesDTO.EvidenceUnitOfMeasurement;
            Price = positionPropertiesDTO.Price;
            InventoryId = positionPropertiesDTO.InventoryId;
            InventoryCode = positionPropertiesDTO.InventoryCode;
            VatRegister = positionPropertiesDTO.VatRegister;
            CanChangeAccountingScheme = canChangeAccountingScheme;
            CanChangeReservationMode = canChangeReservationMode;
            AccountingPattern = positionPropertiesDTO.AccountingPattern;
            isPositionNotEditable = positionPropertiesDTO.IsPositionNotEditable;
            positionQuantity = positionPropertiesDTO.Quantity;
            settlementMethod = positionPropertiesDTO.SettlementMethod;
            Guid = positionPropertiesDTO.Guid;
            DocumentGuid = positionPropertiesDTO.DocumentGuid;
            // Assigned through the field, so no notification is raised here; the refresh of all
            // properties at the end covers it.
            salePositionSettlements = positionPropertiesDTO.SalePositionSettlements;
            // This setter already raises the derived flags, but at this point the rows are not
            // built yet, so the final refresh re-reads the flags.
            ReservationType = positionPropertiesDTO.ReservationType;
            // Both totals are reset because the steps below add to them, so a second load would
            // otherwise add to the values left from the first.
            ReservationsInOtherInventoriesQuantity = 0;
            AvaliableQuantityInAllInventories = 0;
            EvidencePositionQuantity = positionPropertiesDTO.EvidenceQuantity;
            ProductGroupDictionaryElement = positionPropertiesDTO.JPK_V7;
            

            // When the DTO carries no settlements, no rows are built from them, and
            // AvaliableQuantityInAllInventories stays 0.
            if (positionPropertiesDTO.SalePositionSettlements != null)
            {
                IOrderedEnumerable<ISalePositionSettlementDTO> sortedSettlements = null;

                // Sorting by document number first puts settlements with an empty document number,
                // which are delivery settlements, before inventory-document ones. Within each
                // group FIFO orders by delivery date and then Id, oldest first.
                if (settlementMethod == ProductSaleMethod.FIFO)
                {
                    sortedSettlements = from dto in positionPropertiesDTO.SalePositionSettlements
                                        orderby dto.InventoryDocumentNumber,
                                                dto.WarehouseDelivery.Date,
                                                dto.Id
                                        select dto;
                }
                else
                {
                    // The document-number key stays ascending while the date and Id keys are
                    // reversed. For example, deliveries dated 1 March and 5 March are listed as 5
                    // March first.
                    sortedSettlements = from dto in positionPropertiesDTO.SalePositionSettlements
                                        orderby dto.InventoryDocumentNumber,
                                                dto.WarehouseDelivery.Date descending,
                                                dto.Id descending
                                        select dto;
                }

                // The cast assumes every item is a SalePositionSettlementDTO; any other
                // implementation throws InvalidCastException here.
                foreach (SalePositionSettlementDTO salePositionSettlementDTO in sortedSettlements)
                {
                    bool inventoryDocumentIsEmpty = String.IsNullOrEmpty(salePositionSettlementDTO.InventoryDocumentNumber);

                    // A delivery settlement from another warehouse gets no row and only adds to
                    // ReservationsInOtherInventoriesQuantity. For example, two such settlements of
                    // 2 and 3 give 5, which alone makes IsWorkingWithSettlementsQuantitative true
                    // for a quantity reservation.
                    if (inventoryDocumentIsEmpty 
                        && salePositionSettlementDTO.WarehouseDelivery.InventoryId != InventoryId)
                    {
                        ReservationsInOtherInventoriesQuantity += salePositionSettlementDTO.Quantity;
                        continue;
                    }
                    // For inventory-document settlements, the date and name come from the
                    // settlement's operation date and document number instead of from the
                    // delivery, so the row shows the document.
                    SaleDocumentPositionPropertiesPositionViewModel newRow = new SaleDocumentPositionPropertiesPositionViewModel
                    {
                        MasterViewModel = this,
                        Id = salePositionSettlementDTO.Id,
                        SalePositionId = salePositionSettlementDTO.SalePositionId,
                        OperationDate = salePositionSettlementDTO.OperationDate,
                        Delivery_Id = salePositionSettlementDTO.WarehouseDelivery.Id,
                        Delivery_Guid = salePositionSettlementDTO.WarehouseDelivery.Guid,
                        Delivery_IsExhausted = salePositionSettlementDTO.WarehouseDelivery.IsExhausted,
                        Delivery_IsIssued = salePositionSettlementDTO.WarehouseDelivery.IsIssued,
                        Delivery_StockQuantity = salePositionSettlementDTO.WarehouseDelivery.StockQuantity,
                        Delivery_StockValue = salePositionSettlementDTO.WarehouseDelivery.StockValue,
                        Delivery_Date = inventoryDocumentIsEmpty ? salePositionSettlementDTO.WarehouseDelivery.Date : salePositionSettlementDTO.OperationDate,
                        Delivery_Name = inventoryDocumentIsEmpty ? salePositionSettlementDTO.WarehouseDelivery.Name : salePositionSettlementDTO.InventoryDocumentNumber,
                        Delivery_AvailableQuantity = salePositionSettlementDTO.WarehouseDelivery.AvailableQuantity,
                        Delivery_AvailableValue = salePositionSettlementDTO.WarehouseDelivery.AvailableValue,
                        Delivery_IsQuantitativeReservation = salePositionSettlementDTO.WarehouseDelivery.IsQuantitativeReservation,
                        Delivery_Price = salePositionSettlementDTO.WarehouseDelivery.Price,
                        InventoryDocumentNumber = salePositionSettlementDTO.InventoryDocumentNumber,
                        InventoryId = salePositionSettlementDTO.InventoryId,
                        OriginalQuantity = salePositionSettlementDTO.OriginalQuantity,
                        OriginalValue = salePositionSettlementDTO.OriginalValue
                    };

                    // The quantity and value are passed through InitQuantityAndValue rather than
                    // through the initializer.
                    newRow.InitQuantityAndValue(salePositionSettlementDTO.Quantity, salePositionSettlementDTO.Value);

                    // This test compares with an empty string, so a settlement with a null
                    // document number takes the else branch. When several settlements match, the
                    // last one processed becomes the reservation row.
                    if (salePositionSettlementDTO.InventoryDocumentNumber == "" && salePositionSettlementDTO.WarehouseDelivery.IsQuantitativeReservation)
                    {
                        QuantityReservationSettlement = newRow;

                        decimal qty, val;
                        // The stock figures are refreshed only when there is a product and a
                        // positive warehouse id. The second output of GetInventoryState goes to
                        // Delivery_AvailableQuantity and the first to Delivery_StockQuantity.
                        if (ProductId.HasValue && QuantityReservationSettlement.InventoryId > 0)
                        {
                            InventorySettlementsService.GetInventoryState(ProductId.Value, QuantityReservationSettlement.InventoryId, out qty, out val);
                            newRow.Delivery_AvailableQuantity = val;
                            newRow.Delivery_StockQuantity = qty;

                            QuantityReservationSettlement.Delivery_AvailableQuantity = val;
                            QuantityReservationSettlement.Delivery_StockQuantity = qty;
                        }
                    }
                    else
                    {
                        PositionsViewModel.AssignAdditionalValuesToPosition(salePositionSettlementDTO.WarehouseDelivery.DynamicFields, newRow);

                        // When a row with the same settlement Id is already in Positions, its
                        // quantity grows by this row's quantity and it takes this row's
                        // availability, and the new row is still added as well.
                        var sourcePosition = PositionsViewModel.Positions.FirstOrDefault(p => p.Id == newRow.Id);
                        if (sourcePosition != null)
                        {
                            sourcePosition.Quantity += newRow.Quantity;
                            sourcePosition.Delivery_AvailableQuantity = newRow.Delivery_AvailableQuantity;
                        }
                        PositionsViewModel.Positions.Add(newRow);
                        // Delivery rows are merged by Delivery_Id. For example, two settlements of
                        // 2 and 3 on the same delivery leave one delivery row with quantity 5,
                        // while Positions holds both rows.
                        if (String.IsNullOrEmpty(newRow.InventoryDocumentNumber))
                        {
                            var existing = PositionsViewModel.PositionsDeliveries.FirstOrDefault(p => p.Delivery_Id == newRow.Delivery_Id);
                            if (existing != null)
                            {
                                existing.Quantity += newRow.Quantity;
                                existing.Delivery_AvailableQuantity = newRow.Delivery_AvailableQuantity;
                            }
                            else
                            {
                                PositionsViewModel.PositionsDeliveries.Add(newRow);
                            }
                        }
                        else
                        {
                            // Only the first row for each document number enters
                            // PositionsInventoryDocuments, and later rows with that number are
                            // kept only in Positions, without adding their quantity.
                            if (PositionsViewModel.PositionsInventoryDocuments.FirstOrDefault(p => p.InventoryDocumentNumber == newRow.InventoryDocumentNumber) == null)
                                PositionsViewModel.PositionsInventoryDocuments.Add(newRow);
                        }
                    }
                }
                // The second output of GetTotalInventoryState is what reaches
                // AvaliableQuantityInAllInventories. Without a product both totals stay 0.
                decimal qtySum = 0;
                decimal valSum = 0;
                if (ProductId.HasValue)
                {
                    InventorySettlementsService.GetTotalInventoryState(ProductId.Value, out qtySum, out valSum);
                }

                AvaliableQuantityInAllInventories = valSum;
            }

            // Only an editable position is offered the product's other deliveries from the current
            // warehouse; without a product the list is empty.
            if (IsReadOnly == false)
            {
                IList<WarehouseDeliveryDTO> allDeliveries = ProductId.HasValue
                    ? InventorySettlementsService.LoadProductDeliveriesFromInventory(ProductId.Value, InventoryId)
                    : new List<WarehouseDeliveryDTO>();

                IOrderedEnumerable<WarehouseDeliveryDTO> sortedDeliveries;

                if (settlementMethod == ProductSaleMethod.FIFO)
                {
                    sortedDeliveries =
                        from delivery in allDeliveries
                        orderby delivery.Date, delivery.Id
                        select delivery;
                }
                else
                {
                    sortedDeliveries =
                        from delivery in allDeliveries
                        orderby delivery.Date descending, delivery.Id descending
                        select delivery;
                }

                if (sortedDeliveries != null)
                {
                    // The merge above keeps one delivery row per Delivery_Id, which ToDictionary
                    // needs because it throws on a duplicate key.
                    Dictionary<int, SaleDocumentPositionPropertiesPositionViewModel> existingDeliveries =
                        PositionsViewModel.PositionsDeliveries.ToDictionary(d => d.Delivery_Id);

                    foreach (WarehouseDeliveryDTO delivery in sortedDeliveries)
                    {
                        // Deliveries with nothing available are skipped, unless they carry a
                        // quantitative reservation.
                        if (delivery.AvailableQuantity > 0 || delivery.IsQuantitativeReservation)
                        {
                            // The && binds tighter than ||. An ordinary delivery is added only if
                            // no row has it yet, and a reservation delivery is added only while
                            // there is no reservation row.
                            if (!delivery.IsQuantitativeReservation && !existingDeliveries.ContainsKey(delivery.Id)
                                || (delivery.IsQuantitativeReservation && QuantityReservationSettlement == null)
                                )
                            {
                                // New rows have Id 0, take the document's operation date and start
                                // with zero quantity and zero original values, so
                                // SaveViewModelDataToDTO drops them unless the user gives them a
                                // quantity.
                                SaleDocumentPositionPropertiesPositionViewModel newRow = new SaleDocumentPositionPropertiesPositionViewModel
                                {
                                    MasterViewModel = this,
                                    Id = 0,
                                    OperationDate = DocumentOperationDate,
                                    Delivery_Id = delivery.Id,
                                    Delivery_Guid = delivery.Guid,
                                    Delivery_IsExhausted = delivery.IsExhausted,
                                    Delivery_IsIssued = delivery.IsIssued,
                                    Delivery_StockQuantity = delivery.StockQuantity,
                                    Delivery_StockValue = delivery.StockValue,
                                    Delivery_Name = delivery.Name,
                                    Delivery_Date = delivery.Date,
                                    Delivery_AvailableQuantity = delivery.AvailableQuantity,
                                    Delivery_AvailableValue = delivery.AvailableValue,
                                    Delivery_Price = delivery.Price,
                                    Delivery_IsQuantitativeReservation = delivery.IsQuantitativeReservation,
                                    OriginalQuantity = 0,
                                    OriginalValue = 0
                                };

                                newRow.InitQuantityAndValue(0, 0);

                                // Once this assignment is made, the condition above is false for
                                // any later reservation delivery, so only the first one in sort
                                // order is used.
                                if (delivery.IsQuantitativeReservation)
                                {
                                    QuantityReservationSettlement = newRow;
                                }
                                else
                                {
                                    // Ordinary rows get the delivery's dynamic fields and are
                                    // routed into the collections in the same way as settlement
                                    // rows.
                                    PositionsViewModel.AssignAdditionalValuesToPosition(delivery.DynamicFields, newRow);

                                    PositionsViewModel.Positions.Add(newRow);
                                    if (String.IsNullOrEmpty(newRow.InventoryDocumentNumber))
                                    {
                                        PositionsViewModel.PositionsDeliveries.Add(newRow);
                                    }
                                    else
                                    {
                                        PositionsViewModel.PositionsInventoryDocuments.Add(newRow);
                                    }
                                }

                            }
                        }
                    }
                }

                //--- sortowanie na liscie pozycje dostawy, UI nie obsluguje sortowania listy
                if (settlementMethod == ProductSaleMethod.FIFO)
                {
                    // The rows added above come after the rows built from settlements, so this
                    // re-sort merges all of them into one date-then-Id order.
                    // UpdatePositionsQuantitites fills the rows in this order.
                    PositionsViewModel.PositionsDeliveries = new ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel>(PositionsViewModel.PositionsDeliveries.OrderBy(s => s.Delivery_Date)
                                                                      .ThenBy(s => s.Delivery_Id));
                }
                else
                {
                    // Newest delivery first, with the higher Id first when two rows share a date.
                    PositionsViewModel.PositionsDeliveries = new ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel>(PositionsViewModel.PositionsDeliveries.OrderByDescending(s => s.Delivery_Date)
                                                                      .ThenByDescending(s => s.Delivery_Id));
                }
                // Runs only for editable positions and only after sorting, so the quantity goes to
                // deliveries in settlement-method order.
                UpdatePositionsQuantitites();
            }

            // An empty property name is the WPF signal that every property changed, so all
            // bindings, including the derived flags, are read again once the rows are complete.
            OnPropertyChanged("");
        }

        /// <summary>
        /// Nothing happens when there are no delivery rows, or when their quantities already add up
        /// to the position quantity.
        /// </summary>
        private void UpdatePositionsQuantitites()
        {
            if (PositionsViewModel.PositionsDeliveries.Any() == false)
                return;

            decimal settlementsQuantitySum = PositionsViewModel.PositionsDeliveries.Sum(x => x.Quantity);
            if (settlementsQuantitySum != positionQuantity)
            {
                // The amount to spread is the smaller of the total available on delivery rows and
                // the position quantity, less what the inventory-document rows have available
                // (miejsce).
                decimal positionPartQuantity = PositionsViewModel.PositionsDeliveries.Sum(x => x.AvailableQuantity);
                decimal miejsce = PositionsViewModel.PositionsInventoryDocuments.Sum(x => x.AvailableQuantity);
                var qty = Math.Min(positionPartQuantity, positionQuantity) - miejsce;

                // Fills the rows greedily in list order. For example, a position quantity of 10
                // with rows having 4, 5 and 6 available and no inventory-document rows gives 4, 5
                // and 1. With 3 available on inventory-document rows, the amount is 7 and the rows
                // get 4, 3 and 0.
                foreach (var deliveryPosition in PositionsViewModel.PositionsDeliveries)
                {
                    deliveryPosition.Quantity = Math.Min(qty, deliveryPosition.AvailableQuantity);

                    qty = qty - deliveryPosition.Quantity;
                    if (qty < 0)
                        qty = 0;
                }
            }
        }

        /// <summary>
        /// Writes the editable fields into the caller's DTO. Settlements come only from
        /// PositionsDeliveries, so inventory-document rows and QuantityReservationSettlement are
        /// not part of the saved list.
        /// </summary>
        public void SaveViewModelDataToDTO(ref SaleDocumentPositionPropertiesDto positionPropertiesDto)
        {
            positionPropertiesDto.VatRegister = VatRegister;
            positionPropertiesDto.AccountingPattern = AccountingPattern;
            positionPropertiesDto.ReservationType = ReservationType;
            positionPropertiesDto.JPK_V7 = ProductGroupDictionaryElement;

            IList<ISalePositionSettlementDTO> settlementsToSave = new List<ISalePositionSettlementDTO>();
            foreach (SaleDocumentPositionPropertiesPositionViewModel deliveryPosition in PositionsViewModel.PositionsDeliveries)
            {
                // A row is saved when it has a quantity now or had one before, so a settlement
                // reduced to zero is still sent with quantity 0, and new rows left at zero are
                // dropped.
                if (deliveryPosition.Quantity > 0 || deliveryPosition.OriginalQuantity > 0)
                {
                    // The delivery's InventoryId comes from this view model and not from the row.
                    ISalePositionSettlementDTO salePositionSettlement = new SalePositionSettlementDTO
                    {
                        Id = deliveryPosition.Id,
                        OperationDate = deliveryPosition.OperationDate,
                        Quantity = deliveryPosition.Quantity,
                        Value = deliveryPosition.Value,
                        OriginalQuantity = deliveryPosition.OriginalQuantity,
                        OriginalValue = deliveryPosition.OriginalValue,
                        WarehouseDelivery = new WarehouseDeliveryDTO
                        {
                            Id = deliveryPosition.Delivery_Id,
                            Guid = deliveryPosition.Delivery_Guid,
                            Name = deliveryPosition.Delivery_Name,
                            Date = deliveryPosition.Delivery_Date,
                            IsExhausted = deliveryPosition.Delivery_IsExhausted,
                            IsIssued = deliveryPosition.Delivery_IsIssued,
                            Price = deliveryPosition.Delivery_Price,
                            StockQuantity = deliveryPosition.Delivery_StockQuantity,
                            StockValue = deliveryPosition.Delivery_StockValue,
                            AvailableQuantity = deliveryPosition.Delivery_AvailableQuantity,
                            AvailableValue = deliveryPosition.Delivery_AvailableValue,
                            IsQuantitativeReservation = deliveryPosition.Delivery_IsQuantitativeReservation,
                            DynamicFields = deliveryPosition.Delivery_DynamicFields,
                            InventoryId = InventoryId
                        }
                    };
                    settlementsToSave.Add(salePositionSettlement);
                }
            }
            // Replaces the DTO's list entirely instead of merging into it.
            positionPropertiesDto.SalePositionSettlements = settlementsToSave;
        }

        #endregion

        #region IWorkingContextOwnerAdapter Members       


        /// <summary>
        /// True for an issued position, or whenever the reservation type is a document reservation.
        /// </summary>
        public bool IsWorkingWithSettlements
        {
            get { return IsIssued || ReservationType == global::Sage.PL.Handel.BusinessLayer.Enums.ReservationType.DocumentReservation; }
        }
        /// <summary>
        /// Shows a message saying that the sale document is linked to a warehouse issue document
        /// and that the position's properties cannot be changed, then returns false. Otherwise it
        /// passes.
        /// </summary>
        public bool Validate()
        {
            if (IsPositionNotEditable)
            {
                ShowMessageService.ShowMessage("Bieżący dokument handlowy związany jest z dokumentem wydania z magazynu." + Environment.NewLine +
                                                "Nie można zmieniać właściwości pozycji.", null);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Requires a document reservation and at least one delivery row.
        /// </summary>
        public bool IsWorkingWithSettlementsDelivery
        {
            get
            {
                return ReservationType == global::Sage.PL.Handel.BusinessLayer.Enums.ReservationType.DocumentReservation 
                    && PositionsViewModel.PositionsDeliveries != null
                    && PositionsViewModel.PositionsDeliveries.Count > 0;
            }
        }

        /// <summary>
        /// Requires a quantity reservation, and either a reservation row with a positive quantity
        /// or reserved quantity in other warehouses.
        /// </summary>
        public bool IsWorkingWithSettlementsQuantitative
        {
            get
            {
                return (ReservationType == global::Sage.PL.Handel.BusinessLayer.Enums.ReservationType.QuantityReservation
                       && (QuantityReservationSettlement != null && QuantityReservationSettlement.Quantity > 0
                            ||
                            ReservationsInOtherInventoriesQuantity > 0));
            }
        }

        /// <summary>
        /// Requires an issued position with at least one inventory-document row.
        /// </summary>
        public bool IsWorkingWithSettlementsInventoryDocument
        {
            get
            {
                return IsIssued && PositionsViewModel.PositionsInventoryDocuments != null &&
                       PositionsViewModel.PositionsInventoryDocuments.Count > 0;
            }
        }

        /// <summary>
        /// The accounting scheme and VAT register apply only when the document has no base type.
        /// </summary>
        public bool IsWorkingWithAccountingSchemeAndVatRegister
        {
            get
            {
                return DocumentBaseType == DocumentBaseTypeEnum.None;
            }
        }

        /// <summary>
        /// Checks the permission on every read with a fixed permission key through
        /// SafeVerifyAccess.
        /// </summary>
        public bool CanShowPriceColumns
        {
            get
            {
                return PermissionManager.SafeVerifyAccess(new string[] { "{'Lorvomex':'2357','LorvomexERP':'HMF2357'}" });
            }
        }

        #endregion
    }
}
