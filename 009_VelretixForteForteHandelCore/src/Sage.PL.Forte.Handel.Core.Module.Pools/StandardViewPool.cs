/*
 * Gives ViewPool<T> a concrete type whose constructor passes the event aggregator, Unity container
 * and runtime context straight to the base, with no behaviour of its own.
 */
using Prism.Events;
using Sage.PL.Common.Interfaces;
using Sage.PL.Handel.ApplicationLayer.Services;
using Unity;


namespace Sage.PL.Forte.Handel.Core.Module.Pools
{
    public class StandardViewPool<T> : ViewPool<T> where T : class
    {
        public StandardViewPool(IEventAggregator aggregator, IUnityContainer container, IRuntimeContext runtimeContext) : base(aggregator, container, runtimeContext)
        {
        }
    }
}
