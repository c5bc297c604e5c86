// Stand-in for the suite's Lorvomex.PL.Common.eArchive.DTO: declarations that the first commit uses.

namespace Lorvomex.PL.Common.eArchive.DTO
{
    public enum KSeFInvoiceState
    {
        NotSent,
        Sent,
        Accepted,
        Rejected
    }
}
