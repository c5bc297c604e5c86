// Stand-in for the suite's Sage.PL.Handel.Interfaces.Enums: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Enums
{
}

namespace Sage.PL.Handel.Interfaces.Enums
{
    public interface IEnumValueProvider
    {
    }

    public class DocumentStatuses
    {
    }

    public class ManualSettlementStatus
    {
    }
}
