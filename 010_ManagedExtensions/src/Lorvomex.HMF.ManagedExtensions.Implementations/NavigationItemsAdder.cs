/*
 * Registers the main window's native commands as navigation entries, each with a group
 * ("Dokumenty", "Zamówienia", "Kartoteki" or none), an order value and a visibility predicate.
 * InsertCommands builds the items through the native command creator and adds them to the
 * registry. The predicates read the company state provider, the BI function checker and the
 * card-index view selector. They also resolve two feature switches from the Unity container on
 * first use and cache them in fields that all predicates share. The constructor subscribes to
 * company state changes and refreshes the navigation registry on each change.
 */
namespace Lorvomex.HMF.ManagedExtensions.Implementations
{
    using System;
    using Microsoft.Practices.Unity; 
    using Sage.PL.Forte.HM.Module;
    using Sage.PL.Handel.Interfaces.Providers;
    using Sage.PL.Navigation.Interfaces;
    using Sage.PL.Navigation.Services;
    using Lorvomex.HMF.ManagedExtensions.Interfaces;
    using Sage.PL.Common.Interfaces.CardIndex;

    public class NavigationItemsAdder : INavigationItemsAdder
    {
        /// <summary>
        /// Used only to resolve the feature switches and the licence properties on demand, not in
        /// the constructor.
        /// </summary>
        IUnityContainer _container;
        ICompanyStateProvider _companyStateProvider;
        INavigationRegistry _navigationRegistry;
        INativeCommandNavigationItemsCreator _nativeCommandNavigationItemsCreator;
        IFunctionActivationChecker _functionActivationChecker;
        ICardIndexViewSelector _viewSelector;

        #region Variables

        /// <summary>
        /// Null until the first predicate that needs it resolves it from the container. After that,
        /// every predicate reuses the stored instance.
        /// </summary>
        private ICardIndexFeaturesSwitch _cardIndexFeaturesSwitch;
        /// <summary>
        /// Cached the same way. The own-orders predicates resolve both switches again when either
        /// field is still null. The production-orders predicate resolves only this one.
        /// </summary>
        private IHMFCardIndexFeaturesSwitch _cardHMFIndexFeaturesSwitch;

        #endregion
        /// <summary>
        /// The item is null when the creator finds no main window handle, and it is passed to the
        /// registry unchanged. A null group registers the item without a group name.
        /// </summary>
        private void InsertCommand(CommandId commandId, string text, string group, Func<bool> isVisible, double order = 1000)
        {
            var item = this._nativeCommandNavigationItemsCreator.CreateForMainWindow((uint)commandId, text, isVisible, order);
            this._navigationRegistry.AddNavigationItem(item, group);
        }

        /// <summary>
        /// Same as InsertCommand, but the item also carries the "(klasyczny)" title and the
        /// showOldTitle predicate alongside the normal visibility predicate.
        /// </summary>
        private void InsertCommandExtended(CommandId commandId, string text, string oldText, string group, Func<bool> showOldTitle, Func<bool> isVisible, double order = 1000)
        {
            var item = this._nativeCommandNavigationItemsCreator.CreateForMainWindowExtended((uint)commandId, text, oldText, showOldTitle, isVisible, order);
            this._navigationRegistry.AddNavigationItem(item, group);
        }

