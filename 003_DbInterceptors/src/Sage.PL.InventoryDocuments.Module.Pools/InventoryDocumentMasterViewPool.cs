/*
 * Provides a view pool specialised for InventoryDocumentMasterView. It passes the event
 * aggregator, Unity container and runtime context straight to ViewPool and adds no behaviour of
 * its own.
 */
using Prism.Events;
using Sage.PL.Common.Interfaces;
using Sage.PL.Handel.ApplicationLayer.Services;
using Sage.PL.Forte.Handel.InventoryDocuments.Views.Documents;

namespace Sage.PL.InventoryDocuments.Module.Pools
{
    public class InventoryDocumentMasterViewPool : ViewPool<InventoryDocumentMasterView>
    {
        public InventoryDocumentMasterViewPool(IEventAggregator aggregator, Unity.IUnityContainer container, IRuntimeContext runtimeContext) : base(aggregator, container, runtimeContext)
        {

        }
    }
}
