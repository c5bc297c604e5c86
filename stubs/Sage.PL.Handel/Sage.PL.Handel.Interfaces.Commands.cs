// Stand-in for the suite's Sage.PL.Handel.Interfaces.Commands: the routed commands that the trade core wires.
using System.Windows.Input;

namespace Sage.PL.Handel.Interfaces.Commands
{
    public static class ChatUICommands
    {
        public static readonly ICommand ShowOnlineHelpDialog = new RoutedUICommand("Wsparcie online", nameof(ShowOnlineHelpDialog), typeof(ChatUICommands));
    }
}
