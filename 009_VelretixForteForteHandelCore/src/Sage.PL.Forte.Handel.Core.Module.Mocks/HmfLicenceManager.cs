/*
 * Reports dimensioning functionality as available on every call, without any licence lookup.
 */
using Sage.PL.Handel.Interfaces.HmfInterop;

namespace Sage.PL.Forte.Handel.Core.Module.Mocks
{
    public class HmfLicenceManager : IHmfLicenceManager
    {
        public bool FunctionalityDimensioning()
        {
            return true;
        }
    }
}
