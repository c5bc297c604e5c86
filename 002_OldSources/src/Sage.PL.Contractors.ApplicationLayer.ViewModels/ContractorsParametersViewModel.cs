/*
 * Provides the parameters tab of the contractor editor. It wraps the shared Contractor entity and
 * exposes catalog, type, tag, foreign-key and sales-price-kind fields bound directly to it.
 * Contractor kinds and catalogs are loaded once at construction to fill the choice lists.
 * SetContractor must be called before any property is read, since the getters dereference the
 * entity. HasChanges is always false and Save is empty, so persistence is left to the holder of
 * the shared entity.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Sage.PL.Common;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Core.Interfaces;
using Sage.PL.Handel.Core.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.ViewModels.Contractors;
using Sage.PL.HandelBusinessLayer.Entities;

namespace Sage.PL.Contractors.ApplicationLayer.ViewModels
{
    /// <summary>
    /// Klasa ContractorsParametersDataViewModel wykorzystywana w kafelku cz. parametry (zakładka) w oknie Modyfikacja kontrahenta. 
    /// Modyfikacja tej klasy dot. tej zakładki.
    /// </summary>
    public class ContractorParametersDataViewModel : ViewModelBase, IContractorPartialViewModel, INotifyPropertyChanged
    {
        #region Pola modelu

        private Contractor contractor;

        #endregion

        #region Konstruktor

        public ContractorParametersDataViewModel(IContractorKindRepository contractorTypeRepository , IContractorCatalogsRepository contractorCatalogsRepository)
        {
            this.contractorTypeRepository = contractorTypeRepository;
            this.contractorCatalogsRepository = contractorCatalogsRepository;
            Initialize();
        }

        private void Initialize()
        {
            // Both lists are loaded once here and are not refreshed later.
            ContractorTypes = contractorTypeRepository.GetAll();
            ContractorCatalogs = contractorCatalogsRepository.GetAll();
        }

        #endregion

        #region Public

        /// <summary>
        /// Katalogi kontrahentów
        /// </summary>
        public List<ContractorCatalog> ContractorCatalogs { get; private set; }

        /// <summary>
        /// Opcje dostępne dla typu konta
        /// </summary>
        public List<ContractorKind> ContractorTypes { get; private set; }

        #endregion

        #region Implementation of IContractorPartialViewModel

        /// <summary>
        /// Metoda przyjmuje wybranego przez użytkownika kontrahenta z listy i ustawia go do wyświetlenia.
        /// </summary>
        /// <param name="contractor">Kontrahent, którego dane będą ustawione do wyświetlenia</param>
        public void SetContractor(Contractor contractor)
        {
            this.contractor = contractor;
            OnPropertyChanged(@".");
        }

        /// <summary>
        /// Always false, so changes made in this tab reach the owner's dirty tracking only through
        /// events raised by the entity itself.
        /// </summary>
        public bool HasChanges()
        {
            return false;
        }

        public void Save()
        {
        }

        #endregion

        #region Implementation of IPluginViewInfo

        public string HeaderInfo
        {
            get { return @"Parametry"; }
        }
        #endregion

        #region Implementation of INotifyPropertyChanged & IDataErrorInfo

        public string Header
        {
            get { return @"Parametry"; }
        }

        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Pola modelu

        private readonly IContractorKindRepository contractorTypeRepository;
        private readonly IContractorCatalogsRepository contractorCatalogsRepository;

        /// <summary>
        /// Katalog
        /// </summary>
        public int? CatalogId
        {
            get
            {
                return contractor.CatalogId;
            }
            set
            {
                // The nullable comparison treats null as a separate value: a change from null to 3
                // notifies, while 3 to 3 does not.
                if (contractor.CatalogId != value)
                {
                    contractor.CatalogId = value;
                    OnPropertyChanged("CatalogId");
                }
            }
        }

        public string ContractorType
        {
            get { return contractor.ContractorType; }
            set
            {
                // The ContractorType, IdFK and SalesPriceKind setters assign without raising this
                // class's PropertyChanged.
                contractor.ContractorType = value;                                
            }
        }

        /// <summary>
        /// Tag – wyróżnik kontrahenta.
        /// </summary>
        public short TagId
        {
            // The entity's ContractorTag is exposed as TagId, and the notification uses TagId so
            // that it matches this property.
            get { return contractor.ContractorTag; }
            set
            {
                if (contractor.ContractorTag != value)
                {
                    contractor.ContractorTag = value;
                    OnPropertyChanged("TagId");
                }
            }
        }

        /// <summary>
        /// Klucz obcy tabeli Kontrahenci powodujący blokadę zmiany atrybutu Symbol
        /// </summary>
        public int IdFK
        {
            get { return contractor.IdFK; }
            set
            {
                contractor.IdFK = value;
            }
        }

        /// <summary>
        /// SalesPriceKind - (cena wg ceny sprzedaży PLN zagraniczny lub krajowy)
        /// </summary>
        /// 
        public List<string> SalesPriceKinds 
        { 
            get
            {
                // A new list is built on every read. It holds three options, the third of which is
                // an empty string.
                return new List<string>()
            {
                "Krajowy"
                , "Zagraniczny"
                , ""
            };
            }
        }

        /// <summary>
        /// Wybrany rodzaj ceny
        /// </summary>
        public string SalesPriceKind
        {
            get { return contractor.SalesPriceKind; }
            set
            {
                contractor.SalesPriceKind = value;                                
            }
        }

        #endregion
    }
}
