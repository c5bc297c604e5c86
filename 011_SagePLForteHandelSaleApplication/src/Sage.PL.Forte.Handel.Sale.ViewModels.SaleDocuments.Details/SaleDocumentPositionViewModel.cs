/*
 * Represents one line of a sale document in the editor. The loading constructor copies a stored
 * position and derives the conversion factor, list price, discount base and reservation flag.
 * OnCollectData later writes the current property values back as a new SalePositionDTO appended to
 * the document. OnInitialize takes the sale documents service from the master view model when that
 * master is a SaleDocumentDetailsMasterViewModel.
 */
using System;
using Sage.PL.Common.Wpf.COnverter;
using Sage.PL.Common.Wpf.Dialogs;
using Sage.PL.Forte.Handel.Sale.ViewModels.Common.Details;
using Sage.PL.Forte.Handel.Sale.ViewModels.Common.SalePosition;
using Sage.PL.FTE.Core.Extensions;
using Sage.PL.Handel.BusinessLayer.Entities.JPK;
using Sage.PL.Handel.BusinessLayer.Entities.Products;
using Sage.PL.Handel.BusinessLayer.Enums;
using Sage.PL.HandelBusinessLayer.Enums;
using Sage.PL.Handel.Core.Constants;
using Sage.PL.Handel.Interfaces.DTO.Positions;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.Handel.Interfaces.ViewModels.Common.SearchProductMode;
using Sage.PL.SaleDocuments.ApplicationLayer.ViewModels;
using Lorvomex.Common.Dictionaries.StaticDomain.AccountingRegister.Patterns;
using Lorvomex.Common.Dictionaries.StaticDomain.Handel.PKWiU;
using Sage.PL.Handel.ApplicationLayer.ViewModels.Products;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.Handel.DomainValidation.Strategy.Context.Positions;
using Sage.PL.Handel.Core.Interfaces.Services;
using Sage.PL.Handel.Core.Interfaces.Services.Accounting;
using Sage.PL.Handel.Core.Interfaces.Services.Sale;
using Sage.PL.Handel.Core.Interfaces.Services.WarehouseMultiDocument;
using Sage.PL.Handel.Interfaces.DTO.Dictionaries;
using Lorvomex.Common.Dictionaries.StaticDomain.Handel.LimElements;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.SaleDocuments.Details
{
    public class SaleDocumentPositionViewModel : CommonSalePositionViewModel<ISaleDocumentDTO>
    {
        #region Private Fields

        /// <summary>
        /// Stays null until OnInitialize runs, and also when the master is of another type.
        /// </summary>
        private ISaleDocumentsService saleDocumentsService;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves every field at its default, unlike the copying constructor.
        /// </summary>
        public SaleDocumentPositionViewModel()
        {
        }

        /// <summary>
        /// Most values go straight to backing fields rather than properties, so any setter logic on
        /// those properties is bypassed while loading.
        /// </summary>
        public SaleDocumentPositionViewModel(ISaleDocumentDTO dto, ISalePositionDTO positionDto)
        {       
            Id = positionDto.Id;
            Guid = positionDto.Guid;
            ordinalNumber = positionDto.OrdinalNumber;
            productId = positionDto.ProductId;
            productCode = positionDto.ProductCode;   
            productDescription = positionDto.ProductDescription; 
            PKWiU = positionDto.PKWiU;
            PCN = positionDto.PCN;
            unitOfMeasurement = positionDto.UnitOfMeasurement;         
            evidenceUnitOfMeasurement = positionDto.EvidenceUnitOfMeasurement;
            quantity = positionDto.Quantity;  
            evidenceQuantity = positionDto.EvidenceQuantity;
            // Evidence units per sale unit, rounded to four places: quantity 3 and evidence
            // quantity 10 give 3.3333. A zero or negative quantity gives 0 instead of dividing.
            conversionFactor = quantity > decimal.Zero ? Math.Round(evidenceQuantity / quantity, 4) : decimal.Zero;
            positionSellingPriceTypeId = positionDto.PriceTypeId;       
            price = positionDto.Price;         
            discountPercent = positionDto.DiscountPercent;  
            discountAmount = positionDto.DiscountAmountInCurrency;    
            valueNet = positionDto.ValueNet;            
            valueVat = positionDto.ValueVat;           
            valueGross = positionDto.ValueGross;
            // A zero list price falls back to the position price: list price 0 and price 25.00
            // give 25.00. StartPrice below still keeps the raw 0.
            priceListPrice = positionDto.PriceListPriceInCurrency != decimal.Zero ? positionDto.PriceListPriceInCurrency : price;
            StartPrice = positionDto.PriceListPriceInCurrency;         
            vatRateId = positionDto.VatRateId;        
            isReverseCharge = positionDto.ReverseCharge;
            productInfo = positionDto.Product;
            JPK_V7 = positionDto.JPK_V7;
            // True only for Stock or Kit products; a position without product info gets false.
            SubjectToReservation = productInfo != null && (productInfo.ProductTypeExt == HandelBusinessLayer.Enums.ProductType.Stock || productInfo.ProductTypeExt == HandelBusinessLayer.Enums.ProductType.Kit);
            // Relies on the fallback list price and the quantity set above: 12.50 times 4 gives
            // 50.00.
            valueBeforDiscount = priceListPrice*quantity;

            // Takes the gross value only when IsGross is exactly true, and the net value
            // otherwise.
            valueAfterDiscount = dto.IsGross == true ? valueGross : ValueNet;
            accountingPattern = positionDto.AccountingPattern;
            // The DTO holds a short; OnCollectData casts it back.
            reservationType = (ReservationType)positionDto.ReservationType;
            vatRegister = positionDto.VatRegister;
        }

        #endregion

        /// <summary>
        /// Collects base data first, then appends a position built from the property values.
        /// Calling this twice for one document adds the position twice.
        /// </summary>
        protected override void OnCollectData(ISaleDocumentDTO dto)
        {
            base.OnCollectData(dto);

            dto.Positions.Add(new SalePositionDTO
            {
                Id = Id,
                OrdinalNumber = OrdinalNumber,
                ProductId = ProductId,       
                ProductCode = ProductCode,    
                ProductDescription = ProductDescription,
                PKWiU = PKWiU,
                PCN = PCN,
                UnitOfMeasurement = UnitOfMeasurement,
                EvidenceUnitOfMeasurement = EvidenceUnitOfMeasurement,
                Quantity = Quantity,
                EvidenceQuantity = EvidenceQuantity,
                PriceTypeId = PositionSellingPriceTypeId,                
                Price = Price,
                ValueNet = ValueNet,
                ValueVat = ValueVat,
                ValueGross = ValueGross,
                PriceListPriceInCurrency = PriceListPrice,
                VatRateId = VatRateId,
                ReverseCharge = IsReverseCharge,         
                DynamicFields = DynamicFields,
                ExtraData = ExtraData,
                AccountingPattern = AccountingPattern,
                ReservationType = (short) ReservationType,
                VatRegister = VatRegister,
                Guid = Guid,
                JPK_V7 = JPK_V7,
                SalePositionSettlements = SalePositionSettlements
            });
        }

        /// <summary>
        /// Internal entry point that lets code in this assembly run full validation of the
        /// position.
        /// </summary>
        internal void ValidatePosition()
        {
            ValidateAll();
        }

        protected override void OnInitialize(IDocumentBaseViewModel<ISaleDocumentDTO> masterViewModel)
        {
            base.OnInitialize(masterViewModel);

            // The as-cast yields null for any other master type, and ?. then leaves the service
            // null instead of throwing.
            saleDocumentsService = (masterViewModel as SaleDocumentDetailsMasterViewModel)?.saleDocumentsService;
        }
    }
}
