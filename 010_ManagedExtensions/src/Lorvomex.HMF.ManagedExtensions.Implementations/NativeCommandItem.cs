/*
 * Wraps a native window command as a WPF menu item: the constructor registers a routed command
 * with the shell navigator, executing it forwards the command to the sender, and can-execute asks
 * the sender to fill a UI state object.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Sage.PL.App.Interfaces;
using Sage.PL.Common.Interfaces;
using Sage.PL.Users.Interfaces;
using Lorvomex.HMF.ManagedExtensions.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.Implementations
{
    public class NativeCommandItem : MenuItem
    {
        private readonly INativeCommandSender _commandSender;
        public NativeWindowCommand NativeCommand { get; set; }

        public NativeCommandItem(IShellNavigator _shellNavigator, INativeCommandSender commandSender, string text, NativeWindowCommand nativeCommand)
        {
            _commandSender = commandSender;
            NativeCommand = nativeCommand;
            // The name joins "command" with the command id, so id 5 gives "command5";
            // nativeCommand must not be null here.
            Command = new RoutedUICommand(text, "command"+NativeCommand.CommandId, typeof(MenuItemsCreator));
            _shellNavigator.RegisterCommand(Command, new ExecutedRoutedEventHandler(CommandExecuted), new CanExecuteRoutedEventHandler(CanExecuteCommand));
        }


        void CommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _commandSender.SendCommand(NativeCommand);
        }

        void CanExecuteCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            var canExecuteCommand = new NativeWindowCommandUI();
            // The event args change only when the sender returns true.
            if (_commandSender.OnCommandUI(NativeCommand, canExecuteCommand))
                canExecuteCommand.Update(e);
        }
    }
}
