// Stand-in for the suite's Sage.PL.Handel.Interfaces.HmfInterop: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.HmfInterop
{

    public interface IHmfDocumentGenerator
    {
    }

    public interface IHmfLicenceManager
    {
        bool FunctionalityDimensioning();
    }
}
