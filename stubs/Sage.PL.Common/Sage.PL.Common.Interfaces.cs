// Stand-in for the suite's Sage.PL.Common.Interfaces: declarations that the first commit uses.

namespace Sage.PL.Common.Interfaces
{

    public interface IUIComponentRegistrar
    {
        void RegisterStyles();
        void RegisterSources();
    }

    public interface IRuntimeContext
    {
        string ModuleLicenceCode { get; }
    }
}

namespace Sage.PL.Common.Interfaces
{
    public interface IContractorService
    {
        decimal GetContractorDiscount(int contractorId);
    }

}

namespace Sage.PL.Common.Interfaces
{
    /// <summary>How the product lists search: by any part of the text or from its first letter.</summary>
    public enum FilterCondition
    {
        Contains,
        FirstLetter
    }
}
