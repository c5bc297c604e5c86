// Stand-in for the HMF host's document generators, which the managed factories hand the host's XFactory.
namespace Lorvomex.HMF.ManagedExtensions.Implementations
{
    using Sage.PL.Handel.Interfaces.HmfInterop;

    public class SaleDocGenerator : HmfIORecGenerator
    {
        public SaleDocGenerator(dynamic xFactory) : base(NextHostId())
        {
            XFactory = xFactory;
        }

        public dynamic XFactory { get; }
    }

    public class OrderGenerator : HmfIORecGenerator
    {
        public OrderGenerator(dynamic xFactory) : base(NextHostId())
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
