/*
 * Keeps the list of foreign-order positions. It builds position view-models from the order DTO,
 * gives each one the services this list receives from the container, and checks that an issued
 * document has positions. Each position's PostionRecalculated event refreshes the master's VAT
 * header and MPP check. The two FireRecalculatePositionsTask methods set allPositionsRecalculation
 * to mute that refresh while they loop on a background task, then recalculate the VAT header once
 * in a continuation. Removing positions drops their reservations and refreshes the VAT header.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Sage.PL.Common.Wpf.Validation.ErrorInformation;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Forte.Handel.Sale.ViewModels.Common.Details;
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.BusinessLayer.Enums;
using Sage.PL.Handel.Interfaces;
using Sage.PL.Handel.Interfaces.Consts;
using Sage.PL.Handel.Interfaces.DBO.Documents;
using Sage.PL.Handel.Interfaces.DTO.Orders;
using Sage.PL.Handel.Interfaces.DTO.Positions;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
using Sage.PL.Handel.Interfaces.Services.Documents;
using Sage.PL.Handel.Interfaces.Services.Orders;
using Sage.PL.Handel.Interfaces.Services.Reservations;
using Sage.PL.Handel.Interfaces.ViewModels;
using Sage.PL.Common.Interfaces;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Microsoft.Practices.Unity;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.ForeignOrders
{
    /// <summary>
    /// Object responding for displaying positions in foreign order panel
    /// </summary>
    public class ForeignOrderPositionsViewModel : CommonSalePositionsViewModel<IForeignOrderDTO, ForeignOrderPositionViewModel>
    {
        #region Fields

        /// <summary>
        /// True only while a FireRecalculatePositionsTask loop runs;
        /// PositionViewModel_PostionRecalculated reads it so that one bulk pass does not refresh
        /// the VAT header once per row.
        /// </summary>
        private bool allPositionsRecalculation;

        #endregion Fields

        /// <summary>
        /// The hmf document calculator.
        /// </summary>
        [Dependency]
        public IHmfDocumentCalculator HmfDocumentCalculator { get; set; }

        /// <summary>
        /// Gets or sets the related data info service.
        /// </summary>
        /// <value>The related data info service.</value>
        [Dependency]
        public IDocumentRelatedDataInfoService RelatedDataInfoService { get; set; }

        /// <summary>
        /// The work parameters repository.
        /// </summary>
        [Dependency]
        public IWorkParametersRepository WorkParametersRepository { get; set; }

        /// <summary>
        /// The show message.
        /// </summary>
        [Dependency]
        public IShowMessage ShowMessage { get; set; }

        /// <summary>
        /// The vat rates repository.
        /// </summary>
        [Dependency]
        public IVatRatesRepository VatRatesRepository { get; set; }
        public override Guid? PositionsAdditionalFieldsClasificationGuid => Clasifications.ForeignOrdersPositionsAdditionalFieldsClasificationGuid;
        public ForeignOrderPositionsViewModel() : base()
        {
            // Registered in the constructor, so every instance validates that the positions list
            // is not empty.
            this.RegisterValidationPolicy(this.PositionsListNotEmptyPolicy);
        }

        private List<ValidationErrorInfo> PositionsListNotEmptyPolicy(ViewModelBase viewModel, string propertyName)
        {
            List<ValidationErrorInfo> result = new List<ValidationErrorInfo>();

            // Validation of any other property returns an empty list.
            if (propertyName == nameof(this.Positions))
            {
                // An empty list is allowed while the document is being edited; it only counts as
                // an error once the document is issued or about to be issued.
                if (this.MasterViewModel.IsIssued || this.MasterViewModel.IsGoingIssue)
                {
                    if (this.Positions.Count <= 0)
                    {
                        result.Add(new ValidationErrorInfo
                        {
                            Message = "Brak pozycji towarowych w dokumencie",
                            PropertyName = nameof(this.Positions),
                            Severity = ErrorSeverity.Critical
                        });
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// For each row holding the saved product's id, this copies the product's name, default
        /// unit, VAT rate and reverse-charge flag, resets the row's price type to the document's,
        /// and recalculates the row; rows without a ProductId are skipped.
        /// </summary>
        protected override void OnProductSavedByLinkClient(DocumentProductInfoDBO productDto)
        {
            foreach (var row in this.Positions.Where(x => x.ProductId.HasValue && x.ProductId.Value == productDto.Id))
            {
                row.ProductDescription = productDto.Name;
                row.UnitOfMeasurement = productDto.DefaultUoM;
                row.VatRateId = productDto.VatRateId;
                row.IsReverseCharge = productDto.IsReverseCharge;
                row.PositionSellingPriceTypeId = row.DocumentSellingPriceTypeId;
                row.RecalculateRow(false);
            }
        }
        protected override void OnLoadData(IForeignOrderDTO dto)
        {
            base.OnLoadData(dto);
            // A null position list becomes an empty collection, so Positions is never left null
            // after loading.
            if (dto.Positions != null)
            {
                var positions = new ObservableCollection<ForeignOrderPositionViewModel>();
                foreach (var position in dto.Positions)
                {
                    // Each position is initialized before its additional field values are
                    // assigned, and only then added to the collection.
                    var positionViewModel = new ForeignOrderPositionViewModel(dto, position);
                    InitializePosition(positionViewModel);
                    this.AssignAdditionalValuesToPosition(position.DynamicFields, positionViewModel);
                    positions.Add(positionViewModel);
                }
                // The whole collection is assigned at once, so there is one property change
                // instead of one per row.
                Positions = positions;
            }
            else
            {
                Positions = new ObservableCollection<ForeignOrderPositionViewModel>();
            }
        }

        public override void InitializePosition(ForeignOrderPositionViewModel positionViewModel)
        {
            // Positions are made with new, not by the container, so they get their services by
            // copying from this list's injected properties.
            positionViewModel.HmfDocumentCalculator = this.HmfDocumentCalculator;
            positionViewModel.UoMRepository = this.UoMRepository;
            positionViewModel.DocumentPositionPermissionsProvider = this.DocumentPositionPermissionsProvider;
            positionViewModel.RelatedDataInfoService = this.RelatedDataInfoService;
            positionViewModel.ReservationManager = this.ReservationManager;
            positionViewModel.WorkParametersRepository = this.WorkParametersRepository;
            positionViewModel.ShowMessage = this.ShowMessage;
            positionViewModel.HmfPositionManager = this.HmfPositionManager;
            positionViewModel.VatRatesRepository = this.VatRatesRepository;
            positionViewModel.InventorySettlementsService = this.InventorySettlementsService;
            base.InitializePosition(positionViewModel);

            // The handler is attached to every position that passes through here, both loaded and
            // new.
            positionViewModel.PostionRecalculated += PositionViewModel_PostionRecalculated;
            // Loaded positions keep their Guid, and a position with no Guid, such as a new row,
            // gets a fresh unique one.
            if (System.Guid.Empty == positionViewModel.Guid)
            {
                positionViewModel.Guid = System.Guid.NewGuid();
            }
        }

        /// <summary>
        /// Casts the master to ForeignOrderDetailsMasterViewModel, and the cast throws if the
        /// master is of another type.
        /// </summary>
        private void PositionViewModel_PostionRecalculated()
        {
            if (!this.allPositionsRecalculation)
            {
                ((ForeignOrderDetailsMasterViewModel)this.MasterViewModel).RecalculateVatHeaderInfo();
                ((ForeignOrderDetailsMasterViewModel)this.MasterViewModel).CheckIfMppIsAutomatic();
            }
        }

        protected override void RecalculateVatHeaderInfo()
        {
            ((ForeignOrderDetailsMasterViewModel)this.MasterViewModel).RecalculateVatHeaderInfo();
        }

        /// <summary>
        /// Gives a blank position, which InitializePosition then gets ready.
        /// </summary>
        protected override ForeignOrderPositionViewModel CreatePositionViewModel()
        {
            return new ForeignOrderPositionViewModel();
        }

        /// <summary>
        /// Przelicza wartości wszystkich pozycji dokumentu z użyciem progress'u.
        /// </summary>
        /// <param name="progressIndicator">Status przeliczania</param>
        /// <param name="condition">Określa, których pozycji dotyczy przeliczanie</param>
        /// <param name="brutto2netto">Do przeliczenia dokumentu używa operacji jakby był wprowadzany kwotami brutto</param>
        /// <param name="contractorChanged">Przelicza tylko ceny i wartości pozycji</param>
        public void FireRecalculatePositionsTask(IProgressIndicator progressIndicator,
            Func<ForeignOrderPositionViewModel, bool> condition = null,
            bool brutto2netto = false,
            bool contractorChanged = false,
            bool changeCurrency = false)
        {
            // Set on the calling thread before the task starts, so the indicator shows busy at
            // once; the other overload sets it inside the task.
            progressIndicator.InProgress = true;

            Task task = new Task(() =>
            {
                try
                {
                    this.allPositionsRecalculation = true;
                    // Without a condition this is the live collection; with one, ToList fixes the
                    // filtered rows so the count stays stable.
                    IList<ForeignOrderPositionViewModel> positionViewModels = base.Positions;

                    if (condition != null)
                    {
                        positionViewModels = positionViewModels.Where(condition).ToList();
                    }

                    // The counter is shown from 1, so the third of ten rows reads as 3 / 10.
                    int i = 0, itemscount = positionViewModels.Count;
                    foreach (var row in positionViewModels)
                    {
                        progressIndicator.ProgressStatus = String.Format("Przeliczanie pozycji  : {0} / {1}", ++i, itemscount);

                        if (brutto2netto)
                        {
                            row.Calculation = RecalculateVariant.Brutto2Netto;
                        }
                        // Assigned after the brutto2netto branch, so if both flags are true the
                        // row uses ChangeContractor.
                        if (contractorChanged)
                        {
                            row.Calculation = RecalculateVariant.ChangeContractor;
                        }

                        // A currency change uses its own recalculation method; the Calculation
                        // variant set above is still in effect for it.
                        if (changeCurrency)
                        {
                            row.RecalculateRowAfterChangeCurrency(false);
                        }
                        else
                        {
                            row.RecalculateRow(false);
                        }

                        // Reset after each row so that later single-row edits do not reuse the
                        // bulk variant.
                        row.Calculation = RecalculateVariant.None;

                    }
                }
                catch
                {
                    // Clears the indicator and rethrows so the task ends faulted; the finally
                    // block also clears the flag.
                    progressIndicator.InProgress = false;
                    throw;
                }
                finally
                {
                    this.allPositionsRecalculation = false;
                    progressIndicator.InProgress = false;
                }

            });
            // The continuation runs however the task ends; if the task faulted, t.Wait throws, the
            // VAT summary is skipped and the continuation itself faults.
            var continuation = task.ContinueWith(t =>
            {
                t.Wait();
                progressIndicator.ProgressStatus = String.Format("Przeliczanie podsumowania VAT");
                ((ForeignOrderDetailsMasterViewModel)this.MasterViewModel).RecalculateVatHeaderInfo();
            });

            // Runs only when the continuation faults, which includes a failure in the
            // recalculation loop carried through t.Wait.
            continuation.ContinueWith(RunEventOnTaskErrors, TaskContinuationOptions.OnlyOnFaulted);

            // The task is created unstarted, so both continuations are attached before it begins.
            this.StartTask(task);
        }

        /// <summary>
        /// Fires the recalculate positions task.
        /// </summary>
        /// <param name="progressIndicator">The progress indicator.</param>
        /// <param name="context">The context.</param>
        public void FireRecalculatePositionsTask(IProgressIndicator progressIndicator, RecalculateContext context)
        {
            Task task = new Task(() =>
            {
                progressIndicator.InProgress = true;
                try
                {
                    int i = 0, itemscount = base.Positions.Count;
                    this.allPositionsRecalculation = true;
                    foreach (var row in base.Positions)
                    {
                        progressIndicator.ProgressStatus = String.Format("Przeliczanie pozycji  : {0} / {1}", ++i, itemscount);

                        row.Calculation = RecalculateVariant.NetToBrutto;
                        // Maps the context to a variant: Contractor uses ChangeContractor; Brutto
                        // and DocumentTotal use EditNet; Netto and DocumentTotalBrutto use
                        // EditGross; UpdateRates uses Brutto2Netto; any other context uses None.
                        switch (context)
                        {
                            case RecalculateContext.Contractor:
                                row.Calculation = RecalculateVariant.ChangeContractor;
                                break;

                            case RecalculateContext.Brutto:
                            case RecalculateContext.DocumentTotal:
                                row.Calculation = RecalculateVariant.EditNet;
                                break;

                            case RecalculateContext.Netto:
                            case RecalculateContext.DocumentTotalBrutto:
                                row.Calculation = RecalculateVariant.EditGross;
                                break;

                            case RecalculateContext.UpdateRates:
                                row.Calculation = RecalculateVariant.Brutto2Netto;
                                break;

                            default:
                                row.Calculation = RecalculateVariant.None;
                                break;
                        }

                        row.RecalculateRow(false);

                        row.Calculation = RecalculateVariant.None;
                    }
                }
                catch
                {
                    progressIndicator.InProgress = false;
                    throw;
                }
                finally
                {
                    this.allPositionsRecalculation = false;
                    progressIndicator.InProgress = false;
                }

            });
            // As in the other overload, a fault in the loop makes t.Wait throw, which skips the
            // VAT summary and passes the error on to RunEventOnTaskErrors.
            var continuation = task.ContinueWith(t =>
            {
                t.Wait();
                progressIndicator.ProgressStatus = String.Format("Przeliczanie podsumowania VAT");
                ((ForeignOrderDetailsMasterViewModel)this.MasterViewModel).RecalculateVatHeaderInfo();
            });

            continuation.ContinueWith(RunEventOnTaskErrors, TaskContinuationOptions.OnlyOnFaulted);

            this.StartTask(task);
        }

        /// <summary>
        /// Runs synchronously on the caller's thread and does not set allPositionsRecalculation, so
        /// the per-row recalculation handler is not muted.
        /// </summary>
        public void RecalculatePositions()
        {
            foreach (var row in base.Positions)
            {
                row.RecalculateRow(false);
            }
        }

        /// <summary>
        /// The base removal runs first; then the reservations of the removed rows are released and
        /// the VAT header is recalculated without them.
        /// </summary>
        protected override void OnPositionsRemoved(List<ForeignOrderPositionViewModel> removedPositions)
        {
            base.OnPositionsRemoved(removedPositions);

            // Cast is lazy and throws if an element does not implement IProductReservationContext;
            // it is enumerated only when RemoveReservations reads it.
            var removingPositions = removedPositions.Cast<IProductReservationContext>();
            ReservationManager.RemoveReservations(removingPositions);

            this.RecalculateVatHeaderInfo();
        }

    }
}
