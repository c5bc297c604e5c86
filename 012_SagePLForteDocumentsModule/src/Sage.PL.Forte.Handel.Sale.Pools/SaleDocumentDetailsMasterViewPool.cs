/*
 * Binds the generic view pool base to SaleDocumentDetailsMasterView and passes the event
 * aggregator, Unity container and runtime context straight to the base constructor; it adds no
 * members of its own.
 */
using Microsoft.Practices.Prism.Events;
using Sage.PL.Common.Interfaces;
using Sage.PL.Forte.Handel.Sale.Views.SaleDocuments;
using Sage.PL.Handel.ApplicationLayer.Services;
using Microsoft.Practices.Unity;

namespace Sage.PL.Forte.Handel.Sale.Pools
{
    public class SaleDocumentDetailsMasterViewPool : ViewPool<SaleDocumentDetailsMasterView>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public SaleDocumentDetailsMasterViewPool(IEventAggregator aggregator, IUnityContainer container, IRuntimeContext runtimeContext)
            : base(aggregator, container, runtimeContext)
        {
        }
    }
}
