/*
 * Status-bar view model for picking the working department. It learns from the company state event
 * whether a company is open and is shown only then. A chosen department id goes to the context
 * manager, after which a change for DepartmentId makes bindings read the new selection back from
 * the same manager.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Lorvomex.HMF.ManagedExtensions.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop.Components
{
    public class ChangeDepartmentComponent : ViewModelBase
    {
        private IHmfContextManager contextManager;
        private ICompanyStateProvider companyStateProvider;
        private bool isLoggedIn;

        public ICommand ChangeDepartmentCommand { get; private set; }

        public ChangeDepartmentComponent(IHmfContextManager contextManager, ICompanyStateProvider companyStateProvider)
        {
            this.contextManager = contextManager;
            this.companyStateProvider = companyStateProvider;
            ChangeDepartmentCommand = new DelegateCommand<int?>(ChangeDepartment);
            this.companyStateProvider.CompanyStateChanged += companyStateProvider_CompanyStateChanged;
        }

        void companyStateProvider_CompanyStateChanged(bool hasCompany, SqlServerType sqlServerType)
        {
            isLoggedIn = hasCompany;
            // A null property name, under the INotifyPropertyChanged convention, tells listeners
            // that every property changed, so IsVisible and DepartmentId both refresh.
            OnPropertyChanged(null);
        }

        private void ChangeDepartment(int? departmentId)
        {
            if (departmentId.HasValue)
            {
                contextManager.SetDepartment(departmentId.Value);
                OnPropertyChanged("DepartmentId");
            }
        }

        public int DepartmentId
        {
            // Before the first state event, or with no company open, this is 0 and the context
            // manager is not asked.
            get { return isLoggedIn ? contextManager.GetSelectedDepartment() : 0; }
        }

        public bool IsVisible
        {
            get { return isLoggedIn; }
        }

        public string DockSide
        {
            get { return "Right"; }
        }
    }
}
