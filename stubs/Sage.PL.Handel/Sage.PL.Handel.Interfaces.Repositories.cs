// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Repositories
{
    public interface IDocumentsKindsRepository
    {
    }

    public interface IRelatedDocumentsRepository
    {
    }

    public interface ICurrenciesRepository
    {
    }

    public interface IFieldLookupRepository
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

    public interface IAdditionalFieldsRepository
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
