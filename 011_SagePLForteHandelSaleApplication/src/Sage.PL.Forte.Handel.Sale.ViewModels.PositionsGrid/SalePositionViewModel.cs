/*
 * Represents one row of a sale document's positions grid. It holds the row's own values (product,
 * quantity, unit, price type, prices, discount, VAT, net/VAT/gross values) and the document
 * context that drives pricing (contractor, receiver, dates, gross or net mode, document price
 * type, currency, department). After EndInitialization, editing most row properties calls
 * RecalculateRow. RecalculateRow builds a PositionRecalculationRequest in GetRecalculateRowGrid
 * and sends it to the IHmfDocumentCalculator. UpdateData then writes the result back into the
 * fields, raises change notifications and fires PostionRecalculated. The shared Calculation value
 * chooses the pricing date and some request inputs, and InitializePosition prepares a new row by
 * copying context from an existing one.
 */
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.HandelBusinessLayer.Enums;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.ComponentModel;
using Sage.PL.Handel.BusinessLayer.Enums;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.DTO.Pricings;
using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
using Sage.PL.Handel.Interfaces.ViewModels.PositionsGrid;
using Sage.PL.Common.Wpf.Attributes;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.Handel.Interfaces.DTO.Currency;
using Sage.PL.Handel.Interfaces.DTO.Products;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.PositionsGrid
{
    /// <summary>
    /// Dirty tracking comes from DirtyCheckViewModel; this class sets IsDirty itself only through
    /// Position_PropertyChanged, which InitializePosition subscribes as its last step.
    /// </summary>
    public class SalePositionViewModel : DirtyCheckViewModel, ISalePositionViewModel
    {
        /// <summary>
        /// Created once and exposed through the getter-only ExtraData property, so callers can add
        /// or change entries but cannot swap the dictionary for another.
        /// </summary>
        private readonly IDictionary<string, object> extraData = new Dictionary<string, object>();

        /// <summary>
        /// true po zakończeniu inicjalizacji pozycji, false wcześniej.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Usługa do przeliczania ceny pow dokumentu.
        /// </summary>
        private IHmfDocumentCalculator hmfDocumentCalculator;

        /// <summary>
        /// Usługa dostępu do jednostek miary.
        /// </summary>
        private IUoMRepository uomRepository;

        /// <summary>
        /// Stays null until a value is assigned; GetRecalculateRowGrid sends a null id to the
        /// calculator as PositionId 0.
        /// </summary>
        private int? id;

        private int ordinalNumber;

        private int? productId;

        private string productDescription;

        private string unitOfMeasurement;

        private decimal quantity;

        private int? priceTypeId;

        private bool isCustomDiscount;

        private decimal discountPercent;

        private decimal discountAmount;

        /// <summary>
        /// UpdateData sets this to the new PriceListPrice multiplied by the current Quantity, so it
        /// always follows the latest recalculation.
        /// </summary>
        private decimal valueBeforDiscount;

        private decimal valueAfterDiscount;

        private int? vatRateId;

        private bool isReverseCharge;

        /// <summary>
        /// UpdateData fills this from result.Price, not from result.PriceListPrice; the latter goes
        /// into startPrice instead.
        /// </summary>
        private decimal priceListPrice;

        private decimal price;

        /// <summary>
        /// The Price setter checks whether this is non-zero to decide between deriving the discount
        /// percent and deriving the list price.
        /// </summary>
        private decimal startPrice;

        private decimal valueNet;

        private decimal valueVat;

        private decimal valueGross;

        /// <summary>
        /// UpdateData sets this to true when the calculated discounted price is below the result's
        /// BasePrice.
        /// </summary>
        private bool isPriceSmallerThanBasePrice;

        private DocumentBaseTypeEnum documentBaseType;

        /// <summary>
        /// Starts as an empty string, but UpdateData sets it to null when the calculator returns no
        /// product info.
        /// </summary>
        private string productCode = "";

        private string barCode = "";
        
        #region Fields for recalculating

        /// <summary>
        /// Kontrahent 
        /// </summary>
        private int? contractorId;

        /// <summary>
        /// Odbiorca
        /// </summary>
        private int? receiverId;

        /// <summary>
        /// Data wystawienia
        /// </summary>
        private DateTime? issueDate;

        /// <summary>
        /// Data sprzedaży.
        /// </summary>
        private DateTime? saleDate;

        /// <summary>
        /// Sposób wyliczania warości n podstawie ceny: true - pwz, false - pnz.
        /// </summary>
        private bool isGross;

        /// <summary>
        /// Cena dokumentu
        /// </summary>
        private int documentPriceType;

        /// <summary>
        /// Informacje o produkcie.
        /// </summary>
        private DocumentProductInfoDTO productInfo;

        /// <summary>
        /// Written only by UpdateData or by the ProductName setter.
        /// </summary>
        private string productName;

        private ProductType? productType;

        /// <summary>
        /// Holds the unit choices for the row: the product's units when product info exists,
        /// otherwise the shortcuts of all active units from the repository.
        /// </summary>
        private List<string> unitsOfMeasurement;
        #endregion

        /// <summary>
        /// Quantity starts at one. DynamicFields stays null here, so InitializePosition builds it
        /// from the source row.
        /// </summary>
        public SalePositionViewModel()
        {
            this.quantity = decimal.One;
        }

        /// <summary>
        /// Loads stored values straight into the fields, so no setter logic, recalculation or
        /// change notification runs. DynamicFields starts as an empty ExpandoObject, and the row
        /// stays uninitialized until EndInitialization.
        /// </summary>
        public SalePositionViewModel(int ordinalNumber, int? id, int? productId, string productCode, string productDescription, string unitOfMeasurement, decimal quantity, int? priceTypeId, decimal discountPercent, decimal discountAmount, decimal valueBeforDiscount, decimal valueAfterDiscount, int? vatRateId, bool isReverseCharge, decimal priceListPrice, decimal price, decimal valueNet, decimal valueVat, decimal valueGross)
        {
            this.ordinalNumber = ordinalNumber;
            this.id = id;
            this.productId = productId;
            this.productCode = productCode;
            this.productDescription = productDescription;
            this.unitOfMeasurement = unitOfMeasurement;
            this.quantity = quantity;
            this.priceTypeId = priceTypeId;
            this.discountPercent = discountPercent;
            this.discountAmount = discountAmount;
            this.valueBeforDiscount = valueBeforDiscount;
            this.valueAfterDiscount = valueAfterDiscount;
            this.vatRateId = vatRateId;
            this.isReverseCharge = isReverseCharge;
            this.priceListPrice = priceListPrice;
            this.price = price;
            this.valueNet = valueNet;
            this.valueVat = valueVat;
            this.valueGross = valueGross;
            this.DynamicFields = new ExpandoObject();
        }

        /// <summary>
        /// Sets only the ordinal number, product and quantity; DynamicFields stays null, as with
        /// the default constructor.
        /// </summary>
        public SalePositionViewModel(int ordinalNumber, int? productId, decimal quantity)
        {
            this.ordinalNumber = ordinalNumber;
            this.productId = productId;
            this.quantity = quantity;
        }
    

        #region POLA

        public int? Id
        {
            get
            {
                return this.id;
            }
            // Id only identifies the row and does not trigger any recalculation.
            set
            {
                if (this.id != value)
                {
                    this.id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Lp. 
        /// </summary>
        [DirtyCheck]
        public int OrdinalNumber
        {
            get
            {
                return this.ordinalNumber;
            }
            set
            {
                if (this.ordinalNumber != value)
                {
                    this.ordinalNumber = value;
                    OnPropertyChanged("OrdinalNumber");
                }
            }
        }

        /// <summary>
        /// Id towaru/usługi
        /// </summary>
        public int? ProductId
        {
            get
            {
                return this.productId;
            }
            // Ids of zero or below are stored as null, so assigning 0 clears the product.
            // Calculation is PRODUCT_ID only during this recalculation, which makes the request
            // omit VatRateId so the new product's rate applies. It is then reset to NONE so later
            // edits are not treated as product changes.
            set
            {
                if (this.productId != value)
                {
                    this.productId = value;
                    if (this.productId <= 0)
                        this.productId = null;

                    OnPropertyChanged("ProductId");

                    this.Calculation = RecalculateVariant.PRODUCT_ID;
                    RecalculateRow();
                    this.Calculation = RecalculateVariant.NONE;
                    this.RefreshCanEditPrice();
                }
            }
        }

        /// <summary>
        /// Nazwa towaru/usługi/
        /// </summary>
        public string ProductDescription
        {
            get
            {
                return this.productDescription;
            }
            set
            {
                if (this.productDescription != value)
                {
                    this.productDescription = value;
                    OnPropertyChanged("ProductDescription");
                }
            }
        }

        /// <summary>
        /// Jednostka miary.
        /// </summary>
        public string UnitOfMeasurement
        {
            get
            {
                return this.unitOfMeasurement;
            }
            // Ignored before EndInitialization. After it, a new unit triggers a full
            // recalculation, which may also change the price.
            set
            {
                if (this.unitOfMeasurement != value && this.isInitialized)
                {
                    this.unitOfMeasurement = value;
                    OnPropertyChanged("UnitsOfMeasurement");
                    RecalculateRow();
                }
            }
        }

        /// <summary>
        /// Ilość dokumetu.
        /// </summary>
        public decimal Quantity
        {
            get
            {
                return this.quantity;
            }
            set
            {
                if (this.quantity != value && this.isInitialized)
                {
                    this.quantity = value;
                    OnPropertyChanged("Quantity");
                    RecalculateRow();
                }
            }
        }

        /// <summary>
        /// Numer cen?wartość liczona na podstawie cen sprzedaze jak w DF.
        /// </summary>
        public int? PriceTypeId
        {
            get
            {
                return this.priceTypeId;
            }
            // Changing the price type clears isCustomDiscount, so the request sends no user price
            // or discount and the calculator prices the row from the new price group.
            set
            {
                if (this.priceTypeId != value && this.isInitialized)
                {
                    this.priceTypeId = value;
                    this.isCustomDiscount = false;
                    OnPropertyChanged("PriceTypeId");
                    RecalculateRow();
                }
            }
        }

        /// <summary>
        /// ustawiony rabat
        /// </summary>
        public bool IsCustomDiscount
        {
            get
            {
                return this.isCustomDiscount;
            }
            set
            {
                if (value != isCustomDiscount)
                {
                    this.isCustomDiscount = value;
                    this.OnPropertyChanged("IsCustomDiscount");
                }
            }
        }

        /// <summary>
        /// Procent rabatu.
        /// </summary>
        public decimal DiscountPercent
        {
            get
            {
                return this.discountPercent;
            }
            // When the percent changes, price is zeroed and RecalculateRow is called with
            // calledFromDiscountPercent true. The request then carries no PriceWithDiscount, and
            // the calculator derives the discounted price from the list price and this percent.
            // The notification is raised on every set, even when the edit is ignored, so bound
            // controls read the stored value back.
            set
            {
                if (this.discountPercent != value && this.isInitialized)
                {
                    this.discountPercent = value;
                    this.price = 0;
                    this.isCustomDiscount = true;
                    RecalculateRow(true);                    
                }
                OnPropertyChanged("DiscountPercent");
            }
        }

        /// <summary>
        /// Kwota rabatu.
        /// </summary>
        public decimal DiscountAmount
        {
            get
            {
                return this.discountAmount;
            }
            // With a list price above zero, price and percent are derived from the amount. For
            // example, list 200 and amount 30 give price 170 and percent (200 − 170) × 100 / 200 =
            // 15. With a zero list price only the amount is stored before recalculating.
            set
            {
                if (this.discountAmount != value && this.isInitialized)
                {
                    this.discountAmount = value;
                    if (this.PriceListPrice > decimal.Zero)
                    {
                        this.price = priceListPrice - this.discountAmount;
                        this.discountPercent = ((this.priceListPrice - this.price) * 100) / this.priceListPrice;
                    }
                    this.isCustomDiscount = true;
                    RecalculateRow();
                    OnPropertyChanged("DiscountAmount");
                }
            }
        }

        /// <summary>
        /// Wartość pozycji przed rabatem.
        /// </summary>
        public decimal ValueBeforDiscount
        {
            get
            {
                return this.valueBeforDiscount;
            }
            set
            {
                if (this.valueBeforDiscount != value)
                {
                    this.valueBeforDiscount = value;
                    OnPropertyChanged("ValueBeforDiscount");
                }
            }
        }

        /// <summary>
        /// Wartość pozycji po rabacie.
        /// </summary>
        public decimal ValueAfterDiscount
        {
            get
            {
                return this.valueAfterDiscount;
            }
            // There is no equality check, so every assignment raises the notification.
            set
            {
                this.valueAfterDiscount = value;
                OnPropertyChanged("ValueAfterDiscount");
            }
        }

        /// <summary>
        /// Id stawki VAT.
        /// </summary>
        public int? VatRateId
        {
            get
            {
                return this.vatRateId;
            }
            // Zero or negative ids are turned into null before the comparison, so assigning 0 to a
            // row whose rate is already null is not a change and does not recalculate.
            set
            {
                if (value <= 0)
                {
                    value = null;
                }
                if (this.vatRateId != value && this.isInitialized)
                {
                    this.vatRateId = value;
                    OnPropertyChanged("VatRateId");
                    RecalculateRow();
                }
            }
        }

        /// <summary>
        /// Check czy stawka VAT jest 0 z wolnego
        /// </summary>
        public bool IsReverseCharge
        {
            get
            {
                return this.isReverseCharge;
            }
            // Toggling the flag recalculates the row, and the new value is sent to the calculator
            // as IsReverseCharge.
            set
            {
                if (this.isReverseCharge != value && this.isInitialized)
                {
                    this.isReverseCharge = value;
                    OnPropertyChanged("IsReverseCharge");
                    RecalculateRow();
                }
            }
        }

        /// <summary>
        /// Cena katalogowa.
        /// </summary>
        public decimal PriceListPrice
        {
            get
            {
                return this.priceListPrice;
            }
            // Does not recalculate; the DiscountAmount and Price setters and UpdateData read this
            // value.
            set
            {
                if (this.priceListPrice != value)
                {
                    this.priceListPrice = value;
                    OnPropertyChanged("PriceListPrice");
                }
            }
        }

        /// <summary>
        /// Cena po rabacie.
        /// </summary>
        public decimal Price
        {
            get
            {
                return this.price;
            }
            // With a non-zero start price and list price, the discount percent follows the new
            // price: list 200 and price 150 give 25. Otherwise the list price is rebuilt from the
            // price and the current percent: price 160 with 20% gives 160 × 100 / 80 = 200. The
            // row is then marked as custom-discounted and recalculated.
            set
            {
                if (this.price != value && this.isInitialized)
                {
                    this.price = value;

                    if (this.startPrice != decimal.Zero && this.priceListPrice != decimal.Zero)
                    {
                        this.discountPercent = ((this.priceListPrice - this.price) * 100) / this.priceListPrice;
                    }
                    else
                    {
                        this.priceListPrice = this.price * 100 / (100 - this.discountPercent);
                    }
                    this.isCustomDiscount = true;
                    OnPropertyChanged("Price");
                    RecalculateRow();
                }
            }
        }

        /// <summary>
        /// Cena startowa. Patrz PG_Cena startowa.
        /// </summary>
        public decimal StartPrice
        {
            get
            {
                return this.startPrice;
            }
            // Does not recalculate. UpdateData overwrites it from the result's PriceListPrice.
            set
            {
                if (this.startPrice != value)
                {
                    this.startPrice = value;
                    OnPropertyChanged("StartPrice");
                }
            }
        }

        /// <summary>
        /// Wartość netto.
        /// </summary>
        public decimal ValueNet
        {
            get
            {
                return this.valueNet;
            }
            // ValueNet, ValueVat and ValueGross notify on every set without a change check;
            // UpdateData normally writes them directly from the calculator result.
            set
            {
                this.valueNet = value;
                OnPropertyChanged("ValueNet");
            }
        }

        /// <summary>
        /// Wartość VAT.
        /// </summary>
        public decimal ValueVat
        {
            get
            {
                return this.valueVat;
            }
            set
            {
                this.valueVat = value;
                OnPropertyChanged("ValueVat");
            }
        }

        /// <summary>
        /// Wartość brutto.
        /// </summary>
        public decimal ValueGross
        {
            get
            {
                return this.valueGross;
            }
            set
            {
                this.valueGross = value;
                OnPropertyChanged("ValueGross");
            }
        }

        /// <summary>
        /// Dynamiczne pola.
        /// </summary>
        public dynamic DynamicFields { get; set; }

        /// <summary>
        /// Also raises WarningIcon, because that bound value depends on this flag.
        /// </summary>
        public bool IsPriceSmallerThanBasePrice
        {
            get => this.isPriceSmallerThanBasePrice;

            set
            {
                if (this.isPriceSmallerThanBasePrice != value)
                {
                    this.isPriceSmallerThanBasePrice = value;
                    OnPropertyChanged("IsPriceSmallerThanBasePrice");
                    OnPropertyChanged("WarningIcon");
                }
            }
        }

        /// <summary>
        /// Stored without a change notification; it is passed to the calculator as the request's
        /// DocumentBaseType.
        /// </summary>
        public DocumentBaseTypeEnum DocumentBaseType
        {
            get => documentBaseType;

            set
            {
                if (this.documentBaseType != value)
                {
                    this.documentBaseType = value;
                }
            }
        }

        /// <summary>
        /// Consulted on every recalculation. ContractorPrices() chooses between contractor and
        /// receiver, and IssueDatePrices() chooses the date for UPDATE_ROW. InitializePosition
        /// copies it from the source row.
        /// </summary>
        public IWorkParametersRepository workParametersRepository;

        #region RECALCULATES FIELDS

        public int? ContractorId
        {
            get => this.contractorId;

            // A new contractor reprices the row, because it can be the price-determining party in
            // the request.
            set
            {
                if (this.contractorId != value)
                {
                    this.contractorId = value;
                    this.RefreshCanEditPrice();
                    this.RecalculateRow();
                }
            }
        }

        /// <summary>
        /// The receiver affects prices only when workParametersRepository.ContractorPrices()
        /// returns false, but any change still recalculates.
        /// </summary>
        public int? ReceiverId
        {
            get => this.receiverId;

            set
            {
                if (this.receiverId != value)
                {
                    this.receiverId = value;
                    this.RecalculateRow();
                }
            }
        }

        /// <summary>
        /// Used as the pricing date only when Calculation is ISSUE_DATE, or UPDATE_ROW with
        /// IssueDatePrices() true; in every other case the sale date is used.
        /// </summary>
        public DateTime? IssueDate
        {
            get => this.issueDate;

            set
            {
                if (this.issueDate != value)
                {
                    this.issueDate = value;
                    this.RecalculateRow();
                }
            }
        }

        public DateTime? SaleDate
        {
            get => this.saleDate;

            set
            {
                if (this.saleDate != value)
                {
                    this.saleDate = value;
                    this.RecalculateRow();
                }
            }
        }

        /// <summary>
        /// Besides being sent as the request's Gross flag, this chooses whether UpdateData stores
        /// the gross or the net value in valueAfterDiscount.
        /// </summary>
        public bool IsGross
        {
            get => this.isGross;

            set
            {
                if (this.isGross != value)
                {
                    this.isGross = value;
                    this.RecalculateRow();
                }
            }
        }

        public int DocumentPriceType
        {
            get => this.documentPriceType;

            // Does not recalculate. It fills priceTypeId only while the row has none, writing the
            // field directly so the PriceTypeId setter's discount reset and recalculation are
            // skipped. It is also the fallback price group whenever PriceTypeId is null or 0.
            set
            {
                this.documentPriceType = value;

                if (!this.priceTypeId.HasValue)
                {
                    this.priceTypeId = this.documentPriceType;
                    OnPropertyChanged("PriceTypeId");
                }
            }
        }

        /// <summary>
        /// Together with a non-empty Currency, a non-null rate makes IsCurrencyPosition true, which
        /// adds a single rate entry to the request.
        /// </summary>
        public decimal? CurrencyRate { get; set; }

        public string Currency { get; set; }

        public int? CurrencyId { get; set; }

        public int DeprtmentId { get; set; }

        public bool FromFiscalReceipt { get; set; }

        /// <summary>
        /// Shared state read by GetRecalculateRowGrid. INITIALIZE blocks recalculation entirely,
        /// while other values change the pricing date, the price fields sent and whether VatRateId
        /// is sent.
        /// </summary>
        public RecalculateVariant Calculation { get; set; }

        public IDictionary<string, object> ExtraData
        {
            get
            {
                return this.extraData;
            }
        }

        #endregion

        private void RefreshCanEditPrice()
        {
            return;
        }

        #endregion

        /// <summary>
        /// Przelicza wartości na danej pozycji dokumentu. 
        /// </summary>
        /// <param name="calledFromDiscountPercent">wymusza wyliczenie ceny przy rabacie</param>
        public void RecalculateRow(bool calledFromDiscountPercent = false)
        {
            // Returns without calling the calculator while the row is uninitialized, while
            // Calculation is INITIALIZE, or for rows coming from a fiscal receipt. In those cases
            // the row's fields keep whatever the setters stored.
            if (!this.isInitialized || this.Calculation.Equals(RecalculateVariant.INITIALIZE) || this.FromFiscalReceipt)
                return;

            // The current isCustomDiscount decides whether the user's price and discount are sent
            // or the calculator is left to price the row.
            this.UpdateData(this.GetRecalculateRowGrid(this.isCustomDiscount, calledFromDiscountPercent));
        }

        /// <summary>
        /// Writes calculator output into backing fields rather than through setters, so none of the
        /// setters' own RecalculateRow calls fire again. All affected names are notified together
        /// at the end.
        /// </summary>
        private void UpdateData(PositionRecalculationResult result)
        {
            this.productInfo = result.ProductInfo;

            if (this.productInfo != null)
            {
                this.productCode = productInfo.Shortcut;
                this.productName = productInfo.Name;
                this.productType = productInfo.ProductType;
                this.unitsOfMeasurement = productInfo.UnitsOfMeasurement;
                this.productDescription = productInfo.Name;
            }
            else
            {
                this.productCode = null;
                this.productName = null;
                this.productType = null;
                // With no product info, the unit list falls back to the shortcuts of all units the
                // repository marks as active.
                this.unitsOfMeasurement = this.uomRepository.GetAll().Where(uom => uom.IsActive == true).Select(uom => uom.Shortcut).ToList();
            }
            this.vatRateId = result.VatRateId;
            this.isReverseCharge = result.IsReverseCharge;
            this.unitOfMeasurement = result.UnitOfMeasurement;
            // The result's Price becomes the row's list price and its PriceListPrice becomes the
            // start price; the Price setter depends on this mapping.
            this.priceListPrice = result.Price;
            this.startPrice = result.PriceListPrice;
            this.price = result.PriceWithDiscount;
            // For example, result Price 100 and PriceWithDiscount 85 give amount 15 and percent 15
            // / 100 × 100 = 15. A zero list price yields a percent of 0 instead of a division.
            this.discountAmount = result.Price - result.PriceWithDiscount;
            this.discountPercent = priceListPrice.CompareTo(0) != 0 ? this.discountAmount / priceListPrice * 100 : 0;
            this.valueAfterDiscount = this.IsGross ? result.ValueGross : result.ValueNet;
            this.valueGross = result.ValueGross;
            this.valueNet = result.ValueNet;
            this.valueVat = result.ValueVatPL;
            this.isPriceSmallerThanBasePrice = result.PriceWithDiscount < result.BasePrice;
            // Uses the list price just assigned and the row's current quantity, for example 100 ×
            // 3 = 300.
            this.valueBeforDiscount = this.PriceListPrice * this.Quantity;

            this.OnPropertyChanged("UnitsOfMeasurement");
            this.OnPropertyChanged("UnitOfMeasurement");
            this.OnPropertyChanged("VatRateId");
            this.OnPropertyChanged("StartPrice");
            this.OnPropertyChanged("PriceListPrice");
            this.OnPropertyChanged("Price");
            this.OnPropertyChanged("DiscountAmount");
            this.OnPropertyChanged("DiscountPercent");
            this.OnPropertyChanged("ValueAfterDiscount");
            this.OnPropertyChanged("ValueNet");
            this.OnPropertyChanged("ValueVat");
            this.OnPropertyChanged("ValueGross");
            this.OnPropertyChanged("ValueBeforDiscount");
            this.OnPropertyChanged("IsPriceSmallerThanBasePrice");
            this.OnPropertyChanged("ProductDescription");
            this.OnPropertyChanged("Icon");
            this.OnPropertyChanged("CanEditPrice");
            this.OnPropertyChanged("IsPriceTypeEditable");
            this.OnPropertyChanged("WarningIcon");
            // Raised after all notifications, so handlers see the finished values of the row.
            OnPositionRecalculated();
        }

        /// <summary>
        /// Parameterless notification fired after each completed recalculation; InitializePosition
        /// passes the source row's handlers on to the new row.
        /// </summary>
        public event Action PostionRecalculated;

        public void OnPositionRecalculated()
        {
            PostionRecalculated?.Invoke();
        }

        #region IDocumentPosition

        /// <summary>
        /// Informacje o produkcie.
        /// </summary>
        public DocumentProductInfoDTO ProductInfo
        {
            get
            {
                return this.productInfo;
            }
            // Stored without notification; the next UpdateData replaces it with the calculator's
            // product info.
            set
            {
                if (this.productInfo != value)
                {
                    this.productInfo = value;
                }
            }
        }

        /// <summary>
        /// Nazwa produktu.
        /// </summary>
        public string ProductName
        {
            get
            {
                return this.productName;
            }
            set
            {
                if (this.productName != value)
                {
                    this.productName = value;
                    this.OnPropertyChanged("ProductName");
                }
            }
        }

        /// <summary>
        /// Kod produktu.
        /// </summary>
        public string ProductCode
        {
            get
            {
                return this.productCode;
            }
            // Stored without notification; UpdateData overwrites it from product info or clears
            // it.
            set
            {
                if (value != this.productCode)
                {
                    this.productCode = value;
                }
            }
        }

        /// <summary>
        /// Kod kreskowy produktu.
        /// </summary>
        public string BarCode
        {
            get
            {
                return this.barCode;
            }
            set
            {
                if (value != this.barCode)
                {
                    this.barCode = value;
                    OnPropertyChanged("BarCode");
                }
            }
        }

        /// <summary>
        /// Typ produktu.
        /// </summary>
        public ProductType? ProductType
        {
            get
            {
                return this.productType;
            }
            set
            {
                if (this.productType != value)
                {
                    this.productType = value;
                    this.OnPropertyChanged("ProductType");
                }
            }
        }

        /// <summary>
        /// Listaj jednostek miary.
        /// </summary>
        public List<string> UnitsOfMeasurement
        {
            // When no unit list has been loaded but a unit is set, it returns a one-item list
            // holding that unit, so a loaded row can still show its stored unit. If both are null
            // it returns null.
            get
            {
                if (this.unitsOfMeasurement == null && unitOfMeasurement != null)
                {
                    return new List<string> { unitOfMeasurement };
                }
                return this.unitsOfMeasurement;
            }
        }
        #endregion IDocumentPosition

        /// <summary>
        /// The services are stored before isInitialized becomes true, because the first
        /// RecalculateRow needs both. Setters that ignored input earlier do not replay it.
        /// </summary>
        public void EndInitialization(IHmfDocumentCalculator hmfDocumentCalculator, IUoMRepository uomRepository)
        {
            this.hmfDocumentCalculator = hmfDocumentCalculator;
            this.uomRepository = uomRepository;
            OnPropertyChanged("PriceTypeId");
            this.isInitialized = true;
        }

        private PositionRecalculationResult GetRecalculateRowGrid(bool isCustomDiscount, bool calledFromDiscountPercent = false)
        {
            // Stays null for non-currency rows; otherwise it holds a single rate built from
            // Currency and CurrencyRate.
            List<Sage.PL.Handel.Interfaces.DTO.Currency.CurrencyRate> currencyRates = null;

            if (this.IsCurrencyPosition())
            {
                currencyRates = new List<Sage.PL.Handel.Interfaces.DTO.Currency.CurrencyRate>
                {
                    new Sage.PL.Handel.Interfaces.DTO.Currency.CurrencyRate {
                        Currency = this.Currency, Rate = this.CurrencyRate.Value }
                };
            }
            DateTime? date;

            // Chooses the pricing date from Calculation: ISSUE_DATE uses the issue date,
            // UPDATE_ROW uses the date chosen by the work parameters, and all other variants use
            // the sale date.
            switch (this.Calculation)
            {
                case RecalculateVariant.ISSUE_DATE:
                    date = this.issueDate;
                    break;

                case RecalculateVariant.SALE_DATE:
                    date = this.saleDate;
                    break;

                case RecalculateVariant.UPDATE_ROW:
                    date = workParametersRepository.IssueDatePrices() ? this.issueDate : this.saleDate;
                    break;

                default:
                    date = this.saleDate;
                    break;
            }

            // A null date becomes DateTime.Now. The price group falls back to DocumentPriceType
            // when PriceTypeId is 0 or null. Price is the row price for DISCOUNT_PERCENT,
            // otherwise the list price for custom discounts, otherwise null. PriceWithDiscount and
            // Discount are sent only for custom discounts, and PriceWithDiscount not for a percent
            // edit. VatRateId is left out for PRODUCT_ID and PRODUCT so a new product brings its
            // own rate.
            return hmfDocumentCalculator.RecalculatePosition(new PositionRecalculationRequest
            {
                ProductId = ProductId,
                ContractorId = workParametersRepository.ContractorPrices() ? ContractorId : ReceiverId,
                Currency = Currency,
                UnitOfMeasure = UnitOfMeasurement,
                Quantity = Quantity,
                CurrencyRates = currencyRates,
                Gross = IsGross,
                PriceGroup = PriceTypeId.GetValueOrDefault() != 0 ? PriceTypeId.Value : DocumentPriceType,
                DepartmentId = DeprtmentId,
                OperationDate = date ?? DateTime.Now,
                Price = Calculation.Equals(RecalculateVariant.DISCOUNT_PERCENT) ? price : (isCustomDiscount ? priceListPrice : (decimal?)null),
                PriceWithDiscount = !calledFromDiscountPercent ? (isCustomDiscount ? price : (decimal?)null) : null,
                Discount = isCustomDiscount ? DiscountPercent : (decimal?)null,
                Calculation = Calculation,
                DocumentBaseType = DocumentBaseType,
                PositionId = Id ?? 0,
                VatRateId = !Calculation.Equals(RecalculateVariant.PRODUCT_ID) && !Calculation.Equals(RecalculateVariant.PRODUCT) ? VatRateId : null,
                IsReverseCharge = IsReverseCharge
            }); ;
        }

        /// <summary>
        /// Marks the row dirty on any property change once InitializePosition has attached this
        /// handler.
        /// </summary>
        private void Position_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.IsDirty = true;
        }

        /// <summary>
        /// Inicjuje równym polem od innego.
        /// </summary>
        /// <param name="src">Czego inicjować.</param>
        public void InitializePosition(SalePositionViewModel src)
        {
            // Only a row without dynamic fields gets them: it copies every key of the source's
            // fields with a null value, so the new row has the same columns but no data.
            if (this.DynamicFields == null)
            {
                // Inicjuj pola dynamiczne za pomocą słownika.
                this.DynamicFields = new ExpandoObject();
                IDictionary<string, object> dynObj = this.DynamicFields as IDictionary<string, object>;
                foreach (var field in src.DynamicFields)
                {
                    dynObj.Add(field.Key, null);
                }
            }
            // These setters run before EndInitialization, so on a row not yet initialized their
            // RecalculateRow calls return at once. EndInitialization followed by a single
            // RecalculateRow then prices the row with the full context.
            this.SaleDate = src.saleDate;
            this.IsGross = src.IsGross;
            this.ContractorId = src.ContractorId;
            this.ReceiverId = src.ReceiverId;
            this.DocumentPriceType = src.DocumentPriceType;
            this.Currency = src.Currency;
            this.CurrencyRate = src.CurrencyRate;
            this.DeprtmentId = src.DeprtmentId;
            this.workParametersRepository = src.workParametersRepository;
            this.DocumentBaseType = src.DocumentBaseType;
            // Adding another event's delegate copies the source's handler list as it stands now.
            // Handlers added to the source later do not reach this row.
            this.PostionRecalculated += src.PostionRecalculated;
            EndInitialization(src.hmfDocumentCalculator, src.uomRepository);
            this.RecalculateRow();
            // Attached last, so the notifications from the setup above do not mark the new row as
            // dirty.
            PropertyChanged += Position_PropertyChanged;
        }

        /// <summary>
        /// A currency position needs both a non-empty currency code and a rate; either one alone is
        /// treated as a local-currency row.
        /// </summary>
        public bool IsCurrencyPosition()
        {
            return !String.IsNullOrEmpty(Currency) && CurrencyRate != null;
        }
    }
}
