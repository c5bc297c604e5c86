// Stand-in for the suite's Sage.PL.Handel.Interfaces.Services.Documents: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Services.Documents
{
    public interface ISplitPaymentService
    {
    }

    public interface IContractorIdNipNameActivity
    {
    }

    public interface IDoubleProductInfoWithGui
    {
    }

    public interface IPaymentRegistryValidationServiceWithGUI
    {
    }

    public interface IIORecService
    {
    }

    public interface IInventoryDocumentIORecService
    {
    }

    public interface IPurchaseDocumentIORecService
    {
    }

    public interface IContractorAddressInfoWithGui
    {
    }

    public interface IBufferDataServiceWithGui
    {
    }

    public interface IIssueSaleDocumentService
    {
    }

    public interface IIssueDocumentService
    {
    }

    public interface ICancelDocService
    {
    }

    public interface IFiscalizedDocumentHelperService
    {
    }

    public interface IInventoryPositionCalculationService
    {
    }

    public interface IPurchasePositionCalculationService
    {
    }

    public interface ISalePositionCalculationService
    {
    }

    public interface IRefundableDepositsCalculationService
    {
    }

    public interface ITradeBasePositionCalculationService
    {
    }

    public interface IVatCalculationService
    {
    }

    public interface IPositionCalculatorService
    {
    }

    public interface IDiscountCalculationService
    {
    }

    public interface IQuantityCalculationService
    {
    }

    public interface IPriceCalculationService
    {
    }

    public interface IPriceRoundService
    {
    }

    public interface IBaseDocumentHelperService
    {
    }

    public interface ISaleBasePositionUpdateService
    {
    }

    public interface IInventoryPositionUpdateService
    {
    }

    public interface IPurchasePositionUpdateService
    {
    }

    public interface IOfferPositionUpdateService
    {
    }

    public interface IProductSetHelperService
    {
    }

    public interface IProductSetService
    {
    }

    public interface IPositionProductIdService
    {
    }

    public interface IPurchasePositionProductIdService
    {
    }

    public interface IInventoryPositionProductIdService
    {
    }

    public interface IPositionUpdaterService
    {
    }

    public interface ISaleDocumentCorrectionService
    {
    }

    public interface IPurchaseDocumentCorrectionService
    {
    }

    public interface IBaseDocumentCorrectionService
    {
    }

    public interface IInventoryDocumentCorrectionService
    {
    }

    public interface IDocumentTypeService
    {
    }

    public class DocumentPositionPermissionsProvider : global::Sage.PL.Handel.Interfaces.Providers.IDocumentPositionPermissionsProvider
    {
        public bool CanNegotiatePricesAndDiscounts { get; set; }
        public bool CanNegotiatePricesForSelectedContractors { get; set; }
    }

}
