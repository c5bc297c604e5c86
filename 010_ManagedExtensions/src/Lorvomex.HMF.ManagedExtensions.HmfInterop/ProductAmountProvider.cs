/*
 * Reports how much product each order position holds, either in the unit stored on the position or
 * converted into a requested unit of measure. Each public overload loads positions through the
 * repository, then maps each one through ConvertToProductAmount (stored values) or CalculateUnits
 * (conversion). Conversion goes through the product's default unit and up to two additional units
 * with their factors, and any case it cannot convert returns the stored amount and unit unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Sage.PL.Handel.Dal.Repositories;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.HandelBusinessLayer.Entities;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
    public class ProductAmountProvider : IProductAmountProvider
    {
        private readonly IOrderPositionProductsRepository _orderPositionProductsRepository;

        public ProductAmountProvider(IOrderPositionProductsRepository orderPositionProductsRepository)
        {
            _orderPositionProductsRepository = orderPositionProductsRepository;
        }

        public ProductAmount GetAmountOfProductInOrderPosition(int orderPositionId)
        {
            OrderPositionProduct orderPositionProduct = _orderPositionProductsRepository.GetOrderPositionById(orderPositionId);
            return ConvertToProductAmount(orderPositionProduct);
        }

        public ProductAmount GetAmountOfProductInOrderPosition(int orderPositionId, string unitOfMeasure)
        {
            OrderPositionProduct product = _orderPositionProductsRepository.GetOrderPositionById(orderPositionId);
            return CalculateUnits(product, unitOfMeasure);
        }

        public IEnumerable<ProductAmount> GetAmountOfProductInOrderPositions(IEnumerable<int> orderPositionIds)
        {
            IEnumerable<OrderPositionProduct> products = _orderPositionProductsRepository.GetOrderPositionsById(orderPositionIds);
            // The mapping is deferred, so it runs when the caller enumerates the result.
            return products.Select(ConvertToProductAmount);
        }

        public IEnumerable<ProductAmount> GetAmountOfProductInOrderPositions(IEnumerable<OrderPositionWithUnitOfMeasure> orderPositionIds)
        {
            // The input is enumerated twice, once for ids and once for unit names, and the two
            // sequences are paired again by position in the overload below.
            return GetAmountOfProductInOrderPositions(orderPositionIds.Select(id => id.OrderPositionId), orderPositionIds.Select(id => id.UnitOfMeasureName));
        }

        public IEnumerable<ProductAmount> GetAmountOfProductInOrderPositions(IEnumerable<int> orderPositionIds, string unitOfMeasure)
        {
            IEnumerable<OrderPositionProduct> products = _orderPositionProductsRepository.GetOrderPositionsById(orderPositionIds);
            return products.Select(product => CalculateUnits(product, unitOfMeasure));
        }

        public IEnumerable<ProductAmount> GetAmountOfProductInOrderPositions(IEnumerable<int> orderPositionIds, IEnumerable<string> unitsOfMeasure)
        {
            // Zip pairs each returned position with the unit at the same index and stops at the
            // shorter sequence, so the pairing depends on the repository returning positions in
            // the order of the ids.
            return
                _orderPositionProductsRepository.GetOrderPositionsById(orderPositionIds)
                    .Zip(unitsOfMeasure, CalculateUnits);
        }

        /// <summary>
        /// The default unit counts as factor 1.0 and is checked first, so it wins if an additional
        /// unit has the same name; an unknown unit, or a matching additional unit without a factor,
        /// yields null.
        /// </summary>
        private double? GetConversioFactorForUnit(OrderPositionProduct product, string unit)
        {
            if (unit == product.DefaultUnitOfMeasure)
            {
                return 1.0;
            }
            if (unit == product.AdditionalUnitOfMeasure1)
            {
                return product.AdditionalUnitOfMeasure1ConversionFactor;
            }
            if (unit == product.AdditionalUnitOfMeasure2)
            {
                return product.AdditionalUnitOfMeasure2ConversionFactor;
            }
            return null;
        }

        private ProductAmount ConvertToProductAmount(OrderPositionProduct product)
        {
            return new ProductAmount(product.OrderPositionId, product.ProductId, product.Amount, product.UnitOfMeasureName);
        }
        
        private ProductAmount CalculateUnits(OrderPositionProduct product, string destUnit)
        {
            if (!product.ProductId.HasValue || destUnit == null || destUnit == product.UnitOfMeasureName)
            {
                // we don't have any calculations for products without id and when destUnit is the same as unit of measure or is null
                return ConvertToProductAmount(product);
            }

            var srcConversionFactor = GetConversioFactorForUnit(product, product.UnitOfMeasureName);
            var destConversionFactor = GetConversioFactorForUnit(product, destUnit);

            // A missing or zero factor would make the division below undefined or meaningless, so
            // the stored amount is kept instead.
            if (!srcConversionFactor.HasValue || !destConversionFactor.HasValue || srcConversionFactor.Value == 0.0 || destConversionFactor.Value == 0.0)
            {
                return ConvertToProductAmount(product);
            }

            // Converts through default units: 3 of an additional unit with factor 12, converted to
            // the default unit (factor 1), gives 3 * 12 / 1 = 36, and converting 36 back gives 36
            // * 1 / 12 = 3.
            double newAmount = product.Amount * srcConversionFactor.Value / destConversionFactor.Value;
            return new ProductAmount(product.OrderPositionId, product.ProductId, newAmount, destUnit);
        }
    }
}
