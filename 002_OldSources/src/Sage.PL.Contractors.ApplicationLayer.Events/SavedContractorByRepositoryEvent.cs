/*
 * Prism event carrying the Contractor entity just saved through the repository.
 */
using Prism.Events;
using Sage.PL.HandelBusinessLayer.Entities;

namespace Sage.PL.Contractors.ApplicationLayer.Events
{
    public class SavedContractorByRepositoryEvent : PubSubEvent<Contractor>
    {
    }
}
