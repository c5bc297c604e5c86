// Stand-in for the suite's Sage.PL.Handel.Interfaces.ViewModels.Documents: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.ViewModels.Documents
{
    public class DocumentTypeRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IDocumentTypeRepository
    {
        public global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.DocumentType> Types { get; } = new global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.DocumentType>();

        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.HandelBusinessLayer.Entities.DocumentType> GetAll() => Types;
    }

}
