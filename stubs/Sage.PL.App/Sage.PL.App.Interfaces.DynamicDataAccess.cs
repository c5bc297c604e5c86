// Stand-in for the suite's Sage.PL.App.Interfaces.DynamicDataAccess: declarations that the first commit uses.

namespace Sage.PL.App.Interfaces.DynamicDataAccess
{
    public class ColumnDescriptionDTO
    {
    }
}
