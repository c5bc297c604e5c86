/*
 * View model for a status-bar item that shows the logged-on user's login and offers a command to
 * switch user. Visibility follows isLoggedOn, which is set both by login-service events and by
 * company state changes. Each change raises PropertyChanged with a null name, so bindings refresh
 * every property. That refresh includes Login, which is read from the login service on demand
 * rather than stored.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Users.Interfaces.Services;
using Lorvomex.HMF.ManagedExtensions.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop.Components
{
    public class CurrentUserStatusItemComponent : ViewModelBase
    {
        private ILoginService loginService;
        private IHmfNavigator hmfNavigator;
        private ICompanyStateProvider companyStateProvider;
        private bool isLoggedOn;

        public ICommand SwitchUserCommand { get; private set; }

        public CurrentUserStatusItemComponent(ILoginService loginService, IHmfNavigator hmfNavigator, ICompanyStateProvider companyStateProvider)
        {
            this.loginService = loginService;
            this.hmfNavigator = hmfNavigator;
            this.companyStateProvider = companyStateProvider;

            SwitchUserCommand = new DelegateCommand(SwitchUser);

            this.loginService.UserLoggedOn += LoginService_UserLoggedOn;
            this.loginService.UserLoggedOff += LoginService_UserLoggedOff;

            this.companyStateProvider.CompanyStateChanged += CompanyStateProvider_CompanyStateChanged;
        }

        /// <summary>
        /// An opened company shows the item and a closed one hides it; the SQL server type is not
        /// used.
        /// </summary>
        private void CompanyStateProvider_CompanyStateChanged(bool hasCompany, SqlServerType sqlServerType)
        {
            isLoggedOn = hasCompany;
            // A null property name tells bindings that all properties changed, so Login is re-read
            // as well as IsVisible.
            OnPropertyChanged(null);
        }

        private void SwitchUser()
        {
            hmfNavigator.SwitchUser();
        }

        private void LoginService_UserLoggedOff(object sender, EventArgs e)
        {
            isLoggedOn = false;
            OnPropertyChanged(null);
        }

        private void LoginService_UserLoggedOn(object sender, EventArgs e)
        {
            isLoggedOn = true;
            OnPropertyChanged(null);
        }

        public string Login
        {
            // Gives an empty string rather than null when no user is available.
            get { return loginService.CurrentUser != null ? loginService.CurrentUser.Login : ""; }
        }

        public bool IsVisible
        {
            get { return isLoggedOn; }
        }

        /// <summary>
        /// Fixed docking hint placing the item on the right.
        /// </summary>
        public string DockSide
        {
            get { return "Right"; }
        }
    }
}
