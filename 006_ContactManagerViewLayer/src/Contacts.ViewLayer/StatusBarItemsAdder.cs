/*
 * Passes status bar requests from the contacts module to the navigation status-item registry. It
 * converts the module's alignment enum into the registry's own enum.
 */
using Contacts.Interfaces.ViewsInterfaces;
using Sage.PL.Navigation.Interfaces;

namespace Contacts.ViewLayer
{
    public class StatusBarItemsAdder : IStatusBarItemsAdder
    {
        private readonly IStatusItemsRegistry _statusItemsRegistry;

        public StatusBarItemsAdder(IStatusItemsRegistry statusItemsRegistry)
        {
            _statusItemsRegistry = statusItemsRegistry;
        }

        public void AddControlToStatusBar(object control, StatusBarControlAlignment alignment)
        {
            // Right is the default, so any alignment value other than Left maps to Right.
            var pillarAligment = StatusBarItemAlignment.Right;
            switch (alignment)
            {
                case StatusBarControlAlignment.Left:
                    pillarAligment = StatusBarItemAlignment.Left;
                    break;
                case StatusBarControlAlignment.Right:
                    pillarAligment = StatusBarItemAlignment.Right;
                    break;
            }

            _statusItemsRegistry.AddStatusItemDirect(control, pillarAligment);
        }

        /// <summary>
        /// The alignment argument is ignored here. The registry finds the item to refresh by the
        /// control instance alone.
        /// </summary>
        public void RefreshControl(object control, StatusBarControlAlignment alignment)
        {
            _statusItemsRegistry.RefreshStatusItem(control);
        }
    }
}
