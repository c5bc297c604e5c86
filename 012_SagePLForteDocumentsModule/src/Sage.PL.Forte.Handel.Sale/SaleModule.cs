using Microsoft.Practices.Prism.Modularity;

namespace Sage.PL.Forte.Handel.Sale
{
    public partial class SaleModule : IModule
    {
    }
}
