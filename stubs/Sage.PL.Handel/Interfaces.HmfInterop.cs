// Stand-in for the trade core's host-interop contracts (Sage.PL.Handel.Interfaces.HmfInterop, .DataPersistence, .Providers) and their DTOs (pricing, VAT, currency, products).
using System;
using System.Collections.Generic;
using Sage.PL.Handel.BusinessLayer.Enums;
using Sage.PL.Handel.Interfaces.DTO.Currency;
using Sage.PL.Handel.Interfaces.DTO.Pricings;
using Sage.PL.Handel.Interfaces.DTO.Products;
using Sage.PL.Handel.Interfaces.DTO.VAT;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Enums;

namespace Sage.PL.Handel.Interfaces.HmfInterop
{
    /// <summary>Gives the host's XFactory, through which its COM objects come.</summary>
    public interface IXFactoryResolver
    {
        dynamic GetXFactory();
    }

    public interface IHmfNavigator
    {
        void OpenSalesDocument(int documentId, bool readOnly = false);
        void OpenForeignOrder(int orderId, bool readOnly = false);
        void OpenInventoryDocument(int documentId, bool readOnly = false);
        void OpenPurchaseDocument(int documentId, bool readOnly = false);
        void OpenPaymentDocument(int documentId, bool readOnly = false);
        void OpenOwnOrder(int orderId, bool readOnly = false);
        void OpenContractor(int contractorId, bool readOnly = false);
        void OpenEmployee(int employeeId, bool readOnly = false);
        void OpenTaxOffice(int taxOfficeId, bool readOnly = false);
        void OpenCommission(int commissionId);
        void OpenOffer(int offerId);
        void NewContractorKind();
        void OpenContractorKind(int contractorKindId);
        void ShowMessageOnStatusBar(string message);
        void OpenOverdueList();
        void SwitchUser();
        void ChooseProducts(object linkClient, Action<int, IEnumerable<int>> productsChosen);
        void CreateFormRelated(int documentId, int table);
        void OpenDocumentFiscalization(int documentId);
        void OpenOldForeignOrder(int orderId);
        void OpenOldSalesDocument(int documentId);
        void OpenProduct(int productId, bool edit);
        int OpenRelatedDocuments(int contractorId, int table, int departmentId, bool edit, int documentId);
        void OpenDocumentAttribution(int documentId, int tableCode);
        /// <summary>The older name (012 Sale.Module) of the sale document's attribution window.</summary>
        void PokazOknoDekretacji(int documentId);
        void OpenDocumentVATRegistry(int documentId, int registerType);
        void OpenNewPaymentDocument(int documentId);
        void CreateCorrectionSaleDocument(int documentId);
        void CreateCorrectionInventoryDocument(int documentId);
        void NewSalesDocumentsKind();
        void OpenSalesDocumentsKind(int kindId);
        void NewInventoryDocumentsKind();
        void OpenInventoryDocumentsKind(int kindId);
        void CheckNIPAccordingVATRegistration(int contractorId, string nip);
        void CheckNIPAccordingVIESRegistration(int contractorId, string nip);
        void CheckNIPAccordingKASRegistration(int contractorId, string nip);
    }

    public interface IHmfContextManager
    {
        int GetDefaultDepartmentForCurrentUser();
        int GetDefaultInventoryForCurrentUser();
        int GetDefaultPaymentFormForCurrentUser();
        int GetDefaultPaymentRegistryForCurrentUser();
        int GetSelectedDepartment();
        int GetSelectedInventory();
        void SetDepartment(int departmentId);
        void SetInventory(int inventoryId);
    }

    public interface IHmfCurrencyManager
    {
        double GetCurrencyRateWithoutFactorForDate(string pstrKod, bool bNowy = true, DateTime? dtDate = null, bool bSave = true, bool bShowMsg = true);
        double GetCurrencyRateWithoutFactorForDateForceDialog(string pstrKod, bool bNowy = true, DateTime? dtDate = null, bool bSave = true, bool bShowMsg = true);
    }

    public interface IHmfDocumentCalculator
    {
        PositionRecalculationResult RecalculatePosition(PositionRecalculationRequest request);
        VatCalculationResult CalculateVate(VatCalculationRequest request);
        DocumentProductInfoDTO GetPositionProductInfo(int productId);
        DateTime CalculateSaleDocumentPaymentDeadline(DateTime? saleDate, DateTime? issueDate, int PaymentDelay);
    }

    public interface IHmfInventoryDocumentGenerator
    {
    }

    public interface IHmfDocumentFactory
    {
        void ShowForm(int documentId);
        int CanEditDocument(int docId);
        int PublishDocument(int docId, List<int> storeDocumentIds);
    }

