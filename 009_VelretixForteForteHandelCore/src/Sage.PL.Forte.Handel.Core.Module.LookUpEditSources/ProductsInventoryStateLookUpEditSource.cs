/*
 * Supplies DevExpress server-mode lookup data of products with inventory state, read through a
 * dynamic data repository and shaped by dependency properties. Register, logon and logoff follow
 * the same session pattern as ProductKindsLookUpEditSource, here binding QueryableSourceProperty
 * to Products. Changing InventoryId, ShowProductsWithEmptyState or IgnoreServices makes the
 * binding read Products again, which reinitializes the repository with fresh parameters and
 * returns a new query. SearchProductsWithFirstLetter is not a query condition; it is loaded from
 * settings at logon.
 */
using System;
using System.Data.Entity.Core.Objects;
using System.Linq;
using DevExpress.Xpf.Core.ServerMode;
using Sage.PL.App.Interfaces.DynamicDataAccess;
using Sage.PL.Common.Application;
using Sage.PL.Common.Interfaces;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.Core.Interfaces.DTO.Products;
using Sage.PL.Users.Interfaces.Services;
using System.Windows;
using System.Windows.Data;

namespace Sage.PL.Forte.Handel.Core.Module.LookUpEditSources
{
    public class ProductsInventoryStateLookUpEditSource : EntityServerModeDataSource
    {
        readonly Lazy<ILoginService> loginService;
        readonly Lazy<ISettingsRepository> settingsRepository;

        readonly Lazy<IDynamicDataRepository> dynamicDataRepository;
        WorkingContext wc;

        /// <summary>
        /// Name and schema of the dynamic data source handed to the repository on each read of
        /// Products.
        /// </summary>
        const string DataSourceName = "ft_ProductsShortInventoryState";
        const string DataSourceSchema = "HM";

        /// <summary>
        /// The default 0 means no inventory filter, because Products sends null for any value of 0
        /// or less.
        /// </summary>
        public static readonly DependencyProperty InventoryIdProperty =
            DependencyProperty.Register("InventoryId", typeof(int), typeof(ProductsInventoryStateLookUpEditSource), new PropertyMetadata(0, OnQueryConditionsChanged));

        public int InventoryId
        {
            get { return (int)GetValue(InventoryIdProperty); }
            set { SetValue(InventoryIdProperty, value); }
        }

        /// <summary>
        /// Sent as showEmptyState, 1 or 0; a change refreshes the query.
        /// </summary>
        public static readonly DependencyProperty ShowProductsWithEmptyStateProperty =
            DependencyProperty.Register("ShowProductsWithEmptyState", typeof(bool), typeof(ProductsInventoryStateLookUpEditSource), new PropertyMetadata(false, OnQueryConditionsChanged));

        public bool ShowProductsWithEmptyState
        {
            get { return (bool)GetValue(ShowProductsWithEmptyStateProperty); }
            set { SetValue(ShowProductsWithEmptyStateProperty, value); }
        }


        /// <summary>
        /// Has no change callback, so setting it leaves the current query alone; the logon path
        /// sets it from settings.
        /// </summary>
        public static readonly DependencyProperty SearchProductsWithFirstLetterProperty =
            DependencyProperty.Register("SearchProductsWithFirstLetter", typeof(bool), typeof(ProductsInventoryStateLookUpEditSource), new PropertyMetadata(false));

        public bool SearchProductsWithFirstLetter
        {
            get { return (bool)GetValue(SearchProductsWithFirstLetterProperty); }
            set { SetValue(SearchProductsWithFirstLetterProperty, value); }
        }

        public static readonly DependencyProperty IgnoreServicesProperty =
            DependencyProperty.Register("IgnoreServices", typeof(bool), typeof(ProductsInventoryStateLookUpEditSource), new PropertyMetadata(false, OnQueryConditionsChanged));

        public bool IgnoreServices
        {
            get { return (bool)GetValue(IgnoreServicesProperty); }
            set { SetValue(IgnoreServicesProperty, value); }
        }

        /// <summary>
        /// Shared change callback: UpdateTarget makes the existing binding read Products again, so
        /// the source gets a query built from the new values. Before logon or after logoff there is
        /// no binding expression and nothing happens.
        /// </summary>
        static void OnQueryConditionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var source = d as ProductsInventoryStateLookUpEditSource;
            if (source != null)
            {
                var bindingExpression = source.GetBindingExpression(EntityServerModeDataSource.QueryableSourceProperty);
                bindingExpression?.UpdateTarget();
            }
        }

        public ProductsInventoryStateLookUpEditSource(Lazy<ILoginService> loginService, Lazy<ISettingsRepository> settingsRepository, Lazy<IDynamicDataRepository> dynamicDataRepository)
        {
            this.loginService = loginService;
            this.settingsRepository = settingsRepository;
            this.dynamicDataRepository = dynamicDataRepository;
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
            Binding binding = new Binding("Products") { Source = this };
            Application.Current.Dispatcher.Invoke(() => this.SetBinding(EntityServerModeDataSource.QueryableSourceProperty, binding));
            SetSearchProductsWithFirstLetter();
        }

        /// <summary>
        /// Parses the ProductFilterCondition setting as a FilterCondition name and sets the flag
        /// true only for FirstLetter. A null or empty value leaves the flag unchanged, and a value
        /// that is not an enum name makes Enum.Parse throw.
        /// </summary>
        private void SetSearchProductsWithFirstLetter()
        {
            settingsRepository.Value.ReadSettings("ProductFilterCondition", out string connectionString);
            if (!string.IsNullOrEmpty(connectionString))
            {
                var filterCondition = (FilterCondition)Enum.Parse(typeof(FilterCondition), connectionString);
                if (filterCondition == FilterCondition.FirstLetter)
                    SearchProductsWithFirstLetter = true;
                else
                    SearchProductsWithFirstLetter = false;
            }
        }

        /// <summary>
        /// Every read reinitializes the shared dynamic repository with the current property values
        /// and returns a new non-generic query; the column description list passed is empty.
        /// </summary>
        public IQueryable Products
        {
            get
            {
                var tytuleColumnsDef = Array.Empty<ColumnDescriptionDTO>();

                // Example: with InventoryId 0 and both flags false, the parameters are inventoryId
                // null, showEmptyState 0 and ignoreServices 0. userId comes from CurrentUser, so a
                // user must be logged on.
                var parameters = new ObjectParameter[]
                {
                    new ObjectParameter("userId", loginService.Value.CurrentUser.Id),
                    new ObjectParameter("inventoryId", typeof(int?)){ Value = InventoryId > 0 ? InventoryId : (int?)null },
                    new ObjectParameter("showEmptyState", ShowProductsWithEmptyState ? 1 : 0),
                    new ObjectParameter("ignoreServices", IgnoreServices ? 1 : 0),
                    new ObjectParameter("defaultTiterOfQuantity", (int)TitersOfQuantity.SaleQuantity)
                };

                dynamicDataRepository.Value.Initialize(DataSourceName, DataSourceSchema, parameters, tytuleColumnsDef, typeof(ProductsShortEx));

                return dynamicDataRepository.Value.GetDataQueryable();
            }
        }

        /// <summary>
        /// Row type passed to Initialize for the query results; it adds CurrentUnit and four amount
        /// properties to ProductsShort.
        /// </summary>
        public class ProductsShortEx : ProductsShort
        {
            public string CurrentUnit { get; set; }
            public double AmountInStore { get; set; }
            public double AmountToSale { get; set; }
            public double AmountInStoreInCurrentUnit { get; set; }
            public double AmountToSaleInCurrentUnit { get; set; }
        }
    }
}
