// Stand-in for the suite's Sage.PL.Handel.Interfaces.Commands.Sales: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Commands.Sales
{
    public static class IncorrectlyMigratedDocumentsUICommands
    {
        public static readonly global::System.Windows.Input.ICommand ViewIncorrectlyMigratedDocument =
            new global::System.Windows.Input.RoutedUICommand("Przeglądaj", nameof(ViewIncorrectlyMigratedDocument), typeof(IncorrectlyMigratedDocumentsUICommands));
    }
}
