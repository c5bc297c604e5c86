/*
 * Starts the application through a session-aware bootstrapper. The constructor sets application
 * info, help settings and exception logging. Run turns on system version verification before the
 * base startup. ConfigureContainer maps interfaces to implementations in the Unity container, and
 * ConfigureModuleCatalog lists the modules to load and their order. Three static handlers for
 * database and company upgrade events share the static flag versionRegisteringModulesLoaded.
 * Modules loaded when an upgrade starts are unloaded once, either when the upgrade can't start or
 * after it has run.
 */
using Sage.PL.Common.Styles.Generic.Behaviors;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;
using Lorvomex.Common.Application;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Subjects.Company;
using Sage.PL.Common.Tools;
using Sage.PL.Forte.Dictionaries.SQL.Module;
using Sage.PL.Forte.Subjects.Module;
using Sage.PL.Forte.Products.Module;
using Sage.PL.Forte.Handel.ManagedExtensions.Modularity;
using Sage.PL.InventoryDocuments.Module;
using Sage.PL.Orders.Module;
using Sage.PL.Users.Module;
using Lorvomex.HMF.ManagedExtensions.Application;
using Lorvomex.HMF.ManagedExtensions.Modularity;
using Lorvomex.PL.Common.eArchive.API.Interfaces;
using LorvomexUpdateModule;
using System;
using Microsoft.Practices.Prism.Regions;
using Sage.PL.Anonymization.SQL.Module;
using Sage.PL.Common.Application;
using Sage.PL.Common.Interfaces;
using Sage.PL.Administration.SQL.Module;
using Sage.PL.Handel.Core.Module;
using Sage.PL.Forte.Handel.Pricing.Module;

namespace HM.Application
{
    #region Bootstrapper
    /// <summary>
    /// Derives from CommonSessionAwareBootstrapper and overrides its Run, CreateShell,
    /// ConfigureContainer and ConfigureModuleCatalog steps.
    /// </summary>
    class HMBootstrapper : Sage.PL.Common.Application.CommonSessionAwareBootstrapper
    {
        #region Constructors
        public HMBootstrapper()
        {
            // ConfigureContainer passes this value into RuntimeContext, so it has to be settled
            // before the container is configured.
            this.isOleVersion = false;

            // A single Sage50cApplicationInfo object serves as both the application info and the
            // product line info of the base class, so the two always describe the same object.
            Sage50cApplicationInfo info = new Sage50cApplicationInfo();
            base.applicationInfo = info;
            base.productLineInfo = info;

            // HelpProvider is used through its type name, so these help settings apply to the
            // whole process, not only to this bootstrapper.
            HelpProvider.OnlineHelp = true;
            HelpProvider.ModuleCode = "s50";
            HelpProvider.ProductLine = "hm50c";
            // Adds wildcard type-name patterns to TypeNamesToLogExceptions; AddRange appends, so
            // entries already in the list are kept.
            TypeNamesToLogExceptions.AddRange(new string[] { "Sage.PL.Handel.*", "Sage.PL.Forte.Handel.*, Sage.PL.Products.*, Sage.PL.Orders.*" });

            FApplication.Info.AdministrationModule = true;
        }
        #endregion

        #region Implementation

        /// <summary>
        /// The bool is copied into RuntimeContext in ConfigureContainer, so changing it after that
        /// has no effect on the registered context.
        /// </summary>
        public bool isOleVersion = false;

        /// <summary>
        /// Shared by the three static upgrade handlers. It is true from the moment
        /// OnStartingDBAndCompanyUpgrade loads the version-registering modules until
        /// OnCantStartDBAndCompanyUpgrade or OnUpgradeDBAndCompanyNeeded unloads them. Being
        /// static, it spans all bootstrapper instances.
        /// </summary>
        public static bool versionRegisteringModulesLoaded = false;
        #region Run
        public override void Run([MarshalAs(UnmanagedType.U1)] bool runWithDefaultConfiguration)
        {
            // Set before base.Run so that system version verification is already on for everything
            // base.Run starts.
            Lorvomex.Common.DAL.FModulesVersions.VerifySystemVersion = true;
            
            base.Run(runWithDefaultConfiguration);
        }
        #endregion
		
