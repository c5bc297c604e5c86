// Stand-in for the suite's Sage.PL.Common.Metadata.API.Extensions: declarations that the first commit uses.

namespace Sage.PL.Common.Metadata.API.Extensions
{
    public interface ICustomizationTypesProvider
    {
    }
}
