/*
 * Builds the shell's main menu by registering top-level menus and their entries through a shell
 * navigator, using a creator service to build most entries with a visibility condition. The
 * licence code, read from the dependency container, selects between two product lines. That choice
 * adds or drops whole groups: a password item, backup items, the orders group and an
 * administration menu. InsertMenuItems must run when the licence properties can be resolved. It
 * registers every parent menu name before any entry that names it as its parent.
 */
using Microsoft.Practices.Unity;
using Sage.PL.Forte.HM.Module;
using Sage.PL.App.Interfaces;
using Lorvomex.HMF.ManagedExtensions.Interfaces;
using System.Windows;
using System.Windows.Controls;
using Sage.PL.Handel.Interfaces.Providers;

namespace Lorvomex.HMF.ManagedExtensions.Implementations
{
    /// <summary>
    /// Keeps no record of what it has added; every call to InsertMenuItems issues the full set of
    /// AddMenuItem calls again.
    /// </summary>
    public class MenuItemsAdder : IMenuItemsAdder
    {
        /// <summary>
        /// Receives every menu item. The first argument of AddMenuItem is the parent name, and an
        /// optional third argument names the new item so later calls can hang children under it.
        /// </summary>
        private readonly IShellNavigator _shellNavigator;
        /// <summary>
        /// Builds entries from a header, an optional description and shortcut text, a numeric
        /// command identifier and a visibility condition; separators are built from a header of
        /// "-".
        /// </summary>
        private readonly IMenuItemsCreator _menuItemsCreator;
        /// <summary>
        /// Used only to resolve the licence properties. That lookup repeats on each product-line
        /// check rather than happening once at construction.
        /// </summary>
        private readonly IUnityContainer _container;

        private IHMFCardIndexFeaturesSwitch _cardHMFIndexFeaturesSwitch;

        /// <summary>
        /// Stores the three dependencies as given and does no licence lookup, so the licence
        /// properties only need to be resolvable later, when the menu is built.
        /// </summary>
        public MenuItemsAdder(IShellNavigator shellNavigator, IMenuItemsCreator menuItemsCreator, IUnityContainer container)
        {
            _shellNavigator = shellNavigator;
            _menuItemsCreator = menuItemsCreator;
            _container = container;
        }

        /// <summary>
        /// Compares the licence code with the name of the Berg enum member as produced by ToString.
        /// The string match is ordinal and case-sensitive, and any other code, null included, falls
        /// through to Forte; for example a code of "berg" in lower case yields Forte.
        /// </summary>
        private ModuleProductLine GetProductLineVersion()
        {
            // Resolves from the container on each call, so each product-line check goes through
            // the container again.
            if(_container.Resolve<IModuleLicenceProperties>().ModuleLicenceCode == ModuleProductLine.Berg.ToString())
            {
                return ModuleProductLine.Berg;
            }
            else
            {
                return ModuleProductLine.Forte;
            }           
        }

        /// <summary>
        /// Returns true for every product line except Berg. Since GetProductLineVersion has only
        /// two outcomes, this is the opposite of the isBergProduct flag in InsertMenuItems,
        /// obtained by a separate container lookup.
        /// </summary>
        private bool CanShowOrdersFromProd()
        {
            if(GetProductLineVersion() == ModuleProductLine.Berg)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds top-level menus to "MenuRegion" and entries to named submenus in one fixed
        /// sequence. Within one parent the entries are added in the order written here, so moving a
        /// call changes the position at which it is added. The product line is read once up front
        /// and reused for most branches.
        /// </summary>
        public void InsertMenuItems()
        {
            // Reused for the password, backup and administration branches; the orders group
            // further down asks CanShowOrdersFromProd instead.
            bool isBergProduct = GetProductLineVersion().Equals(ModuleProductLine.Berg);

            #region Pomoc
            // Created directly rather than through the creator, so no visibility condition is set
            // on it, and given a decimal Tag like the Company, Window and eBOK menus. It is
            // registered first, while its entries are added near the end.
            _shellNavigator.AddMenuItem("MenuRegion",
                new MenuItem() { Header = "Pomo_c", Tag = 9m }, 
                "MenuHelp");
            #endregion Pomoc

            #region Firma
            // Registers the name "MenuCompany", which must exist before the entries below name it
            // as their parent.
            _shellNavigator.AddMenuItem("MenuRegion",
                new MenuItem() { Header = "_Firma", Tag = -2m }, 
                "MenuCompany");
            #endregion Firma

            // Uses the three-argument form: header, command identifier, visibility. This first
            // entry is conditioned on a closed company, the reverse of most of this menu.
            _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateNativeCommandMenuItem("_Otwórz...", 58001u, MenuItemVisibilityCondition.WhenCompanyClosed));
            _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateNativeCommandMenuItem("Zmi_eń użytkownika", "Zmiana aktualnego użytkownika programu", 32781u, MenuItemVisibilityCondition.WhenCompanyOpened));
            _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateNativeCommandMenuItem("Zmi_ana firmy", "Zmiana firmy", 32782u, MenuItemVisibilityCondition.WhenCompanyOpened));

