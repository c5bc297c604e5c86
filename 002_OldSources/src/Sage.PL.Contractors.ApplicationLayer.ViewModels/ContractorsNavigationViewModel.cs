/*
 * Keeps the list of contractor filter view models shown in navigation and refreshes them when
 * contractors change. The list is built lazily: a predefined all-contractors entry comes first,
 * then the navigator's saved filters, and all of them share one query from the list source. The
 * constructor subscribes to seven Prism events covering filter add and remove, update
 * notifications and repository saves and deletes. Dispose unsubscribes from the same events.
 * Refreshes run at once while IsActive is true; otherwise they are deferred through isDirty until
 * the next activation.
 */
using Prism.Events;
using Sage.PL.App.Interfaces.BasUpdate;
using Sage.PL.App.Interfaces.Repositories;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Contractors.ApplicationLayer.Events;
using Sage.PL.Handel.Core.Interfaces.Plugins.Contractors;
using Sage.PL.Handel.Core.Interfaces.Sources.Contractors;
using Sage.PL.HandelBusinessLayer.Entities;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Sage.PL.Contractors.ApplicationLayer.ViewModels
{
    public class ContractorsNavigationViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for the lazily built list; null until the getter first runs.
        /// </summary>
        private ObservableCollection<ContractorsFilterViewModel> contractorsFiltersViewModels;
        private readonly IContractorsListQueryableSource contractorsListQueryableSource;
        private readonly IFilterRepository<ContractorsFilter> filtersRepository;
        private readonly IFilterNavigator<ContractorsFilter> contractorsFilterNavigator;
        private readonly IEventAggregator eventAggregator;
        private bool disposed;
        private bool isDirty;
        private bool isActive;

        public ObservableCollection<ContractorsFilterViewModel> ContractorsFiltersViewModels
        {
            get
            {
                if (contractorsFiltersViewModels == null)
                {
                    // Assigning through the property makes the field non-null, so the Add calls
                    // below re-enter the getter without rebuilding the list.
                    ContractorsFiltersViewModels = new ObservableCollection<ContractorsFilterViewModel>
                        {
                            new ContractorsFilterViewModel
                                {
                                    // Predefined entry with an empty query string; it comes from
                                    // neither the navigator nor the repository.
                                    Filter = new ContractorsFilter {Name = "Wszyscy", QueryString = "", IsPredefined = true},
                                    Query = ContractorsQuery,
                                }
                        };
                    foreach (var filter in contractorsFilterNavigator.GetFilters())
                    {
                        ContractorsFiltersViewModels.Add(new ContractorsFilterViewModel
                        {
                            Filter = filter,
                            Query = ContractorsQuery,
                        });
                    }
                }
                return contractorsFiltersViewModels;

            }
            set
            {
                contractorsFiltersViewModels = value;
            }
        }

        /// <summary>
        /// Every filter view model gets this same query object from the list source.
        /// </summary>
        public IQueryable ContractorsQuery
        {
            get { return contractorsListQueryableSource.Query; }
        }

        public ContractorsNavigationViewModel(
            IFilterRepository<ContractorsFilter> filtersRepository,
            IFilterNavigator<ContractorsFilter> contractorsFilterNavigator,
            IContractorsListQueryableSource contractorsListQueryableSource,
            IEventAggregator eventAggregator)
        {
            this.filtersRepository = filtersRepository;
            this.contractorsListQueryableSource = contractorsListQueryableSource;
            this.contractorsFilterNavigator = contractorsFilterNavigator;
            this.eventAggregator = eventAggregator;


            eventAggregator.GetEvent<AddContractorFilterEvent>().Subscribe(AddContractorFilter);
            eventAggregator.GetEvent<RemoveContractorFilterEvent>().Subscribe(RemoveContractorFilter);
            // Added and modified contractors go to one handler, which refreshes the same way for
            // both.
            eventAggregator.GetEvent<AddContractorBasUpdateEvent>().Subscribe(ModifyContractorBasUpdate);
            eventAggregator.GetEvent<ModifyContractorBasUpdateEvent>().Subscribe(ModifyContractorBasUpdate);
            eventAggregator.GetEvent<RemoveContractorBasUpdateEvent>().Subscribe(RemoveContractorBasUpdate);
            eventAggregator.GetEvent<SavedContractorByRepositoryEvent>().Subscribe(SavedContractorByRepository);
            eventAggregator.GetEvent<DeletedContractorByRepositoryEvent>().Subscribe(DeletedContractorByRepository);
        }

        /// <summary>
        /// Unsubscribes exactly the seven handlers added in the constructor, then disposes and
        /// clears the filter view models. disposed is set in finally, so it holds even when a step
        /// throws, and a second call returns at once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            try
            {
                eventAggregator.GetEvent<AddContractorFilterEvent>().Unsubscribe(AddContractorFilter);
                eventAggregator.GetEvent<RemoveContractorFilterEvent>().Unsubscribe(RemoveContractorFilter);
                eventAggregator.GetEvent<AddContractorBasUpdateEvent>().Unsubscribe(ModifyContractorBasUpdate);
                eventAggregator.GetEvent<ModifyContractorBasUpdateEvent>().Unsubscribe(ModifyContractorBasUpdate);
                eventAggregator.GetEvent<RemoveContractorBasUpdateEvent>().Unsubscribe(RemoveContractorBasUpdate);
                eventAggregator.GetEvent<SavedContractorByRepositoryEvent>().Unsubscribe(SavedContractorByRepository);
                eventAggregator.GetEvent<DeletedContractorByRepositoryEvent>().Unsubscribe(DeletedContractorByRepository);

                // Reading the property here builds the list if it was never read before, so the
                // items disposed may have been created just now.
                foreach (var f in ContractorsFiltersViewModels)
                {
                    ((IDisposable)f).Dispose();
                }
                ContractorsFiltersViewModels.Clear();
            }
            finally
            {
                disposed = true;
            }

            base.Dispose(disposing);
        }

        private void DeletedContractorByRepository(int obj)
        {
            RefreshAllFilterViewModels();
        }

        private void SavedContractorByRepository(Contractor obj)
        {
            RefreshAllFilterViewModels();
        }

        /// <summary>
        /// Only appends a view model for the filter; nothing is written to filtersRepository here.
        /// </summary>
        public void AddContractorFilter(ContractorsFilter contractorsFilter)
        {
            ContractorsFiltersViewModels.Add(new ContractorsFilterViewModel()
            {
                Filter = contractorsFilter,
                Query = ContractorsQuery
            });
        }

        public void RemoveContractorFilter(ContractorsFilter filter)
        {
            // Ignores null and any filter whose Name matches no entry. Otherwise it deletes the
            // filter through the repository first, then removes the first view model with that
            // Name, so of two entries sharing a name only one goes.
            if (filter == null || !this.ContractorsFiltersViewModels.Any(f => f.Name == filter.Name))
                return;

            filtersRepository.DeleteFilter(filter);
            ContractorsFilterViewModel filterViewModel = ContractorsFiltersViewModels.First(f => f.Name == filter.Name);
            ContractorsFiltersViewModels.Remove(filterViewModel);
        }

        private void ModifyContractorBasUpdate(BasUpdateInfo<Contractor> info)
        {
            // The cast reads isLocalChange from the non-generic base info; local changes are
            // skipped, and only changes flagged as not local trigger a refresh.
            if (!((BasUpdateInfo)info).isLocalChange)
            {
                RefreshAllFilterViewModels();
            }
        }

        private void RemoveContractorBasUpdate(BasUpdateInfo info)
        {
            if (!info.isLocalChange)
            {
                RefreshAllFilterViewModels();
            }
        }


        /// <summary>
        /// Refreshes every filter now when active. When inactive it only marks the list dirty, so
        /// several events arriving meanwhile collapse into one refresh. Example: a delete while
        /// IsActive is false sets isDirty; setting IsActive to true then calls OnActivation, which
        /// refreshes once and clears the flag.
        /// </summary>
        private void RefreshAllFilterViewModels()
        {
            if (IsActive)
            {
                isDirty = false;
                foreach (var fvm in ContractorsFiltersViewModels)
                {
                    fvm.Refresh();
                }
            }
            else
            {
                isDirty = true;
            }
        }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                // Only a change from false to true triggers OnActivation; deactivating just stores
                // the value.
                if (value != isActive)
                {
                    isActive = value;

                    if (isActive)
                    {
                        OnActivation();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless a refresh was deferred; if called while inactive, it only leaves
        /// isDirty set.
        /// </summary>
        public void OnActivation()
        {
            if (isDirty)
            {
                RefreshAllFilterViewModels();
            }
        }
    }
}
