/*
 * Configures and starts the Sage50c host process on Prism with a Unity container, without a shell
 * window or splash. The constructor sets the application info and adds name patterns to the
 * inherited exception-logging list. ConfigureContainer registers mostly singleton services for
 * application info, navigation, settings, cryptography, licences, login and permissions, then
 * resolves some of them and switches the GUI flag by IsOleVersion. ConfigureModuleCatalog lists
 * the navigation module, any caller-supplied modules and the database, company, lock,
 * administration, licensing, anonymization, Sage50c, users and common modules. Run calls the base
 * sequence and then turns on system version verification.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Sage.PL.Administration.SQL.Module;
using Sage.PL.Anonymization.SQL.Module;
using Sage.PL.App.Interfaces;
using Sage.PL.Common.Application;
using Sage.PL.Common.Cryptography;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.Cryptography;
using Sage.PL.Common.Module;
using Sage.PL.Common.Tools;
using Sage.PL.Common.Wpf;
using Sage.PL.CMNLibs.Interfaces;
using Sage.PL.Database.Interfaces;
using Sage.PL.Forte.HM.Module;
using Sage.PL.MFCApplication.ShellNavigator;
using Sage.PL.OnlineLicencing.Interfaces;
using Sage.PL.Users.ApplicationLayer.Services;
using Sage.PL.Users.DAL.Repositories;
using Sage.PL.Users.Interfaces;
using Sage.PL.Users.Interfaces.Repositories;
using Sage.PL.Users.Interfaces.Services;
using Lorvomex.Common.DAL;
using Lorvomex.HMF.ManagedExtensions.Services;
using System.Collections.Generic;
using System.Windows;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
   /// <summary>
   /// Class responcible for handling Sage50c modules and configuration.
   /// </summary>
   /// <exclude/>
   public class Sage50cBootstrapper : CommonSessionAwareBootstrapper
   {
      /// <summary>
      /// Module types supplied by the caller; may be null, in which case ConfigureModuleCatalog
      /// adds none.
      /// </summary>
      private List<System.Type> _externalModules;


      public Sage50cBootstrapper( List<System.Type> externalModules = null )
      {
         _externalModules = externalModules;
         // Sets the inherited field directly, separately from the container registrations of
         // Sage50cApplicationInfo made later.
         applicationInfo = new Sage50cApplicationInfo();

         TypeNamesToLogExceptions.AddRange( new string[]
         {
            "Sage.PL.Handel.*",
            "Sage.PL.Forte.Handel.*, Sage.PL.Products.*, Sage.PL.Orders.*"
         } );
      }


      /// <summary>
      /// Must be set before Run, because ConfigureContainer reads it: true skips the online help
      /// registration and marks the session as having no GUI.
      /// </summary>
      internal bool IsOleVersion
      {
         get;
         set;
      }


      protected override void ConfigureContainer()
      {
         base.ConfigureContainer();

         //Register base informations
         Container.RegisterInstance<IModuleRightToCheck>( new ModuleRightToCheck( Constants.PermissionToModuleGuid ) );
         Container.RegisterType<IApplicationInfo, Sage50cApplicationInfo>( new ContainerControlledLifetimeManager() );
         Container.RegisterType<IProductLineInfo, Sage50cApplicationInfo>( new ContainerControlledLifetimeManager() );
         Container.RegisterType<IUIApplicationInfo, Sage50cUIApplicationInfo>( new ContainerControlledLifetimeManager() );
         Container.RegisterType<IBusinessLine, ProductBusinessLine>( new ContainerControlledLifetimeManager() );
         Container.RegisterType<IApplicationFolders, Sage.PL.Common.Application.ApplicationFolders>();

         Container.RegisterType<IShellNavigator, ShellNavigatorHM>( new ContainerControlledLifetimeManager() );
         Container.RegisterType<IShowMessage, DXShowMessage>();
         Container.RegisterType<ICMNLibsRunParams, CMNLibsRunParams>( new ContainerControlledLifetimeManager() );

         Container.RegisterType<IModulesExtender, ModulesExtender>( new ContainerControlledLifetimeManager() );
         Container.RegisterType<IModulesContainer, ModulesContainer>( new ContainerControlledLifetimeManager() );

         Container.RegisterType<IAppStateManager, AppStateManager>( new ContainerControlledLifetimeManager() );
         Container.RegisterType<ISettingsService, SettingsService>( new ContainerControlledLifetimeManager() );

         CommonRegistration.RegisterTypeWithOurPolicy<ISymmetricCryptographyService, DefaultSymmetricCryptographyService>( Container, new ContainerControlledLifetimeManager() );

         //Register services
         if (!IsOleVersion)
         {
            Container.RegisterType<IHelpOnline, HelpOnlineID>( new ContainerControlledLifetimeManager() );
         }

         Container.RegisterType<ILicencesAdminApp, LicencesAdminApp>( new ContainerControlledLifetimeManager() );

         Container.RegisterType<IUsersModuleRunParams, UsersModuleRunParams>( new ContainerControlledLifetimeManager() );
         Container.RegisterType<IPermissionsRepository, PermissionsRepository>();
         Container.RegisterType<ILoginService, HMLoginService>( new ContainerControlledLifetimeManager() );
         Container.RegisterType<IPermissionsManager, PermissionsManager>( new ContainerControlledLifetimeManager() );

         // Resolving here creates the singleton run parameters during configuration instead of at
         // first use.
         Container.Resolve<ICMNLibsRunParams>();
         // ISessionWithGUI is not registered in this method, so it must come from the base
         // configuration; e.g. IsOleVersion true gives WithGUI false.
         Container.Resolve<ISessionWithGUI>().WithGUI = !IsOleVersion;
      }


      protected override void ConfigureModuleCatalog()
      {
         // The cast holds because CreateModuleCatalog returns a plain ModuleCatalog.
         var moduleCatalog = (ModuleCatalog)ModuleCatalog;

         moduleCatalog.AddModule( typeof( Sage.PL.Navigation.WPF.Module.NavigationModule ) );

         if (_externalModules != null)
         {
            // Caller-supplied modules are added right after navigation and before the modules
            // named by assembly-qualified strings.
            foreach (System.Type type in _externalModules)
            {
               moduleCatalog.AddModule( type );
            }
         }

         //Models
         moduleCatalog.AddModule( "DatabaseSQLModule", "Sage.PL.Database.SQL.Module.DatabaseSQLModule, Sage.PL.Forte.Database.Module, PublicKeyToken=12f078cdb3d7210e" );
         moduleCatalog.AddModule( "CompanySQLModule", "Sage.PL.Company.SQL.Module.CompanySQLModule, Sage.PL.Forte.Company.Module, PublicKeyToken=12f078cdb3d7210e" );
         moduleCatalog.AddModule( "LockServiceModule", "Sage.PL.LockService.Module.LockServiceModule, Sage.PL.LockService.Module, PublicKeyToken=12f078cdb3d7210e" );

         moduleCatalog.AddModule( typeof( AdministrationSQLModule ) );
         moduleCatalog.AddModule( "OnlineLicencingSQLModule", "Sage.PL.OnlineLicencing.SQL.Module.OnlineLicencingSQLModule, Sage.PL.OnlineLicencing.SQL.Module, PublicKeyToken=12f078cdb3d7210e" );
         moduleCatalog.AddModule( typeof( AnonymizationSQLModule ) );
                  
         // Declared as depending on OnlineLicencingSQLModule, so Prism initializes the licensing
         // module before Sage50cModule.
         moduleCatalog.AddModule( typeof( Sage50cModule ), "OnlineLicencingSQLModule" );
         moduleCatalog.AddModule( "UsersSQLModule", "Sage.PL.Users.Module.UsersSQLModule, Sage.PL.Forte.Users.Module, PublicKeyToken=12f078cdb3d7210e" );
         moduleCatalog.AddModule( typeof( CommonModule ) );
      }


      protected override IModuleCatalog CreateModuleCatalog()
      {
         // Must stay a ModuleCatalog, since ConfigureModuleCatalog casts to that type.
         return new ModuleCatalog();
      }


      protected override DependencyObject CreateShell()
      {
         // No shell window is created; the host has no WPF main window of its own.
         return null;
      }


      protected override void InitializeModules()
      {
         base.InitializeModules();

         // Registered only after the base module initialization, so the validator becomes
         // available once all catalog modules are loaded.
         Container.RegisterType<ILicenceToRegisterValidator, Sage50cLicenceToRegisterValidator>( new ContainerControlledLifetimeManager() );
         // Resolving creates the singleton ShellNavigatorHM registered in ConfigureContainer at
         // the end of module initialization.
         Container.Resolve<IShellNavigator>();         
      }


      protected override void InitializeShell()
      {
         base.InitializeShell();
      }


      /// <summary>
      /// Left empty so no splash screen is shown.
      /// </summary>
      protected override void ShowSplash()
      {
      }

      public override void Run( bool runWithDefaultConfiguration )
      {
         base.Run( runWithDefaultConfiguration );
         // Set only after the whole base run sequence has finished, so it does not affect
         // configuration or module initialization.
         FModulesVersions.VerifySystemVersion = true;
      }

   }
}
