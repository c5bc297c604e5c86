// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Repositories
{
    public interface IContractorGroupPermissionRepository
    {
        bool HasPermission(int? contractorId);
    }



    public class AdditionalFieldsRepository : IAdditionalFieldsRepository
    {
        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.Handel.Interfaces.DTO.AdditionalFields.AdditionalField> GetFields(global::System.Guid clasificationGuid, bool onlyActive) =>
            new global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.DTO.AdditionalFields.AdditionalField>();

        public global::System.Collections.Generic.Dictionary<string, object> GetDocumentFieldsValues(global::System.Guid clasificationGuid, int documentId) =>
            documentValues.TryGetValue((clasificationGuid, documentId), out var values) ? new global::System.Collections.Generic.Dictionary<string, object>(values) : new global::System.Collections.Generic.Dictionary<string, object>();

        private readonly global::System.Collections.Generic.Dictionary<(global::System.Guid, int), global::System.Collections.Generic.Dictionary<string, object>> documentValues = new global::System.Collections.Generic.Dictionary<(global::System.Guid, int), global::System.Collections.Generic.Dictionary<string, object>>();

        public void SaveDoucmentFieldsValues(global::System.Guid clasificationGuid, int documentId, global::System.Collections.Generic.IDictionary<string, object> values) =>
            documentValues[(clasificationGuid, documentId)] = new global::System.Collections.Generic.Dictionary<string, object>(values);

        public global::System.Collections.Generic.Dictionary<int, dynamic> GetPositionsFieldsValues(global::System.Guid clasificationGuid, int documentId) => new global::System.Collections.Generic.Dictionary<int, dynamic>();
    }
}

namespace Sage.PL.Handel.Interfaces.Repositories
{
}
