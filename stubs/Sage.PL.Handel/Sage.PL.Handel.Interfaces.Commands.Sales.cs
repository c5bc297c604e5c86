// Stand-in for the suite's Sage.PL.Handel.Interfaces.Commands.Sales: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Commands.Sales
{
    public class IncorrectlyMigratedDocumentsUICommands
    {
    }
}
