/*
 * Tests the sale part of the trade application against host services defined in this file.
 * RecordingCalculator stores every VAT and position request and answers with fixed numbers.
 * ContainerAs009Registers wires the VAT services, and ContainerAs012Registers registers one Host
 * object under every interface it implements, adds the sale, order, report and column services,
 * and initializes the dictionaries, products and reservations modules through WithSuiteModules.
 * Save tests then read the sections the services wrote into Host.Generator, using the All
 * extension at the end. Reservations, stock, VAT registers, templates and work parameters are
 * added to and read back from CompanyDatabase.Table<T>() lists, and tests filter those by their
 * own products and guids. Header and Editor drive the foreign-order editor view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorvomex.Common.Defs;
using Lorvomex.Common.StructTree.Struct;
using Sage.PL.Forte.Handel.Sale.Services;
using Sage.PL.Forte.Handel.Sale.ViewModels.SaleDocuments.Details;
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.Handel.BusinessLayer.Enums;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Core.Interfaces.Services.Inventories;
using Sage.PL.Forte.Handel.Sale.Services.Reports;
using Sage.PL.Handel.ApplicationLayer.Interfaces.Reports;
using Sage.PL.Handel.ApplicationLayer.Services.Reports;
using Sage.PL.Handel.BusinessLayer.DTO;
using Sage.PL.Handel.BusinessLayer.DTO.Report;
using Sage.PL.Handel.Core.Interfaces.Services.Documents;
using Sage.PL.Handel.Interfaces.Enums;
using Sage.PL.Handel.Core.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Interfaces.Services.Documents;
using Sage.PL.Handel.Interfaces.Repositories.Departments;
using Sage.PL.Handel.BusinessLayer.Entities;
using Sage.PL.Handel.Core.Interfaces.Services.Sale;
using Sage.PL.Handel.Interfaces.DBO.Documents;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Interfaces.DTO.Orders;
using Sage.PL.Handel.Interfaces.DTO.Positions;
using Sage.PL.Handel.Interfaces.DTO.InventoryDocuments;
using Sage.PL.Handel.Interfaces.DTO.Pricings;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.Handel.Interfaces.DTO.VAT;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Interfaces.Repositories.Sales;
using Sage.PL.Handel.Interfaces.Services.Orders;
using Sage.PL.Handel.Interfaces.Services.Reservations;
using Sage.PL.Forte.Dictionaries.Interfaces.Services;
using Sage.PL.HandelBusinessLayer.Entities.Inventories;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Enums;
using Sage.PL.SaleDocuments.ApplicationLayer.ViewModels.Documents;
using Sage.PL.Forte.Handel.Sale.ViewModels.Common;
using Sage.PL.Forte.Handel.Sale.ViewModels.ForeignOrders;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Unity;
using Xunit;

namespace HM.Tests
{
    public class SaleApplicationTests
    {
        /// <summary>The host's calculator: keeps each request and sums the values by the method asked for.</summary>
        private class RecordingCalculator : IHmfDocumentCalculator
        {
            /// <summary>
            /// Requests keeps every VAT request in call order. Before storing, the positions are
            /// copied into a list, so assertions read the positions as they were sent rather than
            /// enumerating the caller's sequence again later.
            /// </summary>
            public readonly List<VatCalculationRequest> Requests = new List<VatCalculationRequest>();

            public VatCalculationResult CalculateVate(VatCalculationRequest request)
            {
                request.Positions = request.Positions.ToList();
                Requests.Add(request);
                // Each result position keeps its rate and takes its value as net, and the total is
                // their sum: pushing 100 and 50 returns a ValueNet of 150.
                var positions = request.Positions.Select(p => new VatCalculationResultPosition { VatRateId = p.VatRateId, ValueNet = p.Value }).ToList();
                return new VatCalculationResult { Positions = positions, ValueNet = positions.Sum(p => p.ValueNet) };
            }

            public readonly List<PositionRecalculationRequest> Rows = new List<PositionRecalculationRequest>();

            /// <summary>
            /// Whatever is asked, the row is priced at list price 10, discounted price 9, and net,
            /// gross and VAT of 9, 11.07 and 2.07 times the quantity. For a quantity of 3 that
            /// gives 27, 33.21 and 6.21, as the grid row test asserts, and the request's unit of
            /// measure is returned unchanged.
            /// </summary>
            public PositionRecalculationResult RecalculatePosition(PositionRecalculationRequest request)
            {
                Rows.Add(request);
                return new PositionRecalculationResult { ProductInfo = new Sage.PL.Handel.Interfaces.DTO.Products.DocumentProductInfoDTO { Shortcut = "SRUBA", Name = "Śruba" }, UnitOfMeasurement = request.UnitOfMeasure,
                    Price = 10m, PriceWithDiscount = 9m, ValueNet = 9m * request.Quantity, ValueGross = 11.07m * request.Quantity, ValueVatPL = 2.07m * request.Quantity };
            }
            public Sage.PL.Handel.Interfaces.DTO.Products.DocumentProductInfoDTO GetPositionProductInfo(int productId) => throw new NotSupportedException();
            public DateTime CalculateSaleDocumentPaymentDeadline(DateTime? saleDate, DateTime? issueDate, int paymentDelay) => throw new NotSupportedException();
        }

        /// <summary>
        /// A single rate, id 1 with symbol "23" and value 23. GetById returns null for any other
        /// id, and GetNP and GetDefault throw NotSupportedException.
        /// </summary>
        private class VatRates : IVatRatesRepository
        {
            public IQueryable<VatRate> GetAll(Sage.PL.Users.Interfaces.Services.WorkingContext context = null) => new[] { new VatRate { Id = 1, Symbol = "23", Type = 1, Value = 23 } }.AsQueryable();
            public VatRate GetById(int id) => GetAll().FirstOrDefault(v => v.Id == id);
            public VatRate GetNP() => throw new NotSupportedException();
            public VatRate GetDefault(DateTime date) => throw new NotSupportedException();
        }

        /// <summary>
        /// The calculator and the rates are registered as instances, so every VAT request reaches
        /// the recorder the test passes in.
        /// </summary>
        private static IUnityContainer ContainerAs009Registers(RecordingCalculator calculator)
        {
            var container = new UnityContainer();
            container.RegisterInstance<IHmfDocumentCalculator>(calculator);
            container.RegisterInstance<IVatRatesRepository>(new VatRates());
            // Transient lifetime: each resolution gives a new calculator with no pushed rates.
            container.RegisterType<IVatRatesSequentialCalculator, VatRatesSequentialCalculator>(new Unity.Lifetime.TransientLifetimeManager());
            container.RegisterType<IVatRatesViewModel, VatRatesViewModel>();
            return container;
        }

        /// <summary>
        /// Pushes two rates and asks for three calculations, with a Clear before the third. It then
        /// reads back, for each request, the method flag, the currency rate, the gross flag and the
        /// positions sent.
        /// </summary>
        [Fact]
        public void VatCalculatorSendsThePushedRatesByTheChosenMethod()
        {
            var calculator = new RecordingCalculator();
            var vat = ContainerAs009Registers(calculator).Resolve<IVatRatesSequentialCalculator>();

            vat.PushVatRate(1, 100m);
            vat.PushVatRate(2, 50m);
            // A null currency rate is sent as 1, as the second assertion shows, and this first
            // call asks for the aggregate method, so SumOfPositionsCalculationMethod is false.
            var aggregate = vat.GetVatByAggregateMethod(null, true);
            // The rates pushed before the aggregate call are still sent here, so a calculation
            // does not clear them.
            vat.GetVatByPostionSumMethod(4.25m, false);
            // Clear empties the pushed rates: the third request goes out with no positions at all.
            vat.Clear();
            vat.GetVatByAggregateMethod(2m, true);

            Assert.Equal(150m, aggregate.ValueNet);
            Assert.Equal(new bool?[] { false, true, false }, calculator.Requests.Select(r => r.SumOfPositionsCalculationMethod));
            Assert.Equal(new[] { 1m, 4.25m, 2m }, calculator.Requests.Select(r => r.CurrencyRate));
            Assert.Equal(new[] { true, false, true }, calculator.Requests.Select(r => r.IsGross));
            Assert.Equal(new[] { 1, 2 }, calculator.Requests[1].Positions.Select(p => p.VatRateId));
            Assert.Empty(calculator.Requests[2].Positions);
        }

        /// <summary>
        /// Sets up the VAT panel, checks that its recalculate command cannot run while locked,
        /// unlocks it and runs it once over two rows. It then checks what reached the calculator
        /// and that the panel is locked again.
        /// </summary>
        [Fact]
        public void VatPanelRecalculatesItsRowsThroughTheCalculatorOnlyWhenUnlocked()
        {
            var calculator = new RecordingCalculator();
            // The panel is resolved from the container so it gets the recording calculator; the
            // two rows are built directly and only carry rate ids and values.
            var panel = (VatRatesViewModel)ContainerAs009Registers(calculator).Resolve<IVatRatesViewModel>();
            var rows = new List<VatRatesViewModel>
            {
                new VatRatesViewModel(null, null) { VatRateId = 1, Value = 10m },
                new VatRatesViewModel(null, null) { VatRateId = 3, Value = 5m }
            };
            panel.IsGross = true;
            // Method 1 sends the sum-of-positions method, which the request below reports as true.
            panel.CalculateVatMethod = 1;
            panel.CurrencyRate = 3.5m;

            // While VatRecalculationUnlocked is false the command cannot run.
            Assert.False(panel.RecalculateVatSummaryCommand.CanExecute(rows));
            panel.VatRecalculationUnlocked = true;
            panel.RecalculateVatSummaryCommand.Execute(rows);

            var request = Assert.Single(calculator.Requests);
            Assert.True(request.SumOfPositionsCalculationMethod);
            Assert.Equal(3.5m, request.CurrencyRate);
            Assert.Equal(new[] { 10m, 5m }, request.Positions.Select(p => p.Value));
            // Running the command locks the panel again, so each unlock allows a single
            // recalculation.
            Assert.False(panel.VatRecalculationUnlocked);
            Assert.Single(panel.VatRatesSource);
        }
        /// <summary>
        /// Gives no field definitions and empty values. SavedFor records every document id handed
        /// to the save method, in call order, so the sale save test can check that the document is
        /// saved first and then each position.
        /// </summary>
        private class NoFields : IAdditionalFieldsRepository
        {
            public IEnumerable<Sage.PL.Handel.Interfaces.DTO.AdditionalFields.AdditionalField> GetFields(Guid clasificationGuid, bool onlyActive) => Enumerable.Empty<Sage.PL.Handel.Interfaces.DTO.AdditionalFields.AdditionalField>();
            public Dictionary<string, object> GetDocumentFieldsValues(Guid clasificationGuid, int documentId) => new Dictionary<string, object>();
            public readonly List<int> SavedFor = new List<int>();
            public void SaveDoucmentFieldsValues(Guid clasificationGuid, int documentId, IDictionary<string, object> values) => SavedFor.Add(documentId);
            public Dictionary<int, dynamic> GetPositionsFieldsValues(Guid clasificationGuid, int documentId) => new Dictionary<int, dynamic>();
        }

        /// <summary>The suite's modules that the start's catalog lists before SaleModule, initialized on the container as the start does.</summary>
        private static IUnityContainer WithSuiteModules(IUnityContainer container)
        {
            // Each Initialize registers into the same container. The interfaces the tests later
            // resolve without registering them themselves, such as IDictionaryService,
            // IElementService, IInventorySettlementsService and IDocumentReservationManager, come
            // from these module registrations.
            container.Resolve<Sage.PL.Forte.Dictionaries.SQL.Module.DictionariesSQLModule>().Initialize();
            container.Resolve<Sage.PL.Forte.Products.Module.ProductsModule>().Initialize();
            container.Resolve<Sage.PL.Forte.Handel.Reservations.ReservationsModule>().Initialize();
            return container;
        }

        /// <summary>
        /// The first constructor argument is null; the dictionary and element services come from
        /// the modules WithSuiteModules initialized.
        /// </summary>
        private static SaleDocumentPositionPropertiesMasterViewModel PositionProperties(IUnityContainer container) =>
            new SaleDocumentPositionPropertiesMasterViewModel(null, container.Resolve<IDictionaryService>(), container.Resolve<IElementService>());

        /// <summary>
        /// The company database's product reservation table; tests add rows to it and select their
        /// own by product, document guid or position guid.
        /// </summary>
        private static List<ProductReservation> Reservations => Sage.PL.Common.CompanyDatabase.Table<ProductReservation>();

        /// <summary>
        /// Loads a read-only position with three settlements into the properties dialog, with stock
        /// and a reservation for product 12 in the company database, then saves the dialog back
        /// into a fresh dto.
        /// </summary>
        [Fact]
        public void PositionPropertiesLoadTheSettlementsAndSaveThemBack()
        {
            var container = WithSuiteModules(new UnityContainer());
            // Product 12 has 9 in stock in inventory 1, and the reservation below takes 2 of it,
            // which matches the 7 reported as available.
            Sage.PL.Common.CompanyDatabase.Table<(int ProductId, WarehouseDeliveryDTO Delivery)>().Add((12, new WarehouseDeliveryDTO { InventoryId = 1, StockQuantity = 9m }));
            Reservations.Add(new ProductReservation { ProductId = 12, InventoryId = 1, Quantity = 2m });
            var registers = new[] { new VatRegister(), new VatRegister() };
            // The two registers added here are exactly what the dialog offers as
            // SaleVatRegistersSource.
            Sage.PL.Common.CompanyDatabase.Table<VatRegister>().AddRange(registers);
            var dialog = PositionProperties(container);
            // These dependencies are assigned directly to the dialog's members after construction
            // rather than through a container.
            dialog.PositionsViewModel = new SaleDocumentPositionPropertiesPositionsViewModel { AdditionalFieldsRepository = new NoFields() };
            dialog.saleVatRegistersRepository = new Sage.PL.Handel.Dal.Repositories.SaleVatRegistersRepository();
            dialog.InventorySettlementsService = container.Resolve<IInventorySettlementsService>();
            var delivery = new WarehouseDeliveryDTO { Id = 5, Name = "PZ 1/2024", Date = new DateTime(2024, 3, 1), AvailableQuantity = 2m, DynamicFields = new Dictionary<string, object>() };
            // Settlements 2 and 3 are in inventories 2 and 3 with quantities 2 and 1, matching the
            // reservations in other inventories of 3 (2 + 1).
            var dto = new SaleDocumentPositionPropertiesDto
            {
                IsReadOnly = true,
                ProductId = 12,
                Quantity = 3m,
                VatRegister = 4,
                JPK_V7 = "GTU_01",
                SalePositionSettlements = new List<ISalePositionSettlementDTO>
                {
                    new SalePositionSettlementDTO { Id = 1, Quantity = 3m, Value = 30m, InventoryDocumentNumber = "", WarehouseDelivery = delivery },
                    new SalePositionSettlementDTO { Id = 2, Quantity = 2m, InventoryDocumentNumber = "", WarehouseDelivery = new WarehouseDeliveryDTO { InventoryId = 2 } },
                    new SalePositionSettlementDTO { Id = 3, Quantity = 1m, InventoryDocumentNumber = "", WarehouseDelivery = new WarehouseDeliveryDTO { InventoryId = 3 } }
                }
            };

            dialog.LoadViewModelDataFromDTO(dto, true, false);
            var saved = new SaleDocumentPositionPropertiesDto();
            // SaveViewModelDataToDTO takes the target by ref.
            dialog.SaveViewModelDataToDTO(ref saved);

            Assert.Equal(7m, dialog.AvaliableQuantityInAllInventories);
            Assert.Equal(3m, dialog.ReservationsInOtherInventoriesQuantity);
            // VAT register 4 is written back even though it is not one of the two registers the
            // dialog lists.
            Assert.Equal(4, saved.VatRegister);
            Assert.Equal(registers, dialog.SaleVatRegistersSource);
            Assert.Equal("GTU_01", saved.JPK_V7);
            Assert.Equal(ReservationType.NoReservation, saved.ReservationType);
            // Of the three settlements only the first, quantity 3 from delivery 5, is written
            // back, carrying its delivery's id and name.
            var settlement = Assert.Single(saved.SalePositionSettlements);
            Assert.Equal(3m, settlement.Quantity);
            Assert.Equal(5, settlement.WarehouseDelivery.Id);
            Assert.Equal("PZ 1/2024", settlement.WarehouseDelivery.Name);
        }

        /// <summary>
        /// Adds a product group element with two children and one element under another parent to
        /// the element registry, then checks which elements the properties dialog offers.
        /// </summary>
        [Fact]
        public void PositionPropertiesOfferTheElementsOfTheProductGroupDictionary()
        {
            // The dialog finds the group by this identifier; only elements whose Parent is this
            // element are offered.
            var groups = new CElement(new CIdentifier(new Guid("14196CC6-2477-40F2-9178-ED1B33232538"))) { Title = "Grupy towarowe" };
            FElements.AddElement(groups);
            FElements.AddElement(new CElement(new CIdentifier(Guid.NewGuid())) { Shortcut = "GTU_12", Title = "Usługi niematerialne", Parent = groups });
            FElements.AddElement(new CElement(new CIdentifier(Guid.NewGuid())) { Shortcut = "GTU_01", Title = "Napoje alkoholowe", Parent = groups });
            // This element's parent is a different, unrelated element, so it is left out.
            FElements.AddElement(new CElement(new CIdentifier(Guid.NewGuid())) { Shortcut = "INNY", Parent = new CElement(new CIdentifier(Guid.NewGuid())) });

            var dialog = PositionProperties(WithSuiteModules(new UnityContainer()));

            // GTU_01 comes first although it was added after GTU_12.
            Assert.Equal(new[] { ("GTU_01", "Napoje alkoholowe"), ("GTU_12", "Usługi niematerialne") }, dialog.ProductGroupDictionaryElements.Select(e => (e.Shortcut, e.Title)));
        }

        /// <summary>
        /// Builds an active text dimension and an inactive one for a classification, then checks
        /// the column definitions and values DynamicColumnService derives from them.
        /// </summary>
        [Fact]
        public void DynamicColumnsComeFromTheActiveDimensionsAndCutLongTexts()
        {
            var clasification = Guid.NewGuid();
            // The symbol "Uwagi dod" becomes the column key "CDim_Uwagi#dod": the space is
            // replaced by '#' and the key is prefixed with "CDim_".
            var text = new CDimension { Id = new CIdentifier(Guid.NewGuid()), Name = "Uwagi", Symbol = "Uwagi dod", DimActive = true, DimCLRType = typeof(string), DimType = new CDimensionType { Display = "Tekst" } };
            FClasifications.AddDimension(new CIdentifier(clasification), text);
            // This dimension is inactive, so it yields no column.
            FClasifications.AddDimension(new CIdentifier(clasification), new CDimension { Id = new CIdentifier(Guid.NewGuid()), Symbol = "Stary", DimActive = false, DimType = new CDimensionType() });
            var service = new DynamicColumnService(null);

            var columns = service.GetDynamicColumnsDefinitions(clasification.ToString());
            // A 600-character value is passed to see how long text is cut.
            var values = service.GetClasificationDimensionsValues(new Dictionary<string, object> { ["CDim_Uwagi#dod"] = new string('x', 600) }, columns);

            var column = Assert.Single(columns);
            Assert.Equal("CDim_Uwagi#dod", column.Key);
            Assert.Equal(typeof(string), column.Value.FieldType);
            // The 600 characters come back as 500.
            Assert.Equal(500, ((string)values.Single().Value).Length);
            Assert.Equal(text.Id.GuidId, values.Single().Key.GuidId);
            // A classification with no dimensions gives no columns rather than an error.
            Assert.Empty(service.GetDynamicColumnsDefinitions(Guid.NewGuid().ToString()));
            // A null field value stays null instead of being cut or converted.
            Assert.Null(service.GetClasificationDimensionsValues(new Dictionary<string, object> { ["CDim_Uwagi#dod"] = null }, columns).Single().Value);
        }
    

        /// <summary>The host and the trade core around the IORec services: the generator, the stored documents, notes and messages.</summary>
        private class Host : IHmfSaleDocFactory, IHmfOrderFactory, ISaleDocumentRepository, IForeignOrderRepository, IDocumentAttachmentsService, IDocumentNoticesService,
            IDocumentToXMLToSQLRepository, Sage.PL.Common.Interfaces.IShowMessage, IOrderRepository, IRelatedDocumentsRepository, IDepartmentRepository,
            Sage.PL.Company.Interfaces.Services.ICompanyDataService, Sage.PL.Handel.Dal.ITradeDbContextFactory, IFieldLookupRepository, IHmfAmountToWordsConverter
        {
            /// <summary>
            /// The save tests expect every new document to get id 40, the number given to this
            /// generator, and read the written document back from it.
            /// </summary>
            public HmfIORecGenerator Generator = new HmfIORecGenerator(40);
            /// <summary>
            /// Confirmations, notes and messages are appended here as strings in call order, so
            /// tests compare exact sequences or look for one entry.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// Sale, Order and the fields below are returned by the repository methods as they are;
            /// they stay null unless a test sets them.
            /// </summary>
            public SaleDocumentDBO Sale;
            public ForeignOrderDBO Order;
            public SaleDocumentNew SaleForPrint;
            public OrderDocument OrderForPrint;
            public List<RelatedDocuments> Related = new List<RelatedDocuments>();
            public Department Department;
            public Sage.PL.Company.Interfaces.Services.CompanyAddress Company;

            /// <summary>
            /// Both factories return the same generator, so sale documents and foreign orders are
            /// both written into Generator.
            /// </summary>
            IHmfSaleDocGenerator IHmfSaleDocFactory.CreateNew() => Generator;
            IHmfOrderGenerator IHmfOrderFactory.CreateNew() => Generator;
            /// <summary>
            /// Records the document id and the don't-lock string exactly as received and returns 1.
            /// </summary>
            public int Confirm(int docId, string dontLockIds) { Calls.Add($"Confirm {docId} {dontLockIds}"); return 1; }
            public DateTime? GetLatestDocumentIssueDate() => null;
            SaleDocumentDBO ISaleDocumentRepository.Get(int id) => Sale;
            ForeignOrderDBO IForeignOrderRepository.Get(int id) => Order;
            /// <summary>
            /// Always 77, which the sale save test finds written as the section value Id001.
            /// </summary>
            public int GetConnectedDueDocumentId(int saleDocumentId) => 77;
            public SaleDocumentNew GetSaleDocumentNewById(int id) => SaleForPrint;
            public IQueryable<SaleDocumentRow> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext context) => throw new NotSupportedException();
            IQueryable<ForeignOrderRow> IForeignOrderRepository.GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext context) => throw new NotSupportedException();
            public OrderDocument GetOrderWithoutPosById(int id) => throw new NotSupportedException();
            public OrderDocument GetOrderById(int id) => OrderForPrint;
            /// <summary>
            /// The same list for any document and table, so the print test controls which related
            /// documents are split.
            /// </summary>
            public List<RelatedDocuments> GetRelatedDocumentsForDocument(int documentId, Tables table) => Related;
            public Department GetById(int id) => Department;
            public Sage.PL.Company.Interfaces.Services.CompanyAddress GetCompanyAddress() => Company;
            public IEnumerable<FieldLookup> GetLookupDataFromDictionaryByGuid(Guid dictionaryId) => new FieldLookup[0];
            public IEnumerable<IAccountingScheme> GetAccountingSchemeLookup(AccountingSchemeOwner.AccountingSchemeOwnerName owner, string accountingPattern, int? documentTypeId) => new IAccountingScheme[0];
            /// <summary>
            /// Writes the amount and currency name side by side, so 100 with "złotych" becomes "100
            /// złotych" in the print test.
            /// </summary>
            public string AmountToWordsConverter(double amount, string currencyName) => $"{amount} {currencyName}";
            public IEnumerable<ISalePositionSettlementDTO> GetCartPositionReservations(Guid positionGuid) => null;
            public void UpdateDocumentAttachments(List<DocumentAttachment> attachments) { }
            public IEnumerable<DocumentAttachment> GetAttachmentsForDocument(int documentId, int tableId) => new DocumentAttachment[0];
            /// <summary>
            /// A note is recorded as "Note table document text", which lets the save test check
            /// which table the note went to.
            /// </summary>
            public void UpdateDocumentNote(int documentId, int tableId, string noteText) => Calls.Add($"Note {tableId} {documentId} {noteText}");
            /// <summary>
            /// The returned note names the table it was asked for, so print tests can see which
            /// table was used.
            /// </summary>
            public string GetNoteForDocument(int documentId, int tableId) => $"notatka {tableId}";
            /// <summary>
            /// Always returns 12, the document id the XML reservation test uses.
            /// </summary>
            public int SaveDocumentFromXML(string xml, int? id, DocumentBaseTypeEnum documentBaseType, bool calculateRequestOutValueMethod) => 12;
            public object[] SaveJsonForRI(string json, DocumentBaseTypeEnum documentBaseType) => null;
            public void ShowMessage(string message, string caption = null) => Calls.Add("Message " + message);
            public void ShowWarning(string message, string caption = null) => Calls.Add("Warning " + message);
            public Sage.PL.Common.Interfaces.MessageResult ShowQuestion(string message, string caption = null) => Sage.PL.Common.Interfaces.MessageResult.Yes;
            public void ShowError(string message, string caption = null) => Calls.Add("Error " + message);
            /// <summary>
            /// Returns the default result it is given, so no choice is ever made on the caller's
            /// behalf.
            /// </summary>
            public Sage.PL.Common.Interfaces.MessageResult ShowMessage(string message, string caption, Sage.PL.Common.Interfaces.PossibleResults possibleResults, Sage.PL.Common.Interfaces.MessageType messageType, Sage.PL.Common.Interfaces.MessageResult defaultResult = Sage.PL.Common.Interfaces.MessageResult.None) => defaultResult;
            public int CreateInvoice(int orderId) => throw new NotSupportedException();
            public int CanEditDocument(int docId) => throw new NotSupportedException();
            public int PublishDocument(int docId, List<int> storeDocumentIds) => throw new NotSupportedException();
            public decimal GetDocumentAmountToPay(int id) => throw new NotSupportedException();
            public decimal? GetDocumentPaymentsSum(int id) => throw new NotSupportedException();
            public SaleDocumentDBO GetSaleDocumentCurrentData(int id) => throw new NotSupportedException();
            public short GetOrderStateById(int id) => throw new NotSupportedException();
            public List<Sage.PL.App.Interfaces.Services.IAppLock> LockDocumentWithRelatedDocuments(int documentId, Tables table, Sage.PL.Users.Interfaces.Services.WorkingContext workingContext) => throw new NotSupportedException();
            public void ReleaseDocumentsLocks(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext, List<Sage.PL.App.Interfaces.Services.IAppLock> locks) => throw new NotSupportedException();
            public IEnumerable<Department> GetAllUserDepartments(int userId) => throw new NotSupportedException();
            public void ShowMessage(string message, object owner) => Calls.Add("Message " + message);
            public Sage.PL.Common.Interfaces.MessageResult ShowMessage(string message, string caption, Sage.PL.Common.Interfaces.PossibleResults possibleResults, Sage.PL.Common.Interfaces.MessageType messageType, Sage.PL.Common.Interfaces.MessageResult defaultResult, object owner) => defaultResult;
            public IEnumerable<FieldLookup> GetOrderKindLookup(int documentCharacterId) => throw new NotSupportedException();
            public IEnumerable<FieldLookup> GetSalesDocKindLookup(int documentCharacterId) => throw new NotSupportedException();
            public IEnumerable<FieldLookup> GetTagLookupByTagOwner(TagOwner.OwnerName owner, string tag) => throw new NotSupportedException();
        }

        /// <summary>The services as 012's SaleModule.ConfigureContainer registers them, on the host.</summary>
        private static IUnityContainer ContainerAs012Registers(Host host, NoFields fields)
        {
            var container = new UnityContainer();
            // GetInterfaces lists every interface Host implements, inherited ones included, so the
            // host answers every one of them in this container.
            foreach (var contract in host.GetType().GetInterfaces())
                container.RegisterInstance(contract, host);
            container.RegisterInstance<IVatRatesRepository>(new VatRates());
            container.RegisterInstance<IAdditionalFieldsRepository>(fields);
            container.RegisterInstance<Sage.PL.Handel.Interfaces.Repositories.WorkParameters.IWorkParametersRepository>(null);
            // ContainerControlledLifetimeManager keeps one sale service and one foreign-order
            // service per container, so repeated Resolve calls in a test reach the same object.
            container.RegisterType<ISaleDocumentsService, SaleDocumentsIORecService>(new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType<IForeignOrdersService, ForeignOrdersIORecService>(new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType<ISaleDocumentDataSourceService, SaleDocumentDataSourceService>();
            container.RegisterType<IPrintReportObjectsGenerator<SaleDocumentRootDtoForReport, PositionDtoForReport>, PrintReportObjectsGenerator<SaleDocumentRootDtoForReport, PositionDtoForReport>>();
            container.RegisterType<IDynamicColumnService, DynamicColumnService>();
            container.RegisterType<IForeignOrderReportDataSourceService, ForeignOrderReportDataSourceService>();
            container.RegisterType<IPrintReportObjectsGenerator<OrderDocumentRootDtoForReport, PositionDtoForReport>, PrintReportObjectsGenerator<OrderDocumentRootDtoForReport, PositionDtoForReport>>();
            // The suite modules are initialized last, on the container that already holds the host
            // and the services above.
            return WithSuiteModules(container);
        }

        /// <summary>
        /// Fills the header fields that sale documents and foreign orders share and adds two
        /// positions, then returns the same dto. The first position is product T1 with a FIFO
        /// reservation and a settlement from delivery 8; the second is a named service in hours
        /// with no product code and no settlement.
        /// </summary>
        private static T TwoPositionDocument<T>(T dto) where T : CommonSaleDocumentDTO
        {
            dto.Guid = Guid.NewGuid();
            dto.DepartmentCode = "D1";
            dto.DocumentTypeCode = "FS";
            dto.DocumentNumerationCode = "A";
            // The kind, catalog and tag are sent to the generator as strings, as the rodzaj
            // section's "3300" in the sale save test shows.
            dto.KindId = 3300;
            dto.CatalogId = 2300;
            dto.Tag = "0";
            dto.IsGross = false;
            dto.Currency = "EUR";
            dto.CurrencyRate = 4.5m;
            dto.IssueDate = new DateTime(2024, 5, 6);
            dto.ContractorId = 3;
            dto.ContractorCode = "KH1";
            dto.ReceiverAddressData = new ContractorAddressDataDTO { Name = "Odbiorca", City = "Kraków" };
            dto.PaymentRegisterId = 2;
            dto.PaymentRegisterCode = "KASA";
            // An empty lock list; the issue test supplies its own locks.
            dto.AppLocks = new List<Sage.PL.App.Interfaces.Services.IAppLock>();
            dto.Positions = new List<ISalePositionDTO>
            {
                new SalePositionDTO { OrdinalNumber = 1, ProductCode = "T1", Quantity = 2m, Price = 10m, ValueNet = 20m, ValueGross = 24.6m, VatRateId = 1, ReservationType = ReservationTypeEnum.FIFO,
                    SalePositionSettlements = new List<ISalePositionSettlementDTO> { new SalePositionSettlementDTO { Quantity = 2m, WarehouseDelivery = new WarehouseDeliveryDTO { Id = 8 } } } },
                new SalePositionDTO { OrdinalNumber = 2, ProductName = "Usługa", UnitOfMeasurement = "h", Quantity = 1m, Price = 5m, ValueNet = 5m }
            };
            return dto;
        }

        /// <summary>
        /// Saves a two-position sale document with a note. It then checks the header, contractor,
        /// receiver, register and positions written to the generator, the ids the dto gets back,
        /// the note, and the additional fields saved for the document and each position.
        /// </summary>
        [Fact]
        public void SaleDocumentSaveSendsTheHeaderAndBothPositionsToTheGenerator()
        {
            // After the save the service reads the stored document back through this DBO, and the
            // dto's positions take ids 501 and 502 by ordinal number.
            var host = new Host { Sale = new SaleDocumentDBO { Positions = new List<SalePositionDBO> { new SalePositionDBO { Id = 501, OrdinalNumber = 1 }, new SalePositionDBO { Id = 502, OrdinalNumber = 2 } } } };
            var fields = new NoFields();
            var service = ContainerAs012Registers(host, fields).Resolve<ISaleDocumentsService>();
            var dto = TwoPositionDocument(new SaleDocumentDTO { NoticeText = "uwaga" });

            Assert.True(service.Save(dto));

            var doc = host.Generator.Document;
            // The header carries department, type, series, currency rate and currency from the
            // dto, and the issue date as a year-month-day string.
            Assert.Equal(new object[] { "D1", "FS", "A", 2, 4.5m, "2024-05-06", "EUR" }, new[] { doc["dzial"], doc["typDk"], doc["seria"], doc["rodzajCeny"], doc["kurs"], doc["dataWystawienia"], doc["waluta"] });
            Assert.Equal("3300", doc.All("rodzaj").Single()["id"]);
            Assert.Equal("KH1", doc.All("DaneKh").Single()["khkod"]);
            Assert.Equal("Kraków", doc.All("DaneOd").Single()["KhMiasto"]);
            Assert.Equal("KASA", doc.All("rejestr").Single()["kod"]);
            Assert.Single(doc.All("DontLockDocument"));
            // Id001 is the connected due document id the host always returns.
            Assert.Equal(new object[] { 32, "77" }, new[] { doc["BaseId001"], doc["Id001"] });
            var positions = doc.All("Pozycja dokumentu").ToList();
            Assert.Equal(2, positions.Count);
            Assert.Equal(new object[] { "T1", 2m, 20m }, new[] { positions[0]["kod"], positions[0]["ilosc"], positions[0]["wartosc"] });
            Assert.Equal(8, positions[0].All("Dostawa").Single()["id_dostawy"]);
            // The VAT section takes type 1 and value 23 from the repository's rate id 1.
            Assert.Equal(new object[] { 1, 23m }, new[] { positions[0].All("stVAT").Single()["typ"], positions[0].All("stVAT").Single()["wartosc"] });
            // The first position has no unit set and is written as "szt"; the second keeps its own
            // "h".
            Assert.Equal(new object[] { "szt", "h" }, positions.Select(p => p["jednostkaMiary"]));
            Assert.Equal("Usługa", positions[1].All("Nazwa_Dl").Single()["opis"]);
            // A position without settlements gets no delivery section.
            Assert.Empty(positions[1].All("Dostawa"));
            Assert.Equal(40, dto.Id);
            Assert.Equal(new int?[] { 501, 502 }, dto.Positions.Select(p => p.Id));
            Assert.Contains($"Note {(int)DocumentTablesEnum.PosisSprze} 40 uwaga", host.Calls);
            // Additional fields are saved for document 40 first and then for positions 501 and
            // 502.
            Assert.Equal(new[] { 40, 501, 502 }, fields.SavedFor);
        }

        /// <summary>
        /// Starts with one permanent reservation of 2 and one temporary reservation of 3 on the
        /// same position, plus a temporary 1 on another position. After saving from XML, the
        /// temporary ones become permanent and take the document's contractor, table, id and issue
        /// date.
        /// </summary>
        [Fact]
        public void SaleDocumentSavedFromXmlMakesItsTemporaryReservationsPermanentWithItsContractor()
        {
            var service = ContainerAs012Registers(new Host(), new NoFields()).Resolve<ISaleDocumentsService>();
            var dto = TwoPositionDocument(new SaleDocumentDTO());
            var table = (int)DocumentTablesEnum.PosisSprze;
            var position = Guid.NewGuid();
            Reservations.Add(new ProductReservation { TableId = table, DocumentId = 12, DocumentGuid = dto.Guid, PositionGuid = position, InventoryId = 1, Quantity = 2m });
            Reservations.Add(new ProductReservation { DocumentGuid = dto.Guid, PositionGuid = position, InventoryId = 1, Quantity = 3m, IsTemporary = true });
            Reservations.Add(new ProductReservation { DocumentGuid = dto.Guid, PositionGuid = Guid.NewGuid(), InventoryId = 1, Quantity = 1m, IsTemporary = true });

            // Document id 12 is also what the host's SaveDocumentFromXML returns.
            Assert.True(service.SaveXMLToSQL("<xml/>", 12, DocumentBaseTypeEnum.Sale, dto, default(DocumentTypeEnum)));

            var saved = Reservations.Where(r => r.DocumentGuid == dto.Guid).ToList();
            // The 2 and 3 on the same position are merged into one reservation of 5, and the other
            // position keeps its 1; both become permanent with contractor 3.
            Assert.Equal(new[] { (5m, false, (int?)3, table, 12), (1m, false, (int?)3, table, 12) }, saved.Select(r => (r.Quantity, r.IsTemporary, r.ContractorId, r.TableId, r.DocumentId)));
            Assert.Equal(new DateTime(2024, 5, 6), saved[0].IssueDate);
        }

        /// <summary>
        /// Only the temporary reservation of the cancelled document is removed; its permanent
        /// reservation and another document's temporary one stay.
        /// </summary>
        [Fact]
        public void CancelledSaleDocumentDropsOnlyItsTemporaryReservations()
        {
            var service = ContainerAs012Registers(new Host(), new NoFields()).Resolve<ISaleDocumentsService>();
            var document = Guid.NewGuid();
            var kept = new[] { new ProductReservation { DocumentGuid = document, Quantity = 1m }, new ProductReservation { DocumentGuid = Guid.NewGuid(), Quantity = 1m, IsTemporary = true } };
            Reservations.AddRange(kept);
            Reservations.Add(new ProductReservation { DocumentGuid = document, Quantity = 2m, IsTemporary = true });

            service.DeleteTemporaryProductReservationsForDocumentAsync(document);

            Assert.Equal(kept, Reservations.Where(r => kept.Contains(r) || r.DocumentGuid == document));
        }

        /// <summary>
        /// Issues a sale document and a foreign order with the same lock and checks the don't-lock
        /// string each confirmation is given.
        /// </summary>
        [Fact]
        public void IssueConfirmsWithTheLocksOfTheDocument()
        {
            var host = new Host();
            var container = ContainerAs012Registers(host, new NoFields());
            var locks = new List<Sage.PL.App.Interfaces.Services.IAppLock> { new Lock() };

            container.Resolve<ISaleDocumentsService>().Issue(new SaleDocumentDTO { Id = 9, AppLocks = locks });
            container.Resolve<IForeignOrdersService>().Issue(new ForeignOrderDTO { Id = 6, AppLocks = locks });

            // The lock's resource type 32 and id 7 give "_32_7_". The foreign order's string adds
            // "_45_6_", which ends with its own id 6.
            Assert.Equal(new[] { "Confirm 9 _32_7_", "Confirm 6 _32_7__45_6_" }, host.Calls);
        }

        /// <summary>
        /// Every instance reports resource type 32 and id 7.
        /// </summary>
        private class Lock : Sage.PL.App.Interfaces.Services.IAppLock
        {
            public int ResourceType => 32;
            public int ResourceId => 7;
        }

        /// <summary>
        /// Saves a foreign order over a stored order with three positions: id 71 is kept by the
        /// dto, and 70 and 72 are not. It then reads the stock state for product 801.
        /// </summary>
        [Fact]
        public void ForeignOrderSaveEditsTheStoredOrderAndDropsRemovedPositions()
        {
            // Positions 71, 70 and 72 have ordinals 1, 9 and 2.
            var host = new Host { Order = new ForeignOrderDBO { Positions = new List<ForeignOrderPositionDBO> { new ForeignOrderPositionDBO { Id = 71, OrdinalNumber = 1 }, new ForeignOrderPositionDBO { Id = 70, OrdinalNumber = 9 }, new ForeignOrderPositionDBO { Id = 72, OrdinalNumber = 2 } } } };
            var service = ContainerAs012Registers(host, new NoFields()).Resolve<IForeignOrdersService>();
            var dto = TwoPositionDocument(new ForeignOrderDTO { Id = 31 });
            dto.Positions[0].Id = 71;

            var stock = Sage.PL.Common.CompanyDatabase.Table<(int ProductId, WarehouseDeliveryDTO Delivery)>();
            stock.Add((801, new WarehouseDeliveryDTO { InventoryId = 2, StockQuantity = 5m }));
            stock.Add((801, new WarehouseDeliveryDTO { InventoryId = 3, StockQuantity = 4m }));
            // In inventory 2, 5 in stock less this reservation of 2 leaves 3 to sell, matching the
            // asserted 5 and 3.
            Reservations.Add(new ProductReservation { ProductId = 801, InventoryId = 2, Quantity = 2m });

            Assert.True(service.Save(dto));
            service.GetInventoryState(801, 2, out var inStore, out var toSale);

            var doc = host.Generator.Document;
            Assert.Equal(31, doc["id"]);
            var positions = doc.All("Pozycja dokumentu").ToList();
            // Positions 70 and 72 are both sent for removal, marked with "Usun" set to "1".
            Assert.Equal(new object[] { "70", "72" }, positions.Where(p => (string)p["Usun"] == "1").Select(p => p["Id"]));
            // The two removals come first, so the edited position 71 is third and keeps its
            // delivery 8.
            Assert.Equal("71", positions[2]["id"]);
            Assert.Equal(8, positions[2].All("Dostawa").Single()["id_dostawy"]);
            Assert.Equal(4, positions.Count);
            // Get keeps returning the same stored order, so the new second position takes id 72 by
            // its ordinal 2.
            Assert.Equal(new int?[] { 71, 72 }, dto.Positions.Select(p => p.Id));
            Assert.Equal(new[] { 5m, 3m }, new[] { inStore, toSale });
        }
    
        /// <summary>The report mappings as 009's Module.InitializeAutoMapper makes them.</summary>
        private static void MappingsAs009Initializes()
        {
            // Reset clears the static AutoMapper configuration before it is built again, so each
            // print test starts from these three maps alone.
            AutoMapper.Mapper.Reset();
            AutoMapper.Mapper.Initialize(cfg =>
            {
                cfg.CreateMap<SaleDocumentDTO, SaleDocumentDtoForReport>();
                cfg.CreateMap<Contractor, ContractorDtoForReport>();
                cfg.CreateMap<OrderDocument, OrderDocumentDtoForReport>();
            });
        }

        /// <summary>
        /// Prints a sale document with three report positions, a department marked at work and
        /// three related documents. It checks the VAT summary, the amounts in words, the note, the
        /// company city, the buyer, the related-document split and the positions, and then the
        /// empty designer data source.
        /// </summary>
        [Fact]
        public void SaleDocumentPrintSourceSumsTheVatRatesAndSplitsTheRelatedDocuments()
        {
            MappingsAs009Initializes();
            // The related documents of types 33 and 32 land in the inventory and payment lists;
            // type 45 is in neither.
            var host = new Host
            {
                SaleForPrint = new SaleDocumentNew { Document = new SaleDocumentDTO { DocumentNumber = "FS 1/2024", DepartmentId = 4 }, Buyer = new Contractor { Name = "Nabywca" }, Positions = { new SalePositionDTO(), new SalePositionDTO(), new SalePositionDTO() } },
                Department = new Department { Flag = Sage.PL.Handel.Interfaces.Enums.DepartmentFlag.DepartmentAtWork, DepartmentCity = "Gdańsk" },
                Related = { new RelatedDocuments { DocumentTypeId = 33, DocumentCode = "WZ 1" }, new RelatedDocuments { DocumentTypeId = 32, DocumentCode = "KP 1" }, new RelatedDocuments { DocumentTypeId = 45, DocumentCode = "MPP" } }
            };
            var service = ContainerAs012Registers(host, new NoFields()).Resolve<ISaleDocumentDataSourceService>();
            var data = new AdditionalDataForDocumentReport
            {
                GrossValue = 135m, AmountToPay = 100m, SaleDate = new DateTime(2024, 5, 7),
                PositionsDtoForReport = new List<PositionDtoForReport>
                {
                    new PositionDtoForReport { VatRateName = "23", ValueNet = 50m, ValueVat = 11.5m, ValueGross = 61.5m },
                    new PositionDtoForReport { VatRateName = "8", ValueNet = 10m, ValueVat = 0.8m, ValueGross = 10.8m },
                    new PositionDtoForReport { VatRateName = "23", ValueNet = 50m, ValueVat = 11.5m, ValueGross = 61.5m }
                }
            };

            // Both sources are dynamic objects, so their members are read and cast by name.
            dynamic source = service.GetSaleDocumentReportDataSource(7, data);
            dynamic designer = service.GetSaleDocumentReportDataSource();

            SaleDocumentDtoForReport header = source.SaleDocumentDtoForReport;
            Assert.Equal("FS 1/2024", header.DocumentNumber);
            Assert.Equal(new[] { "100 złotych", "135 złotych" }, new[] { header.AmountToPayInWords, header.GrassValueInWords });
            Assert.Equal($"notatka {(int)Tables.Document}", header.NoticeForReport);
            // The company city is the department's city; the host's Company address stays null
            // here.
            Assert.Equal("Gdańsk", ((CompanyDtoForReport)source.CompanyDtoForReport).City);
            Assert.Equal("Nabywca", ((ContractorDtoForReport)source.Buyer).Name);
            var vat = (List<VatValuesSummary>)source.VatValuesForSummary;
            Assert.Equal(new[] { "23", "8" }, vat.Select(v => v.VatRateName));
            // The two "23" rows are summed: net 50 + 50 = 100, VAT 11.5 + 11.5 = 23 and gross 61.5
            // + 61.5 = 123; "8" follows as the second rate, in the order the rates first appear.
            Assert.Equal(new[] { 100m, 23m, 123m }, new[] { vat[0].SummedValueNet, vat[0].SummedValueVat, vat[0].SummedValueGross });
            Assert.Equal("WZ 1", ((List<RelatedDocumentForReport>)source.InventoryRelatedDocuments).Single().DocumentCode);
            Assert.Equal("KP 1", ((List<RelatedDocumentForReport>)source.PaymentRelatedDocuments).Single().DocumentCode);
            Assert.Equal(3, ((List<object>)source.Positions).Count);
            // Each report position wraps the PositionDtoForReport at the same index.
            Assert.Same(data.PositionsDtoForReport[1], ((dynamic)((List<object>)source.Positions)[1]).PositionDtoForReport);
            // Called without arguments, the service returns a design-time source with an empty
            // header and one position.
            Assert.Null(((SaleDocumentDtoForReport)designer.SaleDocumentDtoForReport).DocumentNumber);
            Assert.Single((List<object>)designer.Positions);
        }

        /// <summary>
        /// Prints a foreign order. The header comes from the stored order, the net value from the
        /// additional data, the note from the order's table, and the company from the host's
        /// company address.
        /// </summary>
        [Fact]
        public void ForeignOrderPrintSourceTakesTheOrderAndItsNote()
        {
            MappingsAs009Initializes();
            var host = new Host { OrderForPrint = new OrderDocument { DocumentNumber = "ZO 2/2024", Elements = new List<OrderPosition> { new OrderPosition(), new OrderPosition() } }, Company = new Sage.PL.Company.Interfaces.Services.CompanyAddress { City = "Poznań", Street = "Długa" } };
            var service = ContainerAs012Registers(host, new NoFields()).Resolve<IForeignOrderReportDataSourceService>();

            dynamic source = service.GetOrderDocumentReportDataSource(5, new AdditionalDataForDocumentReport { NetValue = 10m });

            OrderDocumentDtoForReport header = source.OrderDocumentDtoForReport;
            Assert.Equal("ZO 2/2024", header.DocumentNumber);
            Assert.Equal(10m, header.NetValue);
            // Unlike the sale print, the note is read for table 45.
            Assert.Equal("notatka 45", header.NoticeForReport);
            Assert.Equal(2, ((List<object>)source.Positions).Count);
            var company = (CompanyDtoForReport)source.CompanyDtoForReport;
            Assert.Equal(new[] { "Poznań", "Długa" }, new[] { company.City, company.Street });
        }

        /// <summary>The editor around the header and the positions: its messages, the department's inventory and the work parameters.</summary>
        private class Editor : IDocumentBaseViewModel<ISaleDocumentDTO>, IHmfPositionManager, Sage.PL.Handel.Interfaces.Repositories.WorkParameters.IWorkParametersRepository,
            Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IDocumentTypeRepository, Sage.PL.SaleDocuments.ApplicationLayer.Services.ISaleDocumentPositionPropertiesDialogNavigator
        {
            /// <summary>
            /// Shown keeps the last dto passed to ShowDialog, so a test can check what the
            /// properties dialog was opened with.
            /// </summary>
            public SaleDocumentPositionPropertiesDto Shown;
            public void ShowViewAsync(SaleDocumentPositionPropertiesDto positionProperties) => throw new NotSupportedException();
            /// <summary>
            /// Keeps the input and returns false with no output dto, so nothing is written back to
            /// the position.
            /// </summary>
            public bool? ShowDialog(SaleDocumentPositionPropertiesDto positionPropertiesIn, bool canChangeAccountingScheme, bool canChangeReservationMode, out SaleDocumentPositionPropertiesDto positionPropertiesOut)
            {
                Shown = positionPropertiesIn;
                positionPropertiesOut = null;
                return false;
            }
            /// <summary>
            /// Two document types: id 21 with code "ZO" is the foreign order type, and id 20 has
            /// the default type.
            /// </summary>
            public IEnumerable<DocumentType> GetAll() => new[] { new DocumentType { Id = 20, Code = "ZW" }, new DocumentType { Id = 21, Code = "ZO", Type = DocumentTypeEnum.ForeignOrder } };
            public DocumentType GetByDocumentCode(string code) => GetAll().FirstOrDefault(t => t.Code == code);
            public IQueryable<DocumentType> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext) => GetAll().AsQueryable();
            public bool IsIssued => false;
            public bool IsGoingIssue => false;
            /// <summary>
            /// Messages shown through this service go to a separate Host that no test reads.
            /// </summary>
            public Sage.PL.Common.Interfaces.IShowMessage ShowMessageService { get; } = new Host();
            public Sage.PL.Users.Interfaces.Services.WorkingContext WorkingContext => null;
            /// <summary>
            /// Inventory id is the department id times 10, so department 2 gives inventory 20.
            /// </summary>
            public int GetInventoryIdFromDepartmentId(int departmentId) => departmentId * 10;
            public void AskForProductCurrencyRate(DateTime operationDate, int sellingPriceTypeId, int[] productIds, int count) { }
            public WorkParameter GetParameterById(int id) => null;
            public bool IssueDatePrices() => false;
            public bool ContractorPrices() => false;
            /// <summary>
            /// A fixed cash limit of 15000.
            /// </summary>
            public decimal CashLimitValue() => 15000m;
            public bool CanGetDefaultAddress() => false;
            public bool DefaultCalculateVatMethod() => false;
            public int? Id => null;
            public bool IsReadOnly => false;
            public bool IsInventoryDocumentInMetadataView() => throw new NotSupportedException();
            public Sage.PL.Handel.BusinessLayer.Enums.ContractorDataVerificationSource GetContractorDataVerificationSource() => throw new NotSupportedException();
        }

        /// <summary>The header that both editors share (the masters themselves hold WPF brushes), over a foreign order's positions.</summary>
        private class Header : SaleDocumentBaseViewModel<IForeignOrderDTO, ForeignOrderPositionsViewModel, ForeignOrderPositionViewModel>
        {
            /// <summary>
            /// The editor serves as master and position manager, and the host as department
            /// repository. The VAT panel comes from ContainerAs009Registers with its own recorder
            /// that no test reads.
            /// </summary>
            public Header(Editor editor, Host host) : base(editor, new Sage.PL.Users.ApplicationLayer.Services.PermissionsManager(), new Sage.PL.Common.Application.Services.BasUpdateSubscription())
            {
                departmentRepository = host;
                hmfPositionManager = editor;
                VatRatesViewModel = ContainerAs009Registers(new RecordingCalculator()).Resolve<IVatRatesViewModel>();
                RelatedDocumentsViewModel = new RelatedDocumentsViewModel();
                PositionsViewModel = new ForeignOrderPositionsViewModel();
                // The contractor part is set through the ContractorData override, which also
                // registers it as a child view model.
                ContractorData = new DocumentContractorAndDeliveryDataViewModel<IForeignOrderDTO> { ContractorRepository = new Sage.PL.Handel.Dal.Repositories.ContractorRepository() };
            }

            public override bool AreDocumentPositionsNotEditable => false;
            public override DateTime? SaleDate { get; set; }
            protected override IForeignOrderDTO CreateDTO() => new ForeignOrderDTO();

            /// <summary>The foreign-order editor's contractor part, save and issue: the part is loaded and collected with the document, the service saves, and confirms when the base's issue succeeds.</summary>
            public override IDocumentContractorAndDeliveryDataViewModel<IForeignOrderDTO> ContractorData { get => base.ContractorData; set => AddChildViewModel(base.ContractorData = value); }
            /// <summary>
            /// Save and Issue call this service, so it must be set before either runs.
            /// </summary>
            public IForeignOrdersService Service;
            protected override bool Save(IForeignOrderDTO dto) => Service.Save(dto);
            /// <summary>
            /// &amp;&amp; makes the service's Issue run only when the base Issue returns true.
            /// </summary>
            protected override bool Issue(IForeignOrderDTO dto) => base.Issue(dto) && Service.Issue(dto);
        }

        /// <summary>
        /// A new document takes kind, catalog and document type from its parameters. The code "ZO"
        /// and the ForeignOrder base type are looked up for type 21 through the editor's document
        /// types.
        /// </summary>
        [Fact]
        public void NewDocumentTakesItsKindCatalogAndDocumentTypeFromItsParameters()
        {
            var editor = new Editor();
            var header = new Header(editor, new Host()) { DocumentTypeRepository = editor };

            header.NewDocument(new Sage.PL.Handel.Interfaces.DTO.NewDocumentParameters { KindId = 3701, CatalogId = 2701, DocumentTypeId = 21 });
            var dto = header.CollectData();

            Assert.Equal(new object[] { 3701, 2701, 21, "ZO", (short)DocumentTypeEnum.ForeignOrder },
                new object[] { dto.KindId, dto.CatalogId, dto.DocumentTypeId, dto.DocumentTypeCode, dto.BaseType });
        }

        /// <summary>
        /// The properties dialog opens for position 1 even though that position carries no product
        /// info, and it is shown with the position's product code.
        /// </summary>
        [Fact]
        public void PositionPropertiesOpenForAPositionWithoutProductInfo()
        {
            var editor = new Editor();
            var header = new Header(editor, new Host()) { DocumentTypeRepository = editor, saleDocumentPositionPropertiesDialogNavigator = editor,
                loginService = new HandelCoreTests.Login { CurrentUser = new Sage.PL.Users.Interfaces.DTO.User { Id = 1 } }, inventoryRepository = new Sage.PL.Handel.Dal.Repositories.InventoryRepository() };
            header.NewDocument(new Sage.PL.Handel.Interfaces.DTO.NewDocumentParameters { DocumentTypeId = 21 });
            // Reservations go through the reservation manager registered by the suite modules.
            header.PositionsViewModel.ReservationManager = WithSuiteModules(new UnityContainer()).Resolve<IDocumentReservationManager>();
            header.PositionsViewModel.Positions.Add(new ForeignOrderPositionViewModel(new ForeignOrderDTO(), new SalePositionDTO { OrdinalNumber = 1, ProductCode = "T1", Quantity = 1m }));

            header.ShowPositionPropertiesCommand.Execute(1);

            Assert.Equal("T1", editor.Shown.ProductCode);
        }

        /// <summary>
        /// Issuing saves the order through the foreign-order service and then confirms it. The new
        /// id 40 appears both as the confirmed document and in the don't-lock string, and the
        /// position keeps its PCN code.
        /// </summary>
        [Fact]
        public void IssuingSavesTheDocumentAndThenHasItConfirmed()
        {
            var host = new Host();
            var header = new Header(new Editor(), host) { Service = ContainerAs012Registers(host, new NoFields()).Resolve<IForeignOrdersService>() };
            header.PositionsViewModel.Positions.Add(new ForeignOrderPositionViewModel(new ForeignOrderDTO(), new SalePositionDTO { OrdinalNumber = 1, ProductCode = "T1", Quantity = 1m, PCN = "8471 30" }));
            ((DocumentContractorAndDeliveryDataViewModel<IForeignOrderDTO>)header.ContractorData).CurrentContractorInfo = new Sage.PL.Handel.Interfaces.DTO.DocumentContractorInfoDTO { Id = 3, Shortcut = "KH1" };

            Assert.True(header.IssueDocument());
            Assert.Equal("8471 30", header.CollectData().Positions.Single().PCN);

            Assert.Equal("KH1", host.Generator.Document.All("DaneKh").Single()["khkod"]);
            Assert.Equal("Confirm 40 _45_40_", host.Calls.Last());
        }

        [Fact]
        public void SplitPaymentStartsOnTheFirstOfNovember2019UnderThePolishCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pl-PL");
            try
            {
                // Reruns the static constructor of the closed base type while pl-PL is current, so
                // its static fields are set under that culture rather than whichever culture was
                // current when the type was first used.
                typeof(Header).BaseType.TypeInitializer.Invoke(null, null);
                // A gross value of 20000 and a product marked Mpp are both present; only the issue
                // date changes between the two readings.
                var header = new Header(new Editor(), new Host()) { GrossValue = 20000m };
                header.PositionsViewModel.Positions.Add(new ForeignOrderPositionViewModel(new ForeignOrderDTO(), new SalePositionDTO { Product = new Sage.PL.Handel.Interfaces.DTO.Products.DocumentProductInfoDTO { Mpp = true } }));
                header.IssueDate = new DateTime(2019, 6, 28);
                var june = header.SplitPayment;
                header.IssueDate = new DateTime(2019, 11, 4);

                Assert.Equal(new[] { false, true }, new[] { june, header.SplitPayment });
            }
            finally
            {
                // The thread's culture is restored even when an assertion fails, so later tests on
                // this thread are unaffected.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Collects a header and loads it into a second one. Setting the department announces
        /// 0-&gt;2 once, and loading the collected data announces nothing. The department code
        /// comes from the host's department, and the inventory follows the department.
        /// </summary>
        [Fact]
        public void HeaderValuesSurviveCollectAndLoadAndADepartmentChangeIsAnnounced()
        {
            var host = new Host { Department = new Department { Id = 2, Shortcut = "HURT" } };
            var editor = new Editor();
            var header = new Header(editor, host) { IssueDate = new DateTime(2024, 5, 6), KindId = 3700, CatalogId = 2700, TagField = "5", DocumentNumber = "ZO 1/2024" };
            var changes = new List<string>();
            header.DepartmentChanged += (oldId, newId) => changes.Add($"{oldId}->{newId}");
            header.DepartmentId = 2;
            header.NetValue = 100m;
            header.VatValue = 23m;
            header.GrossValue = 123m;

            var dto = header.CollectData();
            var loaded = new Header(editor, host);
            loaded.DepartmentChanged += (oldId, newId) => changes.Add($"loaded {oldId}->{newId}");
            loaded.LoadData(dto);

            Assert.Equal(new[] { "0->2" }, changes);
            // Department 2 times 10 gives inventory 20 through the editor's
            // GetInventoryIdFromDepartmentId.
            Assert.Equal(20, header.InventoryId);
            Assert.Equal(new object[] { 2, "HURT", 3700, 2700, "5", "ZO 1/2024", 100m, 23m, 123m },
                new object[] { loaded.DepartmentId, dto.DepartmentCode, loaded.KindId, loaded.CatalogId, loaded.TagField, loaded.DocumentNumber, loaded.NetValue, loaded.VatValue, loaded.GrossValue });
        }

        /// <summary>
        /// Of two stored templates, only the one for sale documents is listed by the sale template
        /// editor.
        /// </summary>
        [Fact]
        public void PrintTemplatesAreListedForTheirDocumentType()
        {
            var templates = Sage.PL.Common.CompanyDatabase.Table<Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.DocumentReportTemplate>();
            templates.Add(new Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.DocumentReportTemplate { Name = "Faktura", DocumentType = Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.ReportTemplateDocumentType.SaleDocument });
            templates.Add(new Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.DocumentReportTemplate { Name = "Zamówienie", DocumentType = Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.ReportTemplateDocumentType.OrderDocument });

            var editor = new Sage.PL.Forte.Handel.Sale.ViewModels.Reports.SaleDocuments.DocumentSaleEditReportTemplateViewModel(new Lorvomex.PL.Vindication.ApplicationLayer.Services.ReportTemplateService(), null, new Host(), null, null);

            Assert.Equal(new[] { "Faktura" }, editor.Templates.Select(t => t.Name));
        }

        /// <summary>
        /// Two positions worth 20 and 30 give a total of 50, which is the amount-discount limit.
        /// </summary>
        [Fact]
        public void HeaderDiscountIsRefusedOverItsLimitsAndSetOnBothPositions()
        {
            var header = new Header(new Editor(), new Host());
            var positions = header.PositionsViewModel.Positions;
            positions.Add(new ForeignOrderPositionViewModel(new ForeignOrderDTO(), new SalePositionDTO { Quantity = 2m, Price = 10m, ValueNet = 20m }));
            positions.Add(new ForeignOrderPositionViewModel(new ForeignOrderDTO(), new SalePositionDTO { Quantity = 1m, Price = 30m, ValueNet = 30m }));

            // 101% is over the 100% limit, and an amount of 51 is over the positions' 50; both
            // come back with a message.
            Assert.False(header.VerifyDiscountValue(101m, true, out var percentError));
            Assert.False(header.VerifyDiscountValue(51m, false, out var amountError));
            Assert.True(header.VerifyDiscountValue(5m, false, out _));
            // An amount of 5 out of 50 is 10%, set on each position: price 10 becomes 9 and 30
            // becomes 27.
            header.SetPositionsDiscount(5m, false);
            header.GetPositionsDiscountParam(out var maxDiscount, out _, out var discount);

            Assert.Equal(new[] { "Rabat procentowy nie może przekraczać 100%.", "Rabat kwotowy nie może przekraczać wartości pozycji (50)." }, new[] { percentError, amountError });
            Assert.Equal(new[] { 50m, 5m, 10m, 9m, 27m }, new[] { maxDiscount, discount, positions[0].DiscountPercent, positions[0].Price, positions[1].Price });
        }

        /// <summary>
        /// On a loaded order with contractor KH1 and its address, choosing another contractor
        /// replaces the collected contractor address with the chosen contractor's own address.
        /// </summary>
        [Fact]
        public void ContractorChosenOnALoadedOrderBringsItsOwnAddress()
        {
            var header = new Header(new Editor(), new Host());
            var contractorData = (DocumentContractorAndDeliveryDataViewModel<IForeignOrderDTO>)header.ContractorData;
            var chosen = new Contractor { Shortcut = "KH2", Name = "Drugi", Street = "Długa", HouseNumber = "5", PostalCode = "60-001", City = "Poznań" };
            // The chosen contractor is saved through the contractor repository first, so its
            // address can be found when it is chosen.
            contractorData.ContractorRepository.Save(chosen);
            header.LoadData(new ForeignOrderDTO { ContractorId = 3, ContractorCode = "KH1", Positions = new List<ISalePositionDTO>(), ReceiverAddressData = new ContractorAddressDataDTO(),
                ContractorAddressData = new ContractorAddressDataDTO { Name = "Pierwszy", Street = "Krótka", HouseNumber = "1", PostalCode = "30-001", City = "Kraków" } });

            contractorData.CurrentContractorInfo = new DocumentContractorInfoDTO(chosen);

            var address = header.CollectData().ContractorAddressData;
            Assert.Equal(new[] { "Drugi", "Długa", "5", "60-001", "Poznań" }, new[] { address.Name, address.Street, address.HouseNumber, address.PostalCode, address.City });
        }

        /// <summary>
        /// Saves a foreign order with two attachments, removes one and saves again. The attachments
        /// service then lists the kept file once, under the order's id 40.
        /// </summary>
        [Fact]
        public void ForeignOrderSavedTwiceKeepsEachAttachmentOnceAndDropsTheRemovedOne()
        {
            var host = new Host { Order = new ForeignOrderDBO { Positions = new List<ForeignOrderPositionDBO> { new ForeignOrderPositionDBO { Id = 71, OrdinalNumber = 1 }, new ForeignOrderPositionDBO { Id = 72, OrdinalNumber = 2 } } } };
            var container = ContainerAs012Registers(host, new NoFields());
            // This registration replaces the host as IDocumentAttachmentsService, so attachments
            // are stored by the application's own service.
            container.RegisterType<IDocumentAttachmentsService, Sage.PL.Handel.ApplicationLayer.Services.DocumentAttachmentsService>();
            var service = container.Resolve<IForeignOrdersService>();
            var dto = TwoPositionDocument(new ForeignOrderDTO());
            dto.Attachments = new List<Sage.PL.Handel.Interfaces.DTO.Attachments.IAttachmentDTO> { new Sage.PL.Handel.Interfaces.DTO.Attachments.AttachmentDTO { FileName = "umowa.pdf" }, new Sage.PL.Handel.Interfaces.DTO.Attachments.AttachmentDTO { FileName = "cennik.pdf" } };

            Assert.True(service.Save(dto));
            dto.Attachments.RemoveAt(1);
            Assert.True(service.Save(dto));

            var kept = container.Resolve<IDocumentAttachmentsService>().GetAttachmentsForDocument(40, (int)Sage.PL.Handel.Interfaces.Enums.Documents.EntityWithAttachments.ForeignOrder);
            Assert.Equal(new[] { "umowa.pdf" }, kept.Select(a => a.FileName));
        }

        /// <summary>The sale positions grid; its master is the sale editor (a WPF type), so here the editor stands in for it and the VAT header is counted.</summary>
        private class Grid : Sage.PL.Forte.Handel.Sale.ViewModels.SaleDocuments.Details.SaleDocumentPositionsViewModel
        {
            /// <summary>
            /// Counts calls to RecalculateVatHeaderInfo.
            /// </summary>
            public int VatHeaderRecalculations;
            /// <summary>
            /// Only the master is set here; nothing else happens on initialize.
            /// </summary>
            protected override void OnInitialize(IDocumentBaseViewModel<ISaleDocumentDTO> masterViewModel) => MasterViewModel = masterViewModel;
            protected override void RecalculateVatHeaderInfo() => VatHeaderRecalculations++;
        }

        /// <summary>
        /// Three rows for products 1, 1 and 2, each with a temporary reservation. Removing the
        /// second and third leaves the first row as ordinal 1, releases only the removed rows'
        /// reservations, and recalculates the VAT header once for both.
        /// </summary>
        [Fact]
        public void RemovingSelectedSalePositionsRemovesThoseRowsReleasesTheirReservationsAndRenumbers()
        {
            var editor = new Editor();
            var grid = new Grid { ReservationManager = WithSuiteModules(new UnityContainer()).Resolve<IDocumentReservationManager>() };
            grid.Initialize(editor);
            var dto = new SaleDocumentDTO();
            foreach (var (product, row) in new[] { (1, 1), (1, 2), (2, 3) })
                grid.Positions.Add(new Sage.PL.Forte.Handel.Sale.ViewModels.SaleDocuments.Details.SaleDocumentPositionViewModel(dto, new SalePositionDTO { ProductId = product, OrdinalNumber = row, Guid = Guid.NewGuid(), PCN = $"8471 {row}" }));
            var guids = grid.Positions.Select(p => p.Guid).ToList();
            Reservations.AddRange(guids.Select(g => new ProductReservation { PositionGuid = g, Quantity = 1m, IsTemporary = true }));
            grid.SelectedPositions.Add(grid.Positions[1]);
            grid.SelectedPositions.Add(grid.Positions[2]);

            Assert.True(grid.AskAndRemovePositions());

            Assert.Equal(new[] { (guids[0], 1) }, grid.Positions.Select(p => (p.Guid, p.OrdinalNumber)));
            Assert.Equal(new[] { guids[0] }, Reservations.Where(r => guids.Contains(r.PositionGuid)).Select(r => r.PositionGuid));
            Assert.Equal(1, grid.VatHeaderRecalculations);
            // The kept row goes into the saved document with its PCN code.
            var saved = new SaleDocumentDTO();
            grid.CollectData(saved);
            Assert.Equal(new[] { "8471 1" }, saved.Positions.Select(p => p.PCN));
        }

        /// <summary>
        /// Changing the quantity to 3 sends one request for product 7 and raises
        /// PostionRecalculated once; the row then takes the calculator's fixed prices, 27 net,
        /// 33.21 gross and 6.21 VAT.
        /// </summary>
        [Fact]
        public void GridRowRecalculatesThroughTheHostCalculatorWhenItsQuantityChanges()
        {
            var calculator = new RecordingCalculator();
            // The constructor's second argument is the product id the request carries.
            var row = new Sage.PL.Forte.Handel.Sale.ViewModels.PositionsGrid.SalePositionViewModel(1, 7, 1m) { workParametersRepository = new Editor() };
            row.EndInitialization(calculator, null);
            var recalculated = 0;
            row.PostionRecalculated += () => recalculated++;

            row.Quantity = 3m;

            var request = calculator.Rows.Single();
            Assert.Equal(new object[] { 7, 3m, 1 }, new object[] { request.ProductId, request.Quantity, recalculated });
            Assert.Equal(new object[] { "SRUBA", 10m, 9m, 27m, 33.21m, 6.21m }, new object[] { row.ProductCode, row.PriceListPrice, row.Price, row.ValueNet, row.ValueGross, row.ValueVat });

            // A price typed on a row with a start price but no list price is recalculated too.
            row.StartPrice = 5m;
            row.PriceListPrice = 0m;
            row.Price = 8m;
            Assert.Equal(2, calculator.Rows.Count);
        }

        /// <summary>
        /// With ContractorPrices absent the price request uses the receiver 5; once the parameter
        /// is 1 it uses the contractor 4.
        /// </summary>
        [Fact]
        public void GridRowPricesForTheContractorOnlyWhileTheCompanySetsContractorPrices()
        {
            var calculator = new RecordingCalculator();
            var row = new Sage.PL.Forte.Handel.Sale.ViewModels.PositionsGrid.SalePositionViewModel(1, 7, 1m)
                { workParametersRepository = new Sage.PL.Handel.Interfaces.Repositories.WorkParameters.WorkParametersRepository(), ContractorId = 4, ReceiverId = 5 };
            row.EndInitialization(calculator, null);
            var parameters = Sage.PL.Common.CompanyDatabase.Table<(string WorkParameter, decimal Value)>();

            row.Quantity = 2m;
            parameters.Add(("ContractorPrices", 1m));
            row.Quantity = 3m;
            // The parameter is removed again so other tests see the table without it.
            parameters.Remove(("ContractorPrices", 1m));

            Assert.Equal(new int?[] { 5, 4 }, calculator.Rows.Select(r => r.ContractorId));
        }

        /// <summary>
        /// LoadCartPositionReservations reads the reservations of a cart position from the company
        /// database, keyed by the position guid.
        /// </summary>
        [Fact]
        public void CartPositionReservationsAreLoadedFromTheCompanyDatabase()
        {
            var container = ContainerAs012Registers(new Host(), new NoFields());
            // The registration replaces the host as sale document repository, so the reservations
            // come from the company database table.
            container.RegisterType<ISaleDocumentRepository, Sage.PL.Handel.Dal.Repositories.SaleDocumentRepository>();
            var position = Guid.NewGuid();
            Sage.PL.Common.CompanyDatabase.Table<(Guid PositionGuid, ISalePositionSettlementDTO Reservation)>().Add((position, new SalePositionSettlementDTO { Id = 6, Quantity = 2m }));

            var loaded = Assert.Single(container.Resolve<ISaleDocumentsService>().LoadCartPositionReservations(position));

            Assert.Equal(new object[] { 6, 2m }, new object[] { loaded.Id, loaded.Quantity });
        }
    }

    /// <summary>
    /// Lets tests write doc.All("name") over generator sections. Only direct child sections are
    /// searched, so a position's delivery sections are reached by calling All on the position.
    /// </summary>
    internal static class IORecSections
    {
        /// <summary>The nested sections of the given name that the host's generator kept.</summary>
        public static IEnumerable<Sage.PL.Handel.Interfaces.HmfInterop.HmfIORecGenerator.Section> All(this Sage.PL.Handel.Interfaces.HmfInterop.HmfIORecGenerator.Section section, string name) =>
            section.Sections.Where(s => s.Name == name);
    }
}
