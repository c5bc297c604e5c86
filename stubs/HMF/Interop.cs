// Stand-in for the HMF host's document generators, which the managed factories hand the host's XFactory.
namespace Lorvomex.HMF.ManagedExtensions.Implementations
{
    using Sage.PL.Handel.Interfaces.HmfInterop;

    public class SaleDocGenerator : IHmfSaleDocGenerator
    {
        public SaleDocGenerator(dynamic xFactory)
        {
            XFactory = xFactory;
        }

        public dynamic XFactory { get; }
    }

    public class OrderGenerator : IHmfOrderGenerator
    {
        public OrderGenerator(dynamic xFactory)
        {
            XFactory = xFactory;
        }

        public dynamic XFactory { get; }
    }
}

namespace Sage.PL.Forte.Handel.ManagedExtensions
{
    using Sage.PL.Handel.Interfaces.HmfInterop;

    public class InventoryDocumentGenerator : IHmfInventoryDocumentGenerator
    {
        public InventoryDocumentGenerator(dynamic xFactory)
        {
            XFactory = xFactory;
        }

        public dynamic XFactory { get; }
    }
}
