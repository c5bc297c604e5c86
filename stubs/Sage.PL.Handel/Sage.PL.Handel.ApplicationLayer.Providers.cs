// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.Providers: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.Providers
{
    public class PriceNegotiationAvailabilityProvider : global::Sage.PL.Handel.Interfaces.Providers.IPriceNegotiationAvailabilityProvider
    {
    }
}
