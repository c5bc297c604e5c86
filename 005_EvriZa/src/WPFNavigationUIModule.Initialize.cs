using Sage.PL.MFCApplication.ShellNavigator;
using Lorvomex.HMF.ManagedExtensions.Interfaces;

#region Module initialization
partial class WPFNavigationUIModule
{
    /// <summary>
    /// Podłącza obsługę tworzenia okien MDI
    /// </summary>
    public void Initialize()
    {
        _MDIChildCreationStateHandler = new MDIChildCreationStateHandler(_container);
    }

    /// <summary>
    /// Po załadowaniu wszystkich modułów wypełnia panel nawigacji i menu główne
    /// </summary>
    public void PostInitialize()
    {
        // This runs after every module has loaded, so both adders resolve from complete
        // registrations. Commands go into the panel before items go into the menu.
        _container.Resolve<INavigationItemsAdder>().InsertCommands();
        _container.Resolve<IMenuItemsAdder>().InsertMenuItems();
    }
}
#endregion
