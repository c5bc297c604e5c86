/*
 * Stores five injected services in private fields through the constructor, and exposes a dynamic
 * factory property that asks the resolver for the factory on every read.
 */
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Interfaces;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Repositories.Pricing;
using ISellingPriceTypesRepository = Sage.PL.Handel.Core.Interfaces.Repositories.Products.ISellingPriceTypesRepository;
using Sage.PL.Handel.Interfaces.Services.Pricing;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
    public partial class HmfDocumentCalculator : IHmfDocumentCalculator
    {
        #region Private fields

        private IHmfCurrencyManager currencyManager;
        private IVatRatesRepository vatRateRepository;
        private IXFactoryResolver xFactoryResolver;
        private ISellingPriceTypesRepository sellingPriceTypesRepository;
        private IPriceService priceService;

        /// <summary>
        /// Not cached: each read calls the resolver again, and because the result is dynamic,
        /// member calls on it are bound at run time.
        /// </summary>
        private dynamic xFactory
        {
            get
            {
                return xFactoryResolver.GetXFactory();
            }
        }

        #endregion

        public HmfDocumentCalculator(IXFactoryResolver xFactoryResolver, IHmfCurrencyManager currencyManager, IVatRatesRepository vatRateRepository, ISellingPriceTypesRepository sellingPriceTypesRepository, IPriceService priceService)
        {
            // Arguments are stored without null checks, so a null shows up only when that field is
            // first used.
            this.xFactoryResolver = xFactoryResolver;
            this.currencyManager = currencyManager;
            this.vatRateRepository = vatRateRepository;
            this.sellingPriceTypesRepository = sellingPriceTypesRepository;
            this.priceService = priceService;
        }
    }
}
