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
            global::System.Linq.Enumerable.ToList(global::System.Linq.Enumerable.Select(global::System.Linq.Enumerable.Where(global::Sage.PL.Common.CompanyDatabase.Table<(global::System.Guid ClasificationGuid, bool Active, global::Sage.PL.Handel.Interfaces.DTO.AdditionalFields.AdditionalField Field)>(),
                r => r.ClasificationGuid == clasificationGuid && (r.Active || !onlyActive)), r => r.Field));

        public global::System.Collections.Generic.Dictionary<string, object> GetDocumentFieldsValues(global::System.Guid clasificationGuid, int documentId) =>
            new global::System.Collections.Generic.Dictionary<string, object>(global::System.Linq.Enumerable.FirstOrDefault(DocumentValues, r => r.ClasificationGuid == clasificationGuid && r.DocumentId == documentId).Values ?? new global::System.Collections.Generic.Dictionary<string, object>());

        private static global::System.Collections.Generic.List<(global::System.Guid ClasificationGuid, int DocumentId, global::System.Collections.Generic.Dictionary<string, object> Values)> DocumentValues =>
            global::Sage.PL.Common.CompanyDatabase.Table<(global::System.Guid ClasificationGuid, int DocumentId, global::System.Collections.Generic.Dictionary<string, object> Values)>();

        public void SaveDoucmentFieldsValues(global::System.Guid clasificationGuid, int documentId, global::System.Collections.Generic.IDictionary<string, object> values)
        {
            DocumentValues.RemoveAll(r => r.ClasificationGuid == clasificationGuid && r.DocumentId == documentId);
            DocumentValues.Add((clasificationGuid, documentId, new global::System.Collections.Generic.Dictionary<string, object>(values)));
        }

        public global::System.Collections.Generic.Dictionary<int, dynamic> GetPositionsFieldsValues(global::System.Guid clasificationGuid, int documentId) =>
            global::System.Linq.Enumerable.ToDictionary(global::System.Linq.Enumerable.Where(global::Sage.PL.Common.CompanyDatabase.Table<(global::System.Guid ClasificationGuid, int DocumentId, int PositionId, object Values)>(),
                r => r.ClasificationGuid == clasificationGuid && r.DocumentId == documentId), r => r.PositionId, r => (dynamic)r.Values);
    }
}

namespace Sage.PL.Handel.Interfaces.Repositories
{
}
