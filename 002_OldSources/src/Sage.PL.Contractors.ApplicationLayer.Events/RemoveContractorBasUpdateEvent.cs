/*
 * Prism event carrying a non-generic BasUpdateInfo about a removed contractor.
 */
using Prism.Events;
using Sage.PL.App.Interfaces.BasUpdate;

namespace Sage.PL.Contractors.ApplicationLayer.Events
{
    public class RemoveContractorBasUpdateEvent : PubSubEvent<BasUpdateInfo>
    {
    }
}
