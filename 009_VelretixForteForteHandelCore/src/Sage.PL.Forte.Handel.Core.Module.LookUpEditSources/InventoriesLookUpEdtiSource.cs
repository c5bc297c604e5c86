/*
 * Feeds a server-mode lookup source with inventories only while a user is logged on. Register
 * subscribes to the login service's logon and logoff events. Logon binds the inherited
 * QueryableSourceProperty to this object's own Inventories property, and logoff clears that
 * binding, so between logoff and the next logon the lookup has no source. Both changes go through
 * the application dispatcher.
 */
using DevExpress.Xpf.Core.ServerMode;
using Sage.PL.Handel.Core.Interfaces.Repositories.Inventories;
using Sage.PL.Users.Interfaces.Services;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Sage.PL.Forte.Handel.Core.Module.LookUpEditSources
{
    public class InventoriesLookUpEdtiSource : EntityServerModeDataSource
    {
        readonly Lazy<ILoginService> loginService;
        readonly Lazy<IInventoryRepository> inventoryRepository;

        public InventoriesLookUpEdtiSource(Lazy<ILoginService> loginService, Lazy<IInventoryRepository> inventoryRepository)
        {
            this.loginService = loginService;
            this.inventoryRepository = inventoryRepository;
        }

        public void Register()
        {
            loginService.Value.UserLoggedOn += LoginService_UserLoggedOn;
            loginService.Value.UserLoggedOff += LoginService_UserLoggedOff;
            if (loginService.Value.IsUserLoggedOn())
            {
                // The user was already logged on when Register ran, so the logon event was missed;
                // the handler runs at once with null arguments, which it never reads.
                LoginService_UserLoggedOn(null, null);
            }
        }

        void LoginService_UserLoggedOff(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() => BindingOperations.ClearBinding(this, EntityServerModeDataSource.QueryableSourceProperty));
        }

        void LoginService_UserLoggedOn(object sender, EventArgs e)
        {
            Binding binding = new Binding("Inventories") { Source = this };
            Application.Current.Dispatcher.Invoke(() => this.SetBinding(EntityServerModeDataSource.QueryableSourceProperty, binding));
        }

        public IQueryable Inventories
        {
            get { return inventoryRepository.Value.GetAll().AsQueryable(); }
        }
    }
}
