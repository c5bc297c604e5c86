/*
 * Backs an offer document editor. OfferDocumentDetailsMasterViewModel holds one IOfferDocumentDTO
 * at a time, fetched or created through IOfferDocumentApplicationService, and mirrors its
 * positions into OfferDocumentPositionViewModel rows kept in a positions view model. Open loads a
 * document read-only, Edit opens and then unlocks it, and NewDocument starts an editable one; each
 * replaces the rows and the incidental contractor and receiver data. Save copies the rows and
 * incidental data back into the DTO before passing it to the service. The discount methods turn a
 * percentage or an amount into one percentage set on every row, and an OfferModifiedEvent
 * subscription reopens the shown document while it is read-only.
 */
using Contacts.BusinessLayer.DTOs.NewOffer;
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.Events;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.Users.Interfaces.Services;
using System;
using System.Linq;
using System.Windows.Input;

namespace Contacts.ApplicationLayer.ViewModels.NewOffers
{
    /// <summary>
    /// Pozycja dokumentu oferty
    /// </summary>
    public class OfferDocumentPositionViewModel : ViewModelBase
    {
        public int? ArticleId { get; set; }
        public string ArticleName { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        private decimal _discountPercent;
        /// <summary>
        /// The setter also raises a change for Value, because Value is computed from the discount
        /// and has no setter of its own to notify.
        /// </summary>
        public decimal DiscountPercent
        {
            get { return _discountPercent; }
            set
            {
                _discountPercent = value;
                OnPropertyChanged(nameof(DiscountPercent));
                OnPropertyChanged(nameof(Value));
            }
        }
        /// <summary>
        /// Computed on each read and rounded to two decimals, e.g. Quantity 1, Price 300,
        /// DiscountPercent 10 gives 300 * 90 / 100 = 270.00. Quantity and Price are plain
        /// auto-properties, so changing them raises no notification for Value.
        /// </summary>
        public decimal Value => Math.Round(Quantity * Price * (100m - DiscountPercent) / 100m, 2);
    }

    /// <summary>
    /// ViewModel dokumentu oferty (nowy edytor)
    /// </summary>
    public class OfferDocumentDetailsMasterViewModel : ViewModelBase, ISetDocumentDiscountViewModel
    {
        #region Constructor and Fields
        private readonly IOfferDocumentApplicationService _offerDocumentService;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// The one document being shown; it is null until NewDocument or Open runs, and members
        /// that dereference it need one loaded.
        /// </summary>
        private IOfferDocumentDTO _document;

