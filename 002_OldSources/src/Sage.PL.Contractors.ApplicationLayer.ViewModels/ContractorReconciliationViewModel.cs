/*
 * Backs a reconciliation dialog that pairs one given contractor with an entry picked from a second
 * list. Source1 starts empty and becomes a one-item query when Contractor is set; Source2 is
 * exposed as injected. The two commands only record the choice in Result and ContractorId2 for the
 * caller to read afterwards. Result stays None if neither command runs.
 */
using Sage.PL.App.Interfaces.Repositories;
using Sage.PL.Common.Wpf.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Core.Interfaces.Plugins.Contractors;
using Sage.PL.Handel.Core.Interfaces.Sources.Contractors;
using Sage.PL.HandelBusinessLayer.Entities;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Sage.PL.Contractors.ApplicationLayer.ViewModels
{
    public class ContractorReconciliationViewModel : ViewModelBase
    {
        #region Pola mopdelu

        private IContractorsReconciliationQueryableSource contractorsListQueryableSource1;
        private IContractorsReconciliationQueryableSource contractorsListQueryableSource2;
        private IFilterRepository<ContractorsFilter> filterRepository;
        private Contractor contractor;

        #endregion

        #region Konstruktor

        public ContractorReconciliationViewModel(IContractorsReconciliationQueryableSource contractorsListQueryableSource1, IContractorsReconciliationQueryableSource contractorsListQueryableSource2, IFilterRepository<ContractorsFilter> filterRepository)
        {
            this.contractorsListQueryableSource1 = contractorsListQueryableSource1;
            // Starts as an empty query, so the first list shows nothing until Contractor is
            // assigned.
            this.contractorsListQueryableSource1.Query = new List<Contractor>().AsQueryable();
            this.contractorsListQueryableSource2 = contractorsListQueryableSource2;
            this.filterRepository = filterRepository;

            reconcileCommand = new RelayCommand(Reconcile, CanReconcile);
            saveAsNewCommand = new RelayCommand(SaveAsNew, CanSaveAsNew);
            Result = ReconciliationResult.None;
        }

        #endregion

        #region Public

        public IContractorsReconciliationQueryableSource Source1
        {
            get { return contractorsListQueryableSource1; }
        }

        public IContractorsReconciliationQueryableSource Source2
        {
            get { return contractorsListQueryableSource2; }
        }

        public string HeaderInfo
        {
            get { return @"Kontrahenci"; }
        }

        public Contractor Contractor
        {
            set
            {
                contractor = value;
                // Wraps the single contractor, even a null one, as a one-element query that
                // replaces the first list.
                contractorsListQueryableSource1.Query = new List<Contractor>() { contractor }.AsQueryable();
            }
        }

        public int ContractorId2 { get; private set; }

        public ReconciliationResult Result { get; private set; }

        #endregion

        #region Commands

        #region Uzgadnianie

        private RelayCommand reconcileCommand;

        public ICommand ReconcileCommand
        {
            get { return reconcileCommand; }
        }

        public void Reconcile(object p)
        {
            // The parameter is cast to the chosen record id; CanReconcile keeps the command
            // disabled for any parameter that is not an int.
            ContractorId2 = (int)p;
            Result = ReconciliationResult.Reconcile;
        }

        public bool CanReconcile(object p)
        {
            return p is int;
        }

        /// <summary>
        /// Raises CanExecuteChanged so bound controls re-evaluate CanReconcile, for example after
        /// the parameter source changes.
        /// </summary>
        public void RefreshCommands()
        {
            reconcileCommand.OnCanExecuteChanged();
        }

        #endregion

        #region SaveAsNew
    
        private ICommand saveAsNewCommand;

        public ICommand SaveAsNewCommand
        {
            get { return saveAsNewCommand; }
        }

        public void SaveAsNew(object p)
        {
            // Reset to 0 so an earlier Reconcile choice does not remain alongside the SaveAsNew
            // result.
            ContractorId2 = 0;
            Result = ReconciliationResult.SaveAsNew;
        }

        public bool CanSaveAsNew(object p)
        {
            return true;
        }

        #endregion
        #endregion
    }
}
