/*
 * Prism event carrying a ContractorsFilter that should be added to navigation.
 */
using Prism.Events;
using Sage.PL.Handel.Core.Interfaces.Plugins.Contractors;

namespace Sage.PL.Contractors.ApplicationLayer.Events
{
    public class AddContractorFilterEvent : PubSubEvent<ContractorsFilter>
    {
    }
}
