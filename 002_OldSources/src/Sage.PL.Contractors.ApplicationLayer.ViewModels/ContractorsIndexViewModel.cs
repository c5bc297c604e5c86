/*
 * Backs the contractor list screen. It exposes the injected list query source for binding and a
 * command collection built from the injected command plugins.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.App.Interfaces.Repositories;
using Sage.PL.Handel.Core.Interfaces.Plugins.Contractors;
using Sage.PL.Handel.Core.Interfaces.Sources.Contractors;
using Sage.PL.HandelBusinessLayer.Entities;

namespace Sage.PL.Contractors.ApplicationLayer.ViewModels
{
    public class ContractorCardIndexViewModel : ViewModelBase
    {
        #region Pola opdelu


        private IContractorsListQueryableSource contractorsListQueryableSource;
        private IFilterRepository<ContractorsFilter> productsFilterRepository;
        private ObservableCollection<ICommand> commands;

        #endregion

        #region Konstruktor

        public ContractorCardIndexViewModel(IContractorsListQueryableSource contractorsListQueryableSource,
            IFilterRepository<ContractorsFilter> productsFilterRepository, IEnumerable<ICommandPlugin<Contractor>> contractorCommands)
        {
            this.contractorsListQueryableSource = contractorsListQueryableSource;
            this.productsFilterRepository = productsFilterRepository;
            // This compiles because each ICommandPlugin<Contractor> is an ICommand. The plugins
            // are copied in injection order into a new observable collection.
            Commands = new ObservableCollection<ICommand>(contractorCommands);
        }

        #endregion
        #region Public

        public IContractorsListQueryableSource Source
        {
            get { return contractorsListQueryableSource; }
        }


        public string HeaderInfo
        {
            get { return @"Kontrahenci"; }
        }

        #endregion

        public ObservableCollection<ICommand> Commands
        {
            get { return commands; }
            // The whole collection can be replaced through this setter after construction.
            set { commands = value; }
        }

    }
}
