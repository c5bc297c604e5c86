// Stand-in for the suite's Sage.PL.Handel.Interfaces.ViewModels.Documents: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.ViewModels.Documents
{
    public class DocumentTypeRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IDocumentTypeRepository
    {
    }

    public class CardIndexCommandParam
    {
        public object CurrentItem { get; set; }
    }
}
