// Stand-in for the suite's Lorvomex.PL.Vindication.ApplicationLayer.Interfaces: declarations that the first commit uses.

namespace Lorvomex.PL.Vindication.ApplicationLayer.Interfaces
{
    public interface IVindicationValidation
    {
    }
}
