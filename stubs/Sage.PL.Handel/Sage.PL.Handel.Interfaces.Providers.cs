// Stand-in for the suite's Sage.PL.Handel.Interfaces.Providers: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Providers
{
}

namespace Sage.PL.Handel.Interfaces.Providers
{
    public interface IPriceNegotiationAvailabilityProvider
    {
    }
}
