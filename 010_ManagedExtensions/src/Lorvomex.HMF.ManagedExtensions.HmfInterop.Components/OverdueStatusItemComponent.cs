/*
 * View model for the overdue-items status entry. It exposes a command that opens the overdue list
 * through the navigator. Its IsLoggedIn flag follows company state changes reported by the
 * provider, and its dock side is fixed at Right.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Lorvomex.HMF.ManagedExtensions.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop.Components
{
    public class OverdueStatusItemComponent : ViewModelBase
    {
        private IHmfNavigator hmfNavigator;
        private ICompanyStateProvider companyStateProvider;
        private bool isLoggedIn;

        public ICommand OpenOverdueListCommand { get; private set; }

        public OverdueStatusItemComponent(IHmfNavigator hmfNavigator, ICompanyStateProvider companyStateProvider)
        {
            this.hmfNavigator = hmfNavigator;
            this.companyStateProvider = companyStateProvider;
            OpenOverdueListCommand = new DelegateCommand(OpenOverdueList);
            this.companyStateProvider.CompanyStateChanged += companyStateProvider_CompanyStateChanged;
        }

        /// <summary>
        /// The flag mirrors hasCompany; the SQL server type is not used. Assigning through the
        /// property lets its change check decide whether to notify.
        /// </summary>
        void companyStateProvider_CompanyStateChanged(bool hasCompany, SqlServerType sqlServerType)
        {
			IsLoggedIn = hasCompany;
        }

        private void OpenOverdueList()
        {
            hmfNavigator.OpenOverdueList();
        }

        public string DockSide
        {
            get { return "Right"; }
        }

        public bool IsLoggedIn
        {
            get { return isLoggedIn; }
            set 
            { 
                // Notifies only on an actual change. Two consecutive notifications with hasCompany
                // true raise PropertyChanged once.
                if (isLoggedIn != value)
                {
                    isLoggedIn = value;
                    OnPropertyChanged("IsLoggedIn");
                }
            }
        }
    }
}
