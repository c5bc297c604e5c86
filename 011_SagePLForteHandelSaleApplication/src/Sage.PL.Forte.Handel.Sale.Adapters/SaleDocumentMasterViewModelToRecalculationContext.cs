/*
 * Lets position recalculation work on a sale document by exposing the sale document details master
 * view model through IPositionRecalculationContext. Every getter forwards to the master view
 * model, or to its contractor data, each time it is read. The price type and gross flag setters
 * push new values back into the master view model.
 */
using Sage.PL.Forte.Handel.Sale.ViewModels.SaleDocuments.Details;
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.SaleDocuments.ApplicationLayer.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace Sage.PL.Forte.Handel.Sale.Adapters
{
	public class SaleDocumentMasterViewModelToRecalculationContext : IPositionRecalculationContext<SaleDocumentPositionViewModel>
	{
		public SaleDocumentMasterViewModelToRecalculationContext(SaleDocumentDetailsMasterViewModel masterViewModel)
		{
			// Kept unchecked. A null master view model surfaces only when a property is first
			// read.
			this.masterViewModel = masterViewModel;
		}

		public bool IsIncidentalContractor => this.masterViewModel.ContractorData.IsIncidentalContractor;
		public bool IsIncidentalDelivery => this.masterViewModel.ContractorData.IsIncidentalReceiver;
		public DateTime? IssueDate => this.masterViewModel.IssueDate;
		public DateTime? SaleDate => this.masterViewModel.SaleDate;
		public decimal? CurrencyRate => this.masterViewModel.CurrencyRate;

		public int? SellingPriceTypeId
		{
			get { return this.masterViewModel.SellingPriceTypeId; }
			set { this.masterViewModel.SellingPriceTypeId = value; }
		}

		public bool? IsGross
		{
			get { return this.masterViewModel.IsGross; }
			// Assigning here changes the document's own gross flag, not a local copy held by the
			// adapter.
			set { this.masterViewModel.IsGross = value; }
		}

		public int? ContractorId => this.masterViewModel.ContractorData.ContractorId;
		public int? ReceiverId => this.masterViewModel.ContractorData.ContractorId;
		public int DepartmentId => this.masterViewModel.DepartmentId;
		public bool IsCurrencyDocument => this.masterViewModel.IsCurrencyDocument;
		public string Currency => this.masterViewModel.Currency;

		/// <summary>
		/// Returns the positions view model's collection as it stands, with no copy made in this
		/// class.
		/// </summary>
		public ObservableCollection<SaleDocumentPositionViewModel> Positions => this.masterViewModel.PositionsViewModel.Positions;

		private SaleDocumentDetailsMasterViewModel masterViewModel;
	}
}
