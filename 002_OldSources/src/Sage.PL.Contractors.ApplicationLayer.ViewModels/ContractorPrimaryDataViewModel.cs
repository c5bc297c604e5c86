/*
 * Edits the primary identity, address, tax and bank fields of one Contractor entity for a WPF tab.
 * Every change is written straight into that entity and raises PropertyChanged. The constructor
 * loads the province and country lists once and fixes, from a permission check, whether the NIP
 * box is read-only. SetContractor must then supply the entity before any bound property is read.
 * The NIP setter combines a second permission check with the static CheckNIP checksum test, and
 * keeps the VAT payer flag in step with whether a NIP is present.
 */
using DevExpress.Xpf.Core;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Core.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.ViewModels.Contractors;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.Users.Interfaces.Services;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Sage.PL.Contractors.ApplicationLayer.ViewModels
{
    public class ContractorPrimaryDataViewModel : ViewModelBase, IContractorPartialViewModel
    {
        /// <summary>
        /// Entity under edit; it stays null until SetContractor runs, and every forwarding property
        /// below dereferences it.
        /// </summary>
        private Contractor contractor;

        private readonly IProvinceRepository provinceRepository;
        private readonly ICountryRepository countryRepository;
        private readonly IPermissionsManager permissionsManager;

        private bool hasChanges;

        /// <summary>
        /// Starts true, but the constructor overwrites it from the permission check and nothing
        /// later changes it; NIPIsReadOnly raises no notification for it.
        /// </summary>
        private bool nipIsReadOnly = true;

        public ContractorPrimaryDataViewModel(
            IProvinceRepository provinceRepository,
            ICountryRepository countryRepository,
            IPermissionsManager permissionsManager)
        {
            this.provinceRepository = provinceRepository;
            this.countryRepository = countryRepository;
            this.permissionsManager = permissionsManager;

            // Lookup lists are loaded once per instance, before the permission check;
            // SetContractor does not reload them.
            Initialize();

            // The NIP box is read-only unless the manager grants the access described by this
            // token string.
            nipIsReadOnly = !permissionsManager.SafeVerifyAccess(new string[]
            {
                "{'Lorvomex':'2276','LorvomexERP':'1622cbbb-d198-4236-8b10-b6e384f29881'}"
            });
        }

        private void Initialize()
        {
            Provinces = provinceRepository.GetAll();
            Countries = countryRepository.GetAll();
        }

        public List<Province> Provinces { get; private set; }
        public List<Country> Countries { get; private set; }

        /// <summary>
        /// Swaps the edited entity and raises PropertyChanged with the name "."; all properties
        /// below read and write through this field, so this call must come first.
        /// </summary>
        public void SetContractor(Contractor contractor)
        {
            this.contractor = contractor;
            OnPropertyChanged(".");
        }

        public bool HasChanges()
        {
            return hasChanges;
        }

        public void Save()
        {
        }

        public string HeaderInfo
        {
            get { return "Podstawowe"; }
        }

        public string Header
        {
            get { return "Podstawowe"; }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;


        public string Street
        {
            get { return contractor.Street; }
            set
            {
                contractor.Street = value;
                OnPropertyChanged("Street");
            }
        }

        public string HouseNumber
        {
            get { return contractor.HouseNumber; }
            set
            {
                contractor.HouseNumber = value;
                OnPropertyChanged("HouseNumber");
            }
        }

        public string FlatNumber
        {
            get { return contractor.FlatNumber; }
            set
            {
                contractor.FlatNumber = value;
                OnPropertyChanged("FlatNumber");
            }
        }

        public string PostalCode
        {
            get { return contractor.PostalCode; }
            set
            {
                contractor.PostalCode = value;
                OnPropertyChanged("PostalCode");
            }
        }

        public string City
        {
            get { return contractor.City; }
            set
            {
                contractor.City = value;
                OnPropertyChanged("City");
            }
        }

        public string Province
        {
            get { return contractor.Province; }
            set
            {
                contractor.Province = value;
                OnPropertyChanged("Province");
            }
        }

        public string Country
        {
            get { return contractor.Country; }
            set
            {
                contractor.Country = value;
                OnPropertyChanged("Country");
            }
        }


        public bool NIPIsReadOnly
        {
            get { return nipIsReadOnly; }
        }


        public string NIP
        {
            get { return contractor.NIP; }
            set
            {
                // Writing the value already stored does nothing, not even a notification.
                if (contractor.NIP != value)
                {
                    // With this second permission the value is stored without the checksum test; a
                    // non-empty value marks the contractor as an active VAT payer and an empty one
                    // clears the flag.
                    if (permissionsManager.SafeVerifyAccess(new string[]
                    {
                        "{'Lorvomex':'2333','LorvomexERP':'E43C71BE-92E0-4A21-8987-A65EC45B6D58'}"
                    }))
                    {
                        contractor.NIP = value;
                        if (value != "")
                        {
                            VATPayerActive = true;
                        }
                        else
                        {
                            VATPayerActive = false;
                        }
                    }
                    else
                    {
                        if (value != "")
                        {
                            // Without that permission a non-empty value must pass CheckNIP; a
                            // failing one shows an error box and leaves contractor.NIP unchanged.
                            if (!CheckNIP(value))
                                DXMessageBox.Show("Nieprawidłowy NIP.", "Błąd", MessageBoxButton.OK, MessageBoxImage.Hand);
                            else
                            {
                                contractor.NIP = value;
                                VATPayerActive = true;
                            }
                        }
                        else
                        {
                            // Clearing the NIP is accepted on both paths and turns off the VAT
                            // payer flag.
                            contractor.NIP = value;
                            VATPayerActive = false;
                        }
                    }

                    // Raised even when the value was rejected, so the bound editor re-reads and
                    // shows the NIP that was kept.
                    OnPropertyChanged("NIP");
                }
            }
        }

        public string REGON
        {
            get { return contractor.REGON; }
            set
            {
                contractor.REGON = value;
                OnPropertyChanged("REGON");
            }
        }

        public string PESEL
        {
            get { return contractor.PESEL; }
            set
            {
                contractor.PESEL = value;
                OnPropertyChanged("PESEL");
            }
        }

        public bool VIES
        {
            get { return contractor.VIES; }
            set
            {
                contractor.VIES = value;
                OnPropertyChanged("VIES");
            }
        }

        /// <summary>
        /// Written by the NIP setter as well as by the view; each write notifies under its own
        /// name.
        /// </summary>
        public bool VATPayerActive
        {
            get { return contractor.VATPayerActive; }
            set
            {
                contractor.VATPayerActive = value;
                OnPropertyChanged("VATPayerActive");
            }
        }

        public string BankName
        {
            get { return contractor.BankName; }
            set
            {
                contractor.BankName = value;
                OnPropertyChanged("BankName");
            }
        }

        public string AccountNo
        {
            get { return contractor.AccountNo; }
            set
            {
                contractor.AccountNo = value;
                OnPropertyChanged("AccountNo");
            }
        }

        /// <summary>
        /// Returns true only for ten digits, either bare or written as 13 characters with three
        /// dashes, whose weighted checksum equals the last digit. Example: 1234563218 gives
        /// 1*6+2*5+3*7+4*2+5*3+6*4+3*5+2*6+1*7 = 118, and 118 mod 11 = 8, which matches the final
        /// 8, so it passes. 123-456-32-18 and 123-45-63-218 pass the same way.
        /// </summary>
        public static bool CheckNIP(string nip)
        {
            bool ret = true;

            //remove leading and trailing spaces
            nip = nip.Trim();

            //nip must be 10 char length without spaces and 13 with - char
            if (nip.Length != 10 && nip.Length != 13)
            {
                ret = false;
                return ret;
            }

            //if nip length equals 13
            if (nip.Length == 13)
            {
                //if 4. char isn't '-' or 8. isn't '-' or 11th isn't '-'
                if (nip[3] != '-' || nip[7] != '-' || nip[10] != '-')
                {
                    //check for second format
                    if (nip[3] != '-' || nip[6] != '-' || nip[9] != '-')
                    {
                        ret = false;
                        return ret;
                    }
                }
            }


            //allowed characters in nip
            List<char> allowedElements = new List<char>() {
                '0','1','2','3','4','5','6','7', '8', '9', '-'
                    };
            // i counts the digits seen and only the first nine are weighted; when the loop ends,
            // numeral holds the last digit read, which is the check digit.
            int i = 0;
            int sum = 0;
            int[] multipliers = new int[] { 6, 5, 7, 2, 3, 4, 5, 6, 7 };
            int numeral = -1;

            foreach (var element in nip)
            {
                if (!allowedElements.Contains(element))
                {
                    ret = false;
                    return ret;
                }
                // Dashes are skipped without being counted, so a 10-character string containing a
                // dash has at most nine digits and fails the i != 10 test below.
                if (element != '-')
                {
                    numeral = System.Convert.ToInt16(element.ToString());
                    if (i < 9)
                    {
                        sum += multipliers[i] * numeral;
                    }

                    i++;
                }
            }

            //if there are less or more than 10 char in nip
            if (i != 10 || sum == 0)
            {
                // A zero weighted sum, as for 0000000000, is rejected even though its check digit
                // of 0 would match.
                ret = false;
                return ret;
            }

            sum %= 11;

            //controlnumber max 9
            if (sum > 9)
            {
                // A remainder of 10 can never equal a single digit: 123456789x has a weighted sum
                // of 230 and a remainder of 10, so it fails whatever x is.
                ret = false;
                return ret;
            }

            //if controlnumber is incorrect
            if (sum != numeral)
            {
                ret = false;
                return ret;
            }

            return ret;
        }

    }
}