    public interface IHmfInventoryDocumentFactory : IHmfDocumentFactory
    {
    }

    public interface IHmfHtmlHelpManager
    {
        string GetHelpIndexURL();
    }

    public interface IHmfPrintSettings
    {
    }

    public interface ICalculateVat
    {
    }

    /// <summary>An amount of a product in an order position, in a unit.</summary>
    public class ProductAmount
    {
        public ProductAmount(int orderPositionId, int? productId, double amount, string unitOfMeasure)
        {
            OrderPositionId = orderPositionId;
            ProductId = productId;
            Amount = amount;
            UnitOfMeasure = unitOfMeasure;
        }

        public int OrderPositionId { get; }
        public int? ProductId { get; }
        public double Amount { get; }
        public string UnitOfMeasure { get; }
    }

    public class OrderPositionWithUnitOfMeasure
    {
        public int OrderPositionId { get; set; }
        public string UnitOfMeasureName { get; set; }
    }

    public interface IProductAmountProvider
    {
        ProductAmount GetAmountOfProductInOrderPosition(int orderPositionId);
        ProductAmount GetAmountOfProductInOrderPosition(int orderPositionId, string unitOfMeasure);
        IEnumerable<ProductAmount> GetAmountOfProductInOrderPositions(IEnumerable<int> orderPositionIds);
        IEnumerable<ProductAmount> GetAmountOfProductInOrderPositions(IEnumerable<OrderPositionWithUnitOfMeasure> orderPositionIds);
        IEnumerable<ProductAmount> GetAmountOfProductInOrderPositions(IEnumerable<int> orderPositionIds, string unitOfMeasure);
        IEnumerable<ProductAmount> GetAmountOfProductInOrderPositions(IEnumerable<int> orderPositionIds, IEnumerable<string> unitsOfMeasure);
    }
}

namespace Sage.PL.Handel.Interfaces.DataPersistence
{
    public interface IDTOFactory<T>
    {
        T CreateNew();
    }
}

namespace Sage.PL.Handel.Interfaces.Providers
{
    public interface IHMFCardIndexFeaturesSwitch : Sage.PL.Common.Interfaces.CardIndex.ICardIndexFeaturesSwitch
    {
        bool NewDocumentFormsAvailable { get; }
        bool IsOwnOrdersFuncAvailable { get; }
        bool IsOrdersFuncAvailable { get; }

        bool VisibilityClientSupport { get; }
        string LicenceNumber { get; }
        bool VisibilityCardIndexDeliveryAndReservationCardIndex { get; }
    }
}

namespace Sage.PL.Handel.Interfaces.DTO.Currency
{
    public class CurrencyRate
    {
        public string Currency { get; set; }
        public decimal Rate { get; set; }
    }
}

namespace Sage.PL.Handel.Interfaces.DTO.Products
{
    public class DocumentProductInfoDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Shortcut { get; set; }
        public ProductType ProductType { get; set; }
        public ProductType ProductTypeExt { get; set; }
        public bool IsActive { get; set; }
        public bool Mpp { get; set; }
        public string PKWiU { get; set; }
        public ProductSaleMethod SettlementMethod { get; set; }
        public string JPK_V7 { get; set; }
        public string RecordUnitOfMeasurement { get; set; }
        public string DefaultUnitOfMeasurement { get; set; }
        public List<string> UnitsOfMeasurement { get; set; }
        public List<decimal> ConversionFactors { get; set; }
        public int VatRateId { get; set; }
        public bool IsPriceNegotiable { get; set; }
        public bool IsReverseCharge { get; set; }
    }
}

namespace Sage.PL.Handel.Interfaces.DTO.Pricings
{
    public class PositionRecalculationRequest
    {
        public int PositionId { get; set; }
        public int? ProductId { get; set; }
        public int? ContractorId { get; set; }
        public int DepartmentId { get; set; }
        public int PriceGroup { get; set; }
        public int? VatRateId { get; set; }
        public bool IsReverseCharge { get; set; }
        public string UnitOfMeasure { get; set; }
        public decimal Quantity { get; set; }
        public decimal? Price { get; set; }
        public decimal? Discount { get; set; }
        public decimal? PriceWithDiscount { get; set; }
        public string Currency { get; set; }
        public List<CurrencyRate> CurrencyRates { get; set; }
        public bool Gross { get; set; }
        public DateTime OperationDate { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? SaleDate { get; set; }
        public RecalculateVariant Calculation { get; set; }
        public DocumentBaseTypeEnum DocumentBaseType { get; set; }

        public PositionRecalculationRequest Copy() => (PositionRecalculationRequest)MemberwiseClone();
    }

