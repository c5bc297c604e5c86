/*
 * Groups the smaller offer view models: filter holders for the offer list and search window, a
 * contractor's offer list, the discount dialog value, settings pages for the number template and
 * offer statuses, and the status choice for a copied offer. The ones that use services load data
 * in the constructor or in an explicit call such as Search or SetContractor. They write back
 * through IOfferApplicationService or IOfferStatusService. Setters of values that gate a Prism
 * DelegateCommand call RaiseCanExecuteChanged, so bound buttons enable and disable as the input
 * changes.
 */
using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.ApplicationServices;
using Microsoft.Practices.Prism.Commands;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Wpf.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Contacts.ApplicationLayer.ViewModels.Offers
{
    /// <summary>
    /// ViewModel kartoteki ofert: towar, według którego filtruje lista
    /// </summary>
    public class OffersCardIndexViewModel : ViewModelBase
    {
        public int? ArticleId { get; set; }
        public string ArticleCode { get; set; }
    }

    /// <summary>
    /// Warunki okna filtrowania ofert (zapytanie buduje IOfferSearchQueryBuilder)
    /// </summary>
    public class SearchOffersViewModel : ViewModelBase
    {
        public int? Id { get; set; }
        public int? ContractorId { get; set; }
        public int? ContactId { get; set; }
        public int? ArticleId { get; set; }
        public string ArticleCode { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public decimal? ValueFrom { get; set; }
        public decimal? ValueTo { get; set; }
    }

    /// <summary>
    /// Wyszukiwanie ofert kontrahenta
    /// </summary>
    public class SearchContactorOffersViewModel : ViewModelBase
    {
        private readonly IOfferApplicationService _offerApplicationService;

        public SearchContactorOffersViewModel(IOfferApplicationService offerApplicationService)
        {
            _offerApplicationService = offerApplicationService;
        }

        public int ContractorId { get; set; }
        /// <summary>
        /// Null until Search runs; each call replaces the list.
        /// </summary>
        public List<Offer> Result { get; private set; }

        /// <summary>
        /// Wyszukuje oferty kontrahenta; wynik czyta otwierający okno (SearchContractorOffersView.ViewModel)
        /// </summary>
        public void Search()
        {
            // ContractorId is 0 if it was not set before the call.
            Result = _offerApplicationService.GetContractorOffers(ContractorId);
        }
    }

    /// <summary>
    /// ViewModel zakładki ofert kontrahenta
    /// </summary>
    public class ContractorOffersViewModel : ViewModelBase
    {
        private readonly IOfferApplicationService _offerApplicationService;
        /// <summary>
        /// Kept so GetContractorId can return the contractor whose offers are loaded.
        /// </summary>
        private int _contractorId;

        public ContractorOffersViewModel(IOfferApplicationService offerApplicationService)
        {
            _offerApplicationService = offerApplicationService;
        }

        public List<Offer> Offers { get; private set; }

        public int GetContractorId() => _contractorId;

        public void SetContractor(int contractorId)
        {
            _contractorId = contractorId;
            // Offers is replaced rather than changed in place, so the notification makes bindings
            // read the new list.
            Offers = _offerApplicationService.GetContractorOffers(contractorId);
            OnPropertyChanged(nameof(Offers));
        }
    }

    /// <summary>
    /// Rabat proponowany w oknie rabatu (rabat kontrahenta)
    /// </summary>
    public class OfferDiscountViewModel : ViewModelBase
    {
        public decimal Discount { get; set; }
    }

    /// <summary>
    /// Strona ustawień: szablon numeracji ofert
    /// </summary>
    public class OfferNumberTemplateViewModel : ViewModelBase
    {
        private readonly IOfferApplicationService _offerApplicationService;

        public OfferNumberTemplateViewModel(IOfferApplicationService offerApplicationService)
        {
            _offerApplicationService = offerApplicationService;
            // Template is assigned before SaveCommand exists, which is why the setter uses a
            // null-conditional cast when raising CanExecuteChanged.
            Template = _offerApplicationService.GetOfferNumberTemplate();
            // Saving is allowed only for a non-blank template; for example, "   " keeps the
            // command disabled.
            SaveCommand = new DelegateCommand(() => _offerApplicationService.SaveOfferNumberTemplate(Template), () => !string.IsNullOrWhiteSpace(Template));
        }

        private string _template;

        public string Template
        {
            get { return _template; }
            set
            {
                _template = value;
                (SaveCommand as DelegateCommand)?.RaiseCanExecuteChanged();
            }
        }

        public ICommand SaveCommand { get; private set; }
    }

    /// <summary>
    /// Strona ustawień: statusy ofert
    /// </summary>
    public class OfferStatusViewModel : ViewModelBase
    {
        private readonly IOfferStatusService _offerStatusService;

        public OfferStatusViewModel(IOfferStatusService offerStatusService)
        {
            _offerStatusService = offerStatusService;
            // Statuses are copied into editable row models, so grid edits do not touch the
            // service's objects until Save.
            Statuses = new ObservableCollection<Models.OfferStatusModel>(_offerStatusService.GetStatuses()
                .Select(x => new Models.OfferStatusModel { Id = x.Id, Name = x.Name, IsInitial = x.IsInitial }));
            SaveCommand = new DelegateCommand(Save);
        }

        public ObservableCollection<Models.OfferStatusModel> Statuses { get; private set; }
        public ICommand SaveCommand { get; private set; }

        private void Save()
        {
            // Each save sends the whole list, mapped back field by field.
            _offerStatusService.SaveStatuses(Statuses.Select(x => new OfferStatus { Id = x.Id, Name = x.Name, IsInitial = x.IsInitial }).ToList());
        }
    }

    /// <summary>
    /// Wybór statusu kopiowanej oferty
    /// </summary>
    public class StatusOfCopiedOfferViewModel : ViewModelBase
    {
        private int? _statusId;

        public StatusOfCopiedOfferViewModel(IOfferStatusService offerStatusService)
        {
            Statuses = offerStatusService.GetStatuses();
            // The command is created before StatusId is set because the StatusId setter calls
            // ChangeStatusCommand without a null check; swapping these two lines would throw.
            ChangeStatusCommand = new DelegateCommand(() => OnChangeStatus?.Invoke(), () => StatusId.HasValue);
            // Preselects the status flagged IsInitial; if none is flagged, StatusId stays null and
            // the command stays disabled until a status is picked.
            StatusId = Statuses.FirstOrDefault(x => x.IsInitial)?.Id;
        }

        /// <summary>
        /// Raised by ChangeStatusCommand with no arguments, so handlers read the chosen values from
        /// this view model.
        /// </summary>
        public event Action OnChangeStatus;

        public int OfferId { get; set; }
        public List<OfferStatus> Statuses { get; private set; }
        public DelegateCommand ChangeStatusCommand { get; private set; }

        public int? StatusId
        {
            get { return _statusId; }
            set
            {
                _statusId = value;
                ChangeStatusCommand.RaiseCanExecuteChanged();
            }
        }
    }
}

namespace Contacts.ApplicationLayer.ViewModels.Offers.Models
{
    /// <summary>
    /// Wiersz siatki statusów ofert (tylko jeden status może być początkowy)
    /// </summary>
    public class OfferStatusModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsInitial { get; set; }
    }
}
