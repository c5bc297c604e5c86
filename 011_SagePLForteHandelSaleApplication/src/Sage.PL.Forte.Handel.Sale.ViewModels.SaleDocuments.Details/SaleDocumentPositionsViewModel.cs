/*
 * Manages the line items of a sale document for the detail screen, built on
 * CommonSalePositionsViewModel. It loads positions from the document DTO, hands each position the
 * injected services, recalculates rows one at a time or in bulk on a background task, removes
 * selected rows after a confirmation, and keeps the master view model's VAT header in step. The
 * allPositionsRecalculation flag is the shared state between the bulk tasks and the per-row event
 * handler. While the flag is set, each row's recalculation skips the header refresh, and the
 * continuation refreshes the header once at the end. OnInitialize must run with a
 * SaleDocumentDetailsMasterViewModel, or the remove command stays disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Collections.ObjectModel;

using Sage.PL.SaleDocuments.ApplicationLayer.ViewModels;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Wpf.ViewModel;

using Sage.PL.App.Interfaces;
using Sage.PL.Handel.Interfaces.DBO;
using Sage.PL.Handel.Interfaces.DBO.Documents;
using Sage.PL.Handel.Interfaces.DTO.Positions;
using Sage.PL.Handel.Interfaces.Repositories.DBO.MessageUserSettings;
using Sage.PL.Handel.Interfaces.Repositories.HandelSymbols;
using Sage.PL.Handel.Interfaces.Repositories.ProductGroups;
using Sage.PL.Handel.Interfaces.Repositories.ProductPriceLevels;
using Sage.PL.Handel.Interfaces.Repositories.Products;
using Sage.PL.Handel.Interfaces.Repositories.UoM;
using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
using Sage.PL.Handel.Interfaces.Services.Documents;
using Sage.PL.Handel.Interfaces.Utilities;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.Handel.Interfaces.ViewModels.Positions;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Messages.Positions;
using Sage.Common.Messaging;

using Sage.PL.Common.Wpf.Validation;
using Sage.PL.Common.Wpf.Validation.ErrorInformation;
using Sage.PL.Common.Wpf.Editors;

using Sage.PL.Handel.BusinessLayer.Enums;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.Handel.Interfaces.Events.Positions;
using Sage.PL.Handel.Interfaces.ViewModels;
using Microsoft.Practices.Prism.Commands;
using Sage.PL.Handel.ApplicationLayer.Interfaces;

using Sage.PL.Handel.ApplicationLayer.Settings;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.Common.Utilities;
using Microsoft.Practices.Unity;
using Sage.PL.Handel.Interfaces.Services.Reservations;

using Sage.PL.Handel.ApplicationLayer.Session;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.SaleDocuments.Details
{
    public class SaleDocumentPositionsViewModel :
        CommonSalePositionsViewModel<ISaleDocumentDTO, SaleDocumentPositionViewModel>
    {

        /// <summary>
        /// True only while one of the FireRecalculatePositionsTask bodies is looping over rows.
        /// PositionViewModel_PostionRecalculated reads it to skip the per-row VAT header refresh.
        /// The finally blocks reset it even when a row throws.
        /// </summary>
        bool allPositionsRecalculation;

        #region IoC dependencies

        /// <summary>
        /// These services are property-injected by Unity and are copied into every position in
        /// InitializePosition, so they must be set before positions are loaded.
        /// </summary>
        [Dependency]
        public IHmfDocumentCalculator HmfDocumentCalculator { get; set; }

        [Dependency]
        public IDocumentRelatedDataInfoService RelatedDataInfoService { get; set; }

        [Dependency]
        public IWorkParametersRepository WorkParametersRepository { get; set; }

        [Dependency]
        public IShowMessage ShowMessage { get; set; }

        [Dependency]
        public Sage.PL.Handel.Core.Interfaces.Repositories.Products.IVatRatesRepository VatRatesRepository { get; set; }

        #endregion


        public SaleDocumentPositionsViewModel() : base()
        {
            // Hooks the empty-list rule into the base validation so the document cannot be issued
            // without positions.
            RegisterValidationPolicy(PositionsListNotEmptyPolicy);
        }

        /// <summary>
        /// Returns one Critical error only when the validated property is "Positions", the master
        /// is issued or about to be issued, and the list is empty. Every other case returns an
        /// empty list, so drafts may have no positions.
        /// </summary>
        private List<ValidationErrorInfo> PositionsListNotEmptyPolicy(ViewModelBase viewModel, string propertyName)
        {
            var policies = new List<ValidationErrorInfo>();
            if (propertyName == "Positions")
            {
                if (this.MasterViewModel.IsIssued || this.MasterViewModel.IsGoingIssue)
                {
                    var positions = this.Positions;
                    if (positions.Count <= 0)
                    {
                        policies.Add(new ValidationErrorInfo()
                        {
                            Message = "Brak pozycji towarowych w dokumencie",
                            PropertyName = "Positions",
                            Severity = ErrorSeverity.Critical
                        });
                    }
                }
            }
            return policies;
        }

        /// <summary>
        /// Gets a value indicating whether this instance can set discount.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can set discount; otherwise, <c>false</c>.
        /// </value>
        public bool CanSetDiscount
        {
            // With the general negotiation permission the answer is true regardless of contractor.
            // With neither permission it is false. With only the selected-contractors permission,
            // the current contractor's CanNegotiatePrice decides, and a missing contractor or
            // contractor info yields true.
            get
            {
                if (!DocumentPositionPermissionsProvider.CanNegotiatePricesAndDiscounts &&
                    !DocumentPositionPermissionsProvider.CanNegotiatePricesForSelectedContractors)
                    return false;

                if (DocumentPositionPermissionsProvider.CanNegotiatePricesAndDiscounts)
                    return true;

                // Both casts are hard casts, so this getter requires the master to be a
                // SaleDocumentDetailsMasterViewModel and its ContractorData to implement the sale
                // contractor interface.
                var contractorData = (IDocumentContractorDataViewModel<ISaleDocumentDTO>)((SaleDocumentDetailsMasterViewModel)MasterViewModel).ContractorData;
                return contractorData?.CurrentContractorInfo?.CanNegotiatePrice ?? true;
            }
        }

        protected override void OnProductSavedByLinkClient(DocumentProductInfoDBO productDto)
        {
            // Matches by product id, so positions without a product are never touched.
            var positionsUsingChangedProduct = Positions.Where(x => x.ProductId.HasValue && x.ProductId.Value == productDto.Id);

            foreach (var position in positionsUsingChangedProduct)
            {
                position.ProductDescription = productDto.Name;
                position.UnitOfMeasurement = productDto.DefaultUoM;
                position.VatRateId = productDto.VatRateId;
                position.IsReverseCharge = productDto.IsReverseCharge;
                position.JPK_V7 = productDto.JPK_V7;
                // Resets any per-row price type back to the document's price type before the row
                // is recalculated with the new product data.
                position.PositionSellingPriceTypeId = position.DocumentSellingPriceTypeId;
                // The flag is false here, so each row's recalculation also refreshes the VAT
                // header and the MPP check through the PostionRecalculated handler.
                position.RecalculateRow();
            }
        }
        public override Guid? PositionsAdditionalFieldsClasificationGuid
        {
            get { return Sage.PL.Handel.Interfaces.Consts.Clasifications.SaleDocumentsPositionsAdditionalFieldsClasificationGuid; }
        }

        private SaleDocumentDetailsMasterViewModel SaleMasterViewModel { get; set; }


        /// <summary>
        /// Starts as true. The setter only stores the value and raises change notification, and
        /// nothing else in this class reads it.
        /// </summary>
        private bool isOverIssueDate=true;

        public bool IsOverIssueDate
        {
            get
            {
                return isOverIssueDate;
            }
            set
            {
                isOverIssueDate = value;
                OnPropertyChanged("IsOverIssueDate");
            }
        }

        /// <summary>
        /// Builds a fresh collection and assigns it in one step, so bindings see a single
        /// replacement rather than one add per row.
        /// </summary>
        protected override void OnLoadData(ISaleDocumentDTO dto)
        {
            base.OnLoadData(dto);
            if (dto.Positions != null)
            {
                var observable = new ObservableCollection<SaleDocumentPositionViewModel>();

                foreach (var position in dto.Positions)
                {
                    var positionViewModel = new SaleDocumentPositionViewModel(dto, position);

                    // Services are wired before dynamic fields are applied and before validation,
                    // because the position needs them to work.
                    InitializePosition(positionViewModel);
                    this.AssignAdditionalValuesToPosition(position.DynamicFields, positionViewModel);
                    observable.Add(positionViewModel);
                    // Validation runs after the row is in the new collection, while that
                    // collection is not yet assigned to Positions.
                    positionViewModel.ValidatePosition();
                }
                Positions = observable;
                ((SaleDocumentDetailsMasterViewModel)MasterViewModel).CheckIfIsSplitPayment();
            }
            else
                Positions = new ObservableCollection<SaleDocumentPositionViewModel>();
        }

        public override void InitializePosition(SaleDocumentPositionViewModel positionViewModel)
        {
            positionViewModel.HmfDocumentCalculator = this.HmfDocumentCalculator;
            positionViewModel.UoMRepository = this.UoMRepository;
            positionViewModel.RelatedDataInfoService = this.RelatedDataInfoService;
            positionViewModel.ReservationManager = ReservationManager;
            positionViewModel.WorkParametersRepository = this.WorkParametersRepository;
            positionViewModel.DocumentPositionPermissionsProvider = DocumentPositionPermissionsProvider;
            positionViewModel.ShowMessage = this.ShowMessage;
            positionViewModel.HmfPositionManager = this.HmfPositionManager;
            positionViewModel.VatRatesRepository = this.VatRatesRepository;
            positionViewModel.InventorySettlementsService = InventorySettlementsService;

            // The base initialization runs only after every service above is assigned to the
            // position.
            base.InitializePosition(positionViewModel);

            // This subscription is how single-row edits reach the master's VAT header and MPP
            // check.
            positionViewModel.PostionRecalculated += PositionViewModel_PostionRecalculated;
            // Positions loaded with an identity keep it, and new rows with an empty Guid get a
            // fresh one.
            if (Guid.Empty == positionViewModel.Guid)
                positionViewModel.Guid = Guid.NewGuid();
        }

        void PositionViewModel_PostionRecalculated()
        {
            if (!allPositionsRecalculation)
            {
                ((SaleDocumentDetailsMasterViewModel)MasterViewModel).RecalculateVatHeaderInfo();
                ((SaleDocumentDetailsMasterViewModel)MasterViewModel).CheckIfMppIsAutomatic();
            }
        }

        protected override void RecalculateVatHeaderInfo()
        {
            ((SaleDocumentDetailsMasterViewModel)MasterViewModel).RecalculateVatHeaderInfo();
        }

        /// <summary>
        /// Used by the base class to create blank rows. Such rows get their services later, through
        /// InitializePosition.
        /// </summary>
        protected override SaleDocumentPositionViewModel CreatePositionViewModel()
        {
            return new SaleDocumentPositionViewModel();
        }

        /// <summary>
        /// Optional filter plus two mode flags. If both flags are true, contractorChanged is
        /// applied second, so Discount wins over NetAndQuantity. Unlike the other overload, this
        /// one sets InProgress on the calling thread and runs even when there are no positions.
        /// </summary>
        public void FireRecalculatePositionsTask(Sage.PL.Handel.ApplicationLayer.Interfaces.IProgressIndicator progressIndicator, Func<SaleDocumentPositionViewModel, bool> condition = null, bool brutto2netto = false, bool contractorChanged=false)
        {
            progressIndicator.InProgress = true;
            var task = new Task(() =>
            {
                try
                {
                    allPositionsRecalculation = true;

                    // Without a condition this is the live Positions collection. With a condition
                    // it becomes a snapshot list.
                    IList<SaleDocumentPositionViewModel> positionsToRecalculate = this.Positions;

                    if (condition != null)
                        positionsToRecalculate = positionsToRecalculate.Where(condition).ToList();

                    var positionsCount = 0;
                    var positionsToRecalculateCount = positionsToRecalculate.Count;
                    foreach (var pos in positionsToRecalculate)
                    {
                        // Prefix increment makes the status count from 1, for example
                        // "Przeliczanie pozycji  : 3 / 10" on the third of ten rows.
                        progressIndicator.ProgressStatus = String.Format("Przeliczanie pozycji  : {0} / {1}", ++positionsCount, positionsToRecalculateCount);

                        if (brutto2netto)
                            pos.Calculation = RecalculateVariant.NetAndQuantity;

                        if (contractorChanged)
                            pos.Calculation = RecalculateVariant.Discount;

                        pos.RecalculateRow();
                        // Clears the variant so a later ordinary edit of this row does not reuse
                        // the bulk mode.
                        pos.Calculation = RecalculateVariant.Undefined;
                    }
                }
                catch
                {
                    // The indicator is cleared before the exception leaves the task, and the
                    // finally block clears it again.
                    progressIndicator.InProgress = false;
                    throw;
                }
                finally
                {
                    allPositionsRecalculation = false;
                    progressIndicator.InProgress = false;
                }
            });

            // Runs whether the task succeeded or failed, so the VAT header is always refreshed
            // once. It then rethrows the task's AggregateException so the OnlyOnFaulted
            // continuation passes it to RunEventOnTaskErrors.
            task.ContinueWith(t =>
            {
                progressIndicator.ProgressStatus = String.Format("Przeliczanie podsumowania VAT");
                ((SaleDocumentDetailsMasterViewModel)MasterViewModel).RecalculateVatHeaderInfo();
                if (t.IsFaulted)
                    throw t.Exception;
            }).ContinueWith(RunEventOnTaskErrors, TaskContinuationOptions.OnlyOnFaulted);

            StartTask(task);
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="progressIndicator"></param>
        /// <param name="context"></param>
        public void FireRecalculatePositionsTask(Sage.PL.Handel.ApplicationLayer.Interfaces.IProgressIndicator progressIndicator, RecalculateContext context)
        {
            // An empty list returns at once and never touches the progress indicator.
            if (!Positions.Any())
                return;

            var task = new Task(() =>
            {
                // Here the indicator is set inside the task body, not on the caller's thread.
                progressIndicator.InProgress = true;
                try
                {
                    var positionsCount = 0;
                    // The count and the loop both use the live Positions collection, with no
                    // snapshot.
                    var positionsToRecalculateCount = Positions.Count;
                    allPositionsRecalculation = true;

                    foreach (var pos in this.Positions)
                    {
                        progressIndicator.ProgressStatus = String.Format("Przeliczanie pozycji  : {0} / {1}", ++positionsCount, positionsToRecalculateCount);
                        // Each branch of the switch below, including the default, assigns
                        // Calculation again, so this value is replaced before RecalculateRow runs.
                        pos.Calculation = RecalculateVariant.UnitPrice;

                        // Maps the context to a row variant. BruttoToNetto gives NetAndQuantity.
                        // Both NetToBrutto contexts give GrossAndPrice. Both no-display-VAT
                        // contexts give Quantity. ContractorChanged gives Discount. Any other
                        // context gives Undefined.
                        switch (context)
                        {
                            case RecalculateContext.BruttoToNetto:
                                pos.Calculation = RecalculateVariant.NetAndQuantity;
                                break;
                            case RecalculateContext.NetToBrutto:
                            case RecalculateContext.NetToBrutto_OnDocumentDiscountChange:
                                pos.Calculation = RecalculateVariant.GrossAndPrice;
                                break;
                            case RecalculateContext.BruttoToIsPrintedWithVat_OnNoDisplayVATChange:
                            case RecalculateContext.NetToIsPrintedWithVat_OnNoDisplayVATChange:
                                pos.Calculation = RecalculateVariant.Quantity;
                                break;
                            case RecalculateContext.ContractorChanged:
                                pos.Calculation = RecalculateVariant.Discount;
                                break;
                            default:
                                pos.Calculation = RecalculateVariant.Undefined;
                                break;
                        }
                        pos.RecalculateRow();
                        pos.Calculation = RecalculateVariant.Undefined;
                    }
                }
                catch
                {
                    progressIndicator.InProgress = false;
                    throw;
                }
                finally
                {
                    allPositionsRecalculation = false;
                    progressIndicator.InProgress = false;
                }
            });

            task.ContinueWith(t =>
                {
                    progressIndicator.ProgressStatus = String.Format("Przeliczanie podsumowania VAT");
                    ((SaleDocumentDetailsMasterViewModel)MasterViewModel).RecalculateVatHeaderInfo();
                    if (t.IsFaulted)
                        throw t.Exception;
                })
                .ContinueWith(RunEventOnTaskErrors, TaskContinuationOptions.OnlyOnFaulted);
            StartTask(task);
        }

        /// <summary>
        /// Returns true only when the user confirms. With no selection it returns false with no
        /// prompt and no renumbering.
        /// </summary>
        public bool AskAndRemovePositions()
        {
            var answer = false;

            if (!SelectedPositions.Any())
                return false;

            // The question wording changes between one selected row and several selected rows.
            var message = (SelectedPositions.Count() > 1) ? "Czy na pewno chcesz usunąć wybrane pozycje?" : "Czy na pewno chcesz usunąć wybraną pozycję?";
            if (MasterViewModel.ShowMessageService.ShowQuestion(message, "Usuwanie pozycji") == MessageResult.Yes)
            {
                var indexes = new List<int>();
                foreach (var selectedPosition in SelectedPositions)
                {
                    var pos = selectedPosition;
                    var index = Positions.IndexOf(pos);
                    indexes.Add(index);
                }
                // Duplicate indexes collapse, and the rest are taken from the highest index down.
                // For example, indexes 4, 1, 4 become 4, 1, and those rows are then removed by
                // reference.
                var removedPositions = indexes.Distinct().OrderByDescending(i => i).Select(i => Positions[i]).ToList();
                removedPositions.ForEach(p => Positions.Remove(p));
                // The override below releases the removed rows' reservations and refreshes the VAT
                // header.
                OnPositionsRemoved(removedPositions);
                answer = true;
            }

            //ponumerowanie pozycji
            var j = 1;
            // Renumbers from 1 on any confirmation answer, so ordinal numbers stay contiguous. For
            // example, deleting row 2 of 3 leaves rows numbered 1 and 2.
            foreach (var p in Positions)
            {
                p.OrdinalNumber = j;
                j++;
            }

            return answer;
        }

        /// <summary>
        /// Runs synchronously on the caller's thread without setting the bulk flag. Each row's
        /// event therefore refreshes the VAT header and the MPP check once per row.
        /// </summary>
        public void RecalculatePositions()
        {
            foreach (var position in Positions)
            {
                position.RecalculateRow();
            }
        }

        protected override void OnInitialize(IDocumentBaseViewModel<ISaleDocumentDTO> masterViewModel)
        {
            base.OnInitialize(masterViewModel);
            // The "as" cast leaves this null for any other master type, and that keeps
            // CanExecuteRemoveSelectedPositionCommand false.
            this.SaleMasterViewModel = masterViewModel as SaleDocumentDetailsMasterViewModel;
            if(this.SaleMasterViewModel != null)
            {
                // Removing the handler before adding it keeps a repeated initialization with the
                // same master from subscribing twice.
                this.SaleMasterViewModel.PropertyChanged -= SaleMasterViewModel_PropertyChanged;
                this.SaleMasterViewModel.PropertyChanged += SaleMasterViewModel_PropertyChanged;
            }
        }

        private void SaleMasterViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two master properties affect whether removal is allowed, so only their
            // changes re-query the remove command.
            if(new string[] { "IsReadOnly", "DocumentAllowEditPositions" }.Contains(e.PropertyName))
            {
                this.removeSelectedPositionsCommand.RaiseCanExecuteChanged();
            }
        }

        protected override bool CanExecuteRemoveSelectedPositionCommand()
        {
            // Removal needs a sale master, a document that is not read-only, editing of positions
            // allowed, and at least one selected row.
            return this.SaleMasterViewModel != null && !this.SaleMasterViewModel.IsReadOnly && this.SaleMasterViewModel.DocumentAllowEditPositions && 
                SelectedPositions.Any();
        }

        protected override void OnPositionsRemoved(List<SaleDocumentPositionViewModel> removedPositions)
        {
            base.OnPositionsRemoved(removedPositions);

            // Each removed row is passed as its reservation context so its stock reservations are
            // released.
            ReservationManager.RemoveReservations(
                removedPositions.Cast<IProductReservationContext>()
                );

            this.RecalculateVatHeaderInfo();
        }

        /// <summary>
        /// True when any position has a product type of Normal, Service or Composite. Rows with no
        /// product type and rows of any other type do not count, and an empty list gives false.
        /// </summary>
        public bool IsExistsAnyArticle()
        {
            return
                this.Positions
                .Where(pos => pos.ProductType.HasValue)
                .Any(pos => 
                    pos.ProductType == HandelBusinessLayer.Enums.ProductType.Normal || 
                    pos.ProductType == HandelBusinessLayer.Enums.ProductType.Service ||
                    pos.ProductType == HandelBusinessLayer.Enums.ProductType.Composite
                    );
        }
    }
}
