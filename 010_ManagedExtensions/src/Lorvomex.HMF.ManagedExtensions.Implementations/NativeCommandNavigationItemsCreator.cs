/*
 * Builds navigation items that, when run, send a native window command (a target window handle
 * plus a numeric command id) through the injected sender. The Create methods wrap the handle and
 * id in a NativeWindowCommand and give the item three callbacks: execute, can-execute and
 * visibility. The main-window variants first get the handle from the provider and return null when
 * it is zero. The Extended variants also pass an alternative title and a predicate that decides
 * when to use it.
 */
namespace Lorvomex.HMF.ManagedExtensions.Implementations
{
    using System;
    using Sage.PL.App.Interfaces.Navigation;
    using Sage.PL.Navigation.Services;
    using Lorvomex.HMF.ManagedExtensions.Interfaces;

    public class NativeCommandNavigationItemsCreator : INativeCommandNavigationItemsCreator
    {


        private INativeCommandSender _commandSender;
        private IMainWindowHandleProvider _mainWindowProvider;

        /// <summary>
        /// Sends only when the parameter is a NativeWindowCommand. Null or any other type returns
        /// without sending anything; commandName plays no part.
        /// </summary>
        private void Execute(string commandName, object param)
        {
            var command = param as NativeWindowCommand;
            if (command == null)
            {
                return;
            }
            _commandSender.SendCommand(command);
        }

        /// <summary>
        /// Always reports the command as executable, so whether an item appears depends only on the
        /// isVisible predicate wrapped in Create.
        /// </summary>
        private bool CanExecute(string commandName, object param)
        {
            return true;
        }


        public NativeCommandNavigationItemsCreator(INativeCommandSender commandSender, IMainWindowHandleProvider mainWindowProvider)
        {
            this._commandSender = commandSender;
            this._mainWindowProvider = mainWindowProvider;
        }

        public NavigationItem Create(IntPtr targedWindowHandle, uint commandId, string commandName, Func<bool> isVisible = null, double order = 1000)
        {
            NativeWindowCommand command = new NativeWindowCommand(targedWindowHandle, commandId);
            // The visibility callback treats a null isVisible as always visible. When the caller
            // gives no order, the item gets 1000.
            return new NavigationItem(commandName, command,
                (param) => { this.Execute(commandName, param); },
                (param) => { return this.CanExecute(commandName, param); },
                param => isVisible == null || isVisible(),
                order
                );
        }

        public NavigationItem CreateExtended(IntPtr targedWindowHandle, uint commandId, string commandName, string oldCommandName, Func<bool> showOldTitle, Func<bool> isVisible = null, double order = 1000)
        {
            NativeWindowCommand command = new NativeWindowCommand(targedWindowHandle, commandId);
            return new NavigationItem(commandName, oldCommandName, showOldTitle, command,
                param => { Execute(commandName, param); },
                param => { return CanExecute(commandName, param); },
                param => isVisible == null || isVisible(),
                order
                );
        }

        public NavigationItem CreateForMainWindow(uint commandId, string commandName, Func<bool> isVisible = null, double order = 1000)
        {
            IntPtr mainWindowHandle = this._mainWindowProvider.GetMainWindowHandle();

            // A zero handle means no main window is available, so no item is built and the caller
            // gets null instead of an item.
            if (mainWindowHandle == IntPtr.Zero)
            {
                return null;
            }

            return Create(mainWindowHandle, commandId, commandName, isVisible, order);
        }

        public NavigationItem CreateForMainWindowExtended(uint commandId, string commandName, string oldCommandName, Func<bool> showOldTitle, Func<bool> isVisible = null, double order = 1000)
        {
            IntPtr mainWindowHandle = this._mainWindowProvider.GetMainWindowHandle();

            if (mainWindowHandle == IntPtr.Zero)
            {
                return null;
            }

            return CreateExtended(mainWindowHandle, commandId, commandName, oldCommandName, showOldTitle, isVisible, order);
        }
    }
}
