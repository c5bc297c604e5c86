/*
 * Turns raw record-change notifications into typed contractor events on the Prism event
 * aggregator. PublishBasUpdateInfo reacts only when the notification's table name is exactly "KH".
 * For inserts and updates it loads the contractor through the repository and wraps it with the
 * original notification. Deletes are forwarded unchanged, and any other operation publishes
 * nothing.
 */
using Prism.Events;
using Sage.PL.App.Interfaces.BasUpdate;
using Sage.PL.Contractors.ApplicationLayer.Events;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.HandelBusinessLayer.Entities;
using System;


namespace Sage.PL.Contractors.ApplicationLayer.Services
{
    public class ContractorBasUpdatePlugin : IBasUpdatePlugin
    {
        private IEventAggregator eventAggregator;
        private IContractorRepository contractorRepository;

        public ContractorBasUpdatePlugin(IEventAggregator eventAggregator, IContractorRepository contractorRepository)
        {
            this.eventAggregator = eventAggregator;
            this.contractorRepository = contractorRepository;
        }

        public void PublishBasUpdateInfo(BasUpdateInfo info)
        {
            //Kontrahenci

            if (info.TableName.Equals("KH"))
            {
                switch (info.Operation)
                {
                    case OperationType.Insert:
                        // The contractor is read by RecordId when the event is published, so
                        // subscribers see its state at that moment; insert and update events carry
                        // whatever the repository returns for that id.
                        eventAggregator.GetEvent<AddContractorBasUpdateEvent>().Publish(new BasUpdateInfo<Contractor>(info, GetContractorFromRepositoryById(info.RecordId)));
                        break;

                    case OperationType.Update:
                        eventAggregator.GetEvent<ModifyContractorBasUpdateEvent>().Publish(new BasUpdateInfo<Contractor>(info, GetContractorFromRepositoryById(info.RecordId)));
                        break;

                    case OperationType.Delete:
                        eventAggregator.GetEvent<RemoveContractorBasUpdateEvent>().Publish(info);
                        break;

                    default:
                        break;
                }
            }         
        }

        private Contractor GetContractorFromRepositoryById(int id)
        {
            Contractor contractor = null;

            // With no repository injected the lookup returns null instead of throwing, so insert
            // and update events then carry a null contractor.
            if (contractorRepository != null)
            {
                contractor = contractorRepository.GetContractor(id);
            }

            return contractor;
        }
    }
}
