/*
 * Keeps the selected department and inventory in step with a dynamic factory object and reads
 * per-user defaults from it. Setters look up an object by id, assign it to the factory and cache
 * the id. Getters refresh that cache from the factory on foreground threads, and on background
 * threads return the cached id. Each default is read by loading a "BUzytkownik" record filtered by
 * the current login.
 */
using Microsoft.CSharp.RuntimeBinder;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Users.Interfaces.Services;
using System;
using System.Threading;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop
{
    public class HmfContextManager : IHmfContextManager
    {
        private ILoginService loginService;
        private IXFactoryResolver xFactoryResolver;
        private int? departmentId;
        private int? inventoryId;

        /// <summary>
        /// Asks the resolver again on every access rather than keeping a reference, so each call
        /// uses whatever factory the resolver returns at that moment.
        /// </summary>
        private dynamic xFactory
        {
            get
            {
                return xFactoryResolver.GetXFactory();
            }
        }

        public HmfContextManager(IXFactoryResolver xFactoryResolver, ILoginService loginService)
        {
            this.xFactoryResolver = xFactoryResolver;
            this.loginService = loginService;
        }

        public int GetDefaultDepartmentForCurrentUser()
        {
            return GetDefaultDepartment();
        }

        public void SetDepartment(int departmentId)
        {
            // The factory is assigned before the id is cached, so if the lookup or assignment
            // throws, the cached id keeps its previous value.
            xFactory.dzial = GetDepartmentById(departmentId);
            this.departmentId = departmentId;
        }

        public int GetDefaultInventoryForCurrentUser()
        {
            return GetDefaultInventory();
        }

        public int GetDefaultPaymentFormForCurrentUser()
        {
            return GetDefaultPaymentForm();    
        }

        public int GetDefaultPaymentRegistryForCurrentUser()
        {
            return GetDefaultPaymentRegistry();
        }

        public int GetSelectedDepartment()
        {
            // Background threads never read the factory; they get the last id cached by
            // SetDepartment or a foreground call, or 0 if none has been cached yet.
            if(!Thread.CurrentThread.IsBackground)
                departmentId = (int)xFactory.dzial.id;
            return departmentId ?? 0;
        }

        public int GetSelectedInventory()
        {
            // Same rule as GetSelectedDepartment, applied to the inventory id cached by
            // SetInventory.
            if(!Thread.CurrentThread.IsBackground)
                inventoryId = (int)xFactory.magazyn.id;
            return inventoryId ?? 0;
        }

        public void SetInventory(int inventoryId)
        {
            xFactory.magazyn = GetInventoryById(inventoryId);
            this.inventoryId = inventoryId;
        }

        private dynamic GetDepartmentById(int departmentId)
        {
            // The id goes through a "XParams" object filled before the lookup, not as a direct
            // argument to GetObject.
            var xParams = xFactory.NewObject("XParams");
            xParams.id = departmentId;
            return xFactory.GetObject("BDz", xParams);
        }

        private dynamic GetInventoryById(int inventoryId)
        {
            var xParams = xFactory.NewObject("XParams");
            xParams.id = inventoryId;
            return xFactory.GetObject("BMg", xParams);
        }

        private int GetDefaultInventory()
        {
            dynamic user = xFactory.NewObject("BUzytkownik");
            // The login is quoted inside the filter text, so a login such as O'Neil becomes
            // kod='O''Neil'.
            int loadResult = user.Load(string.Format("kod='{0}'", EscapeFilterValue(loginService.CurrentUser.Login)));
            return user.magazyn.id;
        }

        private int GetDefaultDepartment()
        {
            dynamic user = xFactory.NewObject("BUzytkownik");
            int loadResult = user.Load(string.Format("kod='{0}'", EscapeFilterValue(loginService.CurrentUser.Login)));
            return user.dzial.id;
        }

        private int GetDefaultPaymentForm()
        {
            dynamic user = xFactory.NewObject("BUzytkownik");
            int loadResult = user.Load(string.Format("kod='{0}'", EscapeFilterValue(loginService.CurrentUser.Login)));
            return user.formaPl.id;
        }

        private int GetDefaultPaymentRegistry()
        {
            dynamic user = xFactory.NewObject("BUzytkownik");
            int loadResult = user.Load(string.Format("kod='{0}'", EscapeFilterValue(loginService.CurrentUser.Login)));
            return user.rejestr.id;
        }

        private static string EscapeFilterValue(string value)
        {
            // Doubling each single quote keeps the value inside the quoted literal, and a null
            // login stays null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
