// Sets up the HMF core user interface by adding status bar items
// resolved from the container.

using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Sage.PL.Navigation.Interfaces;
using Lorvomex.HMF.ManagedExtensions.HmfInterop.Components;

namespace Sage.PL.Forte.Handel.ManagedExtensions.Modularity
{
    /// <summary>
    /// Prism module whose only work happens in Initialize; the constructor just stores its two
    /// dependencies.
    /// </summary>
    public class HmCoreUIModule : IModule
    {
        #region Fields

        /// <summary>
        /// Initialize uses this to build each status item, so all five component types must be
        /// resolvable from it.
        /// </summary>
        private IUnityContainer container;
        private IStatusItemsRegistry statusItemsRegistry;

        #endregion Fields

        /// <summary>
        /// Both dependencies are stored as given, with no null checks, so a null shows up only when
        /// Initialize runs.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1405:DebugAssertMustProvideMessageText", Justification = "Reviewed. Suppression is OK here.")]
        public HmCoreUIModule(IUnityContainer container, IStatusItemsRegistry statusItemsRegistry)
        {
            this.container = container;
            this.statusItemsRegistry = statusItemsRegistry;
        }

        /// <summary>
        /// Each component is resolved and then added before the next one, so an exception from any
        /// step leaves the earlier items registered and skips the later ones.
        /// </summary>
        public void Initialize()
        {
            // Status bar related
            var currentUserStatusItem = this.container.Resolve<CurrentUserStatusItemComponent>();
            this.statusItemsRegistry.AddStatusItem(currentUserStatusItem);

            var changeInventoryComponent = this.container.Resolve<ChangeInventoryComponent>();
            this.statusItemsRegistry.AddStatusItem(changeInventoryComponent);

            var changeDepartmentComponent = this.container.Resolve<ChangeDepartmentComponent>();
            this.statusItemsRegistry.AddStatusItem(changeDepartmentComponent);
    
            var overdueStatusItem = this.container.Resolve<OverdueStatusItemComponent>();
            this.statusItemsRegistry.AddStatusItem(overdueStatusItem);

            // The last item added, after the overdue item.
            var sageConnectStatusItem = this.container.Resolve<SageConnectStateItemComponent>();
            this.statusItemsRegistry.AddStatusItem(sageConnectStatusItem);
        }
    }
}
