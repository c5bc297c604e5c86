// Stand-in for the suite's Sage.PL.Common.Business.Interfaces.Tags.Repositories: declarations that the first commit uses.

namespace Sage.PL.Common.Business.Interfaces.Tags.Repositories
{
    public interface IFkIntegrationSettingsRepository
    {
    }

    public interface IParametersRepository
    {
    }

    public interface ITradePositionsRepository
    {
    }

    public interface INotesRepository
    {
    }

    public interface IDocumentNumberRepository
    {
    }

    public interface IForeignOrderVersionsRepository
    {
    }

    public interface IProductTradeDataRepository
    {
    }

    public interface ITradeDictionaryElementsRepository
    {
    }
}
