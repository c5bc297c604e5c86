// Stand-in for the suite's Sage.PL.Common.Module.Helpers: declarations that the first commit uses.

namespace Sage.PL.Common.Module.Helpers
{
    public interface ILicenceFunctionalitiesHelper
    {
    }

    public class LicenceFunctionalitiesHelper : ILicenceFunctionalitiesHelper
    {
    }

    public class ReadonlyThreadSafeProxyForObjectFromAnotherThread
    {
    }
}
