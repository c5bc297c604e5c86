// Stand-in for the suite's Sage.PL.Common.Controls.Helpers: declarations that the first commit uses.

namespace Sage.PL.Common.Controls.Helpers
{
    public interface IBasUpdateHelper
    {
    }

    public class BasUpdateHelper : IBasUpdateHelper
    {
    }
}