        public OfferDocumentDetailsMasterViewModel(IOfferDocumentApplicationService offerDocumentService, IEventAggregator eventAggregator)
        {
            _offerDocumentService = offerDocumentService;
            _eventAggregator = eventAggregator;
            // Exposed as object through PositionsViewModel; the private Positions property casts
            // it back to this concrete type.
            PositionsViewModel = new DocumentPositionsViewModel<IOfferDocumentDTO, OfferDocumentPositionViewModel>();
            ContractorData = new DocumentContractorData();
            WorkingContext = new WorkingContext();
            // Can execute only in read-only mode on a document that already has an Id, and that
            // guard is what makes Id.Value safe in the execute action.
            EditCommand = new DelegateCommand(() => Edit(_document.Id.Value), () => IsReadOnly && _document?.Id != null);
            // Paired with UnsubscribeEvents, which removes the same handler.
            _eventAggregator.GetEvent<CompositePresentationEvent<OfferModifiedEvent>>().Subscribe(OnOfferModified);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Typed as object for binding; code here reaches the rows through the Positions cast.
        /// </summary>
        public object PositionsViewModel { get; private set; }
        public DocumentContractorData ContractorData { get; private set; }
        public WorkingContext WorkingContext { get; private set; }
        public int? ContactId { get; private set; }
        /// <summary>
        /// The private setter raises nothing, so every method that changes it calls
        /// OnPropertyChanged for IsReadOnly by hand. It is true after Open and false after
        /// NewDocument and Edit.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public string Description
        {
            get { return _document?.Description; }
            set
            {
                // Writes straight into the DTO, so a document must already be loaded. The text
                // reaches the service only when Save is called.
                _document.Description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// True as soon as any document is loaded, whether or not it is read-only.
        /// </summary>
        public bool DocumentAllowEditPositions => _document != null;
        public ICommand EditCommand { get; private set; }
        public Action ShowAdditionalDataTabWithAddress { get; set; }

        private DocumentPositionsViewModel<IOfferDocumentDTO, OfferDocumentPositionViewModel> Positions =>
            (DocumentPositionsViewModel<IOfferDocumentDTO, OfferDocumentPositionViewModel>)PositionsViewModel;
        #endregion

        #region Public methods
        public void NewDocument(NewDocumentParameters parameters)
        {
            // The service builds the new DTO. Assigning it first matters because
            // LoadIncidentalData below reads from it.
            _document = _offerDocumentService.CreateNew(parameters);
            IsReadOnly = false;
            OnPropertyChanged(nameof(IsReadOnly));
            Positions.Positions.Clear();
            // A new document has no contractor yet, so the id left over from a previously opened
            // document is cleared.
            ContractorData.ContractorId = null;
            LoadIncidentalData();
            // Raised last so bindings read the new document's description.
            OnPropertyChanged(nameof(Description));
        }

        public void Open(int id)
        {
            // The contractor id is asked for in a separate service call and is not taken from the
            // DTO.
            _document = _offerDocumentService.GetById(id);
            IsReadOnly = true;
            OnPropertyChanged(nameof(IsReadOnly));
            ContractorData.ContractorId = _offerDocumentService.GetContractorId(id);
            LoadIncidentalData();
            // Clearing the rows before refilling them keeps rows from the previous document from
            // staying in the list.
            Positions.Positions.Clear();
            // Each DTO position is copied into a new row, so row edits reach the DTO only when
            // Save rebuilds its list.
            foreach (var p in _document.Positions)
                Positions.Positions.Add(new OfferDocumentPositionViewModel { ArticleId = p.ArticleId, ArticleName = p.ArticleName, Quantity = p.Quantity, Price = p.Price, DiscountPercent = p.DiscountPercent });
            OnPropertyChanged(nameof(Description));
        }

        public void Edit(int id)
        {
            // Reloads the document from the service, which drops any unsaved row edits. Open
            // leaves it read-only, and the next line unlocks it.
            Open(id);
            IsReadOnly = false;
            OnPropertyChanged(nameof(IsReadOnly));
        }

        public void SetContact(int contactId)
        {
            ContactId = contactId;
        }

        /// <summary>
        /// Dodaje pozycje wybrane z listy towarów
        /// </summary>
        public void AddManyItemsCommandExecuted()
        {
            // Each selected article becomes a new row with quantity 1, the article's price and no
            // discount. Rows are appended after existing ones, and an article already present gets
            // a second row.
            foreach (var article in _offerDocumentService.SelectArticles())
                Positions.Positions.Add(new OfferDocumentPositionViewModel { ArticleId = article.Id, ArticleName = article.Name, Quantity = 1, Price = article.Price });
        }

        /// <summary>
        /// Zapisuje dokument oferty (z opisem, pozycjami i danymi kontrahenta i odbiorcy incydentalnego)
        /// </summary>
        public void Save()
        {
            // Replaces the DTO's whole positions list with a fresh list built from the current
            // rows, so removed rows disappear and discounts come from the rows.
            _document.Positions = Positions.Positions.Select(p => new OfferDocumentPositionDTO { ArticleId = p.ArticleId, ArticleName = p.ArticleName, Quantity = p.Quantity, Price = p.Price, DiscountPercent = p.DiscountPercent }).ToList();
            // Incidental data is taken from ContractorData, so changes made there after loading
            // are what gets saved.
            _document.IncidentalContractor = ContractorData.IncidentalContractor;
            _document.IncidentalReceiver = ContractorData.IncidentalReceiver;
            _offerDocumentService.Save(_document);
        }

        /// <summary>
        /// Maksymalny rabat kwotowy (wartość pozycji przed rabatem) i bieżący rabat kwotowy pozycji
        /// </summary>
        public bool GetPositionsDiscountParam(out decimal maxDiscount, out string discountCurrency, out decimal discount)
        {
            // The maximum amount discount is the sum of each row's undiscounted value rounded to
            // cents, e.g. rows 1 x 100 and 1 x 300 give 400.
            maxDiscount = Positions.Positions.Sum(p => Math.Round(p.Quantity * p.Price, 2));
            discountCurrency = string.Empty;
            // The current amount discount is the undiscounted total minus the discounted values,
            // e.g. 400 - (90 + 270) = 40 at 10%.
            discount = maxDiscount - Positions.Positions.Sum(p => p.Value);
            // Always returns true; the out values carry the result.
            return true;
        }

        /// <summary>
        /// Sprawdza, czy rabat mieści się w przedziale
        /// </summary>
        public bool VerifyDiscountValue(decimal discount, bool isPercentageDiscount, out string messageError)
        {
            GetPositionsDiscountParam(out decimal maxDiscount, out _, out _);
            // Checks run in order and the first failing rule wins: a negative value, then a
            // percentage above 100, then an amount above the maximum, which is quoted in the
            // message. A percentage of exactly 100 and an amount equal to the maximum both pass.
            messageError = discount < 0 ? "Rabat nie może być ujemny."
                : isPercentageDiscount && discount > 100m ? "Rabat procentowy nie może przekraczać 100%."
                : !isPercentageDiscount && discount > maxDiscount ? "Rabat kwotowy nie może przekraczać wartości pozycji (" + maxDiscount + ")."
                : null;
            return messageError == null;
        }

        /// <summary>
        /// Ustawia rabat pozycji: procentowy wprost, kwotowy jako udział w wartości pozycji
        /// </summary>
        public void SetPositionsDiscount(decimal discount, bool discountPercent)
        {
            GetPositionsDiscountParam(out decimal maxDiscount, out _, out _);
            // An amount is turned into its percentage of the maximum, e.g. 40 of 400 gives 10. The
            // maximum is 0 when there are no rows or every value is zero, and then the percentage
            // is 0 instead of dividing by zero.
            decimal percent = discountPercent ? discount : maxDiscount == 0 ? 0 : discount * 100m / maxDiscount;
            // Every row gets the same percentage, so an amount discount is shared in proportion to
            // row values. Because each Value is rounded to cents, the achieved total can differ
            // from the requested amount by a few cents.
            foreach (var position in Positions.Positions)
                position.DiscountPercent = percent;
        }

        public void UnsubscribeEvents()
        {
            _eventAggregator.GetEvent<CompositePresentationEvent<OfferModifiedEvent>>().Unsubscribe(OnOfferModified);
        }
        #endregion

        /// <summary>
        /// Dane kontrahenta i odbiorcy incydentalnego z dokumentu (poprzedniego dokumentu znikają)
        /// </summary>
        private void LoadIncidentalData()
        {
            // Both fields are overwritten even with null, and this runs only after _document has
            // been assigned in NewDocument or Open.
            ContractorData.IncidentalContractor = _document.IncidentalContractor;
            ContractorData.IncidentalReceiver = _document.IncidentalReceiver;
        }

        private void OnOfferModified(OfferModifiedEvent e)
        {
            // Reloads only while read-only and only for the same document, so an edit in progress
            // is never replaced. With no document, _document?.Id is null and never matches.
            if (IsReadOnly && _document?.Id == e.Id)
                Open(e.Id);
        }
    }
}
