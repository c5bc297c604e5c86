// Stand-in for the suite's Sage.PL.Common.Metadata.API.Extensions: declarations that the first commit uses.

using System.Linq;

namespace Sage.PL.Common.Metadata.API.Extensions
{
    public interface ICustomizationTypesProvider
    {
    }
}

namespace Sage.PL.Common.Metadata.API.Extensions
{
    /// <summary>XPaths of the metadata: "/DataName/Element/...".</summary>
    public static class XPathExtensions
    {
        public static string JoinWithRoot(string dataName) => "/" + dataName;

        public static string GetFirstElement(this string dataXPath) =>
            (dataXPath ?? string.Empty).Split(new[] { '/' }, global::System.StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
    }
}
