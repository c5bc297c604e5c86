/*
 * Status-bar view model for choosing the active inventory. Company state events decide whether it
 * is shown. Its command forwards an inventory id to the context manager and announces InventoryId,
 * so the bound control reads the selection back through the same manager.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Lorvomex.HMF.ManagedExtensions.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop.Components
{
    public class ChangeInventoryComponent : ViewModelBase
    {
        private IHmfContextManager contextManager;
        private ICompanyStateProvider companyStateProvider;
        private bool isLoggedIn;

        public ICommand ChangeInventoryCommand { get; private set; }

        public ChangeInventoryComponent(IHmfContextManager contextManager, ICompanyStateProvider companyStateProvider)
        {
            this.contextManager = contextManager;
            this.companyStateProvider = companyStateProvider;
            ChangeInventoryCommand = new DelegateCommand<int?>(ChangeInventory);
            this.companyStateProvider.CompanyStateChanged += companyStateProvider_CompanyStateChanged;
        }

        void companyStateProvider_CompanyStateChanged(bool hasCompany, SqlServerType sqlServerType)
        {
            isLoggedIn = hasCompany;
            OnPropertyChanged(null);
        }

        private void ChangeInventory(int? inventoryId)
        {
            // A null parameter does nothing: the context manager is not called and no change is
            // raised.
            if (inventoryId.HasValue)
            {
                contextManager.SetInventory(inventoryId.Value);
                OnPropertyChanged("InventoryId");
            }
        }

        public int InventoryId
        {
            // Returns 0 while no company is open, including before the first state event, without
            // calling the context manager.
            get { return isLoggedIn ? contextManager.GetSelectedInventory() : 0; }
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