    public class PositionRecalculationResult
    {
        public DocumentProductInfoDTO ProductInfo { get; set; }
        public int VatRateId { get; set; }
        public bool IsReverseCharge { get; set; }
        public string UnitOfMeasurement { get; set; }
        public string Currency { get; set; }
        public decimal BasePrice { get; set; }
        public decimal PriceListPrice { get; set; }
        public decimal Price { get; set; }
        public decimal Discount { get; set; }
        public decimal PriceWithDiscount { get; set; }
        public decimal PricePL { get; set; }
        public decimal PriceWithDiscountPL { get; set; }
        public decimal ValueNet { get; set; }
        public decimal ValueGross { get; set; }
        public decimal ValueNetPL { get; set; }
        public decimal ValueVatPL { get; set; }
        public List<PositionRecalculationResult> ElementsCalculationResult { get; set; }
    }

    public class PriceCalculationParameters
    {
        public short PriceTypeId { get; set; }
        public int ProductId { get; set; }
        public int ProductKindId { get; set; }
        public int ContractorId { get; set; }
        public int ContractorKindId { get; set; }
        public int DepartmentId { get; set; }
        public DateTime Date { get; set; }
        public bool IncludeProductPrice { get; set; }
        public decimal Amount { get; set; }
        public bool UsePeriodPricing { get; set; }
        public DocumentBaseTypeEnum DocumentBaseType { get; set; }
        public int PositionId { get; set; }
        public bool ProductRegularPriceOnly { get; set; }
    }

    public class PriceCalculationResult
    {
        public decimal Price { get; set; }
        public string Currency { get; set; }
        public decimal Discount { get; set; }
        public string AmountDiscountCurrency { get; set; }
        public decimal AmountDiscountPrice { get; set; }
    }
}

namespace Sage.PL.Handel.Interfaces.DTO.VAT
{
    public class VatCalculationRequestPosition
    {
        public int VatRateId { get; set; }
        public decimal Value { get; set; }
    }

    public class VatCalculationRequest
    {
        public List<VatCalculationRequestPosition> Positions { get; set; }
        public bool? SumOfPositionsCalculationMethod { get; set; }
        public bool IsGross { get; set; }
        public decimal CurrencyRate { get; set; }
    }

    public class VatCalculationResultPosition
    {
        public int VatRateId { get; set; }
        public decimal ValueNet { get; set; }
        public decimal ValueGross { get; set; }
        public decimal ValueNetPL { get; set; }
        public decimal ValueGrossPL { get; set; }
        public decimal ValueVat { get; set; }
    }

    public class VatCalculationResult
    {
        public List<VatCalculationResultPosition> Positions { get; set; }
        public decimal VatValue { get; set; }
        public decimal ValueNet { get; set; }
        public decimal ValueGross { get; set; }
    }
}

namespace Sage.PL.Handel.Interfaces.Services.Pricing
{
    public interface IPriceService
    {
        PriceCalculationResult GetPrice(PriceCalculationParameters parameters);
    }

    /// <summary>The prices of the company's price lists: the product's price of the price type, from the company database as (ProductId, PriceTypeId, Price); a product without one is priced at 0 in the home currency.</summary>
    public class PriceService : IPriceService
    {
        public PriceCalculationResult GetPrice(PriceCalculationParameters parameters) =>
            global::System.Linq.Enumerable.FirstOrDefault(global::Sage.PL.Common.CompanyDatabase.Table<(int ProductId, short PriceTypeId, PriceCalculationResult Price)>(),
                r => r.ProductId == parameters.ProductId && r.PriceTypeId == parameters.PriceTypeId).Price ?? new PriceCalculationResult { Currency = string.Empty };
    }
}

namespace Sage.PL.Handel.Interfaces.Repositories.WorkParameters
{

}

namespace Sage.PL.Handel.Dal.Repositories
{
    public interface IOrderPositionProductsRepository
    {
        OrderPositionProduct GetOrderPositionById(int orderPositionId);
        IEnumerable<OrderPositionProduct> GetOrderPositionsById(IEnumerable<int> orderPositionIds);
    }
}

namespace Sage.PL.Handel.Interfaces.HmfInterop
{
    /// <summary>A node of the host's settings tree.</summary>
    public class TreeNode
    {
        public TreeNode(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>The host's registry of embedded views: the settings views with their place in the settings tree.</summary>
    public interface IHmfViewRegistry
    {
        void AddSettingsView(global::System.Type viewType, TreeNode node, TreeNode parentNode);
    }
}
