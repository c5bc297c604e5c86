/*
 * Moves one foreign-order position between its sale-position DTO and the view-model fields. The
 * DTO constructor copies values in and derives a few from them: the conversion factor, a fallback
 * price-list price, the reservation flag and the values before and after discount. The
 * parameterless constructor leaves every field at its default so the positions list can fill in a
 * new row. OnCollectData appends a fresh SalePositionDTO built from the current properties.
 * OnInitialize takes the foreign orders service from the master view-model.
 */
using Sage.PL.Forte.Handel.Sale.ViewModels.Common.Details;
using Sage.PL.Handel.BusinessLayer.Enums;
using Sage.PL.HandelBusinessLayer.Enums;
using Sage.PL.Handel.Interfaces;
using Sage.PL.Handel.Interfaces.DTO.Orders;
using Sage.PL.Handel.Interfaces.DTO.Positions;
using Sage.PL.Handel.Interfaces.Services.Orders;
using Sage.PL.Handel.Interfaces.Services.Reservations;
using Sage.PL.Handel.Interfaces.ViewModels;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using System;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.ForeignOrders
{
    /// <summary>
    /// View-model of representing position in a foreign order
    /// </summary>
    public class ForeignOrderPositionViewModel : CommonSalePositionViewModel<IForeignOrderDTO>
    {
        /// <summary>
        /// Set only in OnInitialize, and it stays null when the master view-model is not a
        /// ForeignOrderDetailsMasterViewModel.
        /// </summary>
        private IForeignOrdersService foreignOrdersService;


        /// <summary>
        /// Constructor used by commmon saleorders positions view-model
        /// </summary>
        public ForeignOrderPositionViewModel()
        {
        }

        /// <summary>
        /// Creates a new instance of position in foreign order based on foreign order position DTO.
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="positionDto"></param>
        public ForeignOrderPositionViewModel(IForeignOrderDTO dto, ISalePositionDTO positionDto)
        {
            id = positionDto.Id;
            Guid = positionDto.Guid;
            ordinalNumber = positionDto.OrdinalNumber;
            productId = positionDto.ProductId;
            productCode = positionDto.ProductCode;
            productDescription = positionDto.ProductDescription;
            PCN = positionDto.PCN;
            unitOfMeasurement = positionDto.UnitOfMeasurement;
            evidenceUnitOfMeasurement = positionDto.EvidenceUnitOfMeasurement;
            quantity = positionDto.Quantity;
            evidenceQuantity = positionDto.EvidenceQuantity;
            // Evidence units per document unit, rounded to four places: evidence 12 and quantity 4
            // give 3, and 10 and 3 give 3.3333; a quantity of zero or below gives 0 and so avoids
            // dividing by zero.
            conversionFactor = quantity > 0 ? Math.Round(evidenceQuantity / quantity, 4) : 0;
            positionSellingPriceTypeId = positionDto.PriceTypeId;
            price = positionDto.Price;
            discountPercent = positionDto.DiscountPercent;
            discountAmount = positionDto.DiscountAmountInCurrency;
            valueNet = positionDto.ValueNet;
            valueVat = positionDto.ValueVat;
            valueGross = positionDto.ValueGross;
            // A zero price-list price falls back to the position price, so the value before
            // discount is not zero; StartPrice keeps the raw value, including 0.
            priceListPrice = positionDto.PriceListPriceInCurrency != 0 ? positionDto.PriceListPriceInCurrency : price;
            StartPrice = positionDto.PriceListPriceInCurrency;
            vatRateId = positionDto.VatRateId;
            isReverseCharge = positionDto.ReverseCharge;
            productInfo = positionDto.Product;
            if (this.productInfo != null)
            {
                // Only normal items and services take part in reservations, and a position without
                // product info never does.
                SubjectToReservation = productInfo.ProductTypeExt == HandelBusinessLayer.Enums.ProductType.NormalItem || productInfo.ProductTypeExt == HandelBusinessLayer.Enums.ProductType.Service;
            }
            else
            {
                SubjectToReservation = false;
            }

            // Uses the price-list price, not the discounted price: a price-list price of 10 and a
            // quantity of 3 give 30.
            valueBeforDiscount = priceListPrice * quantity;
            // Gross documents compare against the gross value, and any IsGross other than true
            // uses the net value.
            valueAfterDiscount = dto.IsGross == true ? valueGross : ValueNet;
            // Stored as a short in the DTO; OnCollectData casts it back to short.
            reservationType = (ReservationType)positionDto.ReservationType;
        }

        /// <summary>
        /// Collects data to position in foreign order DTO
        /// </summary>
        /// <param name="dto"></param>
        protected override void OnCollectData(IForeignOrderDTO dto)
        {
            // Base data is collected first, then this position is appended, so each call adds one
            // more entry to dto.Positions and never replaces one.
            base.OnCollectData(dto);
            // Only the fields listed here go back; the discount fields, conversion factor,
            // StartPrice and the before and after discount values are not written.
            dto.Positions.Add(new SalePositionDTO()
            {
                Id = Id,
                OrdinalNumber = OrdinalNumber,
                ProductId = ProductId,
                ProductCode = ProductCode,
                ProductDescription = ProductDescription,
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
                ReservationType = (short)ReservationType,
                Guid = Guid,
                SalePositionSettlements = SalePositionSettlements
            });
        }
        protected override void OnInitialize(IDocumentBaseViewModel<IForeignOrderDTO> masterViewModel)
        {
            base.OnInitialize(masterViewModel);
            // The as-cast yields null for any other master type, and the service field is then
            // left null.
            this.foreignOrdersService = (masterViewModel as ForeignOrderDetailsMasterViewModel)?.foreignOrdersService;
        }
    }
}
