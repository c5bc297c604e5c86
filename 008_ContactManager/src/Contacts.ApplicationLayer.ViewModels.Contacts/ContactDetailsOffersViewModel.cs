/*
 * Shows the offers of the contact given to SetContact. It reloads them whenever the event
 * aggregator reports that an offer was added, changed or removed. The three subscriptions are made
 * in the constructor and released together by UnsubscribeEvents.
 */
using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.Events;
using Contacts.Interfaces.ViewModelsInterfaces;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using System.Collections.ObjectModel;

namespace Contacts.ApplicationLayer.ViewModels.Contacts
{
    /// <summary>
    /// ViewModel zakładki ofert kontaktu
    /// </summary>
    public class ContactDetailsOffersViewModel : IContactPartialViewModel
    {
        private readonly IOfferApplicationService _offerApplicationService;
        private readonly IEventAggregator _eventAggregator;
        private Contact _contact;

        public ContactDetailsOffersViewModel(IOfferApplicationService offerApplicationService, IEventAggregator eventAggregator)
        {
            _offerApplicationService = offerApplicationService;
            _eventAggregator = eventAggregator;
            Offers = new ObservableCollection<Offer>();
            _eventAggregator.GetEvent<CompositePresentationEvent<NewOfferEvent>>().Subscribe(OnNewOffer);
            _eventAggregator.GetEvent<CompositePresentationEvent<OfferModifiedEvent>>().Subscribe(OnOfferModified);
            _eventAggregator.GetEvent<CompositePresentationEvent<OfferRemovedEvent>>().Subscribe(OnOfferRemoved);
        }

        public ObservableCollection<Offer> Offers { get; private set; }

        public void SetContact(Contact contact)
        {
            _contact = contact;
            RefreshGridOffer();
        }

        /// <summary>
        /// Null when no contact is set, and 0 for a contact not yet saved.
        /// </summary>
        public int? GetContactId() => _contact?.Id;

        public void RefreshGridOffer()
        {
            // The grid is always cleared first. A missing contact, or an unsaved one with Id 0,
            // has no stored offers and leaves the grid empty.
            Offers.Clear();
            if (_contact != null && _contact.Id != 0)
                Offers.AddRange(_offerApplicationService.GetContactOffers(_contact.Id));
        }

        public void UnsubscribeEvents()
        {
            _eventAggregator.GetEvent<CompositePresentationEvent<NewOfferEvent>>().Unsubscribe(OnNewOffer);
            _eventAggregator.GetEvent<CompositePresentationEvent<OfferModifiedEvent>>().Unsubscribe(OnOfferModified);
            _eventAggregator.GetEvent<CompositePresentationEvent<OfferRemovedEvent>>().Unsubscribe(OnOfferRemoved);
        }

        /// <summary>
        /// Every offer event reloads the full list, whichever contact the offer belongs to.
        /// </summary>
        private void OnNewOffer(NewOfferEvent e) => RefreshGridOffer();
        private void OnOfferModified(OfferModifiedEvent e) => RefreshGridOffer();
        private void OnOfferRemoved(OfferRemovedEvent e) => RefreshGridOffer();
    }
}
