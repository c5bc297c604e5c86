/*
 * Provides the contacts tab of the contractor editor. It wraps the Contractor entity given by
 * SetContractor and exposes name, phone, fax, e-mail, web and correspondence-address fields bound
 * directly to it. The province and country lists are loaded once in the constructor. SetContractor
 * must run before any field is read, because every getter dereferences the entity. HasChanges
 * always returns false and Save does nothing, so saving is left to whoever holds the shared
 * entity.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Sage.PL.Common.Wpf.Validation.Attributes;
using Sage.PL.App.Interfaces;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Core.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.ViewModels.Contractors;
using Sage.PL.HandelBusinessLayer.Entities;

namespace
    Sage.PL.Contractors.ApplicationLayer.ViewModels
{
    /// <summary>
    /// Klasa ContractorsContactDataViewModel wykorzystywana w kafelku cz. dodatkowe(zak³adka) w oknie Modyfikacja kontrahenta.
    /// Modyfikacja tej klasy dot. tej zak³adki.
    /// </summary>
    public class ContractorContactsDataViewModel : ViewModelBase, IContractorPartialViewModel
    {
    
        #region Pola modelu

        /// <summary>
        /// Set only by SetContractor and null until then.
        /// </summary>
        private Contractor contractor;

        #endregion

        #region Konstruktor

        public ContractorContactsDataViewModel(
            IProvinceRepository provinceRepository
            , ICountryRepository countryRepository
            , IProductLineInfo productLineInfo)
        {
            this.provinceRepository = provinceRepository;
            this.countryRepository = countryRepository;
            this.productLineInfo = productLineInfo;

            // The lookups are fetched once, during construction, and never reloaded.
            Initialize();
        }

        private void Initialize()
        {
            Provinces = provinceRepository.GetAll();
            Countries = countryRepository.GetAll();
        }

        #endregion

        #region Public

        public List<Province> Provinces { get; private set; }

        public List<Country> Countries { get; private set; }
        #endregion

        public void SetContractor(Contractor contractor)
        {
            this.contractor = contractor;
            OnPropertyChanged(".");
        }

        /// <summary>
        /// Always false, so edits made here count as changes for the owner only through events
        /// raised by the shared entity.
        /// </summary>
        public bool HasChanges()
        {
            return false;
        }

        public void Save()
        {
        }

        public string HeaderInfo
        {
            get { return "Kontakty"; }
        }

        public string Header
        {
            get { return @"Kontakty"; }
        }

        /// <summary>
        /// Raises this class's own PropertyChanged event with the given name whenever a handler is
        /// attached.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private readonly IProvinceRepository provinceRepository;
        private ICountryRepository countryRepository;
        private IProductLineInfo productLineInfo;

        /// <summary>
        /// Widocznoœæ pola Adres korespondencyjny 
        /// </summary>
        public bool CorrespondenceAddressVisibility
        {
            get
            {
                // The correspondence-address fields are hidden for the product lines matched by
                // this check and shown for all others.
                if (productLineInfo.ProductLine.IsLorvomexOrLorvomexStart())
                {
                    //Lorvomex i LorvomexStart - nie wyswietla pola Adres koresp.
                    return false;
                }
                else
                {
                    //LorvomexERP - wyswietla pole Adres koresp.
                    return true;
                }
            }
        }

        /// <summary>
        /// Imie kontrahenta  
        /// </summary>
        public string FirstName
        {
            get { return contractor.FirstName; }
            set
            {
                // These setters assign and notify without comparing with the old value, so
                // assigning the same value still raises a notification.
                contractor.FirstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        /// <summary>
        /// Nazwisko kontrahenta  
        /// </summary>
        public string LastName
        {
            get { return contractor.LastName; }
            set
            {
                contractor.LastName = value;
                OnPropertyChanged("LastName");
            }
        }

        /// <summary>
        /// Telefon1 kontrahenta  
        /// </summary>
        [Phone(ErrorMessage = "Nieprawidłowy numer telefonu.")]
        public string Phone
        {
            // The validation attribute rejects malformed numbers with the given message; Phone2
            // and Email carry matching attributes.
            get { return contractor.Phone; }
            set
            {
                contractor.Phone = value;
                OnPropertyChanged("Phone");
            }
        }

        /// <summary>
        /// Telefon2 kontrahenta 
        /// </summary>
        [Phone(ErrorMessage = "Nieprawidłowy numer telefonu.")]
        public string Phone2
        {
            get { return contractor.Phone2; }
            set
            {
                contractor.Phone2 = value;
                OnPropertyChanged("Phone2");
            }
        }

        /// <summary>
        /// Telefon FAX kontrahenta 
        /// </summary>
        public string Fax
        {
            get { return contractor.Fax; }
            set
            {
                contractor.Fax = value;
                OnPropertyChanged("Fax");
            }
        }

        /// <summary>
        /// Adres email kontrahenta  
        /// </summary>
        [Email(ErrorMessage = "Nieprawidłowy e-mail.")]
        public string Email
        {
            get { return contractor.Email; }
            set
            {
                contractor.Email = value;
                OnPropertyChanged("Email");
            }
        }

        /// <summary>
        /// Adres WWW kontrahenta  
        /// </summary>
        public string WWW
        {
            get { return contractor.WWW; }
            set
            {
                contractor.WWW = value;
                OnPropertyChanged("WWW");
            }
        }

        /// <summary>
        /// Ulica - Adres korespondencyjny 
        /// </summary>
        public string Street
        {
            // The tab's address properties map to the entity's second address set (Street2,
            // HouseNumber2 and so on), while the notifications use this class's unsuffixed
            // property names.
            get { return contractor.Street2; }
            set
            {
                contractor.Street2 = value;
                OnPropertyChanged("Street");
            }
        }

        /// <summary>
        /// Numer domu - Adres korespondencyjny 
        /// </summary>
        public string HouseNumber
        {
            get { return contractor.HouseNumber2; }
            set
            {
                contractor.HouseNumber2 = value;
                OnPropertyChanged("HouseNumber");
            }
        }

        /// <summary>
        /// Numer mieszkania - Adres korespondencyjny 
        /// </summary>
        public string FlatNumber
        {
            get { return contractor.FlatNumber2; }

            set
            {
                contractor.FlatNumber2 = value;
                OnPropertyChanged("FlatNumber");
            }
        }

        /// <summary>
        /// Kod pocztowy - Adres korespondencyjny 
        /// </summary>
        public string PostalCode
        {
            get { return contractor.PostalCode2; }

            set
            {
                contractor.PostalCode2 = value;
                OnPropertyChanged("PostalCode");
            }
        }

        /// <summary>
        /// Miasto - Adres korespondencyjny 
        /// </summary>
        public string City
        {
            get { return contractor.City2; }

            set
            {
                contractor.City2 = value;
                OnPropertyChanged("City");
            }
        }

        /// <summary>
        /// Województwo - Adres korespondencyjny 
        /// </summary>
        public string Province
        {
            // Province and Country are plain strings on the entity; nothing in this class links
            // the stored text to the Provinces or Countries lists.
            get { return contractor.Province2; }

            set
            {
                contractor.Province2 = value;
                OnPropertyChanged("Province");
            }
        }

        /// <summary>
        /// Kraj - Adres korespondencyjny 
        /// </summary>
        public string Country
        {
            get { return contractor.Country2; }

            set
            {
                contractor.Country2 = value;
                OnPropertyChanged("Country");
            }
        }
    }
}
