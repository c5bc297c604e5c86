/*
 * Drives the offer editor: it loads an existing offer, optionally as a copy, or starts a new one
 * for a contact or contractor. It keeps the grid rows as ArticlePositionModel objects, tracks
 * unsaved edits in IsDirty and writes the offer through IOfferApplicationService. Plugin view
 * models receive the loaded Offer in SetOfferById, so they should be registered before loading.
 * After a save it publishes NewOfferEvent or OfferModifiedEvent. While subscribed, it reloads
 * itself when the same offer is reported changed and has no local edits.
 */
using Contacts.BusinessLayer.DTOs;
using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.Events;
using Contacts.Interfaces.Plugins.Offers;
using Microsoft.Practices.Prism.Events;
using Sage.PL.App.Interfaces.BasUpdate;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Users.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Contacts.ApplicationLayer.ViewModels.Offers
{
    /// <summary>
    /// Powiadomienia BAS, na które czeka lista zamówień oferty
    /// </summary>
    public class OfferBasUpdate
    {
        public OfferBasUpdate(IBasUpdateSubscription subscription)
        {
            // Only stores the subscription; the editor builds one in its constructor and exposes
            // it as BasUpdate.
            Subscription = subscription;
        }

        public IBasUpdateSubscription Subscription { get; private set; }
    }

    /// <summary>
    /// ViewModel edytora oferty (stary edytor)
    /// </summary>
    public class OfferDetailsMasterViewModel : ViewModelBase
    {
        #region Constructor and Fields
        private readonly IOfferApplicationService _offerApplicationService;
        private readonly IContactsApplicationService _contactsApplicationService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IShowMessage _showMessage;
        private readonly ILoginService _loginService;
        /// <summary>
        /// Filled by RegisterPluginViewModel; SetOfferById hands the current Offer to each entry.
        /// </summary>
        private readonly List<IOfferPartialViewModel> _pluginViewModels = new List<IOfferPartialViewModel>();
        /// <summary>
        /// Null until SetOfferById or one of the Create methods runs; Save writes into it, so one
        /// of those must come first.
        /// </summary>
        private Offer _offer;
        /// <summary>
        /// Description of the first selected attachment, captured by SetActiveDescription and
        /// compared by CheckIfDescriptionChange.
        /// </summary>
        private string _activeDescription;
        private bool? _dialogResult;
        private int? _contractorId;
        private int? _contactId;

        public OfferDetailsMasterViewModel(IOfferApplicationService offerApplicationService, IContactsApplicationService contactsApplicationService,
            IEventAggregator eventAggregator, IShowMessage showMessage, ILoginService loginService, IBasUpdateSubscription basUpdateSubscription)
        {
            _offerApplicationService = offerApplicationService;
            _contactsApplicationService = contactsApplicationService;
            _eventAggregator = eventAggregator;
            _showMessage = showMessage;
            _loginService = loginService;
            BasUpdate = new OfferBasUpdate(basUpdateSubscription);
            // The lookup sources are read once here; CreateOfferWithContact searches
            // ContactsSource, so it will not find a contact added after construction.
            ContractorsSource = _contactsApplicationService.GetContractors();
            ContactsSource = _contactsApplicationService.GetContacts();
            OfferArticlesSource = _offerApplicationService.GetArticles();
            Articles = new ObservableCollection<ArticlePositionModel>();
            SelectedArticles = new ObservableCollection<ArticlePositionModel>();
            Attachments = new ObservableCollection<OfferAttachment>();
            SelectedAttachments = new ObservableCollection<OfferAttachment>();
        }
        #endregion

        #region Properties
        public event Action<Exception> BackgroundExceptionOccured;

        public OfferBasUpdate BasUpdate { get; private set; }
        public IEnumerable<ContractorDTO> ContractorsSource { get; private set; }
        public IEnumerable<ContactDTO> ContactsSource { get; private set; }
        public IEnumerable<ArticleDTO> OfferArticlesSource { get; private set; }
        public ObservableCollection<ArticlePositionModel> Articles { get; private set; }
        public ObservableCollection<ArticlePositionModel> SelectedArticles { get; private set; }
        public ObservableCollection<OfferAttachment> Attachments { get; private set; }
        public ObservableCollection<OfferAttachment> SelectedAttachments { get; private set; }

        /// <summary>
        /// An Offer with Id 0 is unsaved, so both "no offer" and "new offer" give null; Save and
        /// CanGenerateOrder rely on this to tell new offers from existing ones.
        /// </summary>
        public int? Id => _offer?.Id == 0 ? null : _offer?.Id;
        public string OfferNumber => _offer?.Number;
        public int? SelectedCurrencyId { get; set; }
        public int? StatusId { get; set; }

        public int? ContractorId
        {
            get { return _contractorId; }
            set
            {
                _contractorId = value;
                OnPropertyChanged(nameof(ContractorId));
            }
        }

        public int? ContactId
        {
            get { return _contactId; }
            set
            {
                _contactId = value;
                OnPropertyChanged(nameof(ContactId));
            }
        }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                OnPropertyChanged(nameof(DialogResult));
            }
        }

        public bool IsDirty { get; set; }
        public bool IsSaving { get; private set; }
        public bool IsSaveCanceled { get; set; }
        public bool IsLoaded { get; set; }
        public bool IsViewFull { get; set; }
        public bool IsEnabledContractorLookUpEdit { get; set; } = true;
        public bool CanGenerateOrder => Id.HasValue;
        public bool CanDeleteFile => SelectedAttachments.Any();
        public bool CanOpenFile => SelectedAttachments.Count == 1;
        /// <summary>
        /// The totals are recomputed on each read and raise no notification of their own;
        /// RecalculateVatHeaderInfo raises it for them.
        /// </summary>
        public decimal ValueNet => Articles.Sum(x => x.ValueNet);
        public decimal ValueVat => Articles.Sum(x => x.ValueVat);
        public decimal ValueGross => Articles.Sum(x => x.ValueGross);
        public Action CloseWindowAction { get; set; }
        public Action OnChecked { get; set; }
        public Action OnUnChecked { get; set; }
        #endregion

        #region Loading
        public bool SetOfferById(int id, int? statusId, bool isForCopy)
        {
            var offer = _offerApplicationService.GetOfferById(id);
            // When the offer is missing, the user is told and the editor's current state is left
            // untouched.
            if (offer == null)
            {
                _showMessage.ShowError("Oferta nie istnieje lub została usunięta.", "Oferta");
                return false;
            }
            _offer = offer;
            ContractorId = offer.ContractorId;
            ContactId = offer.ContactId;
            // An explicit status, such as one chosen for a copy, overrides the stored one.
            StatusId = statusId ?? offer.StatusId;
            Articles.Clear();
            // Rows are rebuilt in OrdinalNumber order, so stored numbers 3, 1, 2 appear as 1, 2,
            // 3.
            foreach (var article in offer.Articles.OrderBy(x => x.OrdinalNumber))
                Articles.Add(ArticlePositionModel.FromOfferArticle(article));
            if (isForCopy)
            {
                // For a copy, the loaded rows stay in the grid but are attached to a fresh Offer
                // with Id 0, so Id turns null and Save inserts a new offer. Row Ids are cleared so
                // ToOfferArticle sends 0 for each row, and IsDirty marks the copy as unsaved.
                _offer = new Offer { ContractorId = offer.ContractorId, ContactId = offer.ContactId };
                foreach (var article in Articles)
                    article.Id = null;
                IsDirty = true;
            }
            // In copy mode the plugins receive the fresh offer, not the source offer.
            foreach (var plugin in _pluginViewModels)
                plugin.SetOffer(_offer);
            // Id is computed from _offer, so its change has to be announced here.
            OnPropertyChanged(nameof(Id));
            return true;
        }

        public void CreateOfferWithContact(int contactId)
        {
            _offer = new Offer();
            ContactId = contactId;
            ContractorId = ContactsSource.FirstOrDefault(x => x.Id == contactId)?.ContractorId;
            // A contact that belongs to a contractor fixes that contractor and disables the
            // lookup; a contact without one leaves the lookup selectable.
            IsEnabledContractorLookUpEdit = !ContractorId.HasValue;
        }

        public void CreateOfferWithContractor(int contractorId)
        {
            _offer = new Offer();
            ContractorId = contractorId;
        }

        public void RegisterPluginViewModel(IOfferPartialViewModel viewModel)
        {
            _pluginViewModels.Add(viewModel);
        }

        public void SubscribeEvents()
        {
            _eventAggregator.GetEvent<CompositePresentationEvent<OfferModifiedEvent>>().Subscribe(OnOfferModified);
        }

        public void UnsubscribeEvents()
        {
            _eventAggregator.GetEvent<CompositePresentationEvent<OfferModifiedEvent>>().Unsubscribe(OnOfferModified);
        }

        private void OnOfferModified(OfferModifiedEvent e)
        {
            // Reloads only for the offer shown here and only when there are no local edits, so
            // unsaved changes are not overwritten; an unsaved editor has a null Id and never
            // matches.
            if (Id == e.Id && !IsDirty)
                SetOfferById(e.Id, null, false);
        }
        #endregion

        #region Positions
        public void InitializePosition(ArticlePositionModel model)
        {
            model.Quantity = 1;
            // The next number is one past the highest, not the row count: with ordinals 1, 2, 5
            // the new row gets 6, and the first row gets 1.
            model.OrdinalNumber = Articles.Count == 0 ? 1 : Articles.Max(x => x.OrdinalNumber) + 1;
            IsDirty = true;
        }

        public void SelectedArticleChanged(ArticleDTO article)
        {
            // Targets the first selected row, or the last row when nothing is selected; it returns
            // without changes when the grid is empty or no article was picked.
            var position = SelectedArticles.FirstOrDefault() ?? Articles.LastOrDefault();
            if (position == null || article == null)
                return;
            position.ArticleDto = article;
            position.ArticleId = article.Id;
            position.ArticleCode = article.Code;
            position.ArticleName = article.Name;
            // Takes the article's first unit. StartPrice and PriceListPrice both start from the
            // catalog price, and Recalculate then applies the row's existing discount.
            position.UnitOfMeasurement = article.UnitsOfMeasurement.FirstOrDefault();
            position.DefaultVatRate = article.VatRateId;
            position.VatRatePercent = article.VatRatePercent;
            position.StartPrice = article.Price;
            position.PriceListPrice = article.Price;
            position.Recalculate();
            IsDirty = true;
        }

        public void RecalculateVatHeaderInfo()
        {
            OnPropertyChanged(nameof(ValueNet));
            OnPropertyChanged(nameof(ValueVat));
            OnPropertyChanged(nameof(ValueGross));
        }

        public void SetDiscountPercentForAllArticles(decimal discount)
        {
            // Only selected rows change, and each switches to percent mode so Recalculate uses
            // DiscountPercent.
            foreach (var article in SelectedArticles)
            {
                article.IsCustomDiscount = false;
                article.DiscountPercent = discount;
                article.Recalculate();
            }
            IsDirty = true;
            RecalculateVatHeaderInfo();
        }

        public void SetDiscountAmountForAllArticles(decimal discount)
        {
            foreach (var article in SelectedArticles)
            {
                // Switches each selected row to fixed-amount mode, so DiscountAmount is subtracted
                // from StartPrice per unit.
                article.IsCustomDiscount = true;
                article.DiscountAmount = discount;
                article.Recalculate();
            }
            IsDirty = true;
            RecalculateVatHeaderInfo();
        }

        /// <summary>
        /// Zamówienie można wygenerować z zapisanej oferty z kontrahentem
        /// </summary>
        public bool ValidateForGenerateOrder()
        {
            // The checks stop at the first failure, so an offer with no contractor and no save
            // gets only the contractor warning.
            if (!ContractorId.HasValue)
            {
                _showMessage.ShowWarning("Nie można wygenerować zamówienia dla oferty bez kontrahenta");
                return false;
            }
            if (IsDirty)
            {
                _showMessage.ShowWarning("Nie można wygenerować zamówienia - oferta nie jest zapisana");
                return false;
            }
            return true;
        }
        #endregion

        #region Saving
        public bool Save()
        {
            // Either a contractor or a contact is enough.
            if (!ContractorId.HasValue && !ContactId.HasValue)
            {
                _showMessage.ShowError("Wybierz kontrahenta lub kontakt oferty.", "Oferta");
                return false;
            }
            // Taken before SaveOffer assigns the Id, to decide which event to publish.
            var isNew = !Id.HasValue;
            _offer.ContractorId = ContractorId;
            _offer.ContactId = ContactId;
            _offer.StatusId = StatusId;
            // Rows are converted in grid order; the OrdinalNumber on each row is what restores the
            // order when the offer is reloaded.
            _offer.Articles = Articles.Select(x => x.ToOfferArticle()).ToList();
            try
            {
                IsSaving = true;
                // The service returns the stored Id, so a new offer gets its Id here and later
                // saves update that offer.
                _offer.Id = _offerApplicationService.SaveOffer(_offer);
            }
            catch (Exception exception)
            {
                IsSaving = false;
                // Failures go to the subscribers of BackgroundExceptionOccured; IsDirty stays set,
                // so the edits remain marked unsaved.
                BackgroundExceptionOccured?.Invoke(exception);
                return false;
            }
            // Cleared before publishing: if this instance is subscribed, OnOfferModified then sees
            // a clean editor and reloads the saved offer.
            IsDirty = false;
            if (isNew)
                _eventAggregator.GetEvent<CompositePresentationEvent<NewOfferEvent>>().Publish(new NewOfferEvent());
            else
                _eventAggregator.GetEvent<CompositePresentationEvent<OfferModifiedEvent>>().Publish(new OfferModifiedEvent { Id = _offer.Id });
            return true;
        }
        #endregion

        #region Attachments
        public void AddNewFile()
        {
            using (var dialog = new OpenFileDialog { Multiselect = true, Title = "Dodawanie załączników" })
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;
                // Only the chosen paths are stored; the files are not read here.
                foreach (var fileName in dialog.FileNames)
                    Attachments.Add(new OfferAttachment { FileName = fileName });
                IsDirty = true;
            }
        }

        public void RemoveFile(OfferAttachment attachment)
        {
            // Removes every selected attachment, iterating over a copy of the selection.
            foreach (var selected in SelectedAttachments.ToList())
                Attachments.Remove(selected);
            IsDirty = true;
        }

        public void SaveFile()
        {
            foreach (var attachment in SelectedAttachments)
            {
                // Opens one save dialog per selected attachment, named after the stored file; an
                // existing target file is overwritten.
                using (var dialog = new SaveFileDialog { FileName = Path.GetFileName(attachment.FileName) })
                {
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        File.Copy(attachment.FileName, dialog.FileName, true);
                }
            }
        }

        public void OpenFile()
        {
            // Single throws unless exactly one attachment is selected, which is the condition
            // CanOpenFile reports; the path is opened through the shell.
            Process.Start(SelectedAttachments.Single().FileName);
        }

        public void SetActiveDescription()
        {
            _activeDescription = SelectedAttachments.FirstOrDefault()?.Description;
        }

        public void CheckIfDescriptionChange()
        {
            var attachment = SelectedAttachments.FirstOrDefault();
            // Marks the offer dirty only if the first selected attachment's description differs
            // from the value SetActiveDescription captured.
            if (attachment != null && attachment.Description != _activeDescription)
                IsDirty = true;
        }
        #endregion
    }
}
