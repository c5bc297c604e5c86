/*
 * Prism event carrying the integer key of a contractor deleted through the repository.
 */
using Prism.Events;

namespace Sage.PL.Contractors.ApplicationLayer.Events
{
    public class DeletedContractorByRepositoryEvent : PubSubEvent<int>
    {
    }
}
