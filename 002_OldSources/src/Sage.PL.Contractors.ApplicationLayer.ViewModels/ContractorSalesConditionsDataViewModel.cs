/*
 * Edits the sales terms of one Contractor entity for a WPF tab: cash registry, payment form, price
 * type and kind, negotiation, discount and credit limit. The constructor loads the registry and
 * payment form lists, the active selling price types and a fixed two-item price kind list, each
 * only once. SetContractor then supplies the entity that every property reads and writes, so it
 * must come before any binding reads. Changes go straight into the entity with a PropertyChanged
 * notification, and HasChanges always reports false.
 */
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Core.Interfaces.ViewModels.Contractors;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Entities.Prices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Sage.PL.Contractors.ApplicationLayer.ViewModels
{
    public class ContractorSalesConditionsDataViewModel : ViewModelBase, IContractorPartialViewModel
    {
        private Contractor contractor;

        private readonly ICashRegistryRepository registryRepository;
        private readonly IPaymentFormRepository paymentFormsRepository;
        private readonly ISellingPriceTypesRepository sellingPriceTypesRepository;

        public ContractorSalesConditionsDataViewModel(
            IPaymentFormRepository paymentFormsRepository,
            ICashRegistryRepository registryRepository,
            ISellingPriceTypesRepository sellingPriceTypesRepository)
        {
            this.registryRepository = registryRepository;
            this.paymentFormsRepository = paymentFormsRepository;
            this.sellingPriceTypesRepository = sellingPriceTypesRepository;
            Initialize();
        }

        private void Initialize()
        {
            Registries = registryRepository.GetAll();
            PaymentForms = paymentFormsRepository.GetAll();

            // Created empty first because LoadSalesPriceTypes only appends to it.
            SalesPriceTypes = new List<HMElement>();

            LoadSalesPriceTypes();
            LoadSalesPriceKinds();
        }

        public List<CashRegistry> Registries { get; private set; }
        public List<PaymentForm> PaymentForms { get; private set; }
        public List<HMElement> SalesPriceTypes { get; private set; }
        public List<HMElement> SalesPriceKinds { get; private set; }

        private void LoadSalesPriceTypes()
        {
            // Each active type becomes a Code/Value pair of its Id and Name, kept in the order the
            // repository returns them.
            foreach (SellingPriceType spt in sellingPriceTypesRepository.GetActiveSellingPriceTypes())
            {
                HMElement hm = new HMElement
                {
                    Code = spt.Id,
                    Value = spt.Name
                };

                SalesPriceTypes.Add(hm);
            }
        }

        private void LoadSalesPriceKinds()
        {
            // Fixed list built only here: code 1 is BRUTTO and code 2 is NETTO.
            SalesPriceKinds = new List<HMElement>()
            {
                new HMElement()
                {
                    Code = 1,
                    Value = "BRUTTO"
                },
                                new HMElement()
                {
                    Code = 2,
                    Value = "NETTO"
                }
            };
        }

        public void SetContractor(Contractor contractor)
        {
            // Swaps the edited entity and raises PropertyChanged with the name "."; the properties
            // below dereference contractor, so this must run before any of them is read.
            this.contractor = contractor;
            OnPropertyChanged(".");
        }

        public bool HasChanges()
        {
            return false;
        }

        public void Save()
        {
        }

        public string HeaderInfo
        {
            get { return "Warunki sprzedaży"; }
        }

        public string Header
        {
            get { return "Warunki sprzedaży"; }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;



        public string Registry
        {
            get { return contractor.Registry; }
            set
            {
                contractor.Registry = value;
                OnPropertyChanged("Registry");
            }
        }

        public PaymentForm PaymentForm
        {
            // Resolves the stored PaymentFormId against the list loaded in Initialize and returns
            // null when no loaded form has that Id; because the list is loaded once, a form added
            // later is not found.
            get { return PaymentForms.Where(pf => pf.Id == contractor.PaymentFormId).FirstOrDefault(); }
            set
            {
                // A null selection leaves the stored Id unchanged, yet the notification below
                // still fires, so the binding shows the previous form again.
                if (value != null)
                {
                    contractor.PaymentFormId = value.Id;
                }

                OnPropertyChanged("PaymentForm");
            }
        }

        public string SalesPriceType
        {
            get { return contractor.SalesPriceType; }
            set
            {
                contractor.SalesPriceType = value;
                OnPropertyChanged("SalesPriceType");
            }
        }

        public string SalesPriceKind
        {
            get
            {
                return contractor.SalesPriceKind;
            }
            set
            {
                contractor.SalesPriceKind = value;
                OnPropertyChanged("SalesPriceKind");
            }
        }

        public bool Negotiation
        {
            get { return contractor.Negotiation; }
            set
            {
                contractor.Negotiation = value;
                OnPropertyChanged("Negotiation");
            }
        }

        public double Discount
        {
            get { return contractor.Discount; }
            set
            {
                contractor.Discount = value;
                OnPropertyChanged("Discount");
            }
        }

        public bool Limit
        {
            get { return contractor.Limit; }
            set
            {
                contractor.Limit = value;
                OnPropertyChanged("Limit");
            }
        }

        public double LimitAmount
        {
            get { return contractor.LimitAmount; }
            set
            {
                contractor.LimitAmount = value;
                OnPropertyChanged("LimitAmount");
            }
        }
    }

    /// <summary>
    /// Code/Value pair used for the SalesPriceTypes and SalesPriceKinds lookup lists.
    /// </summary>
    public class HMElement
    {
        public int Code { get; set; }
        public string Value { get; set; }
    }
}