            // Outside Berg the Company menu carries the password change. In Berg the
            // Administration menu added further down has its own password-change entry under a
            // different command identifier.
            if(!isBergProduct)
            {
                _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateNativeCommandMenuItem("_Zmiana hasła", 59303u, MenuItemVisibilityCondition.WhenCompanyOpened));
            }
            
            // Separators come from CreateMenuItem with "-" as header and take a visibility
            // condition like any entry; here they carry the same open-company condition as the
            // entries they sit between.
            _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.WhenCompanyOpened));
            _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateNativeCommandMenuItem("Ustawienia użytkownika", 62876u, MenuItemVisibilityCondition.WhenCompanyOpened));
            _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.WhenCompanyOpened));
            _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateNativeCommandMenuItem("I_mport danych...", 10012u, MenuItemVisibilityCondition.WhenCompanyOpened));
            _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateNativeCommandMenuItem("Import operacji bankowych...", 10025u, MenuItemVisibilityCondition.WhenCompanyOpened));
            // Adds a submenu entry named "MenuRepo" inside the Company menu. Its two children use
            // Always, while the parent itself is conditioned on an open company.
            _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateMenuItem("Odbierz z Repozytorium", MenuItemVisibilityCondition.WhenCompanyOpened), "MenuRepo");
            _shellNavigator.AddMenuItem("MenuRepo", _menuItemsCreator.CreateNativeCommandMenuItem("Dokumenty zakupu", 10034u, MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuRepo", _menuItemsCreator.CreateNativeCommandMenuItem("Zamówienia obce", 10035u, MenuItemVisibilityCondition.Always));


            // Berg only: a separator and three backup-related entries follow the repository
            // submenu. For Forte this block adds nothing, and the closing separator below follows
            // the repository entries directly.
            if(isBergProduct)
            {
                _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.WhenCompanyOpened));
                _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateNativeCommandMenuItem("Kopia bezpieczeństwa", "Kopia bezpieczeństwa", 32778u, MenuItemVisibilityCondition.WhenCompanyOpened));
                _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateNativeCommandMenuItem("Odtwarzanie danych", "Odtwarzanie danych", 32772u, MenuItemVisibilityCondition.WhenCompanyOpened));
                _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateNativeCommandMenuItem("Ustawienia kopii bezpieczeństwa", "Ustawienia kopii bezpieczeństwa", 32779u, MenuItemVisibilityCondition.WhenCompanyOpened));
            }

            
            // Uses Always, unlike the earlier separators, matching the final exit entry after it,
            // which is also Always.
            _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateNativeCommandMenuItem("K_oniec pracy z firmą", 58004u, MenuItemVisibilityCondition.WhenCompanyOpened));
            // Five-argument form: header, description, shortcut text, command identifier and
            // visibility. The shortcut is passed as plain text; how it is bound is left to the
            // creator.
            _shellNavigator.AddMenuItem("MenuCompany", _menuItemsCreator.CreateNativeCommandMenuItem("_Koniec", "Zakończenie pracy programu", "Alt+F4", 57665u, MenuItemVisibilityCondition.Always));

            #region Kartoteki
            // Built by the creator, so the whole Kartoteki menu takes the open-company condition.
            // The name "MenuFile" becomes the parent for the list entries below.
            _shellNavigator.AddMenuItem("MenuRegion", _menuItemsCreator.CreateMenuItem("Kartotek_i", MenuItemVisibilityCondition.WhenCompanyOpened),
                "MenuFile");
            #endregion Kartoteki

            // Most document lists come as a pair with the same meaning. One entry is NewCardIndex
            // with a Ctrl+Shift shortcut from CreateNativeCommandMenuItem; the other is
            // OldCardIndex with a Ctrl shortcut from CreateNativeCommandMenuItemExtended. The two
            // also differ in command identifier.
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("_Sprzedaż", "Kartoteka dokumentów sprzedaży", "Ctrl+Shift+1", 62863u, MenuItemVisibilityCondition.NewCardIndex));
            // Same header without the underscore accelerator, built by the Extended creator method
            // under the OldCardIndex condition.
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItemExtended("Sprzedaż", "Kartoteka dokumentów sprzedaży", "Ctrl+1", 10001u, MenuItemVisibilityCondition.OldCardIndex));


            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("_Magazyn", "Kartoteka dokumentów magazynowych", "Ctrl+Shift+2", 62864u, MenuItemVisibilityCondition.NewCardIndex));
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItemExtended("Magazyn", "Kartoteka dokumentów magazynowych", "Ctrl+2", 10002u, MenuItemVisibilityCondition.OldCardIndex));

            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Zak_up", "Kartoteka dokumentów zakupu", "Ctrl+Shift+3", 62865u, MenuItemVisibilityCondition.NewCardIndex));
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItemExtended("Zakup", "Kartoteka dokumentów zakupu", "Ctrl+3", 10003u, MenuItemVisibilityCondition.OldCardIndex));

            // Deliveries, like Reservations further down, gets only the NewCardIndex entry and has
            // no OldCardIndex counterpart.
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("_Dostawy", "Kartoteka dostaw", "Ctrl+Shift+D", 62870u, MenuItemVisibilityCondition.NewCardIndex));

            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Płatności", "Kartoteka płatności", "Ctrl+Shift+4", 62885u, MenuItemVisibilityCondition.NewCardIndex));
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItemExtended("Płatności", "Kartoteka płatności", "Ctrl+4", 10006u, MenuItemVisibilityCondition.OldCardIndex));

            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Rezer_wacje", "Kartoteka rezerwacji", "Ctrl+Shift+W", 62871u, MenuItemVisibilityCondition.NewCardIndex));



            // Shown under a migration-specific administrator condition rather than either
            // card-index condition.
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Błędne dokumenty z Lorvomex 2.0", "Dokumenty zmigrowane", 62900u, MenuItemVisibilityCondition.WhenCompanyOpenedAsSystemAdministratorMigration));


            // Uses Always although the surrounding lists mostly carry card-index conditions, so
            // the separator is added whichever pair member is in use.
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.Always));

            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Zamówienia o_bce", "Kartoteka zamówień obcych", "Ctrl+Shift+5", 62867u, MenuItemVisibilityCondition.NewCardIndex));
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItemExtended("Zamówienia obce", "Kartoteka zamówień obcych", "Ctrl+5", 10014u, MenuItemVisibilityCondition.OldCardIndex));

            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Zamówienia własn_e", "Kartoteka zamówień własnych", "Ctrl+Shift+6", 62866u, MenuItemVisibilityCondition.NewCardIndex));
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItemExtended("Zamówienia własne", "Kartoteka zamówień własnych", "Ctrl+6", 10015u, MenuItemVisibilityCondition.OldCardIndex));

            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.Always));

            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Towa_ry", "Kartoteka towarów", "Ctrl+Shift+7", 62868u, MenuItemVisibilityCondition.NewCardIndex));
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItemExtended("Towary", "Kartoteka towarów", "Ctrl+7", 10005u, MenuItemVisibilityCondition.OldCardIndex));

            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("_Kontrahenci", "Kartoteka kontrahentów", "Ctrl+Shift+8", 62869u, MenuItemVisibilityCondition.NewCardIndex));
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItemExtended("Kontrahenci", "Kartoteka kontrahentów", "Ctrl+8", 10004u, MenuItemVisibilityCondition.OldCardIndex));

            // From here the lists carry Always and a plain Ctrl shortcut, one creator call each,
            // with no new/old pair.
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Pracownicy", "Kartoteka pracowników", "Ctrl+9", 10010u, MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Urzędy", "Kartoteka urzędów", "Ctrl+0", 10011u, MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("_Osoby", 59306u, MenuItemVisibilityCondition.Always));

            
            // Opposite of the Berg flag. Forte gets the orders entry framed by two separators,
            // while Berg skips all three, so Osoby is followed directly by Raporty.
            if (CanShowOrdersFromProd())
            {
                _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.Always));

                _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Zlecenia", 10016u, MenuItemVisibilityCondition.Always));

                _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.Always));
            } 


            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Raporty", "Kartoteka raportów", "Ctrl+R", 10008u, MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Ustawienia", "Ustawienia programu", "Ctrl+U", 10007u, MenuItemVisibilityCondition.Always));


            
            // The separator shares the BI condition with the BI cockpit entry after it, so both
            // are governed by the same condition.
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.WhenCompanyOpened_BI));
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Kokpit BI", "Kokpit BI", "Ctrl+B", 10017u, MenuItemVisibilityCondition.WhenCompanyOpened_BI));

            #region BI
            // Top-level BI menu under the same BI condition as the cockpit entry; it is given the
            // name "MenuBI" and holds one entry.
            _shellNavigator.AddMenuItem("MenuRegion", _menuItemsCreator.CreateMenuItem("Zestawienia _BI", MenuItemVisibilityCondition.WhenCompanyOpened_BI),
                "MenuBI");
            #endregion BI
            _shellNavigator.AddMenuItem("MenuBI", _menuItemsCreator.CreateNativeCommandMenuItem("Odśwież listę zestawień", 10018u, MenuItemVisibilityCondition.WhenCompanyOpened_BI));

            #region SmartBI
            // Smart BI has its own condition, separate from BI. Its entries pass an empty
            // description through the four-argument overload, and its last entry is a separator
            // with nothing added after it here.
            _shellNavigator.AddMenuItem("MenuRegion", _menuItemsCreator.CreateMenuItem("_Smart BI", MenuItemVisibilityCondition.WhenCompanyOpened_SmartBI),
                "MenuSmartBI");
            #endregion SmartBI
            _shellNavigator.AddMenuItem("MenuSmartBI", _menuItemsCreator.CreateNativeCommandMenuItem("_Lista raportów", "", 10021u, MenuItemVisibilityCondition.WhenCompanyOpened_SmartBI));
            _shellNavigator.AddMenuItem("MenuSmartBI", _menuItemsCreator.CreateNativeCommandMenuItem("_Odśwież listę raportów", "", 10044u, MenuItemVisibilityCondition.WhenCompanyOpened_SmartBI));
            _shellNavigator.AddMenuItem("MenuSmartBI", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.WhenCompanyOpened_SmartBI));

            // Back in the list menu after the BI and Smart BI top-level menus. Each call names its
            // parent, so this interleaving does not change which menu an entry goes to.
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuFile", _menuItemsCreator.CreateNativeCommandMenuItem("Wykresy", "Kartoteka wykresów", "Ctrl+W", 10021u, MenuItemVisibilityCondition.Always));


            #region OknoMenu
            // Created directly with a decimal Tag, like Help and Company, so no visibility
            // condition comes from the creator.
            _shellNavigator.AddMenuItem("MenuRegion",
                new MenuItem() { Header = "O_kno", Tag = 8m },
                "MenuWindow");
            #endregion OknoMenu

            _shellNavigator.AddMenuItem("MenuWindow", _menuItemsCreator.CreateNativeCommandMenuItem("_Pasek narzędziowy", 32899u, MenuItemVisibilityCondition.Always));
            // The colour-scheme submenu is conditioned on a closed company, while its two children
            // use Always.
            _shellNavigator.AddMenuItem("MenuWindow", _menuItemsCreator.CreateMenuItem("_Schemat kolorów", MenuItemVisibilityCondition.WhenCompanyClosed), "MenuLook");
            _shellNavigator.AddMenuItem("MenuLook", _menuItemsCreator.CreateNativeCommandMenuItem("Sage Lorvomex", 58073u, MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuLook", _menuItemsCreator.CreateNativeCommandMenuItem("Kolory systemowe", 58076u, MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuWindow", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.WhenCompanyOpened));
            _shellNavigator.AddMenuItem("MenuWindow", _menuItemsCreator.CreateNativeCommandMenuItem("_Kaskada", "Ułóż wszystkie otwarte okna programu, tak aby były widoczne ich paski tytułu", 57650u, MenuItemVisibilityCondition.WhenCompanyOpened));
            _shellNavigator.AddMenuItem("MenuWindow", _menuItemsCreator.CreateNativeCommandMenuItem("_Uporządkuj ikony", "Uporządkuj ikony zminimalizowanych okien programu", 57649u, MenuItemVisibilityCondition.WhenCompanyOpened));
            _shellNavigator.AddMenuItem("MenuWindow", _menuItemsCreator.CreateNativeCommandMenuItem("_Zamknij wszystkie okna", "Zamknij wszystkie okna.", 57654u, MenuItemVisibilityCondition.WhenCompanyOpened));

            // Berg only: a whole top-level Administration menu, registered after Window. Forte
            // gets no such menu.
            if(isBergProduct)
            {
                #region AdministracjaMenu
                _shellNavigator.AddMenuItem("MenuRegion", _menuItemsCreator.CreateMenuItem("A_dministracja", MenuItemVisibilityCondition.WhenCompanyOpened),
                    "MenuAdministration");
                #endregion AdministracjaMenu

                _shellNavigator.AddMenuItem("MenuAdministration", _menuItemsCreator.CreateNativeCommandMenuItem("Użytkownicy", "Użytkownicy", 62883u, MenuItemVisibilityCondition.WhenCompanyOpened));
                _shellNavigator.AddMenuItem("MenuAdministration", _menuItemsCreator.CreateNativeCommandMenuItem("Nieudane próby logowania", "Nieudane próby logowania", 62877u, MenuItemVisibilityCondition.Always));
                _shellNavigator.AddMenuItem("MenuAdministration", _menuItemsCreator.CreateNativeCommandMenuItem("Zestawy praw", "Zestawy praw", 62878u, MenuItemVisibilityCondition.WhenCompanyOpened));
                _shellNavigator.AddMenuItem("MenuAdministration", _menuItemsCreator.CreateNativeCommandMenuItem("Polityka haseł", "Polityka haseł", 62879u, MenuItemVisibilityCondition.WhenCompanyOpened));
                _shellNavigator.AddMenuItem("MenuAdministration", _menuItemsCreator.CreateNativeCommandMenuItem("Zmiana hasła", "Zmiana hasła", 62880u, MenuItemVisibilityCondition.WhenCompanyOpened));
                _shellNavigator.AddMenuItem("MenuAdministration", _menuItemsCreator.CreateNativeCommandMenuItem("Widoczne moduły", "Widoczne moduły", 62881u, MenuItemVisibilityCondition.WhenCompanyOpened));
                _shellNavigator.AddMenuItem("MenuAdministration", _menuItemsCreator.CreateNativeCommandMenuItem("Licencje", "Licencje", 62882u, MenuItemVisibilityCondition.WhenCompanyOpened));

                // The advanced section is conditioned on a system administrator, and the separator
                // takes that condition too, so it follows the same rule as the entries below it.
                _shellNavigator.AddMenuItem("MenuAdministration", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.WhenCompanyOpenedAsSystemAdministrator));
                // Registers the submenu "MenuAdvancedDbManagement", which receives the next two
                // index commands as children.
                _shellNavigator.AddMenuItem("MenuAdministration", _menuItemsCreator.CreateMenuItem("Zaawansowane zarządzanie indeksami w bazie danych", MenuItemVisibilityCondition.WhenCompanyOpenedAsSystemAdministrator), "MenuAdvancedDbManagement");
                _shellNavigator.AddMenuItem("MenuAdvancedDbManagement", _menuItemsCreator.CreateNativeCommandMenuItem("Generuj domyślne wartości indeksów bazy danych", "Generuj domyślne wartości indeksów bazy danych", 62886u, MenuItemVisibilityCondition.WhenCompanyOpenedAsSystemAdministrator));
                _shellNavigator.AddMenuItem("MenuAdvancedDbManagement", _menuItemsCreator.CreateNativeCommandMenuItem("Wykonaj operację aktualizacji statystyk (update statistics)", "Wykonaj operację aktualizacji statystyk (update statistics)", 62887u, MenuItemVisibilityCondition.WhenCompanyOpenedAsSystemAdministrator));
                // These two rebuild commands are added to MenuAdministration itself, after the
                // advanced submenu entry, not inside that submenu.
                _shellNavigator.AddMenuItem("MenuAdministration", _menuItemsCreator.CreateNativeCommandMenuItem("Przebuduj indeksy bazy danych wartościami domyślnymi", "Przebuduj indeksy bazy danych wartościami domyślnymi", 62888u, MenuItemVisibilityCondition.WhenCompanyOpenedAsSystemAdministrator));
                _shellNavigator.AddMenuItem("MenuAdministration", _menuItemsCreator.CreateNativeCommandMenuItem("Przebuduj i nadpisz wszystkie indeksy bazy danych wartościami domyślnymi", "Przebuduj i nadpisz wszystkie indeksy bazy danych wartościami domyślnymi", 62889u, MenuItemVisibilityCondition.WhenCompanyOpenedAsSystemAdministrator));
            }

            #region POMOC
            // The Help entries are added here, long after the Help menu itself was registered at
            // the start of the method.
            _shellNavigator.AddMenuItem("MenuHelp", _menuItemsCreator.CreateNativeCommandMenuItem("Spis _treści", "Wyświetla spis treści", 57666u, MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuHelp", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuHelp", _menuItemsCreator.CreateNativeCommandMenuItem("Aktualności", 58021u, MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuHelp", _menuItemsCreator.CreateNativeCommandMenuItem("Dokumentacja", 58023u, MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuHelp", _menuItemsCreator.CreateNativeCommandMenuItem("Umowa licencyjna", 58025u, MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuHelp", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuHelp", _menuItemsCreator.CreateNativeCommandMenuItem("Zgłoszenie problemu", 58024u, MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuHelp", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.Always));
            // This entry and the separator after it need an open company; the other Help entries
            // use Always.
            _shellNavigator.AddMenuItem("MenuHelp", _menuItemsCreator.CreateNativeCommandMenuItem("Archiwum wiadomości Lorvomex", 58039u, MenuItemVisibilityCondition.WhenCompanyOpened));
            _shellNavigator.AddMenuItem("MenuHelp", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.WhenCompanyOpened));
            _shellNavigator.AddMenuItem("MenuHelp", _menuItemsCreator.CreateNativeCommandMenuItem("Załącznik nr 15 do VAT", "Załącznik nr 15 do VAT", 58055u, MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuHelp", _menuItemsCreator.CreateMenuItem("-", MenuItemVisibilityCondition.Always));
            _shellNavigator.AddMenuItem("MenuHelp", _menuItemsCreator.CreateNativeCommandMenuItem("_O programie...", "Wyświetla informacje o programie AMFM", 57664u, MenuItemVisibilityCondition.Always));
            #endregion POMOC

            #region eBOK
            // eBOK is added last, created directly with a decimal Tag, and gets a single entry.
            _shellNavigator.AddMenuItem("MenuRegion", new MenuItem() { Header = "eBOK", Tag = 10m }, "MenuEbok");
            _shellNavigator.AddMenuItem("MenuEbok", _menuItemsCreator.CreateNativeCommandMenuItem("Zaloguj się do eBOKa", 58100u, MenuItemVisibilityCondition.Always));
            #endregion eBOK
        }
    }
}
