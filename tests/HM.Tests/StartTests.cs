using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Users;
using Lorvomex.HMF.ManagedExtensions.Application;
using Lorvomex.HMF.ManagedExtensions.HmfInterop;
using Lorvomex.HMF.ManagedExtensions.HmfInterop.Components;
using Lorvomex.HMF.ManagedExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.UnityExtensions;
using Sage.PL.App.Interfaces;
using Sage.PL.CMNLibs.Interfaces;
using Sage.PL.Common.Application;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Module.Helpers;
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.Handel.Core.Module;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.MFCApplication.ShellNavigator;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.OnlineLicencing.Interfaces;
using Unity;
using Xunit;

namespace HM.Tests
{
    /// <summary>The start (005 HMBootstrapper and its Main) and the host's OLE path (010 BootstrapperRunner, Sage50cBootstrapper).</summary>
    public class StartTests
    {
        private static readonly string[] FirstCommitModules =
        {
            "MainWindowModule", "WPFNavigationUIModule", "CMDependenciesModule", "HmCoreUIModule",
            "HandelCoreModule", "HandelMetadataModule", "SaleModule", "InventoryDocumentsModule"
        };

        /// <summary>Runs HMBootstrapper as Main does: on Mono it stops where it creates the WPF shell.</summary>
        internal static UnityBootstrapper RunTheStart()
        {
            var bootstrapper = (UnityBootstrapper)Activator.CreateInstance(typeof(CompanyStateProvider).Assembly.GetType("HM.Application.HMBootstrapper"));
            var stop = Record.Exception(() => bootstrapper.Run(true));
            Assert.IsType<FileNotFoundException>(stop);
            Assert.Contains("PresentationFramework", stop.Message);
            return bootstrapper;
        }

        [Fact]
        public void StartConfiguresTheCatalogAndTheContainerBeforeTheShell()
        {
            var container = RunTheStart().Container;

            var catalog = container.Resolve<IModuleCatalog>();
            Assert.Equal(34, catalog.Modules.Count());
            var loadable = catalog.Modules.Select(m => Type.GetType(m.ModuleType)).Where(t => t != null).Select(t => t.Name).ToList();
            Assert.All(FirstCommitModules, name => Assert.Contains(name, loadable));
            Assert.Equal(new[] { "AdministrationSQLModule" }, catalog.Modules.Single(m => m.ModuleName == "UsersExtendedSQLModule").DependsOn);

            foreach (var registration in container.Registrations.Where(r => r.RegisteredType.Assembly != typeof(IUnityContainer).Assembly))
                Assert.NotNull(container.Resolve(registration.RegisteredType, registration.Name));
            Assert.Equal("WAH", container.Resolve<IRuntimeContext>().ModuleLicenceCode);
            Assert.IsType<CustomModuleInitializer>(container.Resolve<IModuleInitializer>());
        }
    
        /// <summary>Initializes the catalog's modules through the start's own initializer, one by one: on Mono its error box cannot be shown.</summary>
        private static List<string> InitializeTheModules(IUnityContainer container)
        {
            var initializer = container.Resolve<IModuleInitializer>();
            return container.Resolve<IModuleCatalog>().Modules.Where(m => Record.Exception(() => initializer.Initialize(m)) == null).Select(m => m.ModuleName).ToList();
        }

        /// <summary>The program started and its modules initialized, for the jobs of the other parts. Closing it after the host has opened its
        /// session makes the login service that CMDependenciesModule registered leave the host's log-on events: the next log-on does not reach it.</summary>
        internal sealed class StartedProgram : IDisposable
        {
            public readonly IUnityContainer Container = RunTheStart().Container;

            public StartedProgram() => InitializeTheModules(Container);

            public void Dispose()
            {
                FCommonServer.OpenSession(new CSession { SessionId = Guid.NewGuid().ToString() });
                Container.Dispose();
            }
        }

