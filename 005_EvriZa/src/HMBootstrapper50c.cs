/*
 * Configures application startup by subclassing a shared bootstrapper. It turns on system version
 * verification before the base run begins. It also appends a fixed list of external module types
 * before the base builds the module catalog. Five service interfaces are mapped to local
 * implementations in the Unity container, and each is held as a single instance per container.
 */
using Prism.Modularity;
using Sage.PL.Common.Application;
using Sage.PL.Common.Application.Modularity;
using Sage.PL.Common.Application.Services.NavigationUI;
using Sage.PL.Common.Business.Interfaces.Settings.Repositories;
using Sage.PL.Common.Wpf;
using Sage.PL.Forte.Handel.ManagedExtensions.Application;
using Sage.PL.Forte.Handel.ManagedExtensions.Modularity;
using Lorvomex.Common.DAL;
using Lorvomex.HMF.ManagedExtensions.Interfaces;
using Lorvomex.HMF.ManagedExtensions.Modularity;
using Lorvomex.PL.Common.eArchive.API.Interfaces;
using Unity;
using Unity.Lifetime;

internal class HMBootstrapper50c : HMBootstrapper50cBase
{
    /// <summary>
    /// The static flag is read once, at construction, and passed by value. Setting it later does
    /// not affect a bootstrapper that already exists.
    /// </summary>
    public HMBootstrapper50c() : base(versionRegisteringModulesLoaded)
    { }

    public override void Run(bool runWithDefaultConfiguration)
    {
        // This is set before base.Run so that verification is already on when the base startup
        // sequence checks module versions.
        FModulesVersions.VerifySystemVersion = true;
        base.Run();
    }

    public void InitConversion() 
    {
        base.InitConversion();
    }

    protected override void ConfigureModuleCatalog(IModuleCatalog modules)
    {
        // The external types must be added first, because the base catalog configuration reads
        // _externalModules when it builds the catalog.
        FillExternalModules();
        base.ConfigureModuleCatalog(modules);
    }

    protected override void RegisterHMeArchiveImportService(IUnityContainer container)
    {
        // The null name makes this the default mapping. ContainerControlledLifetimeManager makes
        // the container create one instance on first resolve and reuse it.
        container.RegisterType(typeof(IKSeFInvoicesImportXmlToBufferService), typeof(HMeArchiveImportService), null, new ContainerControlledLifetimeManager());
    }

    protected override void RegisterHMeArchiveSodImportService(IUnityContainer container)
    {
        container.RegisterType(typeof(ISodInvoiceImportService), typeof(HMeArchiveSodImportService), null, new ContainerControlledLifetimeManager());
    }

    protected override void RegisterHMTaxPayerSettingsRepository(IUnityContainer container)
    {
        container.RegisterType(typeof(ITaxPayerSettingsRepository), typeof(HMTaxPayerSettingsRepository), null, new ContainerControlledLifetimeManager());
    }

    protected override void RegisterCompanyStateProvider(IUnityContainer container)
    {
        container.RegisterType(typeof(ICompanyStateProvider), typeof(CompanyStateProvider), null, new ContainerControlledLifetimeManager());
    }

    protected override void RegisterBasUpdateLegacyService(IUnityContainer container)
    {
        container.RegisterType(typeof(Sage.PL.App.Interfaces.BasUpdate.IBasUpdateLegacyService), typeof(BasUpdateLegacyService), null, new ContainerControlledLifetimeManager());
    }

    protected void FillExternalModules()
    {
        _externalModules.Add(typeof(MainWindowModule));
        _externalModules.Add(typeof(Sage.PL.Navigation.WPF.Module.NavigationModule));
        _externalModules.Add(typeof(WPFNavigationUIModule));
        _externalModules.Add(typeof(CMDependenciesModule));
        _externalModules.Add(typeof(HmCoreUIModule));
        _externalModules.Add(typeof(WPFViewRegistrarModule));
    }

    /// <summary>
    /// This starts false and is handed to the base constructor for every new instance.
    /// </summary>
    public static bool versionRegisteringModulesLoaded = false;
}
