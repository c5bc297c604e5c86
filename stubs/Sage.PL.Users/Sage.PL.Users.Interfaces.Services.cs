// Stand-in for the suite's Sage.PL.Users.Interfaces.Services: declarations that the first commit uses.

namespace Sage.PL.Users.Interfaces.Services
{
}

namespace Sage.PL.Users.Interfaces.Services
{
    public interface IDynamicQueryGenerator
    {
    }

    public interface IDynamicTypeBuilder
    {
    }
}
