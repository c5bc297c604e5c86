/*
 * Holds the view models for the offer document card index and for the offer kind editor. The card
 * index gets its rows as a query from the offer document service. The offer kind dialog loads a
 * name for editing, allows saving only a non-blank name and stores it through the same service.
 */
using Contacts.Interfaces.ApplicationServices;
using Microsoft.Practices.Prism.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using System.Linq;
using System.Windows.Input;

namespace Contacts.ApplicationLayer.ViewModels.NewOffers
{
    /// <summary>
    /// Kartoteka dokumentów ofert (siatkę i filtry obsługuje CardIndexControl)
    /// </summary>
    public class OffersCardIndexViewModel : ViewModelBase
    {
        private readonly IOfferDocumentApplicationService _offerDocumentService;

        public OffersCardIndexViewModel(IOfferDocumentApplicationService offerDocumentService)
        {
            _offerDocumentService = offerDocumentService;
        }

        /// <summary>
        /// Wiersze kartoteki: dokumenty ofert
        /// </summary>
        public IQueryable Query => _offerDocumentService.GetCardIndexSource();
    }

    /// <summary>
    /// Panel filtrów własnych kartoteki ofert (pusty)
    /// </summary>
    public class OffersCustomFiltersViewModel : ViewModelBase
    {
    }

    /// <summary>
    /// Edycja rodzaju oferty
    /// </summary>
    public class OfferKindViewModel : ViewModelBase
    {
        private readonly IOfferDocumentApplicationService _offerDocumentService;
        private bool? _dialogResult;
        /// <summary>
        /// Null for a new kind. It is set by InitializeForEdit or by the first save, and is then
        /// passed to the service on each save.
        /// </summary>
        private int? _id;

        public OfferKindViewModel(IOfferDocumentApplicationService offerDocumentService)
        {
            _offerDocumentService = offerDocumentService;
            // Save is enabled only for a name that is not empty or whitespace.
            SaveCommand = new DelegateCommand(Save, () => !string.IsNullOrWhiteSpace(Name));
            CancelCommand = new DelegateCommand(() => DialogResult = false);
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                ((DelegateCommand)SaveCommand).RaiseCanExecuteChanged();
            }
        }
        public ICommand SaveCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                OnPropertyChanged(nameof(DialogResult));
            }
        }

        public void InitializeForEdit(int offerKindId)
        {
            _id = offerKindId;
            Name = _offerDocumentService.GetOfferKindName(offerKindId);
            OnPropertyChanged(nameof(Name));
        }

        private void Save()
        {
            // Keeps the Id returned by the service, so a later save in the same dialog passes that
            // Id back.
            _id = _offerDocumentService.SaveOfferKind(_id, Name);
            DialogResult = true;
        }
    }
}
