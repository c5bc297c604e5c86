// Stand-in for the suite's Sage.PL.Products.ApplicationLayer.Services: declarations that the first commit uses.

namespace Sage.PL.Products.ApplicationLayer.Services
{
    public class SodCloudProductSendService : global::Sage.PL.Handel.Interfaces.Services.ISodCloudProductSendService
    {
    }
}
