// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Repositories
{
    public interface ICurrenciesRepository
    {
    }


    public interface ICatalogLookupRepository
    {
    }

    public interface ICityRepository
    {
    }

    public interface IBankAccountsRepository
    {
    }


    public class AdditionalFieldsRepository : IAdditionalFieldsRepository
    {
    }
}

namespace Sage.PL.Handel.Interfaces.Repositories
{
    public interface ILayoutSettingsRepository
    {
    }
}
