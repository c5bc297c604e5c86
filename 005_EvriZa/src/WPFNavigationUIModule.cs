/*
 * Prism module that does all of its setup in the constructor. It registers itself with the modules
 * container, builds the WPF left navigation panel, menu bar and status bar from the Unity
 * container, and then maps many application service interfaces to implementations as
 * container-wide singletons. Because the panel, menu bar and status bar are built before those
 * mappings exist, anything their constructors resolve from the container cannot yet use the types
 * registered below. Disposal follows the standard Dispose(bool) pattern but releases nothing in
 * either branch.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Sage.PL.CMNLibs.Interfaces;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Handel.Dal.Repositories;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.MFCApplication.ShellNavigator;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.Users.DAL.Repositories;
using Sage.PL.Users.Interfaces.Repositories;
using Sage.PL.Users.Interfaces.Services;
using Lorvomex.HMF.ManagedExtensions.Application;
using Lorvomex.HMF.ManagedExtensions.Implementations;
using Lorvomex.HMF.ManagedExtensions.Interfaces;
using Lorvomex.HMF.ManagedExtensions.Services;
using System;
using System.Runtime.ExceptionServices;

#region Module registration class
/// <summary>
/// Modul do zainicjowania zależności w aplikacji FOR=TE
/// </summary>
partial class WPFNavigationUIModule : IModule, IPostInitializableModule, IDisposable
{
    /// <summary>
    /// <see cref="IUnityContainer"/> używane wewnątrz modułu
    /// </summary>
    private IUnityContainer _container;

    /// <summary>
    /// Panel do integracji z WPF we FT
    /// </summary>
    private WPFLeftNavigationPanel _panel;

    /// <summary>
    /// "MenuBar" do integracji z WPF we FT
    /// </summary>
    private WPFMenuBar _menuBar;

    /// <summary>
    /// "MenuBar" do integracji z WPF we FT
    /// </summary>
    private IMenuBarWrapper _menuBarWrapper;

    /// <summary>
    /// "StatusBar" do integracji z WPF we FT
    /// </summary>
    private WPFStatusBar _statusBar;

    /// <summary>
    /// The constructor assigns neither this handler nor the navigator below, so both are null right
    /// after construction.
    /// </summary>
    private MDIChildCreationStateHandler _MDIChildCreationStateHandler;

    private IHmfNavigator _hmfNavigator;

    ///<summary>
    ///  Konstruktor
    ///</summary> 
    public WPFNavigationUIModule(IUnityContainer container, IModulesContainer modulesContainer)
    {
        // Registration comes first, so the modules container already holds this instance even if a
        // later step in the constructor throws.
        modulesContainer.Register(this);

        _container = container;

        //Ustawianie paneli
        _panel = new WPFLeftNavigationPanel(container);

        //Ustawianie paska z menu
        _menuBar = new WPFMenuBar(container);

        //Ustawianie paska statusu
        _statusBar = new WPFStatusBar(container);

        //Rejestrowanie niezbędnych typów
        container.RegisterType(typeof(ICMNLibsRunParams), typeof(CMNLibsRunParams),
            new ContainerControlledLifetimeManager());
        // With ContainerControlledLifetimeManager the container builds one instance on the first
        // resolve and returns that same instance on every later resolve of the interface. A later
        // unnamed RegisterType for the same interface replaces this mapping.
        container.RegisterType(typeof(IPermissionsRepository), typeof(PermissionsRepository),
            new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(IOperationsRepository), typeof(OperationsRepository),
            new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(ILoginService), typeof(HMLoginService),
            new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(IPermissionsManager), typeof(Sage.PL.Users.ApplicationLayer.Services.PermissionsManager),
            new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(IOperationIdFromStringDecoder), typeof(Sage.PL.Users.ApplicationLayer.Interceptors.OperationIdFromStringDecoder),
            new ContainerControlledLifetimeManager());
        
        // Unity builds instances only when they are resolved, so the order of these RegisterType
        // calls does not decide what gets created; what matters is that every mapping exists
        // before its first resolve.
        container.RegisterType(typeof(IMdiWpfViewsManager), typeof(MdiWpfViewsManager),
            new ContainerControlledLifetimeManager());

        container.RegisterType(typeof(IAppNavigator), typeof(MfcMdiAppNavigator),
            new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(IViewOpener), typeof(WPFViewOpenerAdapter),
            new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(INativeCommandNavigationItemsCreator),
            typeof(NativeCommandNavigationItemsCreator), new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(INativeCommandSender), typeof(NativeCommandSender), new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(IFunctionActivationChecker), typeof(FunctionActivationChecker), new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(ICardIndexViewSelector), typeof(CardIndexViewSelectorRepository), new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(INavigationItemsAdder), typeof(NavigationItemsAdder), new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(IMenuItemsAdder), typeof(MenuItemsAdder), new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(IMenuItemsCreator), typeof(MenuItemsCreator), new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(IOperationProgressIndicator), typeof(OperationProgressIndicator), new ContainerControlledLifetimeManager());
        container.RegisterType(typeof(IProgressItemProvider), typeof(ProgressItemProvider), new ContainerControlledLifetimeManager());
    }

    #region IDisposable Members

    /// <summary>
    /// SuppressFinalize after Dispose(true) stops the runtime from running a finalizer on an object
    /// that has already been cleaned up.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);

        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// This attribute lets catch blocks in the method receive corrupted-state exceptions such as
    /// access violations, which the CLR otherwise does not pass to managed handlers.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
        // disposing is true when the call comes from Dispose() and false when it comes from a
        // finalizer. Both branches are empty, so disposing the module leaves the panel, bars and
        // container untouched.
        if (disposing)
        {
            // Free other state (managed objects).
            // Nie potrzebujemy zwalniać żadnych zasobów
        }
        else
        {
            // Free your own state (unmanaged objects).
            // Nie potrzebujemy zwalniać żadnych zasobów
        }
    }

    #endregion
}
#endregion
