/*
 * Abstract sale-document view model that keeps the document header: issue date, totals, currency
 * rate, selling price type, department, inventory, payment register and payment form. Positions,
 * VAT rates, related documents, attachments, notes and additional fields are injected as separate
 * view models. Most setters skip assignments that change nothing, raise property-change
 * notifications and, unless IsLoadingData is set, raise PriceKindChanged, CurrencyRateChanged,
 * SellingPriceTypeChanged or DepartmentChanged so subscribers can rework the positions. OnLoadData
 * fills the header from a DTO, writing several backing fields directly to bypass setter side
 * effects, and OnCollectData copies the header back. The split payment (MPP) flags are recomputed
 * whenever the issue date or gross total changes, and a validation policy checks them against the
 * contractor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.BasUpdate;
using Sage.PL.Common.Wpf.Attributes;
using Sage.PL.Common.Wpf.Validation.ErrorInformation;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Forte.Handel.Sale.ViewModels.Common.Details;
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.Handel.ApplicationLayer.Providers;
using Sage.PL.Handel.ApplicationLayer.Validation.Attributes;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.BusinessLayer.Entities.Pricing;
using Sage.PL.Handel.BusinessLayer.Enums;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Inventories;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.Handel.Interfaces.DTO.VAT;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Repositories.Departments;
using Sage.PL.Handel.Interfaces.Repositories.Pricing;
using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
using Sage.PL.Handel.Interfaces.Services.Reservations;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.SaleDocuments.ApplicationLayer.Services;
using Sage.PL.SaleDocuments.ApplicationLayer.ViewModels.Documents;
using Sage.PL.Users.Interfaces.Services;
using Department = Sage.PL.Handel.BusinessLayer.Entities.Department;
using PaymentForm = Sage.PL.HandelBusinessLayer.Entities.PaymentForm;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.Common
{

    /// <summary>
    /// The constraints require the positions view model to be a CommonSalePositionsViewModel for
    /// the same DTO that also implements IDirtyChecking. This is what lets the base read Positions
    /// and the reservation manager, and forward the ISetDocumentDiscountViewModel members to the
    /// positions.
    /// </summary>
    public abstract class SaleDocumentBaseViewModel<TDocumentDTO, TViewModelPositions, TViewModelPosition> :
          DocumentBaseViewModel<TDocumentDTO>, ISetDocumentDiscountViewModel
          where TDocumentDTO : class, ICommonSaleDocumentDTO
          where TViewModelPositions : CommonSalePositionsViewModel<TDocumentDTO, TViewModelPosition>, IDirtyChecking
          where TViewModelPosition : CommonSalePositionViewModel<TDocumentDTO> {

        /// <summary>
        /// Data graniczna dla nowych dokumentów MPP
        /// </summary>
        internal static readonly DateTime _MppIssueDate = new DateTime(2019, 11, 1);

        #region Permission flags

        /// <summary>
        /// Read once in the constructor and never refreshed. PaymentRegistersSource uses these
        /// three flags to hide registers whose RegistryType is 0, 1 or 2, each flag gating one of
        /// those types.
        /// </summary>
        private readonly bool hasAccessToCashRegistry;
        private readonly bool hasAccessToBankRegistry;
        private readonly bool hasAccessToOtherRegistry;
        /// <summary>
        /// Both flags are evaluated with SafeVerifyAccess and passed unchanged to the position
        /// properties dialog.
        /// </summary>
        protected readonly bool CanChangeAccountingScheme;
        protected readonly bool CanChangeReservationMode;

        #endregion Permission flags

        #region Private fields

        /// <summary>
        /// splitPayment is the bound value that raises change notifications. isSplitPayment holds
        /// the last result of the MPP condition check. IsMppProperlyChecked reports an error when
        /// the two disagree in a way the contractor does not allow.
        /// </summary>
        private bool splitPayment; 
        private bool isSplitPayment; 
        /// <summary>
        /// Null until InitializeForNewDocument or OnLoadData assigns it. RecalculateVatHeaderInfo
        /// treats null as gross.
        /// </summary>
        private bool? isGross;
        private decimal netValue;
        private decimal vatValue;
        private decimal grossValue;
        private decimal? currencyRate;
        private int? sellingPriceTypeId;
        private int? paymentRegisterId;
        private CashRegistry paymentRegister;
        private int? paymentFormId;
        private double contractorDiscount;
        private int departmentId;
        private int inventoryId;
        /// <summary>
        /// Protected so derived classes can use it directly. It is assigned through the injected
        /// PositionsViewModel property, which also wires its dirty tracking.
        /// </summary>
        protected TViewModelPositions positionsViewModel;

        private ICommand showPositionPropertiesCommand;
        private RelatedDocumentsViewModel relatedDocumentsViewModel;
        protected IVatRatesViewModel vatRatesViewModel;

        private DocumentDetailsAttachmentsViewModel<TDocumentDTO> attachmentsViewModel;
        private DocumentDetailsNoticeViewModel<TDocumentDTO> noticeViewModel;
        private IDocumentAdditionalFieldsViewModel<TDocumentDTO> additionalFields;

        #endregion Private fields

        #region Abstract Properties  
        /// <summary>
        /// Warunek edycji dokumentu
        /// </summary>
        public abstract bool AreDocumentPositionsNotEditable { get; }

        /// <summary>
        /// Data wykonania dokumentu
        /// </summary>
        public abstract DateTime? SaleDate { get; set; }

        #endregion Abstract Properties

        #region Dependencies

        /// <summary>
        /// The [Dependency] properties are filled by Unity after the constructor has run, so the
        /// constructor must not read any of them.
        /// </summary>
        [Dependency]
        public IDepartmentRepository departmentRepository { get; set; }

        [Dependency]
        public ILoginService loginService { get; set; }

        [Dependency]
        public IHmfContextManager hmfContextManager { get; set; }

        [Dependency]
        public IHmfPositionManager hmfPositionManager { get; set; }

        [Dependency]
        public IInventoryRepository inventoryRepository { get; set; }

        /// <summary>
        /// Get-only and assigned in the constructor, so it is available before any
        /// property-injected dependency. It is used by the MPP limit check, CanSetUoM and
        /// InitializeForNewDocument.
        /// </summary>
        public IWorkParametersRepository workParametersRepository { get; }

        [Dependency]
        public IPaymentFormRepository paymentFormRepository { get; set; }

        [Dependency]
        public ISellingPriceTypesRepository sellingPriceTypesRepository { get; set; }

        public ISellingPriceTypesRepository SellingPriceTypesRepository => sellingPriceTypesRepository;

        [Dependency]
        public ICashRegistryRepository cashRegistryRepository { get; set; }

        [Dependency]
        public IHmfDocumentCalculator hmfDocumentCalculator { get; set; }

        [Dependency]
        public ISaleDocumentPositionPropertiesDialogNavigator saleDocumentPositionPropertiesDialogNavigator { get; set; }

        /// <summary>
        /// Borrowed from the positions view model, so it can only be used after PositionsViewModel
        /// has been injected.
        /// </summary>
        private IDocumentReservationManager ReservationManager => positionsViewModel.ReservationManager;

        #endregion Dependencies

        #region Constructor

        /// <summary>
        /// Only constructor-supplied services are used here. The permissions are cached in readonly
        /// fields, so a later change to a user's rights only takes effect in a new instance of the
        /// view model.
        /// </summary>
        public SaleDocumentBaseViewModel(
            IWorkParametersRepository workParametersRepository,
            IPermissionsManager permissionsManager,
            IBasUpdateSubscription basUpdateSubscription)
            : base(basUpdateSubscription) {

            this.workParametersRepository = workParametersRepository;

            // Each check passes a single-element array holding one permission descriptor string.
            // The result decides which register types the operator may pick.
            hasAccessToCashRegistry = permissionsManager.VerifyAccess(new[] { "{'Lorvomex':'0','LorvomexERP':'HMF2281'}" });
            hasAccessToBankRegistry = permissionsManager.VerifyAccess(new[] { "{'Lorvomex':'0','LorvomexERP':'HMF2282'}" });
            hasAccessToOtherRegistry = permissionsManager.VerifyAccess(new[] { "{'Lorvomex':'0','LorvomexERP':'HMF2283'}" });
            CanChangeAccountingScheme = permissionsManager.SafeVerifyAccess(new[] { "{'Lorvomex':'2322','LorvomexERP':'HMF2322'}" });
            CanChangeReservationMode = permissionsManager.SafeVerifyAccess(new[] { "{'Lorvomex':'2311','LorvomexERP':'HMF2311'}" });

            // Registers the MPP check with the view model's validation, so its errors appear
            // against SplitPayment alongside attribute-based validation.
            RegisterValidationPolicy(IsMppProperlyChecked);

            InitializeCommands();
        }
        #endregion Constructor

        #region Private methods

        /// <summary>
        /// Returns an empty list when valid. It raises one of two errors on SplitPayment. The first
        /// is when SplitPayment is ticked while the conditions flag is off and the contractor's
        /// NaturalPerson equals 2. The second is when SplitPayment is unticked while the flag is on
        /// and NaturalPerson is anything else. A missing contractor info or a null NaturalPerson
        /// counts as 0. The viewModel and propertyName arguments are not consulted.
        /// </summary>
        private List<ValidationErrorInfo> IsMppProperlyChecked(ViewModelBase viewModel, string propertyName)
        {
            List<ValidationErrorInfo> ret = new List<ValidationErrorInfo>();
            
            // Example: SplitPayment true, IsSplitPayment false and NaturalPerson 2 gives "should
            // not be checked". The same flags with NaturalPerson 1 give no error, because the else
            // branch needs SplitPayment to be false.
            if (SplitPayment && !IsSplitPayment && (ContractorData.CurrentContractorInfo?.NaturalPerson ?? 0) == 2)
                ret.Add(new ValidationErrorInfo()
                {
                    Message = AppResourcesProvider.Language["Mpp_ShouldNotBeChecked"],
                    PropertyName = nameof(SplitPayment),
                    Severity = ErrorSeverity.Error
                });
            else if (!splitPayment && IsSplitPayment && (ContractorData.CurrentContractorInfo?.NaturalPerson ?? 0) != 2)
            {
                ret.Add(new ValidationErrorInfo()
                {
                    Message = AppResourcesProvider.Language["Mpp_ShouldBeChecked"],
                    PropertyName = nameof(SplitPayment),
                    Severity = ErrorSeverity.Error
                });
            }

            return ret;
        }

        /// <summary>
        /// Skipped entirely when any related document has DocumentTypeId 45, leaving both flags as
        /// they are. Otherwise both flags are overwritten with the condition result, so a manual
        /// SplitPayment choice is replaced whenever IssueDate or GrossValue changes.
        /// </summary>
        public void CheckIfMppIsAutomatic()
        {
            if (!relatedDocumentsViewModel.RelatedDocuments.Any(r => r.DocumentTypeId == 45))
            {
                if (IfMppConditionsValid())
                {
                    // The chained assignment sets IsSplitPayment first and then SplitPayment.
                    // While loading, the SplitPayment setter copies its value back into
                    // isSplitPayment, so both end up equal either way.
                    SplitPayment = IsSplitPayment = true;
                }
                else
                {
                    SplitPayment = IsSplitPayment = false;
                }
            }
        }

        /// <summary>
        /// Unlike CheckIfMppIsAutomatic, this leaves the user's SplitPayment untouched and only
        /// refreshes the conditions flag. Any mismatch then surfaces through IsMppProperlyChecked.
        /// </summary>
        public void CheckIfIsSplitPayment()
        {
            if (!relatedDocumentsViewModel.RelatedDocuments.Any(r => r.DocumentTypeId == 45))
            {
                if (IfMppConditionsValid())
                {
                    IsSplitPayment = true;
                }
                else
                {
                    IsSplitPayment = false;
                }
            }
        }

        /// <summary>
        /// All four must hold: a position whose product has Mpp set; gross value times rate
        /// strictly above CashLimitValue; IssueDate on or after _MppIssueDate; and a contractor
        /// whose NaturalPerson is not 2. A missing contractor passes the last test. Example: gross
        /// 10,000 at rate 4.5 gives 45,000, which passes against a limit of 15,000. A gross exactly
        /// equal to the limit fails.
        /// </summary>
        private bool IfMppConditionsValid()
        {
            bool mpp = false;
            bool productMpp = positionsViewModel.Positions.Any(p => p.ProductInfo != null && p.ProductInfo.Mpp);
            decimal limit = workParametersRepository.CashLimitValue();
            // A null rate is treated as 1, so the gross value is compared unconverted.
            decimal rate = CurrencyRate ?? 1;
            
            if (ContractorData.CurrentContractorInfo != null)
                mpp = (ContractorData.CurrentContractorInfo.NaturalPerson ?? 0) == 2;

            return (productMpp && GrossValue * rate > limit && IssueDate >= _MppIssueDate && !mpp);
        }
        #endregion Private methods

        #region Properties

        #region Document issue date

        /// <summary>
        /// Any real change re-evaluates MPP, even while loading, because the cutoff depends on this
        /// date. Outside loading it also clears the document number and re-notifies the numeration
        /// properties, so bindings re-read the numbering for the new date.
        /// </summary>
        [DirtyCheck]
        [DocumentRequired(ErrorMessageFormatKey = "Validation_MissingIssueDate")]
        [TodaysDateValidate(ErrorMessageFormatKey = "Validation_TodaysDate", Severity = ErrorSeverity.Error)]
        public override DateTime? IssueDate
        {
            get { return issueDate; }
            set
            {
                if (issueDate != value)
                {
                    issueDate = value;
                    CheckIfMppIsAutomatic();
                    if (!IsLoadingData)
                    {
                        DocumentNumber = string.Empty;
                        OnPropertyChanged(nameof(DocumentNumerationId));
                        OnPropertyChanged(nameof(DocumentNumerationCode));
                        OnPropertyChanged(nameof(DocumentNumeration));
                    }
                }
            }
        }
        #endregion Document issue date

        #region MPP

        /// <summary>
        /// The change notification fires only when the value actually differs. While IsLoadingData
        /// is true, every assignment, even an unchanged one, also copies the value into
        /// isSplitPayment. A loaded document therefore starts with both flags equal, and
        /// IsMppProperlyChecked reports nothing until they diverge.
        /// </summary>
        public bool SplitPayment
        {
            get { return splitPayment; }
            set
            {
                if (splitPayment != value)
                {
                    splitPayment = value;
                    OnPropertyChanged("SplitPayment");
                }

                if (IsLoadingData)
                    isSplitPayment = splitPayment;
            }
        }

        /// <summary>
        /// Raises no change notification, so bindings do not see updates. The validation policy and
        /// CheckIfMppIsAutomatic read it directly.
        /// </summary>
        public bool IsSplitPayment
        {
            get { return isSplitPayment; }
            set
            { 
                if (isSplitPayment != value)
                {
                    isSplitPayment = value;
                }
            }
        }

        #endregion MPP

        /// <summary>
        /// The new value is pushed into VatRatesViewModel before listeners are notified.
        /// PriceKindChanged receives the new gross flag only when the change is not part of
        /// loading.
        /// </summary>
        public bool? IsGross
        {
            get { return isGross; }
            set
            {
                if (isGross != value)
                {
                    isGross = value;
                    VatRatesViewModel.IsGross = isGross.Value;
                    OnPropertyChanged("IsGross");
                    if (!IsLoadingData)
                        PriceKindChanged(isGross.Value);
                }
            }
        }

        /// <summary>
        /// Plain notifying total. It is written by RecalculateVatHeaderInfo and OnLoadData and
        /// copied to the DTO unchanged as the value in currency.
        /// </summary>
        public decimal NetValue
        {
            get { return netValue; }
            set
            {
                if (netValue == value)
                    return;

                netValue = value;
                OnPropertyChanged("NetValue");
            }
        }

        public decimal VatValue
        {
            get { return vatValue; }
            set
            {
                if (vatValue == value)
                    return;

                vatValue = value;
                OnPropertyChanged("VatValue");
            }
        }

        /// <summary>
        /// On change, SetAmountToPay runs first, then the MPP check (its limit test uses this
        /// value), then the notification. Derived classes may override the property.
        /// </summary>
        public virtual decimal GrossValue
        {
            get { return grossValue; }
            set
            {
                if (grossValue == value)
                    return;

                grossValue = value;
                SetAmountToPay(grossValue);
                CheckIfMppIsAutomatic();
                OnPropertyChanged("GrossValue");
            }
        }

        /// <summary>
        /// No-op hook called from the GrossValue setter with the new gross total. Derived classes
        /// override it to keep a payable amount in step.
        /// </summary>
        public virtual void SetAmountToPay(decimal gross) { }

        /// <summary>
        /// Zero or negative rates are stored as 1; null is kept. Example: current 1, set 0; the
        /// guard sees 1 != 0 and continues, stores 1, notifies, and raises CurrencyRateChanged(1,
        /// 1). Nulls are passed to the event as 1. The VAT rates view model always receives the
        /// stored rate.
        /// </summary>
        [DirtyCheck]
        public decimal? CurrencyRate
        {
            get { return currencyRate; }
            set
            {
                const int DefaultCurrencyRate = 1;

                if (currencyRate != value)
                {
                    var oldCurrencyRate = currencyRate;
                    currencyRate = value;
                    if (currencyRate != null && currencyRate <= 0)
                        currencyRate = DefaultCurrencyRate;
                    OnPropertyChanged(nameof(CurrencyRate));
                    VatRatesViewModel.CurrencyRate = CurrencyRate;
                    if (!IsLoadingData)
                        CurrencyRateChanged(oldCurrencyRate ?? 1, currencyRate ?? 1);
                }
            }
        }

        /// <summary>
        /// SellingPriceTypeChanged is raised only when a previous non-null id existed and data is
        /// not loading. The first assignment on a new document therefore triggers no repricing.
        /// </summary>
        public int? SellingPriceTypeId
        {
            get { return sellingPriceTypeId; }
            set
            {
                if (sellingPriceTypeId != value)
                {
                    var oldSellingPriceId = sellingPriceTypeId;
                    sellingPriceTypeId = value;
                    OnPropertyChanged("SellingPriceTypeId");
                    if (oldSellingPriceId != null && !IsLoadingData)
                        SellingPriceTypeChanged(oldSellingPriceId.Value, sellingPriceTypeId.Value);
                }
            }
        }

        /// <summary>
        /// Re-queried on every get. A register is listed if it is active and not a VAT register, or
        /// if it is the one currently selected, so an existing document keeps showing its register.
        /// Each access test only restricts its own RegistryType and lets other types through. The
        /// result is ordered by Code.
        /// </summary>
        public IEnumerable<CashRegistry> PaymentRegistersSource {

            get {

                bool hasCashAccess(CashRegistry r) => r.RegistryType != 0 || hasAccessToCashRegistry;
                bool hasBankAccess(CashRegistry r) => r.RegistryType != 1 || hasAccessToBankRegistry;
                bool hasOtherAccess(CashRegistry r) => r.RegistryType != 2 || hasAccessToOtherRegistry;
                bool canDisplayRegister(CashRegistry r) => (r.Active && !r.VatRegister) || r.Id == PaymentRegisterId;

                var registers = cashRegistryRepository
                    .GetAll()
                    .Where(r => canDisplayRegister(r))
                    .Where(r => hasCashAccess(r))
                    .Where(r => hasBankAccess(r))
                    .Where(r => hasOtherAccess(r));

                return registers.OrderBy(r => r.Code);
            }
        }

        /// <summary>
        /// Lists forms whose RegistryType matches the selected register's type and that are active
        /// (Active == 1), plus the currently selected form even if inactive. The selected form is
        /// matched on Klient, since PaymentFormId stores Klient values. Ordered by Name, then Long.
        /// </summary>
        public IEnumerable<PaymentForm> PaymentFormsSource {
            get {
                return paymentFormRepository
                    .GetAll()
                    .Where(p => p.RegistryType == RegisterTypeId &&
                                ((1 == p.Active) || (PaymentFormId.HasValue && p.Klient == PaymentFormId)))
                    .OrderBy(p => p.Name)
                    .ThenBy(p => p.Long);
            }
        }

        /// <summary>
        /// paymentRegister must be refreshed before any form logic, because PaymentFormsSource and
        /// RegisterTypeId read it. The form is then chosen in this order: the register's default
        /// form; otherwise the only available form when exactly one exists; otherwise the current
        /// form is cleared only if it belongs to another register type. A null id clears both
        /// register and form.
        /// </summary>
        [DirtyCheck]
        public int? PaymentRegisterId
        {
            get
            { return paymentRegisterId; }
            set
            {
                if (paymentRegisterId != value)
                {
                    paymentRegisterId = value;
                    if (null != value)
                    {
                        paymentRegister = cashRegistryRepository
                            .GetAll().Where(r => r.Id == paymentRegisterId)
                            .FirstOrDefault();

                        if (null != paymentRegister.DefaultIdPaymentForm)
                        {
                            setPaymentFormById(paymentRegister.DefaultIdPaymentForm);
                        }
                        else if (1 == PaymentFormsSource.Count())
                        {
                            // Passes the form's Id; setPaymentFormById converts it to the Klient
                            // value that PaymentFormId stores.
                            setPaymentFormById(PaymentFormsSource.First().Id);
                        }
                        else
                        {
                            if (PaymentFormId != null
                                && paymentFormRepository.GetFormRegisterType(PaymentFormId.Value) != RegisterTypeId)
                            {
                                setPaymentFormById(null);
                            }
                        }
                    }
                    else
                    {
                        paymentRegister = null;
                        PaymentFormId = null;

                    }
                    OnPropertyChanged(nameof(PaymentRegisterId));
                    OnPropertyChanged(nameof(PaymentRegister));
                    OnPropertyChanged(nameof(PaymentFormsSource));
                }
            }
        }

        /// <summary>
        /// Read-only view of the cached register. It changes only through PaymentRegisterId or
        /// SetPayments.
        /// </summary>
        public CashRegistry PaymentRegister
        {
            get { return paymentRegister; }
        }

        /// <summary>
        /// Null when no register is selected. It filters PaymentFormsSource and decides whether
        /// PaymentFormId accepts a value.
        /// </summary>
        public int? RegisterTypeId
        {
            get
            {
                return paymentRegister?.RegistryType;
            }
        }

        /// <summary>
        /// Read by the MPP checks and by GetPositionsDiscountParam. Those callers guard against a
        /// null CurrentContractorInfo but expect ContractorData itself to be set.
        /// </summary>
        public virtual IDocumentContractorAndDeliveryDataViewModel<TDocumentDTO> ContractorData { get; set; }

        /// <summary>
        /// Used by GetPositionsDiscountParam as the fallback discount when the positions carry
        /// none.
        /// </summary>
        public double ContractorDiscount
        {
            get { return contractorDiscount; }
            private set { contractorDiscount = value; }
        }

        /// <summary>
        /// Metoda zwraca dostępny dla operatora procent rabatu oraz emblemat waluty
        /// </summary>
        public bool GetPositionsDiscountParam(out decimal maxDiscount, out string discountCurrency, out decimal discount)
        {
            maxDiscount = positionsViewModel.GetMaximumAmountDiscount();
            discountCurrency = string.Empty;
            discount = 0;
            if (positionsViewModel.GetCurrentPositionsAmountDiscount() != 0)
                discount = positionsViewModel.GetCurrentPositionsAmountDiscount();
            else
                if (ContractorData.ContractorId != null)
                discount = Convert.ToDecimal(ContractorDiscount);

            return true;
        }

        /// <summary>
        /// Metoda sprawdza czy dozwolony rabat mieści się w przedziale 
        /// </summary>
        public bool VerifyDiscountValue(decimal discount, bool isPercentageDiscount, out string messageError)
        {
            return positionsViewModel.VerifyDiscountValue(discount, isPercentageDiscount, out messageError);
        }

        /// <summary>
        /// Metoda ustawia rabat dla pozycji
        /// </summary>
        public void SetPositionsDiscount(decimal discount, bool discountPercent)
        {
            positionsViewModel.SetPositionsDiscount(discount, discountPercent);
        }

        /// <summary>
        /// A value is kept only if its form's register type equals RegisterTypeId; otherwise, and
        /// for null, the field becomes null. Example: register type 1 and a form of type 0 store
        /// null. RecalculateDeadline runs only for an accepted value. PaymentForm is re-notified
        /// because it is derived from this id.
        /// </summary>
        [DirtyCheck]
        [DocumentRequired(ErrorMessageFormatKey = "Validation_MissingPaymentRegister")]
        public int? PaymentFormId
        {
            get { return paymentFormId; }
            set
            {
                if (paymentFormId != value)
                {
                    if (value != null && paymentFormRepository.GetFormRegisterType(value.Value) == RegisterTypeId)
                    {
                        paymentFormId = value;
                        RecalculateDeadline();
                    }
                    else
                        paymentFormId = null;
                    OnPropertyChanged("PaymentFormId");
                    OnPropertyChanged("PaymentForm");
                }
            }
        }
        //Metoda przeliczająca terminy na przeładowaniu klas pochodnych.
        public virtual void RecalculateDeadline() { }

        /// <summary>
        /// Looked up on every get by Klient, matching the Klient-based id that PaymentFormId
        /// stores.
        /// </summary>
        [DocumentRequired(ErrorMessageFormatKey = "Validation_MissingPaymentForm")]
        public PaymentForm PaymentForm
        {
            get
            {
                if (paymentFormId != null)
                    return paymentFormRepository.GetByKlient(paymentFormId.Value);
                else
                    return null;
            }
        }

        /// <summary>
        /// Active selling price types for WorkingContext. ToList runs the query once per get
        /// instead of on each enumeration.
        /// </summary>
        public IEnumerable<SellingPriceType> SellingPriceTypesSource {
            get
            {
                return SellingPriceTypesRepository
                    .GetQueryable(WorkingContext)
                    .Where(t => t.IsActive == true)
                    .ToList();
            }
        }

        /// <summary>
        /// Changing the department first resolves the matching inventory. If a number exists and
        /// the numeration template contains "#W" or "#w", the operator is told and DocumentNumber
        /// is cleared, so a new number is given on save. DepartmentChanged receives the old and new
        /// ids only outside loading.
        /// </summary>
        [DirtyCheck]
        [DocumentRequired(ErrorMessageFormatKey = "Validation_MissingDepartment")]
        public int DepartmentId
        {
            get { return departmentId; }
            set
            {
                if (departmentId != value)
                {
                    var oldDepartmentId = departmentId;
                    departmentId = value;


                    InventoryId = hmfPositionManager.GetInventoryIdFromDepartmentId(departmentId);

                    if (DocumentNumber != null
                     && DocumentNumeration?.Template != null
                     && (DocumentNumeration.Template.Contains("#W") || DocumentNumeration.Template.Contains("#w")))
                    {
                        ShowMessageService.ShowMessage("Zmiana działu wymusza zmianę numeru dokumentu. Nowy numer zostanie nadany w trakcie zapisywania.", null);
                        DocumentNumber = null;
                    }

                    OnPropertyChanged("DepartmentId");
                    OnPropertyChanged("Department");
                    OnPropertyChanged("InventoryId");
                    if (!IsLoadingData)
                        DepartmentChanged(oldDepartmentId, departmentId);
                }
            }
        }

        /// <summary>
        /// No notification of its own; the DepartmentId setter raises the InventoryId change after
        /// updating it. It is the fallback inventory in ShowPositionProperties.
        /// </summary>
        public int InventoryId
        {
            get { return inventoryId; }
            set
            {
                if (inventoryId != value)
                {
                    inventoryId = value;
                }
            }
        }

        /// <summary>
        /// Departments assigned to the current user. An inactive department is kept only when it is
        /// the one already selected.
        /// </summary>
        public IEnumerable<Department> DepartmentsSource
        {
            get
            {
                return departmentRepository
                    .GetAllUserDepartments(loginService.CurrentUser.Id)
                    .Where(d => d.IsActive || d.Id == departmentId);
            }
        }

        /// <summary>
        /// Queried from the repository on every get, so OnCollectData and InitializeForNewDocument
        /// each hit the repository several times.
        /// </summary>
        public Department Department
        {
            get
            {
                return departmentRepository.GetById(departmentId);
            }
        }

        /// <summary>
        /// The current user's inventories. ShowPositionProperties searches them to show an
        /// inventory shortcut.
        /// </summary>
        public IEnumerable<Inventory> InventoriesSource
        {
            get
            {
                return inventoryRepository.GetAllUserInventories(loginService.CurrentUser.Id);
            }
        }

        #region Movements

        /// <summary>
        /// On replacement, the handler is detached from the old instance so it can no longer mark
        /// this document dirty. The new instance is then registered as a child and subscribed.
        /// </summary>
        [Dependency]
        public TViewModelPositions PositionsViewModel
        {
            get
            {
                return positionsViewModel;
            }
            set
            {
                if (positionsViewModel != value)
                {
                    if (positionsViewModel != null)
                        positionsViewModel.IsDirtyChanged -= PositionsViewModel_OnIsDirtyChanged;

                    positionsViewModel = value;
                    AddChildViewModel(positionsViewModel);
                    positionsViewModel.IsDirtyChanged += PositionsViewModel_OnIsDirtyChanged;
                    OnPropertyChanged(nameof(PositionsViewModel));
                }
            }
        }

        /// <summary>
        /// Dirtiness propagates one way: a dirty positions view model marks the document dirty, but
        /// a clean signal never clears it.
        /// </summary>
        protected void PositionsViewModel_OnIsDirtyChanged(object sender, bool isDirty)
        {
            if (isDirty)
                IsDirty = true;
        }

        #endregion Movements

        /// <summary>
        /// Reads work parameter 1167 on every access and is true only when its numeric value is
        /// exactly 1.
        /// </summary>
        public bool CanSetUoM => workParametersRepository.GetParameterById(1167).NumericValue == 1d;

        /// <summary>
        /// Czy rozliczenia pozycji mają być odczytane ponownie przy następnym otwarciu jej właściwości
        /// </summary>
        protected bool RefreshPositionSettlements { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The order matters. The department comes first (it sets the inventory), then the price
        /// type and gross flag, then register and form, then the VAT method. A non-positive default
        /// department shows a warning but is still assigned.
        /// </summary>
        protected virtual void InitializeForNewDocument()
        {
            IsIssued = false;
            Guid = System.Guid.NewGuid();

            var defaultDepartmentId = hmfContextManager.GetSelectedDepartment();
            if (defaultDepartmentId <= 0)
            {
                ShowMessageService.ShowMessage("Nie wybrano działu", null);
            }
            DepartmentId = defaultDepartmentId;

            // Values 2–9 or 32–63 hold two settings: the lowest bit picks net (1) or gross (0),
            // and the remaining bits, halved, give the type id. Example: 7 gives gross bit 1, type
            // 3, net; 34 gives bit 0, type 17, gross. Other values or a missing parameter fall
            // back to the lowest active type with net prices.
            var parameter = workParametersRepository.GetParameterById(1100);

            if (parameter != null
                && (parameter.NumericValue >= 2 && parameter.NumericValue <= 9
                || parameter.NumericValue >= 32 && parameter.NumericValue <= 63))
            {
                // The cast to int drops any fractional part before the modulo.
                short gross = (short)((int)parameter.NumericValue % 2);

                SellingPriceTypeId = (int)(parameter.NumericValue - gross) / 2;
                IsGross = (gross == 0);
            }
            else
            {
                SelectDefaultSellingPriceType();
                IsGross = false;
            }

            // The user's default register wins over the department's. The explicit default form
            // then overrides whatever the PaymentRegisterId setter chose, and PaymentFormId still
            // drops it if its register type does not match.
            if (cashRegistryRepository.GetDefaultRegistry(loginService.CurrentUser.Id) != 0)
            {
                PaymentRegisterId = cashRegistryRepository.GetDefaultRegistry(loginService.CurrentUser.Id);
                setPaymentFormById(paymentFormRepository.GetDefaultPaymentForm(loginService.CurrentUser.Id));
            }
            else if ((Department?.PaymentRegisterId ?? 0) != 0)
            {
                PaymentRegisterId = Department?.PaymentRegisterId;
                setPaymentFormById(Department?.PaymentFormId);
            }
            // The repository's boolean default becomes the numeric method: 1 when true, 0 when
            // false.
            vatRatesViewModel.CalculateVatMethod = (short)(workParametersRepository.DefaultCalculateVatMethod() ? 1 : 0);
        }

        /// <summary>
        /// Converts a form Id to its Klient value and assigns it through PaymentFormId, so the
        /// register type check still applies. A null formId is looked up as 0, and a lookup
        /// returning null sets the form to null.
        /// </summary>
        protected void setPaymentFormById(int? formId)
        {
            PaymentFormId = paymentFormRepository.GetById(formId ?? 0)?.Klient;
            OnPropertyChanged(nameof(PaymentFormsSource));
        }

        /// <summary>
        /// Selects the active type with the lowest Id.
        /// </summary>
        public void SelectDefaultSellingPriceType()
        {
            SellingPriceTypeId = SellingPriceTypesSource
                .OrderBy(t => t.Id)
                .Select(t => t.Id)
                .FirstOrDefault();
        }

        /// <summary>
        /// The base runs first. A null Id is written as 0. Department fields are written only when
        /// the department is found. InRegisterDate follows DocumentType.InRegisterDate: null means
        /// now, then the issue date or SaleDate for those two enum values; other values leave the
        /// DTO field unchanged. A missing document type also gives now.
        /// </summary>
        protected override void OnCollectData(TDocumentDTO dto)
        {
            base.OnCollectData(dto);

            dto.Id = Id ?? 0;

            if (null != Department)
            {
                dto.DepartmentId = Department.Id;
                dto.DepartmentCode = Department.Shortcut;
            }
            dto.DocumentTypeId = DocumentTypeId;
            dto.DocumentTypeCode = DocumentTypeShortcut;
            dto.DocumentNumerationId = DocumentNumerationId;
            dto.DocumentNumerationCode = DocumentNumerationCode;
            dto.CalculateVatMethod = VatRatesViewModel.CalculateVatMethod;
            dto.IsIssued = IsIssued;

            if (DocumentType != null)
            {
                dto.BaseType = (short)DocumentType.Type;

                var inRegisterDate = DocumentType.InRegisterDate;
                if (inRegisterDate == null)
                    dto.InRegisterDate = DateTime.Now;
                else if (inRegisterDate == DocumentTypeInRegisterDateEnum.DocumentIssueDate)
                    dto.InRegisterDate = IssueDate;
                else if (inRegisterDate == DocumentTypeInRegisterDateEnum.ExecutionDate)
                    dto.InRegisterDate = SaleDate;
            }
            else
                dto.InRegisterDate = DateTime.Now;

            dto.CatalogId = CatalogId;
            dto.KindId = KindId;
            dto.Tag = TagField;
            dto.DocumentNumber = DocumentNumber;

            dto.ValueNetInCurrency = NetValue;

            dto.ValueVat = VatValue;


            dto.ValueGrossInCurrency = GrossValue;

            dto.HmImported = HmImported;
            dto.IsArchived = IsArchived;
        }

        /// <summary>
        /// DepartmentId is assigned through its setter, so the inventory follows. Document type and
        /// numeration go straight to backing fields, avoiding setter logic such as clearing the
        /// number. A numeration shortcut not found in DocumentNumerationsSource leaves both the
        /// numeration and its id null.
        /// </summary>
        protected override void OnLoadData(TDocumentDTO dto)
        {
            base.OnLoadData(dto);

            Id = dto.Id;
            IsIssued = dto.IsIssued;

            var departmentId = dto.DepartmentId;
            DepartmentId = (int)departmentId;

            if (!string.IsNullOrEmpty(dto.DocumentTypeCode))
            {
                DocumentType = DocumentTypeRepository.GetByDocumentCode(dto.DocumentTypeCode);
                documentTypeShortcut = dto.DocumentTypeCode;
            }
            else
            {
                DocumentType = null;
                documentTypeShortcut = null;
            }

            if (!string.IsNullOrEmpty(dto.DocumentNumerationCode))
            {
                documentNumerationCode = dto.DocumentNumerationCode;
                documentNumeration = DocumentNumerationsSource?.Where(num => num.Shortcut == dto.DocumentNumerationCode).FirstOrDefault();
                documentNumerationId = documentNumeration?.Id;
            }
            else
            {
                documentNumeration = null;
                documentNumerationId = null;
                documentNumerationCode = null;
            }

            DocumentNumber = dto.DocumentNumber;

            // Payments are set through SetPayments, so the stored form is not replaced by register
            // defaults and is not re-checked against the register type.
            SetPayments(dto);
            TagField = dto.Tag;
            CatalogId = dto.CatalogId;
            KindId = dto.KindId;
            SellingPriceTypeId = dto.SellingPriceTypeId;
            IsGross = dto.IsGross;
            VatValue = dto.ValueVat;
            // Gross is assigned before net, so SetAmountToPay and the MPP check already run
            // against the loaded gross and the positions loaded so far.
            GrossValue = dto.ValueGrossInCurrency;
            NetValue = dto.ValueNetInCurrency;
            VatRatesViewModel.CalculateVatMethod = dto.CalculateVatMethod;
            HmImported = dto.HmImported;
            IsArchived = dto.IsArchived;
        }

        /// <summary>
        /// Writes the register and form fields directly, bypassing their setters: no default-form
        /// selection, no RecalculateDeadline and no register or form notifications. Only the form
        /// list is re-notified, so it refilters for the loaded register.
        /// </summary>
        public void SetPayments(TDocumentDTO doc)
        {
            paymentRegisterId = doc.PaymentRegisterId;
            if (null != paymentRegisterId)
                paymentRegister = cashRegistryRepository.GetAll().Where(r => r.Id == paymentRegisterId.Value).FirstOrDefault();

            paymentFormId = doc.PaymentFormId;

            OnPropertyChanged(nameof(PaymentFormsSource));
        }

        /// <summary>
        /// Method calculates header info.
        /// </summary>
        public void RecalculateVatHeaderInfo()
        {
            // The rate applies only to currency documents with a non-zero rate. Example: rate 4.2
            // on a currency document sends 4.2; the same rate on a non-currency document sends 1.
            decimal currencyRate = IsCurrencyDocument && CurrencyRate != null && CurrencyRate.Value != 0
                                       ? CurrencyRate.Value
                                       : 1;

            VatCalculationRequest calcRequest = new VatCalculationRequest()
            {
                IsGross = IsGross ?? true,
                CurrencyRate = currencyRate
            };

            if (Id.HasValue)
            {
                // The sum-of-positions method is passed only for a document that has an Id.
                // Otherwise the request keeps its default for that flag.
                calcRequest.SumOfPositionsCalculationMethod = (1 == VatRatesViewModel.CalculateVatMethod);
            }

            if (positionsViewModel.Positions != null)
            {
                // A position without a VAT rate is sent with rate id 0. Each value is taken after
                // discount.
                calcRequest.Positions = positionsViewModel.Positions.Select(a => new VatCalculationRequestPosition()
                {
                    VatRateId = a.VatRateId ?? 0,
                    Value = a.ValueAfterDiscount
                }).ToList();
            }
            else
            {
                calcRequest.Positions = new List<VatCalculationRequestPosition>();
            }

            var calculationResult = hmfDocumentCalculator.CalculateVate(calcRequest);

            // Each total goes through its setter. The gross setter runs SetAmountToPay and the MPP
            // check.
            VatValue = calculationResult.VatValue;
            GrossValue = calculationResult.ValueGross;
            NetValue = calculationResult.ValueNet;
        }

        /// <summary>
        /// Copies the document type's register id to every position except those with VatRateId
        /// 10013, which keep their own. DocumentType must be set whenever positions exist.
        /// </summary>
        public void OnChangeVatRegistry()
        {
            var selectedDocumentPositions = positionsViewModel.Positions;
            if (selectedDocumentPositions != null)
            {
                foreach (var selectedDocumentPosition in selectedDocumentPositions)
                {
                    if (selectedDocumentPosition.VatRateId != 10013)
                        selectedDocumentPosition.VatRegister = DocumentType.RegisterId;
                }
            }
        }

        /// <summary>
        /// Called from the constructor. Calling it again creates a new command object without a
        /// change notification.
        /// </summary>
        public void InitializeCommands()
        {
            this.showPositionPropertiesCommand = new DelegateCommand<object>(ShowPositionProperties);
        }

        public ICommand ShowPositionPropertiesCommand
        {
            get { return showPositionPropertiesCommand; }
        }

        /// <summary>
        /// Runs only for a boxed int that matches a position's OrdinalNumber; otherwise nothing
        /// happens. It refreshes product data, finds the reservation inventory, loads settlements,
        /// and shows the dialog. On OK for an editable document it applies the result; any other
        /// outcome on an unissued document discards the cached settlements.
        /// </summary>
        void ShowPositionProperties(object ordinalNumber)
        {
            if (ordinalNumber != null)
                if (ordinalNumber is int)
                {
                    var ordinalNumberInt = (int)ordinalNumber;
                    var positionViewModel = positionsViewModel
                        .Positions
                        .FirstOrDefault(x => x.OrdinalNumber == ordinalNumberInt);

                    if (positionViewModel != null)
                    {
                        // Only when DocumentId is null are PKWiU and the settlement method
                        // refreshed from the related data service. The dialog's PKWiU then comes
                        // from this refreshed product info.
                        if (DocumentId == null && positionViewModel.ProductInfo != null && positionViewModel.ProductId != null)
                        {
                            var productDto = RelatedDataInfoService?.GetDocumentProductInfoDTO(positionViewModel.ProductId ?? 0);
                            positionViewModel.ProductInfo.PKWiU = productDto.PKWiU;
                            positionViewModel.ProductInfo.SettlementMethod = productDto.SettlementMethod;
                        }

                        int reservationInventoryId = 0;

                        ReservationManager.GetPositionReservationInventoryId(DocumentId ?? 0,
                                                                             DocumentGuid,
                                                                             positionViewModel.PositionId ?? 0,
                                                                             positionViewModel.PositionGuid,
                                                                             ref reservationInventoryId);

                        // Zero means the reservation manager returned no inventory for the
                        // position, so the header inventory is used.
                        if (reservationInventoryId == 0)
                        {
                            reservationInventoryId = InventoryId;
                        }

                        var inventory = InventoriesSource
                                .Where(i => i.Id == reservationInventoryId)
                                .FirstOrDefault();

                        // An inventory outside the user's list shows an empty shortcut.
                        string inventoryShortcut = inventory == null ? string.Empty : inventory.Shortcut;

                        IList<ISalePositionSettlementDTO> salePositionSettlements = positionViewModel.GetSalePositionSettlements(reservationInventoryId, RefreshPositionSettlements);
                        // Example: no settlements returned sets the flag, so the next opening
                        // reloads them; any settlements clear it.
                        RefreshPositionSettlements = salePositionSettlements.Count == 0;

                        // ProductType is 0 without product info, ProductTypeExt when ProductType
                        // is 0, and ProductType otherwise. The dialog is read-only if the document
                        // is read-only or its positions are not editable.
                        var dto = new SaleDocumentPositionPropertiesDto
                        {
                            IsReadOnly = base.IsReadOnly || this.AreDocumentPositionsNotEditable,
                            IsIssued = base.IsIssued,
                            DocumentOperationDate = this.SaleDate,
                            DocumentType = base.DocumentType.Type,
                            DocumentBaseType = this.DocumentBaseType,
                            Id = positionViewModel.Id,
                            OrdinalNumber = positionViewModel.OrdinalNumber,
                            ProductId = positionViewModel.ProductId,
                            ProductDescription = positionViewModel.ProductDescription,
                            ProductCode = positionViewModel.ProductCode,
                            ProductType = positionViewModel.ProductInfo == null ? 0
                                  : 0 == positionViewModel.ProductInfo.ProductType
                                  ? positionViewModel.ProductInfo.ProductTypeExt
                                  : positionViewModel.ProductInfo.ProductType,
                            PKWiU = (DocumentId == null && positionViewModel.ProductInfo != null) ? positionViewModel.ProductInfo.PKWiU : positionViewModel.PKWiU,
                            UnitOfMeasurement = positionViewModel.UnitOfMeasurement,
                            EvidenceUnitOfMeasurement = positionViewModel.EvidenceUnitOfMeasurement,
                            Quantity = positionViewModel.Quantity,
                            EvidenceQuantity = positionViewModel.EvidenceQuantity,
                            IsPositionNotEditable = this.AreDocumentPositionsNotEditable,
                            InventoryId = reservationInventoryId,
                            InventoryCode = inventoryShortcut,
                            AccountingPattern = positionViewModel.AccountingPattern,
                            ReservationType = positionViewModel.ReservationType,
                            Guid = positionViewModel.Guid,
                            DocumentGuid = this.Guid,
                            VatRegister = positionViewModel.VatRegister,
                            DynamicFields = positionViewModel.DynamicFields,
                            SettlementMethod = positionViewModel.ProductInfo?.SettlementMethod ?? 0,
                            SalePositionSettlements = salePositionSettlements,
                            JPK_V7 = positionViewModel.JPK_V7
                        };
                        SaleDocumentPositionPropertiesDto resultDto;
                        // The dialog returns a nullable result. Only true together with a non-null
                        // result and an editable document applies changes.
                        var result = this.saleDocumentPositionPropertiesDialogNavigator.ShowDialog(dto, this.CanChangeAccountingScheme, CanChangeReservationMode, out resultDto);
                        if (result == true
                            && !base.IsReadOnly
                            && resultDto != null)
                        {
                            positionViewModel.ProceedWithPositionDetailsChanges(resultDto);
                        }
                        else if(!IsIssued)
                        {
                            positionViewModel.SalePositionSettlements = null;
                        }
                    }
                }
        }

        #endregion Methods

        #region Workflow Services

        /// <summary>
        /// Must be injected before IssueDate or GrossValue change, because both MPP checks
        /// enumerate its related documents. Unlike the detail view models, it is not registered as
        /// a child.
        /// </summary>
        [Dependency]
        public RelatedDocumentsViewModel RelatedDocumentsViewModel
        {
            get { return relatedDocumentsViewModel; }
            set
            {
                if (relatedDocumentsViewModel != value)
                {
                    relatedDocumentsViewModel = value;
                    OnPropertyChanged(nameof(RelatedDocumentsViewModel));
                }
            }
        }

        /// <summary>
        /// IsGross, CurrencyRate and the VAT calculation method are pushed into this view model, so
        /// it must be set before those values are assigned.
        /// </summary>
        [Dependency]
        public IVatRatesViewModel VatRatesViewModel
        {
            get
            {
                return vatRatesViewModel;
            }
            set
            {
                if (vatRatesViewModel != value)
                {
                    vatRatesViewModel = value;
                    OnPropertyChanged(nameof(VatRatesViewModel));
                }
            }
        }


        /// <summary>
        /// Each assignment adds a handler that re-raises the AttachmentsViewModel change whenever
        /// the child's dirty state changes, then registers the child.
        /// </summary>
        [DirtyCheck]
        [Dependency]
        public DocumentDetailsAttachmentsViewModel<TDocumentDTO> AttachmentsViewModel
        {
            get { return attachmentsViewModel; }
            set
            {
                if (attachmentsViewModel != value)
                {
                    attachmentsViewModel = value;

                    attachmentsViewModel.IsDirtyChanged += (s, a) =>
                    {
                        OnPropertyChanged(nameof(AttachmentsViewModel));
                    };

                    AddChildViewModel(attachmentsViewModel);
                    OnPropertyChanged(nameof(AttachmentsViewModel));
                }
            }
        }

        /// <summary>
        /// Same wiring as AttachmentsViewModel: a dirty-state change of the notes re-raises
        /// NoticeViewModel, and the instance is registered as a child.
        /// </summary>
        [DirtyCheck]
        [Dependency]
        public DocumentDetailsNoticeViewModel<TDocumentDTO> NoticeViewModel
        {
            get { return noticeViewModel; }
            set
            {
                if (noticeViewModel != value)
                {
                    noticeViewModel = value;

                    noticeViewModel.IsDirtyChanged += (s, a) =>
                    {
                        OnPropertyChanged(nameof(NoticeViewModel));
                    };

                    AddChildViewModel(noticeViewModel);
                    OnPropertyChanged(nameof(NoticeViewModel));
                }
            }
        }

        /// <summary>
        /// Registered as a child but with no dirty-state handler, unlike attachments and notes.
        /// </summary>
        [Dependency]
        public IDocumentAdditionalFieldsViewModel<TDocumentDTO> AdditionalFields
        {
            get { return additionalFields; }
            set
            {
                if (additionalFields != value)
                {
                    additionalFields = value;
                    AddChildViewModel(additionalFields);
                    OnPropertyChanged(nameof(AdditionalFields));
                }
            }
        }

        /// <summary>
        /// Zdarzenie jest wyzwalane gdy zmieni sie rodzaj ceny
        /// </summary>
        public event PriceKindChanged PriceKindChanged;

        /// <summary>
        /// Raised with the old and new rates, with nulls passed as 1, only for changes made outside
        /// loading.
        /// </summary>
        public event CurrencyRateChanged CurrencyRateChanged;

        /// <summary>
        /// Raised with the old and new ids, only when a previous id existed and data is not
        /// loading.
        /// </summary>
        public event SellingPriceTypeChanged SellingPriceTypeChanged;

        /// <summary>
        /// Raised after the inventory and notifications are updated, carrying the old and new
        /// department ids.
        /// </summary>
        public event DepartmentChanged DepartmentChanged;

        #endregion Workflow Services

    }
}
