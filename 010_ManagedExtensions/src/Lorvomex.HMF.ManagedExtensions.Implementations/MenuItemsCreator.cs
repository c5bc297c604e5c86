/*
 * Builds main-menu items whose visibility follows company state, licence features and card index
 * settings. Every overload ends in Track, which sets the initial visibility and subscribes to the
 * company state event so the item's condition is checked again on each change. Native command
 * items also get a NativeWindowCommand aimed at the main window handle, handed with the shell
 * navigator and command sender to a NativeCommandItem.
 */
namespace Lorvomex.HMF.ManagedExtensions.Implementations
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Sage.PL.App.Interfaces;
    using Sage.PL.App.Interfaces.Navigation;
    using Sage.PL.Common.Interfaces.CardIndex;
    using Lorvomex.HMF.ManagedExtensions.Interfaces;

    /// <summary>
    /// Tworzy pozycje menu głównego; pozycja poleceń HMF wysyła polecenie do głównego okna.
    /// Widoczność pozycji zależy od stanu firmy, rodzaju serwera SQL, licencji i kartotek.
    /// </summary>
    public class MenuItemsCreator : IMenuItemsCreator
    {
        private readonly IShellNavigator _shellNavigator;
        private readonly INativeCommandSender _commandSender;
        private readonly IMainWindowHandleProvider _mainWindowProvider;
        private readonly ICompanyStateProvider _companyStateProvider;
        private readonly IFunctionActivationChecker _functionActivationChecker;
        private readonly ICardIndexFeaturesSwitch _cardIndexFeaturesSwitch;

        public MenuItemsCreator(IShellNavigator shellNavigator, INativeCommandSender commandSender, IMainWindowHandleProvider mainWindowProvider,
            ICompanyStateProvider companyStateProvider, IFunctionActivationChecker functionActivationChecker, ICardIndexFeaturesSwitch cardIndexFeaturesSwitch)
        {
            _shellNavigator = shellNavigator;
            _commandSender = commandSender;
            _mainWindowProvider = mainWindowProvider;
            _companyStateProvider = companyStateProvider;
            _functionActivationChecker = functionActivationChecker;
            _cardIndexFeaturesSwitch = cardIndexFeaturesSwitch;
        }

        public MenuItem CreateMenuItem(string header, MenuItemVisibilityCondition visibilityCondition = MenuItemVisibilityCondition.Always)
        {
            return Track(new MenuItem() { Header = header }, visibilityCondition);
        }

        /// <summary>
        /// The shorter overloads pass null for description and gesture text, so those items get no
        /// tooltip and no gesture text.
        /// </summary>
        public MenuItem CreateNativeCommandMenuItem(string header, uint commandId, MenuItemVisibilityCondition visibilityCondition = MenuItemVisibilityCondition.Always)
        {
            return CreateNativeCommandMenuItem(header, null, null, commandId, visibilityCondition);
        }

        public MenuItem CreateNativeCommandMenuItem(string header, string description, uint commandId, MenuItemVisibilityCondition visibilityCondition = MenuItemVisibilityCondition.Always)
        {
            return CreateNativeCommandMenuItem(header, description, null, commandId, visibilityCondition);
        }

        public MenuItem CreateNativeCommandMenuItem(string header, string description, string inputGestureText, uint commandId, MenuItemVisibilityCondition visibilityCondition = MenuItemVisibilityCondition.Always)
        {
            // The main window handle is read once, here; the command keeps that handle for the
            // life of the item.
            var command = new NativeWindowCommand(_mainWindowProvider.GetMainWindowHandle(), commandId);
            var item = new NativeCommandItem(_shellNavigator, _commandSender, header, command)
            {
                Header = header,
                ToolTip = description,
                InputGestureText = inputGestureText
            };
            return Track(item, visibilityCondition);
        }

        /// <summary>
        /// Behaves exactly like the full overload with the same arguments, to which it only
        /// forwards them.
        /// </summary>
        public MenuItem CreateNativeCommandMenuItemExtended(string header, string description, string inputGestureText, uint commandId, MenuItemVisibilityCondition visibilityCondition = MenuItemVisibilityCondition.Always)
        {
            return CreateNativeCommandMenuItem(header, description, inputGestureText, commandId, visibilityCondition);
        }

        private MenuItem Track(MenuItem item, MenuItemVisibilityCondition visibilityCondition)
        {
            item.Visibility = IsVisible(visibilityCondition) ? Visibility.Visible : Visibility.Collapsed;
            // Each tracked item adds its own handler, which ignores the event arguments and asks
            // the providers again through IsVisible. Visibility therefore changes only when the
            // company state event fires; a licence or card index setting that changes on its own
            // is not reflected until that event comes.
            _companyStateProvider.CompanyStateChanged += (hasCompany, sqlType) =>
                item.Visibility = IsVisible(visibilityCondition) ? Visibility.Visible : Visibility.Collapsed;
            return item;
        }

        /// <summary>
        /// Maps a condition to a yes or no taken from the company state provider, the licence
        /// checker and the card index switch; Always, and any value without its own case, counts as
        /// visible.
        /// </summary>
        private bool IsVisible(MenuItemVisibilityCondition condition)
        {
            switch (condition)
            {
                case MenuItemVisibilityCondition.WhenCompanyOpened:
                    return _companyStateProvider.IsCompanyOpened();
                case MenuItemVisibilityCondition.WhenCompanyOpened_HighEndSQL:
                    return _companyStateProvider.IsCompanyOpened(SqlServerType.HighEnd);
                case MenuItemVisibilityCondition.WhenCompanyOpened_SQL:
                    return _companyStateProvider.IsCompanyOpened(SqlServerType.Any);
                case MenuItemVisibilityCondition.WhenCompanyOpened_BI:
                    // BI items need an open company on any SQL server type and the ALL_BI licence
                    // feature; when the company check fails, the licence is not queried.
                    return _companyStateProvider.IsCompanyOpened(SqlServerType.Any) && _functionActivationChecker.IsFunctionActive("ALL_BI");
                case MenuItemVisibilityCondition.WhenCompanyOpened_SmartBI:
                    return _companyStateProvider.IsCompanyOpened(SqlServerType.Any) && _functionActivationChecker.IsFunctionActive("SMART_BI");
                case MenuItemVisibilityCondition.WhenCompanyOpenedAsSystemAdministrator:
                    // Shown for an open company that is not in migration. The migration variant
                    // below ignores whether a company is open and shows during migration or after
                    // a migration error, so for a company in migration the two are exclusive.
                    return _companyStateProvider.IsCompanyOpened() && !_companyStateProvider.IsCompanyMigration(SqlServerType.Any);
                case MenuItemVisibilityCondition.WhenCompanyOpenedAsSystemAdministratorMigration:
                    return _companyStateProvider.IsCompanyMigration(SqlServerType.Any) || _companyStateProvider.IsMigrationError(SqlServerType.Any);
                case MenuItemVisibilityCondition.WhenCompanyClosed:
                    return !_companyStateProvider.IsCompanyOpened();
                case MenuItemVisibilityCondition.NewCardIndex:
                    // NewCardIndex and OldCardIndex split open companies by
                    // NewFormsCardIndexAvailable, so one of them shows while a company is open and
                    // neither shows when it is closed.
                    return _companyStateProvider.IsCompanyOpened() && _cardIndexFeaturesSwitch.NewFormsCardIndexAvailable;
                case MenuItemVisibilityCondition.OldCardIndex:
                    return _companyStateProvider.IsCompanyOpened() && !_cardIndexFeaturesSwitch.NewFormsCardIndexAvailable;
                default:
                    return true;
            }
        }
    }
}
