/*
 * Prism event whose payload is a BasUpdateInfo about a modified Contractor.
 */
using Prism.Events;
using Sage.PL.App.Interfaces.BasUpdate;
using Sage.PL.HandelBusinessLayer.Entities;

namespace Sage.PL.Contractors.ApplicationLayer.Events
{
    public class ModifyContractorBasUpdateEvent : PubSubEvent<BasUpdateInfo<Contractor>>
    {
    }
}
