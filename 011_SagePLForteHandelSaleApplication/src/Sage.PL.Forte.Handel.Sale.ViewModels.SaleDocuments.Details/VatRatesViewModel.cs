/*
 * Backs the VAT summary area of a grid. Rates are read from the repository on each access. The two
 * commands work in sequence: the request command refreshes a GridControl and sets
 * VatRecalculationUnlocked, which the recalculate command checks before it can run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using Sage.PL.Common.Wpf.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Interfaces.DTO.VAT;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.SaleDocuments.Details
{
    public partial class VatRatesViewModel : ViewModelBase, IVatRatesViewModel
    {
        #region Private Fields

        private readonly IVatRatesRepository vatRatesRepository;
        private readonly IVatRatesSequentialCalculator sequentialVatRatesCalculator;
        private VatCalculationResult currentCalculationResult;

        #endregion

        #region Constructors

        public VatRatesViewModel(IVatRatesRepository vatRatesRepository, IVatRatesSequentialCalculator sequentialVatRatesCalculator)
        {
            this.vatRatesRepository = vatRatesRepository;
            this.sequentialVatRatesCalculator = sequentialVatRatesCalculator;
        }

        #endregion

        #region IVatRatesViewModel implementation

        public IEnumerable<VatRate> VatRatesSource
        {
            // Queries the repository on every read, passing null, and copies the result into a new
            // list.
            get { return vatRatesRepository.GetAll(null).ToList(); }
        }

        public bool IsGross { get; set; }

        public short CalculateVatMethod { get; set; }

        public bool VatRecalculationUnlocked { get; set; }

        /// <summary>
        ///     Command used to request summary recalculation
        /// </summary>
        public ICommand RequestGridSummaryRecalculationCommand
        {
            get
            {
                // A new command object is built on every get and can always execute.
                return new RelayCommand(o => requestRecalculation(o), o => true);
            }
        }

        /// <summary>
        ///     Command used to recalculate values in grid summary area
        /// </summary>
        public ICommand RecalculateVatSummaryCommand
        {
            // Can execute only while VatRecalculationUnlocked is true, which requestRecalculation
            // sets.
            get { return new RelayCommand(o => recalculateSummaries(o), o => VatRecalculationUnlocked); }
        }

        /// <summary>
        /// Write-only from outside; only this class can read it.
        /// </summary>
        public decimal? CurrencyRate { private get; set; }

        #endregion

        #region Private methods

        /// <summary>
        /// Ignores any parameter that is not a GridControl, leaving the flag unchanged. The flag is
        /// set after RefreshData and before UpdateGroupSummary, so it is already true while the
        /// group summaries update.
        /// </summary>
        private void requestRecalculation(object parameter)
        {
            if (parameter is GridControl grid)
            {
                grid.RefreshData();
                VatRecalculationUnlocked = true;
                grid.UpdateGroupSummary();
            }
        }
        #endregion Private Methods

        #region Public Properties

        public decimal Value { get; set; }
        public int VatRateId { get; set; }

        #endregion
    }
}