        /// <summary>
        /// Order values are set per group. In "Dokumenty" they are 10, 20, 30 and 45; in
        /// "Zamówienia" 10 and 20; in "Kartoteki" 10 to 40. The ungrouped entries use 1000
        /// ("Otwórz", by default) and 10001 to 10003.
        /// </summary>
        public void InsertCommands()
        {
            // "Otwórz" has no group and is visible only while no company is open. The other
            // predicates require an open company, except the old-title flags.
            this.InsertCommand(CommandId.ID_FIRMA_OPEN, "Otwórz", null, new Func<bool>(visibleOnFirmClosed));
            this.InsertCommandExtended(CommandId.IDB_HX_TREE, "Sprzedaż", "Sprzedaż (klasyczny)", "Dokumenty", CanShowOldTitleForSaleDocuments, CanOpenSaleDocuments, 10);
            this.InsertCommandExtended(CommandId.ID_MAIN_MG, "Magazyn", "Magazyn (klasyczny)", "Dokumenty", CanShowOldTitleForInventoryDocuments, CanOpenInventoryDocuments, 20);
            this.InsertCommandExtended(CommandId.IDB_TOOLSIKI, "Zakup", "Zakup (klasyczny)", "Dokumenty", CanShowOldTitleForPurchase, CanOpenPurchaseDocuments, 30);
            this.InsertCommandExtended(CommandId.ID_MAIN_PN, "Płatności", "Płatności (klasyczny)", "Dokumenty", CanShowOldTitlePayments, CanOpenPayments, 45);
            this.InsertCommandExtended(CommandId.ID_MAIN_ZO, "Zamówienia obce", "Zamówienia obce (klasyczny)", "Zamówienia", CanShowOldTitleForForeignOrders, CanOpenForeignOrders, 10);
            this.InsertCommandExtended(CommandId.ID_MAIN_ZW, "Zamówienia własne", "Zamówienia własne (klasyczny)", "Zamówienia", CanShowOldTitleForOwnOrders, CanOpenOwnOrders, 20);
            this.InsertCommandExtended(CommandId.IDB_KALKX, "Kontrahenci", "Kontrahenci (klasyczny)", "Kartoteki", CanShowOldTitleForContractors, CanOpenContractors, 10);
            this.InsertCommandExtended(CommandId.ID_MAIN_TW, "Towary", "Towary (klasyczny)", "Kartoteki", CanShowOldTitleForProducts, CanOpenProducts, 20);
            this.InsertCommand(CommandId.ID_MAIN_PRACOWNICY, "Pracownicy", "Kartoteki", new Func<bool>(visibleOnFirmOpened), 30);
            this.InsertCommand(CommandId.ID_MAIN_URZEDY, "Urzędy", "Kartoteki", new Func<bool>(visibleOnFirmOpened), 40);
            // Visibility here depends on the production orders feature switch rather than on a
            // card-index view.
            this.InsertCommand(CommandId.ID_MAIN_ZL, "Zlecenia", null, CanShowOrdersFromProd, 10001);
            this.InsertCommand(CommandId.ID_MAIN_US, "Ustawienia", null, new Func<bool>(visibleOnFirmOpened), 10002);
            this.InsertCommand(CommandId.ID_MAIN_BI_MSG, "Kokpit BI", null, new Func<bool>(visibleOnFirmOpenedAndBIFunctionActive), 10003);
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the "ALL_BI" activation check runs only once a company
        /// is open, with SqlServerType.Any passed to the company check.
        /// </summary>
        private bool visibleOnFirmOpenedAndBIFunctionActive()
        { 
            return _companyStateProvider.IsCompanyOpened(SqlServerType.Any) && _functionActivationChecker.IsFunctionActive("ALL_BI");
        }

        private bool visibleOnFirmOpened()
        {
            return _companyStateProvider.IsCompanyOpened();
        }

        /// <summary>
        /// The exact inverse of visibleOnFirmOpened, so "Otwórz" disappears once any company is
        /// open.
        /// </summary>
        private bool visibleOnFirmClosed()
        {
            return !visibleOnFirmOpened();
        }

        #region Methods, check's if new view is active

        /// <summary>
        /// All CanOpen* predicates follow one pattern. Visibility comes from the view selector only
        /// when the new card-index forms are available; otherwise it counts as Visible. The entry
        /// shows only when a company is open and visibility is anything but OldButRecommended.
        /// Example: new forms available and the selector returns OldButRecommended, so the result
        /// is false and the entry is hidden. Example: new forms unavailable, so visibility is
        /// Visible and the result is true whenever a company is open.
        /// </summary>
        private bool CanOpenSaleDocuments()
        {
            // The initial Hidden is never used, because one of the two branches below always
            // overwrites it.
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            // Resolved once here; each other predicate repeats the same null check before reading
            // the switch.
            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Sprzedaż");
            else
                isVisible = CardIndexViewVisibility.Visible;

            if (visibleOnFirmOpened())
            {
                if (isVisible != CardIndexViewVisibility.OldButRecommended)
                    return true;
                else
                    return false;
            }

            return false;
        }

        /// <summary>
        /// All CanShowOldTitle* predicates return true only when the selector returns
        /// NewButRecommended, and they ignore company state. Without the new forms the value is
        /// Visible, so they return false. Example: NewButRecommended with a company open makes both
        /// CanOpenSaleDocuments and this method true. The item is then visible with its old-title
        /// predicate satisfied.
        /// </summary>
        private bool CanShowOldTitleForSaleDocuments()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Sprzedaż");
            else
                isVisible = CardIndexViewVisibility.Visible;
            if(isVisible == CardIndexViewVisibility.NewButRecommended)
               return true;

            return false;
        }

