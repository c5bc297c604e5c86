// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories.Sales: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Repositories.Sales
{
    public interface ISalePositionRepository
    {
    }

    public interface IKindSaleRepository
    {
    }

    public interface IKsefSaleDocumentRepository
    {
    }

    public interface IVindicationSaleDocumentRepository
    {
    }

}
