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
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.InventoryDocuments;
using Sage.PL.Handel.Interfaces.DTO.Pricings;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.Handel.Interfaces.DTO.VAT;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Enums;
using Sage.PL.SaleDocuments.ApplicationLayer.ViewModels.Documents;
using Unity;
using Xunit;

namespace HM.Tests
{
    public class SaleApplicationTests
    {
        /// <summary>The host's calculator: keeps each request and sums the values by the method asked for.</summary>
        private class RecordingCalculator : IHmfDocumentCalculator
        {
            public readonly List<VatCalculationRequest> Requests = new List<VatCalculationRequest>();

            public VatCalculationResult CalculateVate(VatCalculationRequest request)
            {
                request.Positions = request.Positions.ToList();
                Requests.Add(request);
                var positions = request.Positions.Select(p => new VatCalculationResultPosition { VatRateId = p.VatRateId, ValueNet = p.Value }).ToList();
                return new VatCalculationResult { Positions = positions, ValueNet = positions.Sum(p => p.ValueNet) };
            }

            public PositionRecalculationResult RecalculatePosition(PositionRecalculationRequest request) => null;
            public Sage.PL.Handel.Interfaces.DTO.Products.DocumentProductInfoDTO GetPositionProductInfo(int productId) => throw new NotSupportedException();
            public DateTime CalculateSaleDocumentPaymentDeadline(DateTime? saleDate, DateTime? issueDate, int paymentDelay) => throw new NotSupportedException();
        }

        private class VatRates : IVatRatesRepository
        {
            public IQueryable<VatRate> GetAll(Sage.PL.Users.Interfaces.Services.WorkingContext context = null) => new[] { new VatRate { Id = 1, Symbol = "23" } }.AsQueryable();
            public VatRate GetById(int id) => GetAll().FirstOrDefault(r => r.Id == id);
            public VatRate GetNP() => throw new NotSupportedException();
            public VatRate GetDefault(DateTime date) => throw new NotSupportedException();
        }

        private static IUnityContainer ContainerAs009Registers(RecordingCalculator calculator)
        {
            var container = new UnityContainer();
            container.RegisterInstance<IHmfDocumentCalculator>(calculator);
            container.RegisterInstance<IVatRatesRepository>(new VatRates());
            container.RegisterType<IVatRatesSequentialCalculator, VatRatesSequentialCalculator>(new Unity.Lifetime.TransientLifetimeManager());
            container.RegisterType<IVatRatesViewModel, VatRatesViewModel>();
            return container;
        }

        [Fact]
        public void VatCalculatorSendsThePushedRatesByTheChosenMethod()
        {
            var calculator = new RecordingCalculator();
            var vat = ContainerAs009Registers(calculator).Resolve<IVatRatesSequentialCalculator>();

            vat.PushVatRate(1, 100m);
            vat.PushVatRate(2, 50m);
            var aggregate = vat.GetVatByAggregateMethod(null, true);
            vat.GetVatByPostionSumMethod(4.25m, false);
            vat.Clear();
            vat.GetVatByAggregateMethod(2m, true);

            Assert.Equal(150m, aggregate.ValueNet);
            Assert.Equal(new bool?[] { false, true, false }, calculator.Requests.Select(r => r.SumOfPositionsCalculationMethod));
            Assert.Equal(new[] { 1m, 4.25m, 2m }, calculator.Requests.Select(r => r.CurrencyRate));
            Assert.Equal(new[] { true, false, true }, calculator.Requests.Select(r => r.IsGross));
            Assert.Equal(new[] { 1, 2 }, calculator.Requests[1].Positions.Select(p => p.VatRateId));
            Assert.Empty(calculator.Requests[2].Positions);
        }

        [Fact]
        public void VatPanelRecalculatesItsRowsThroughTheCalculatorOnlyWhenUnlocked()
        {
            var calculator = new RecordingCalculator();
            var panel = (VatRatesViewModel)ContainerAs009Registers(calculator).Resolve<IVatRatesViewModel>();
            var rows = new List<VatRatesViewModel>
            {
                new VatRatesViewModel(null, null) { VatRateId = 1, Value = 10m },
                new VatRatesViewModel(null, null) { VatRateId = 3, Value = 5m }
            };
            panel.IsGross = true;
            panel.CalculateVatMethod = 1;
            panel.CurrencyRate = 3.5m;

            Assert.False(panel.RecalculateVatSummaryCommand.CanExecute(rows));
            panel.VatRecalculationUnlocked = true;
            panel.RecalculateVatSummaryCommand.Execute(rows);

            var request = Assert.Single(calculator.Requests);
            Assert.True(request.SumOfPositionsCalculationMethod);
            Assert.Equal(3.5m, request.CurrencyRate);
            Assert.Equal(new[] { 10m, 5m }, request.Positions.Select(p => p.Value));
            Assert.False(panel.VatRecalculationUnlocked);
            Assert.Single(panel.VatRatesSource);
        }
        private class Dictionaries : Sage.PL.Forte.Dictionaries.Interfaces.Services.IDictionaryService, Sage.PL.Forte.Dictionaries.Interfaces.Services.IElementService
        {
            public IResult GetDictionary(IIdentifier dictionaryId, out object dictionary)
            {
                dictionary = null;
                return CResult.Failed("GetDictionary", "brak");
            }