        [Fact]
        public void ModulesInitializeThroughTheStartsInitializerAsFarAsMonoLoadsThem()
        {
            var container = RunTheStart().Container;
            var initialized = InitializeTheModules(container);

            // The rest stop in WPF code (HmCoreUIModule first at the host's context manager, which CMDependenciesModule registers after its first WPF command)
            // or are not in this repository; the error handler then shows a WPF message box, which Mono cannot load.
            Assert.Equal(new[] { "NavigationModule", "WPFNavigationUIModule", "WPFViewRegistrarModule", "CommonModule", "MetadataModule", "BusinessSQLModule",
                "AdministrationSQLModule", "HandelMetadataModule", "PricingModule", "HMModule", "AnonymizationSQLModule", "DictionariesSQLModule", "SubjectsSQLModule", "ProductsModule", "ReservationsModule", "OrdersModule", "PurchaseModule",
                "PaymentsModule", "LorvomexUpdateModule", "UsersExtendedSQLModule" }, initialized);
            Assert.NotNull(container.Resolve<INavigationRegistry>());
            // The features switch on the refusing licence.
            Assert.False(container.Resolve<HMFCardIndexFeaturesSwitch>().VisibilityCardIndexDeliveryAndReservationCardIndex);
            // Then, as the bootstrapper does after the modules, the ones that registered themselves are post-initialized.
            var wpfNavigation = Record.Exception(() => container.Resolve<IModulesExtender>().PostInitializeModules());
            Assert.Contains("IMainWindowHandleProvider", wpfNavigation.Message);
            // HandelMetadataModule's own PostInitialize runs on the tags and data notifications that the stand-ins of the modules listed by name registered.
            ((ModulesContainer)container.Resolve<IModulesContainer>()).Modules.OfType<HandelMetadataModule>().Single().PostInitialize();
            Assert.Equal(9, container.ResolveAll<QuickTagChooser>().Count());

            // The host's session opens after the start, and closing the program disposes the container: the login service that
            // CMDependenciesModule registered leaves the host's log-on events of its session.
            FCommonServer.OpenSession(new CSession { SessionId = "HM-START" });
            container.Dispose();
        }

        [Fact]
        public void StatusBarItemsReachTheRegistryFromTheStartOnceTheContextManagerThatCMDependenciesModuleRegistersIsThere()
        {
            var container = RunTheStart().Container;
            // CMDependenciesModule's line 189, which Mono does not reach: it stops at its first WPF command.
            container.RegisterType<IHmfContextManager, HmfContextManager>();

            Assert.Contains("HmCoreUIModule", InitializeTheModules(container));
            Assert.Equal(new[] { typeof(CurrentUserStatusItemComponent), typeof(ChangeInventoryComponent), typeof(ChangeDepartmentComponent),
                typeof(OverdueStatusItemComponent), typeof(SageConnectStateItemComponent) }, container.Resolve<IStatusItemsRegistry>().StatusItems.Select(i => i.GetType()));

            FCommonServer.OpenSession(new CSession { SessionId = "HM-STATUS-BAR" });
            container.Dispose();
        }

        [Fact]
        public void OleRunStartsSage50cBootstrapperWhenItsSessionOpensAndTheLicenceStaysInForce()
        {
            var session = new CSession { SessionId = "OLE-RUN" };
            FCommonServer.CurrentSession = session;
            BootstrapperRunner.Run(true);
            var runner = Record.Exception(() => FCommonServer.OpenSession(session));
            Assert.Contains("PresentationFramework", runner.Message);
            Assert.Null(BootstrapperRunner.Container);

            // What the runner's Run() does next, without its WPF error box: Sage50cBootstrapper stops at the first platform module that is not here.
            var bootstrapper = new Sage50cBootstrapper();
            var stop = Record.Exception(() => bootstrapper.Run());
            Assert.IsType<ModuleInitializeException>(stop);
            Assert.Contains("DatabaseSQLModule", stop.Message);
            var catalog = bootstrapper.Container.Resolve<IModuleCatalog>().Modules.ToList();
            Assert.Equal("NavigationModule", catalog.First().ModuleName);
            Assert.Equal(new[] { "OnlineLicencingSQLModule" }, catalog.Single(m => m.ModuleName == "Sage50cModule").DependsOn);
            Assert.IsType<ShellNavigatorHM>(bootstrapper.Container.Resolve<IShellNavigator>());
            Assert.Equal("HMF", bootstrapper.Container.Resolve<ICMNLibsRunParams>().ClientId);
            Assert.True(bootstrapper.Container.Resolve<ISessionWithGUI>().WithGUI);

            // The administration module comes next in its catalog.
            bootstrapper.Container.Resolve<Sage.PL.Administration.SQL.Module.AdministrationSQLModule>().Initialize();
            Assert.Throws<LicenceException>(() => bootstrapper.Container.Resolve<LicenceUseRegistrar>().RegisterLicenceUse(new Sage50cApplicationInfo().ModuleLicenceCode));
        }
    }
}
