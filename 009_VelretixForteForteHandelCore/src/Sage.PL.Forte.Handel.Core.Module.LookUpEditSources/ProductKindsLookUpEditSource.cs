/*
 * Supplies DevExpress server-mode lookup data for product kinds and ties the query's lifetime to
 * the user session. Register subscribes to logon and logoff and, if a user is already logged on,
 * runs the logon path at once. On logon a new WorkingContext is created, and
 * QueryableSourceProperty is bound on the UI dispatcher to ProductKinds, which asks the repository
 * for a query over that context. On logoff the binding is cleared first and the context is then
 * disposed.
 */
using DevExpress.Xpf.Core.ServerMode;
using Sage.PL.Common.Application;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.HandelBusinessLayer.Entities.Products;
using Sage.PL.Users.Interfaces.Services;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Sage.PL.Forte.Handel.Core.Module.LookUpEditSources
{
    public class ProductKindsLookUpEditSource : EntityServerModeDataSource
    {
        readonly Lazy<ILoginService> loginService;
        readonly Lazy<IProductKindsRepository> productKindRepository;
        /// <summary>
        /// Per-session context passed to the repository; null before the first logon and after each
        /// logoff.
        /// </summary>
        WorkingContext wc;

        public ProductKindsLookUpEditSource(Lazy<ILoginService> loginService, Lazy<IProductKindsRepository> productKindRepository)
        {
            this.loginService = loginService;
            this.productKindRepository = productKindRepository;
        }

        public void Register()
        {
            loginService.Value.UserLoggedOn += LoginService_UserLoggedOn;
            loginService.Value.UserLoggedOff += LoginService_UserLoggedOff;
            if (loginService.Value.IsUserLoggedOn())
            {
                LoginService_UserLoggedOn(null, null);
            }
        }

        void LoginService_UserLoggedOff(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() => BindingOperations.ClearBinding(this, EntityServerModeDataSource.QueryableSourceProperty));
            if (wc != null)
            {
                wc.Dispose();
                wc = null;
            }
        }

        void LoginService_UserLoggedOn(object sender, EventArgs e)
        {
            wc = new WorkingContext();
            Binding binding = new Binding("ProductKinds") { Source = this };
            Application.Current.Dispatcher.Invoke(() => this.SetBinding(EntityServerModeDataSource.QueryableSourceProperty, binding));
        }

        public IQueryable<ProductKind> ProductKinds
        {
            get { return productKindRepository.Value.GetIQueryable(wc); }
        }
    }

}