            public IResult GetElements(ref Sage.PL.Forte.Dictionary.Struct.ElementsDataTable elements, IIdentifier dictionaryId) => new CResult("GetElements");
        }

        private class NoFields : IAdditionalFieldsRepository
        {
            public IEnumerable<Sage.PL.Handel.Interfaces.DTO.AdditionalFields.AdditionalField> GetFields(Guid clasificationGuid, bool onlyActive) => Enumerable.Empty<Sage.PL.Handel.Interfaces.DTO.AdditionalFields.AdditionalField>();
            public Dictionary<string, object> GetDocumentFieldsValues(Guid clasificationGuid, int documentId) => new Dictionary<string, object>();
        }

        private class Stock : IInventorySettlementsService
        {
            public void GetInventoryState(int productId, int inventoryId, out decimal quantity, out decimal value) => quantity = value = 0;
            public void GetTotalInventoryState(int productId, out decimal quantity, out decimal value) { quantity = 9m; value = 7m; }
            public IList<WarehouseDeliveryDTO> LoadProductDeliveriesFromInventory(int productId, int inventoryId) => new List<WarehouseDeliveryDTO>();
        }

        [Fact]
        public void PositionPropertiesLoadTheSettlementsAndSaveThemBack()
        {
            var dialog = new SaleDocumentPositionPropertiesMasterViewModel(null, new Dictionaries(), new Dictionaries())
            {
                PositionsViewModel = new SaleDocumentPositionPropertiesPositionsViewModel { AdditionalFieldsRepository = new NoFields() },
                InventorySettlementsService = new Stock()
            };
            var delivery = new WarehouseDeliveryDTO { Id = 5, Name = "PZ 1/2024", Date = new DateTime(2024, 3, 1), AvailableQuantity = 2m, DynamicFields = new Dictionary<string, object>() };
            var dto = new SaleDocumentPositionPropertiesDto
            {
                IsReadOnly = true,
                ProductId = 12,
                Quantity = 3m,
                VatRegister = 4,
                JPK_V7 = "GTU_01",
                SalePositionSettlements = new List<ISalePositionSettlementDTO>
                {
                    new SalePositionSettlementDTO { Id = 1, Quantity = 3m, Value = 30m, InventoryDocumentNumber = "", WarehouseDelivery = delivery }
                }
            };

            dialog.LoadViewModelDataFromDTO(dto, true, false);
            var saved = new SaleDocumentPositionPropertiesDto();
            dialog.SaveViewModelDataToDTO(ref saved);

            Assert.Equal(7m, dialog.AvaliableQuantityInAllInventories);
            Assert.Equal(4, saved.VatRegister);
            Assert.Equal("GTU_01", saved.JPK_V7);
            Assert.Equal(ReservationType.NoReservation, saved.ReservationType);
            var settlement = Assert.Single(saved.SalePositionSettlements);
            Assert.Equal(3m, settlement.Quantity);
            Assert.Equal(5, settlement.WarehouseDelivery.Id);
            Assert.Equal("PZ 1/2024", settlement.WarehouseDelivery.Name);
        }

        [Fact]
        public void DynamicColumnsComeFromTheActiveDimensionsAndCutLongTexts()
        {
            var clasification = Guid.NewGuid();
            var text = new CDimension { Id = new CIdentifier(Guid.NewGuid()), Name = "Uwagi", Symbol = "Uwagi dod", DimActive = true, DimCLRType = typeof(string), DimType = new CDimensionType { Display = "Tekst" } };
            FClasifications.AddDimension(new CIdentifier(clasification), text);
            FClasifications.AddDimension(new CIdentifier(clasification), new CDimension { Id = new CIdentifier(Guid.NewGuid()), Symbol = "Stary", DimActive = false, DimType = new CDimensionType() });
            var service = new DynamicColumnService(null);

            var columns = service.GetDynamicColumnsDefinitions(clasification.ToString());
            var values = service.GetClasificationDimensionsValues(new Dictionary<string, object> { ["CDim_Uwagi#dod"] = new string('x', 600) }, columns);

            var column = Assert.Single(columns);
            Assert.Equal("CDim_Uwagi#dod", column.Key);
            Assert.Equal(typeof(string), column.Value.FieldType);
            Assert.Equal(500, ((string)values.Single().Value).Length);
            Assert.Equal(text.Id.GuidId, values.Single().Key.GuidId);
            Assert.Empty(service.GetDynamicColumnsDefinitions(Guid.NewGuid().ToString()));
        }
    }
}