        /// <summary>
        /// Same rule as CanOpenSaleDocuments, applied to the "Magazyn" view name.
        /// </summary>
        private bool CanOpenInventoryDocuments()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Magazyn");
            else
                isVisible = CardIndexViewVisibility.Visible;

            if (visibleOnFirmOpened())
            {
                if (isVisible != CardIndexViewVisibility.OldButRecommended)
                    return true;
                else
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Same rule as CanShowOldTitleForSaleDocuments, for the "Magazyn" view.
        /// </summary>
        private bool CanShowOldTitleForInventoryDocuments()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Magazyn");
            else
                isVisible = CardIndexViewVisibility.Visible;
            if (isVisible == CardIndexViewVisibility.NewButRecommended)
                return true;

            return false;
        }

        /// <summary>
        /// Same rule as CanOpenSaleDocuments, for the "Zakup" view.
        /// </summary>
        private bool CanOpenPurchaseDocuments()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Zakup");
            else
                isVisible = CardIndexViewVisibility.Visible;

            if (visibleOnFirmOpened())
            {
                if (isVisible != CardIndexViewVisibility.OldButRecommended)
                    return true;
                else
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Same rule as CanOpenSaleDocuments, for the "Zamówienia obce" view.
        /// </summary>
        private bool CanOpenForeignOrders()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Zamówienia obce");
            else
                isVisible = CardIndexViewVisibility.Visible;

            if (visibleOnFirmOpened())
            {
                if (isVisible != CardIndexViewVisibility.OldButRecommended)
                    return true;
                else
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Same rule as CanShowOldTitleForSaleDocuments, for the "Zamówienia obce" view.
        /// </summary>
        private bool CanShowOldTitleForForeignOrders()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Zamówienia obce");
            else
                isVisible = CardIndexViewVisibility.Visible;
            if (isVisible == CardIndexViewVisibility.NewButRecommended)
                return true;

            return false;
        }

        /// <summary>
        /// Unlike the other old-title checks, this one is gated on IsOwnOrdersFuncAvailable. When
        /// that is false it returns false without consulting the selector.
        /// </summary>
        private bool CanShowOldTitleForOwnOrders()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;
            // If either field is null, both are resolved again, which replaces an already cached
            // _cardIndexFeaturesSwitch with a newly resolved one.
            if (this._cardIndexFeaturesSwitch == null || this._cardHMFIndexFeaturesSwitch == null)
            {
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();
                this._cardHMFIndexFeaturesSwitch = this._container.Resolve<IHMFCardIndexFeaturesSwitch>();
            }


            if (this._cardHMFIndexFeaturesSwitch.IsOwnOrdersFuncAvailable)
            {
                if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                    isVisible = this._viewSelector.GetViewVisibility("Zamówienia własne");
                else
                    isVisible = CardIndexViewVisibility.Visible;
                if (isVisible == CardIndexViewVisibility.NewButRecommended)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same rule as CanShowOldTitleForSaleDocuments, for the "Zakup" view.
        /// </summary>
        private bool CanShowOldTitleForPurchase()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Zakup");
            else
                isVisible = CardIndexViewVisibility.Visible;
            if (isVisible == CardIndexViewVisibility.NewButRecommended)
                return true;

            return false;
        }

        /// <summary>
        /// Requires three conditions: the own-orders function is available, a company is open, and
        /// visibility is not OldButRecommended. Any one failing gives false.
        /// </summary>
        private bool CanOpenOwnOrders()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;
            if (this._cardIndexFeaturesSwitch == null || this._cardHMFIndexFeaturesSwitch == null)
            {
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();
                this._cardHMFIndexFeaturesSwitch = this._container.Resolve<IHMFCardIndexFeaturesSwitch>();
            }


            if (this._cardHMFIndexFeaturesSwitch.IsOwnOrdersFuncAvailable)
            {
                if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                    isVisible = this._viewSelector.GetViewVisibility("Zamówienia własne");
                else
                    isVisible = CardIndexViewVisibility.Visible;

                if (visibleOnFirmOpened())
                {
                    if (isVisible != CardIndexViewVisibility.OldButRecommended)
                        return true;
                    else
                        return false;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Same rule as CanOpenSaleDocuments, for the "Kontrahenci" view.
        /// </summary>
        private bool CanOpenContractors()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Kontrahenci");
            else
                isVisible = CardIndexViewVisibility.Visible;

            if (visibleOnFirmOpened())
            {
                if (isVisible != CardIndexViewVisibility.OldButRecommended)
                    return true;
                else
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Same rule as CanShowOldTitleForSaleDocuments, for the "Kontrahenci" view.
        /// </summary>
        private bool CanShowOldTitleForContractors()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Kontrahenci");
            else
                isVisible = CardIndexViewVisibility.Visible;
            if (isVisible == CardIndexViewVisibility.NewButRecommended)
                return true;

            return false;
        }

        /// <summary>
        /// Same rule as CanOpenSaleDocuments, for the "Towary" view.
        /// </summary>
        private bool CanOpenProducts()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Towary");
            else
                isVisible = CardIndexViewVisibility.Visible;

            if (visibleOnFirmOpened())
            {
                if (isVisible != CardIndexViewVisibility.OldButRecommended)
                    return true;
                else
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Same rule as CanShowOldTitleForSaleDocuments, for the "Towary" view.
        /// </summary>
        private bool CanShowOldTitleForProducts()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Towary");
            else
                isVisible = CardIndexViewVisibility.Visible;
            if (isVisible == CardIndexViewVisibility.NewButRecommended)
                return true;

            return false;
        }

        /// <summary>
        /// Compares the licence code string with the enum name "Advanced". Any other code gives
        /// Basic. The licence properties are resolved from the container on every call, not cached.
        /// </summary>
        private ModuleProductLine GetProductLineVersion()
        {
            bool isProFunc = _container.Resolve<IModuleLicenceProperties>().ModuleLicenceCode == ModuleProductLine.Advanced.ToString();
            if (!isProFunc)
                return ModuleProductLine.Basic;
            return ModuleProductLine.Advanced;
        }

        /// <summary>
        /// Company state is checked first, so the HMF switch is never resolved while no company is
        /// open.
        /// </summary>
        private bool CanShowOrdersFromProd()
        {
            if (!visibleOnFirmOpened())
                return false;
            if (this._cardHMFIndexFeaturesSwitch == null)
                this._cardHMFIndexFeaturesSwitch = this._container.Resolve<IHMFCardIndexFeaturesSwitch>();

            return this._cardHMFIndexFeaturesSwitch.IsOrdersFuncAvailable;
        }

        /// <summary>
        /// Same rule as CanOpenSaleDocuments, for the "Płatności" view.
        /// </summary>
        private bool CanOpenPayments()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Płatności");
            else
                isVisible = CardIndexViewVisibility.Visible;

            if (visibleOnFirmOpened())
            {
                if (isVisible != CardIndexViewVisibility.OldButRecommended)
                    return true;
                else
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Same rule as CanShowOldTitleForSaleDocuments, for the "Płatności" view.
        /// </summary>
        private bool CanShowOldTitlePayments()
        {
            CardIndexViewVisibility isVisible = CardIndexViewVisibility.Hidden;

            if (this._cardIndexFeaturesSwitch == null)
                this._cardIndexFeaturesSwitch = this._container.Resolve<ICardIndexFeaturesSwitch>();

            if (this._cardIndexFeaturesSwitch.NewFormsCardIndexAvailable)
                isVisible = this._viewSelector.GetViewVisibility("Płatności");
            else
                isVisible = CardIndexViewVisibility.Visible;
            if (isVisible == CardIndexViewVisibility.NewButRecommended)
                return true;

            return false;
        }

        #endregion

        public NavigationItemsAdder(
            IUnityContainer container, 
            ICompanyStateProvider companyStateProvider,
            INavigationRegistry navigationRegistry,
            INativeCommandNavigationItemsCreator nativeCommandNavigationItemsCreator,
            IFunctionActivationChecker functionActivationChecker,
            ICardIndexViewSelector viewSelector)
        {
            _container = container;
            _companyStateProvider = companyStateProvider;
            _navigationRegistry = navigationRegistry;
            _nativeCommandNavigationItemsCreator = nativeCommandNavigationItemsCreator;
            _functionActivationChecker = functionActivationChecker;
            this._viewSelector = viewSelector;

            // The handler ignores both event arguments; every company state change triggers a full
            // navigation refresh.
            _companyStateProvider.CompanyStateChanged += (hasCompany, sqlType) =>
            {
                _navigationRegistry.RefreshNavigation();
            };
        }
    }
}
