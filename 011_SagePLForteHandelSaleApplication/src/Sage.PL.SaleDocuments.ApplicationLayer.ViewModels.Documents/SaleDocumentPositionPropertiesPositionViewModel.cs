/*
 * Models one delivery or stock row that a sale document position is settled against, and builds an
 * issue-date validation rule. The position view model keeps a settled quantity and value. The
 * Quantity setter accepts a new amount only if it fits both this row's availability and what its
 * master view model still needs. IsSettled switches the quantity between zero and the largest
 * amount that fits. InitializeNewPosition must assign MasterViewModel before Quantity or IsSettled
 * is changed, because both read it. RepositoryDependentPolicies returns a delegate that reports an
 * issue date earlier than the latest document's issue date, as a warning or an error depending on
 * a work parameter.
 */
using Sage.PL.Common.Wpf.Validation.ErrorInformation;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Forte.Handel.Sale.ViewModels.Validation;
using Sage.PL.Handel.ApplicationLayer.Providers;
using Sage.PL.Handel.Interfaces.Repositories.Sales;
using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Sage.PL.SaleDocuments.ApplicationLayer.ViewModels.Documents
{
    public class SaleDocumentPositionPropertiesPositionViewModel 
        : DirtyCheckViewModel
    {
        #region Members

        private string delivery_Name="";
        /// <summary>
        /// Starts at 1 rather than 0, so a new row reads as settled through IsSettled until it is
        /// changed.
        /// </summary>
        private decimal quantity = 1;
        private decimal value;
        #endregion

        #region Properties

        public SaleDocumentPositionPropertiesMasterViewModel MasterViewModel { get; set; }

        #region Position

        #region General
        /// <summary>
        /// Id pozycji dokumentu sprzedaży
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Id bezpośrednio powiązanej pozycji dokumentu sprzedaży
        /// </summary>
        public int? SalePositionId { get; set; }


        /// <summary>
        /// Data rozliczenia
        /// </summary>
        public DateTime? OperationDate { get; set; }

        #endregion

        #region Settlement Quantity

        public decimal Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                // Blokowanie nieprawidlowych wartosci
                if (value < 0)
                {
                    return;
                }

                // Assigning the current value again returns here, before the checks, so it never
                // touches MasterViewModel.
                if (quantity != value)
                {
                    // Ograniczenia na ilosc rozliczona ilościowo przy dostępności stanu lub zapotrzebowania
                    if (!Delivery_IsQuantitativeReservation && value > Math.Min(AvailableQuantity, MasterViewModel.AvailableQuantity + quantity))
                        return;

                    // Ograniczenia na ilosc rozliczona ilościowo przy dostępności w innych magazynach
                    if (Delivery_IsQuantitativeReservation && value > MasterViewModel.AvailableQuantity + quantity)
                        return;

                    // Rejected values return without a change notification, so the stored quantity
                    // stays as it was.
                    quantity = value;
                    OnPropertyChanged(nameof(Quantity));
                }
            }
        }

        public decimal Value
        {
            get
            {
                return value;
            }
            set
            {
                // Unlike Quantity, Value has no range or availability checks.
                if (value != this.value)
                {
                    this.value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        /// <summary>
        /// Umożliwia zmianę quantity i wartości bez przeładowywania widoku.
        /// </summary>
        /// <param name="quantity"></param>
        /// <param name="value"></param>
        public void InitQuantityAndValue(decimal quantity, decimal value)
        {
            // Writes the fields directly, with no checks and no notification, so it also works
            // before MasterViewModel is assigned.
            this.quantity = quantity;
            this.value = value;
        }

        /// <summary>
        /// Określa czy dostawa jest w pełni rozliczona.
        /// </summary>
        public bool IsSettled 
        {
            get
            {
                // True for any positive quantity.
                return quantity > 0;
            }
            set
            {
                if (value)
                {
                    // Rozliczamy maksymalnie i ile mozemy i ile jeszcze potrzeba
                    Quantity = Math.Min(AvailableQuantity, MasterViewModel.AvailableQuantity + Quantity);
                } 
                else
                {
                    Quantity = 0;
                }
            }
        }

        public decimal OriginalQuantity
        {
            get;
            set;
        }

        public decimal OriginalValue
        {
            get;
            set;
        }

        public decimal AvailableQuantity
        {
            get
            {
                // Counts the quantity this position originally held as available to it again.
                // Example: OriginalQuantity 2 and Delivery_AvailableQuantity 3 give 5.
                return OriginalQuantity + Delivery_AvailableQuantity;
            }
        }

        #endregion

        #endregion

        #region Delivery

        public int Delivery_Id { get; set; }

        /// <summary>
        /// Ilosc po rozliczeniach
        /// </summary>
        public decimal Delivery_AvailableQuantity { get; set; }
        
        public decimal Delivery_AvailableValue { get; set; }

        public DateTime? Delivery_Date { get; set; }

        /// <summary>
        /// Holds an ExpandoObject with one entry per additional field, assigned by the positions
        /// view model.
        /// </summary>
        public object Delivery_DynamicFields { get; set; }

        /// <summary>
        /// Set only inside this assembly. It changes which limit the Quantity setter applies.
        /// </summary>
        public bool Delivery_IsQuantitativeReservation { get; internal set; }

        public decimal Delivery_Price { get; set; }

        public string Delivery_Name
        {
            get
            {
                return delivery_Name;
            }
            set
            {
                if (delivery_Name != value)
                {
                    delivery_Name = value;
                    OnPropertyChanged(nameof(Delivery_Name));
                }
            }
        }

        public Guid Delivery_Guid { get; set; }

        /// <summary>
        /// Informuje czy pozycja dostawy została rozliczona w pełni.
        /// </summary>
        public bool Delivery_IsExhausted { get; set; }

        /// <summary>
        /// Informuje czy pozycja dostawy taka sama jak w pozycji dokumentu sprzedaży.
        /// </summary>
        public bool Delivery_IsIssued { get; set; }

        /// <summary>
        ///  Stan ilosc magazynowej pozycji
        /// </summary>
        public decimal Delivery_StockQuantity { get; set; }

        /// <summary>
        /// Stan wartość magazynowa pozycji dostawy
        /// </summary>
        public decimal Delivery_StockValue { get; set; }

        public string InventoryDocumentNumber { get; set; }
        
        public int InventoryId { get; set; }
        #endregion

        #region Methods

        public void InitializeNewPosition(SaleDocumentPositionPropertiesMasterViewModel masterViewModel)
        {
            // MasterViewModel must be set here before any Quantity change, because the setter
            // dereferences it.
            this.MasterViewModel = masterViewModel;
            Delivery_Date = masterViewModel.DocumentOperationDate;
            Delivery_Price = masterViewModel.Price;
        }

        #endregion

        #endregion
    }
}

namespace Sage.PL.Forte.Handel.Sale.ViewModels.Validation
{
    public class RepositoryDependentPolicies
    {
        private readonly ISaleDocumentRepository saleDocumentRepository;
        private readonly IWorkParametersRepository workParameters;

        public RepositoryDependentPolicies(ISaleDocumentRepository saleDocumentRepository, IWorkParametersRepository workParameters)
        {
            this.saleDocumentRepository = saleDocumentRepository;
            this.workParameters = workParameters;
        }

        /// <summary>
        /// The returned delegate reads the viewModel captured here, not its own vM argument. It
        /// also reads the work parameter and the latest issue date again on every call.
        /// </summary>
        internal ValidationMethod GetPolicyForDocumentsIssuedLater(IRepositoryValidationViewModel viewModel)
        {
            ValidationMethod method;
            
            method = (vM, propertyName) =>
            {
                List<ValidationErrorInfo> ret = new List<ValidationErrorInfo>();

                // For any other property name the delegate returns an empty list.
                if (propertyName == nameof(viewModel.IssueDate))
                {
                    // Domyślnie ustawiamy wiadomość jako ostrzeżenie.
                    ErrorSeverity severity = ErrorSeverity.Warning;

                    // Jeżeli wysiwetlamy wiadomość o blokadzie wystawienia to zmieniamy severity na błąd.
                    int GetDocumentIssuedLaterWithoutPermissionResult = 2;
                    // The parameter's numeric value is compared with 2. Only that value raises the
                    // severity to Error.
                    if (workParameters.GetParameterById(1200).NumericValue == GetDocumentIssuedLaterWithoutPermissionResult)
                    {
                        severity = ErrorSeverity.Error;
                    }

                    var latestIssueDate = saleDocumentRepository.GetLatestDocumentIssueDate();

                    // Nothing is reported if either date is missing. A date equal to the latest
                    // one passes, because the check is strictly earlier.
                    if(viewModel.IssueDate.HasValue && latestIssueDate.HasValue && viewModel.IssueDate.Value < latestIssueDate.Value)
                    {
                        ValidationErrorInfo message = new ValidationErrorInfo()
                        {
                            Message = string.Format(AppResourcesProvider.Language["Validation_LatestDate"], viewModel.IssueDate.Value.ToString("dd/MM/yyyy")),
                            PropertyName = propertyName,
                            Severity = severity
                        };

                        ret.Add(message);
                    }
                }

                return ret;
            };
            

            return method;
        }
    }
}
