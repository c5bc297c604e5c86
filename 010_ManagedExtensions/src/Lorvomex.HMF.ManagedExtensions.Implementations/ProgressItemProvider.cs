/*
 * Returns the first StatusProgressItem found among the registry's status items, in the registry's
 * enumeration order, or null if there is none. Nothing is cached, so each call enumerates the
 * registry again.
 */
using Sage.PL.Navigation.Interfaces;
using Sage.PL.Navigation.Services.StatusItems;
using Lorvomex.HMF.ManagedExtensions.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.Implementations
{
    public class ProgressItemProvider: IProgressItemProvider
    {
        private readonly IStatusItemsRegistry _statusItemsRegistry;

        public StatusProgressItem GetProgressItem()
        {
            foreach (var item in _statusItemsRegistry.StatusItems)
            {
                if (item is StatusProgressItem progressItem)
                {
                    return progressItem;
                }
            }
            // The progress indicator treats null as no progress display and skips its update.
            return null;
        }

        public ProgressItemProvider(IStatusItemsRegistry statusItemsRegistry)
        {
            _statusItemsRegistry = statusItemsRegistry;
        }      
    }
}
