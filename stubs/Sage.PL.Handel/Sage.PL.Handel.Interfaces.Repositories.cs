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
        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.Handel.Interfaces.DTO.AdditionalFields.AdditionalField> GetFields(global::System.Guid clasificationGuid, bool onlyActive) =>
            new global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.DTO.AdditionalFields.AdditionalField>();

        public global::System.Collections.Generic.Dictionary<string, object> GetDocumentFieldsValues(global::System.Guid clasificationGuid, int documentId) =>
            new global::System.Collections.Generic.Dictionary<string, object>();
    }
}

namespace Sage.PL.Handel.Interfaces.Repositories
{
    public interface ILayoutSettingsRepository
    {
    }
}