		#region OnStartingDBAndCompanyUpgrade
		public static IResult OnStartingDBAndCompanyUpgrade(Object sender, StartingDBAndCompanyUpgradeEventArgs args)
        {
            // The result is named after the handler. It gets the load result as a sub-result only
            // when loading actually happens.
            CResult result = new CResult("OnStartingDBAndCompanyUpgrade");

            // Makes loading happen once: a second start event while the modules are still loaded
            // adds nothing and does not load them again.
            if (!versionRegisteringModulesLoaded)
            {
                Sage50cUpgradeCompany upgradeCompany;

                upgradeCompany = new Sage50cUpgradeCompany();
                result.Add(upgradeCompany.LoadVersionRegisteringModules());

                // Set only after the load call returns, so an exception from
                // LoadVersionRegisteringModules leaves the flag false. The returned result is only
                // added, not checked, so the flag is set even when that result reports an error.
                versionRegisteringModulesLoaded = true;
            }

            return result;
        }
        #endregion

        #region OnCantStartDBAndCompanyUpgrade
        public static IResult OnCantStartDBAndCompanyUpgrade(Object sender, CantStartDBAndCompanyUpgradeEventArgs args)
        {
            CResult result = new CResult("OnCantStartDBAndCompanyUpgrade");

            // Unloads only after a start event has loaded the modules; otherwise the returned
            // result holds no sub-results.
            if (versionRegisteringModulesLoaded)
            {
                Sage50cUpgradeCompany upgradeCompany;

                upgradeCompany = new Sage50cUpgradeCompany();
                result.Add(upgradeCompany.UnloadVersionRegisteringModules());

                // Reset so that a later start event loads the modules again.
                versionRegisteringModulesLoaded = false;
            }

            return result;
        }
        #endregion

        #region OnUpgradeDBAndCompanyNeeded
        /// <summary>
        /// Ta funkcja jest jako obsługa zdarzenia CompanyManager.UpgradeDBAndCompanyNeeded. 
        /// Powinna dokonywać wszelkich niezbędnych przekształceń w zestawie danych 
        /// firmy podczas jego wczytywania.
        /// </summary>
        public static IResult OnUpgradeDBAndCompanyNeeded(Object sender, UpgradeDBAndCompanyNeededEventArgs args)
        {
            // Collects the result of the whole upgrade: the Upgrade result comes first, then any
            // unload result.
            CResult result = new CResult("Konwersja bazy danych i firmy jeżeli jest potrzebna");

            try
            {
                Sage50cUpgradeCompany upgradeCompany;

                upgradeCompany = new Sage50cUpgradeCompany();
                // Upgrade receives only the Values of ModulesToInstallOrUpgrade, without their
                // keys.
                result.Add(upgradeCompany.Upgrade(args.ModulesToInstallOrUpgrade.Values));
            }
            finally
            {
                // In finally so the modules are unloaded and the flag is reset even when Upgrade
                // throws. The exception still propagates afterwards, and result is then never
                // returned.
                if (versionRegisteringModulesLoaded)
                {
                    Sage50cUpgradeCompany upgradeCompany;

                    upgradeCompany = new Sage50cUpgradeCompany();
                    result.Add(upgradeCompany.UnloadVersionRegisteringModules());

                    versionRegisteringModulesLoaded = false;
                }
            }

            return result;
        }
        #endregion

        #region CreateShell
        /// <summary>
        /// The shell is a new WPF Window created with no content.
        /// </summary>
        protected override DependencyObject CreateShell()
        {
            return new Window();
        }
        #endregion

