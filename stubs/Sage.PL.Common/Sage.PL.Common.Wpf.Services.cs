// Stand-in for the suite's Sage.PL.Common.Wpf.Services: declarations that the first commit uses.

namespace Sage.PL.Common.Wpf.Services
{
    public class GlobalResourcesManager
    {
    }

    public class StringsProvider
    {
    }
}
