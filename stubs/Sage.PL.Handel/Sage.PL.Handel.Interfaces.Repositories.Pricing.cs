// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories.Pricing: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Repositories.Pricing
{
    public interface IPricingDbContextFactory
    {
    }
}