        #region ConfigureContainer
        protected override void ConfigureContainer()
        {
            // Base registrations run first. The registrations below come later, so for the same
            // type and name they replace what the base registered.
            base.ConfigureContainer();

            // Built with the container and isOleVersion, and its licence code is set before
            // registration. Every resolve of IRuntimeContext returns this same object.
            RuntimeContext runtimeContext = new RuntimeContext(Container, isOleVersion);
            runtimeContext.ModuleLicenceCode = "WAH";
            Container.RegisterInstance(typeof(IRuntimeContext), null, runtimeContext, new ContainerControlledLifetimeManager());

            // ContainerControlledLifetimeManager, used for every registration here, makes the
            // container create one instance per registration and return that instance on later
            // resolves.
            Container.RegisterType<Sage.PL.App.Interfaces.BasUpdate.IBasUpdateLegacyService, BasUpdateLegacyService>(new ContainerControlledLifetimeManager());

            // navigator
            Container.RegisterType(typeof(Sage.PL.App.Interfaces.IShellNavigator), typeof(Sage.PL.MFCApplication.ShellNavigator.ShellNavigatorHM), new ContainerControlledLifetimeManager());

            //HM
            Container.RegisterType(typeof(Sage.PL.Common.Interfaces.IModulesContainer), typeof(ModulesContainer), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Lorvomex.HMF.ManagedExtensions.Interfaces.ICompanyStateProvider), typeof(CompanyStateProvider), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Sage.PL.Forte.Handel.ManagedExtensions.Interfaces.ISageConnectStateProvider), typeof(SageConnectStateProvider), new ContainerControlledLifetimeManager());
            // the native host's interop services (their stand-ins: stubs/HMF/HostServices.cs)
            Container.RegisterType(typeof(Sage.PL.Handel.Interfaces.HmfInterop.IHmfNavigator), typeof(Sage.PL.Handel.Interfaces.HmfInterop.HmfNavigator), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Sage.PL.Handel.Interfaces.HmfInterop.IHmfViewRegistry), typeof(Sage.PL.Handel.Interfaces.HmfInterop.HmfViewRegistry), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Sage.PL.Handel.Interfaces.HmfInterop.IHmfLicenceManager), typeof(Sage.PL.Handel.Interfaces.HmfInterop.HmfLicenceManager), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Sage.PL.Handel.Interfaces.HmfInterop.IHmfPositionManager), typeof(Sage.PL.Handel.Interfaces.HmfInterop.HmfPositionManager), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Sage.PL.Handel.Interfaces.HmfInterop.IXFactoryResolver), typeof(Sage.PL.Handel.Interfaces.HmfInterop.XFactoryResolver), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Sage.PL.Handel.Interfaces.HmfInterop.IHmfCurrencyManager), typeof(Sage.PL.Handel.Interfaces.HmfInterop.HmfCurrencyManager), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Sage.PL.Handel.Interfaces.HmfInterop.IHmfAmountToWordsConverter), typeof(Sage.PL.Handel.Interfaces.HmfInterop.HmfAmountToWordsConverter), new ContainerControlledLifetimeManager());

            // Replaces the module initializer that Prism uses to create and initialize the
            // catalog's modules with CustomModuleInitializer.
            Container.RegisterType(typeof(IModuleInitializer), typeof(CustomModuleInitializer), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Sage.PL.OnlineLicencing.Interfaces.ILicencesAdminApp), typeof(LicencesAdminApp), new ContainerControlledLifetimeManager());

            Container.RegisterType(typeof(Sage.PL.Common.Interfaces.IModulesExtender), typeof(ModulesExtender), new ContainerControlledLifetimeManager());

            Container.RegisterType(typeof(Sage.PL.Users.Interfaces.IUsersModuleRunParams), typeof(UsersModuleRunParams), new ContainerControlledLifetimeManager());
            
            Container.RegisterType(typeof(Sage.PL.Common.Interfaces.ISettingsService), typeof(Sage.PL.Common.Tools.SettingsService), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Sage.PL.Common.Wpf.Interfaces.IControlSettingsService), typeof(Sage.PL.Common.Wpf.Services.ControlSettingsService), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Sage.PL.Common.Business.Interfaces.Settings.Repositories.ITaxPayerSettingsRepository), typeof(HMTaxPayerSettingsRepository), new ContainerControlledLifetimeManager());

            Container.RegisterType(typeof(IInvoiceImportService), typeof(HMeArchiveImportService), new ContainerControlledLifetimeManager());

            // ModuleProductLine.hm50c.ToString() yields the member name, so
            // ModuleLicenceProperties receives the string hm50c, the same text set as
            // HelpProvider.ProductLine in the constructor.
            Container.RegisterInstance(typeof(Sage.PL.Forte.HM.Module.IModuleLicenceProperties), null, new Sage.PL.Forte.HM.Module.ModuleLicenceProperties(Sage.PL.Forte.HM.Module.ModuleProductLine.hm50c.ToString()), new ContainerControlledLifetimeManager());

            Container.RegisterType(typeof(Sage.PL.Administration.Interfaces.IDBAdmin), typeof(Sage50cDBAdmin), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Sage.PL.Administration.Interfaces.Services.ICompanyDataListService), typeof(Sage50cCompanyInfoService), new ContainerControlledLifetimeManager());

            //Online Backup Service
            Container.RegisterType(typeof(Sage.PL.Administration.Interfaces.Services.IOnlineBackupService), typeof(Sage.PL.BackupOnline.Service.OnlineBackupService), new ContainerControlledLifetimeManager());

            //Disconnect Company Service
            Container.RegisterType(typeof(Sage.PL.Administration.Interfaces.Services.IDisconnectCompanyService), typeof(Sage.PL.Administration.ApplicationLayer.Services.DisconnectCompanyService), new ContainerControlledLifetimeManager());

            Container.RegisterType(typeof(Sage.PL.Administration.Interfaces.ICreateCompany), typeof(Sage50cCreateCompany), new ContainerControlledLifetimeManager());

            // Sage50cApplicationInfo is mapped for three interfaces, each with its own lifetime
            // manager. These registrations are separate from the object the constructor hands to
            // the base class.
            Container.RegisterType(typeof(Sage.PL.App.Interfaces.IModuleLicenceCode), typeof(Sage50cApplicationInfo), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Sage.PL.App.Interfaces.IApplicationInfo), typeof(Sage50cApplicationInfo), new ContainerControlledLifetimeManager());
            Container.RegisterType(typeof(Sage.PL.App.Interfaces.IProductLineInfo), typeof(Sage50cApplicationInfo), new ContainerControlledLifetimeManager());
        }
        #endregion

        #region ConfigureModuleCatalog
        protected override void ConfigureModuleCatalog()
        {
            // Entries from the base catalog are added first.
            base.ConfigureModuleCatalog();

            // The cast requires the base to have created a ModuleCatalog or a subclass of it;
            // otherwise it throws InvalidCastException.
            ModuleCatalog moduleCatalog = (ModuleCatalog)ModuleCatalog;

            // A module added by type gets its type name as its module name.
            moduleCatalog.AddModule(typeof(MainWindowModule));

            moduleCatalog.AddModule(typeof(Sage.PL.Navigation.WPF.Module.NavigationModule));

            // WPF
            moduleCatalog.AddModule(typeof(WPFNavigationUIModule));

            moduleCatalog.AddModule(typeof(CMDependenciesModule));

            moduleCatalog.AddModule(typeof(HmCoreUIModule));

            moduleCatalog.AddModule(typeof(WPFViewRegistrarModule));

            //DataAccess
            moduleCatalog.AddModule("CommonModule", "Sage.PL.Common.Module.CommonModule, Sage.PL.Common.Module, PublicKeyToken=12f078cdb3d7210e");
            // String entries give a module name and an assembly-qualified type name. The type is
            // resolved by name when modules load, so its assembly needs no compile-time reference.
            moduleCatalog.AddModule("DatabaseSQLModule", "Sage.PL.Database.SQL.Module.DatabaseSQLModule, Sage.PL.Forte.Database.Module, PublicKeyToken=12f078cdb3d7210e");
            moduleCatalog.AddModule("UsersSQLModule", "Sage.PL.Users.Module.UsersSQLModule, Sage.PL.Forte.Users.Module, PublicKeyToken=12f078cdb3d7210e");
            moduleCatalog.AddModule("CompanySQLModule", "Sage.PL.Company.SQL.Module.CompanySQLModule, Sage.PL.Forte.Company.Module, PublicKeyToken=12f078cdb3d7210e");
            moduleCatalog.AddModule("LockServiceModule", "Sage.PL.LockService.Module.LockServiceModule, Sage.PL.LockService.Module, PublicKeyToken=12f078cdb3d7210e");

            //metadata
            moduleCatalog.AddModule("MetadataModule", "Sage.PL.Common.Metadata.Module.MetadataModule, Sage.PL.Common.Metadata.Module, PublicKeyToken=12f078cdb3d7210e");

            //business
            moduleCatalog.AddModule("BusinessSQLModule", "Sage.PL.Common.Business.Module.BusinessSQLModule, Sage.PL.Common.Business.Module, PublicKeyToken=12f078cdb3d7210e");

            moduleCatalog.AddModule(typeof(AdministrationSQLModule));

            moduleCatalog.AddModule("OnlineLicencingSQLModule", "Sage.PL.OnlineLicencing.SQL.Module.OnlineLicencingSQLModule, Sage.PL.OnlineLicencing.SQL.Module, PublicKeyToken=12f078cdb3d7210e");

            //handel
            moduleCatalog.AddModule(typeof(HandelCoreModule));
            moduleCatalog.AddModule(typeof(HandelMetadataModule));

            moduleCatalog.AddModule("PricingModule", "Sage.PL.Forte.Handel.Pricing.Module.PricingModule, Sage.PL.Forte.Handel.Pricing.Module, PublicKeyToken=12f078cdb3d7210e");

            //HM
            moduleCatalog.AddModule("HMModule", "Sage.PL.Forte.HM.Module.Sage50cModule, Sage.PL.Forte.HM.Module, PublicKeyToken=3342f0000400c525");
            moduleCatalog.AddModule(typeof(AnonymizationSQLModule));

            moduleCatalog.AddModule("BIModule", "Sage.PL.Forte.BI.Module.BIModule, Sage.PL.Forte.BI.Module, PublicKeyToken=25d14b7fd03bed92");
            moduleCatalog.AddModule("BIRegistrationModule", "Sage.PL.Forte.BI.Module.BIRegistrationModule, Sage.PL.Forte.BI.Module, PublicKeyToken=25d14b7fd03bed92");

            //HM Dictionaries
            moduleCatalog.AddModule(typeof(DictionariesSQLModule));
            moduleCatalog.AddModule(typeof(SubjectsSQLModule));
            //HM Products
            moduleCatalog.AddModule(typeof(ProductsModule));
            moduleCatalog.AddModule(typeof(Sage.PL.Forte.Handel.Reservations.ReservationsModule));
            moduleCatalog.AddModule(typeof(Sage.PL.Forte.Handel.Sale.SaleModule));
            moduleCatalog.AddModule(typeof(OrdersModule));
            moduleCatalog.AddModule(typeof(Sage.PL.Forte.Purchase.Module.PurchaseModule));
            moduleCatalog.AddModule(typeof(InventoryDocumentsModule));
            moduleCatalog.AddModule(typeof(Sage.PL.Forte.Payments.Module.PaymentsModule));
            moduleCatalog.AddModule(typeof(LorvomexUpdateModule.LorvomexUpdateModule));
            moduleCatalog.AddModule("eArchiveModule", "Lorvomex.PL.Common.eArchive.Module.eArchiveModule, Lorvomex.PL.Common.eArchive.Module, PublicKeyToken=12F078CDB3D7210E");
            // Declares a dependency on the module named AdministrationSQLModule, the name given to
            // the typeof entry added above, so Prism initializes that module before
            // UsersExtendedSQLModule.
            moduleCatalog.AddModule(typeof(UsersExtendedSQLModule), "AdministrationSQLModule");
        }
        #endregion
        #endregion

    }
    #endregion

}
