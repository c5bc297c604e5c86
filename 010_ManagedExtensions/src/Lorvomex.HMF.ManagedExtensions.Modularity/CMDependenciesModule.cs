/*
 * Prism module that, once initialized, fills the shared Unity container with the service,
 * repository, settings, messaging, company and document mappings this extension needs, then
 * resolves the shell navigator and binds grid and web routed commands to their handlers.
 * Initialize runs RegisterTypes before RegisterCommands. Inside RegisterTypes, some steps resolve
 * from the container partway through, so their position relative to the registrations matters.
 * Mappings given a ContainerControlledLifetimeManager yield one shared instance per container, and
 * the others build a new object on each resolve. A later default registration for the same
 * interface replaces an earlier one.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Lorvomex.HMF.ManagedExtensions.Application;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.BasUpdate;
using Sage.PL.Common.Application.Services;
using Sage.PL.Database.Interfaces;
using Sage.PL.Handel.DALCommon.Repositories;
using Sage.PL.Forte.HM.Module;
using Sage.PL.Common.Cryptography;
using Sage.PL.Common.Interfaces.Cryptography;
using System.Windows.Controls;
using Sage.PL.Common.Controls;
using Sage.PL.Common.Application;
using Sage.PL.Common.Application.LifetimeManagement;
using Sage.PL.Common.Wpf;
using Sage.PL.Common.Wpf.Commands;
using Sage.PL.Common.Interfaces;
using Lorvomex.HMF.ManagedExtensions.Services;
using Sage.PL.Common.Tools;
using Sage.PL.App.Interfaces.Repositories;
using Sage.PL.App.Interfaces.DynamicDataAccess;
using Sage.PL.Common.SQL.DAL.DynamicDataAccess;
using Sage.PL.Common.ApplicationLayer.Interfaces;
using Sage.PL.Common.Controls.Sources;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.Common.Controls.Commands;
using Sage.PL.Common.SQL.DAL.Exceptions;
using Sage.PL.Common.Interfaces.Enums;
using Sage.PL.Company.ApplicationLayer.Services;
using Sage.PL.Company.Interfaces.Repositories;
using Sage.PL.Company.Interfaces.Services;
using Sage.PL.Company.SQL.DAL;
using Sage.PL.Forte.Handel.ManagedExtensions.Application;
using Sage.PL.Forte.Handel.ManagedExtensions.Implementations;
using Sage.PL.Handel.ApplicationLayer.Services;
using Sage.PL.Handel.Dal.Repositories;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Users.ApplicationLayer.Interceptors;
using Sage.PL.Users.ApplicationLayer.Services;
using Sage.PL.Users.DAL.Repositories;
using Sage.PL.Users.Interfaces.Repositories;
using Sage.PL.Users.Interfaces.Services;
using Lorvomex.HMF.ManagedExtensions.Implementations;
using Lorvomex.HMF.ManagedExtensions.HmfInterop;
using Sage.PL.Common.Interfaces.Attributes;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using Sage.PL.Forte.Handel.Core.Module.LifetimeCacheReset;


namespace Lorvomex.HMF.ManagedExtensions.Modularity
{
    /// <summary>
    /// Other modules name this module in their dependencies by this name, and the catalog orders
    /// modules by comparing these names against each module's DependsOn list.
    /// </summary>
    [Module(ModuleName = "CMDependenciesModule")]
    public class CMDependenciesModule : IModule
    {
        /// <summary>
        /// The container received through the constructor; every registration and resolve in this
        /// module goes to it, so anything else resolving from the same container sees these
        /// mappings.
        /// </summary>
        private IUnityContainer _container;

        /// <summary>
        /// Creates a new instance of the CMDependenciesModule.
        /// </summary>
        /// <param name="container">The injected IUnityContainer.</param>
        public CMDependenciesModule(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Initializes the CMDependenciesModule.
        /// </summary>
        public void Initialize()
        {
            // RegisterTypes runs first, so all mappings are in place by the time the shell
            // navigator is resolved and the commands are bound.
            RegisterTypes();
            RegisterCommands();
        }

        /// <summary>
        /// Register types to the IUnityContainer.
        /// </summary>
        private void RegisterTypes()
        {
            // ContainerControlledLifetimeManager keeps one instance per container, created on the
            // first resolve and reused afterwards; registrations with no lifetime manager, such as
            // IBusinessLine below, build a new object on every resolve.
            _container.RegisterType<IBasUpdateSubscription, BasUpdateSubscription>(new ContainerControlledLifetimeManager());
            // RegisterInstance stores this already built object, so every resolve of
            // IModuleRightToCheck returns the same ModuleRightToCheck carrying
            // Constants.PermissionToModuleGuid.
            _container.RegisterInstance<IModuleRightToCheck>(new ModuleRightToCheck(Constants.PermissionToModuleGuid));

            // IApplicationManager
            _container.RegisterTypeWithOurPolicy<IApplicationManager, Sage.PL.Common.Application.ApplicationManager>(new ContainerControlledLifetimeManager());

            // IApplicationStateManager
            _container.RegisterType<IAppStateManager, AppStateManager>(new ContainerControlledLifetimeManager());

            // IApplicationInfo
            _container.RegisterType<IApplicationInfo, ApplicationInfo>(new ContainerControlledLifetimeManager());
            // IProductLineInfo
            _container.RegisterType<IProductLineInfo, ApplicationInfo>(new ContainerControlledLifetimeManager());
            // IBusinessLine
            _container.RegisterType<IBusinessLine, ProductBusinessLine>();

            // ICMNLibsRunParams
            _container.RegisterType<Sage.PL.CMNLibs.Interfaces.ICMNLibsRunParams, CMNLibsRunParams>(new ContainerControlledLifetimeManager());

            // IUIApplicationInfo
            _container.RegisterType<IUIApplicationInfo, UIApplicationInfo>();

            // ApplicationFolders is transient. IApplicationInfo and IProductLineInfo above both
            // map to ApplicationInfo, but each has its own lifetime manager, so they resolve to
            // two separate ApplicationInfo objects rather than one shared one.
            _container.RegisterType<IApplicationFolders, Sage.PL.Common.Application.ApplicationFolders>();

            // IUsersRepository
            _container.RegisterType<IUsersRepository, UsersRepository>();
            // Each resolve of these user repositories builds a new object.
            _container.RegisterType<IOperationsRepository, OperationsRepository>();
            _container.RegisterType<IPermissionsRepository, PermissionsRepository>();

            // IUsersService
            _container.RegisterType<IUsersService, UsersService>();
            // Unlike IUsersService just above, the login service is a container-wide singleton, so
            // every consumer gets the same HMLoginService instance and any state it keeps.
            _container.RegisterType<ILoginService, HMLoginService>(new ContainerControlledLifetimeManager());

            // IPermissionsManager
            _container.RegisterType<IPermissionsManager, PermissionsManager>(new ContainerControlledLifetimeManager());

            // IOperationIdFromStringDecoder
            _container.RegisterType<IOperationIdFromStringDecoder, OperationIdFromStringDecoder>(new ContainerControlledLifetimeManager());

            // ISymmetricCryptographyService 
            _container.RegisterType<ISymmetricCryptographyService, DefaultSymmetricCryptographyService>(new ContainerControlledLifetimeManager());

            // IShowMessage
            _container.RegisterType<IShowMessage, DXShowMessage>();


            // IExceptionHandler
            _container.RegisterType<IExceptionHandler, Sage.PL.Common.Tools.ExceptionHandler>();
            // IExceptionsLog is transient as well.
            _container.RegisterType<IExceptionsLog, Sage.PL.Common.Application.ExceptionsLog>();
                        


            // This line has to stay below the IExceptionHandler registration so that the resolve
            // uses that mapping. It attaches a BadResultExceptionUserInfoResolver to the
            // ExceptionHandler object created by this call.
            _container.Resolve<IExceptionHandler>().RegisterUserInfoResolver(new BadResultExceptionUserInfoResolver());

            // ISettingsService
            _container.RegisterType<ISettingsService, SettingsService>();
            _container.RegisterType<ILayoutSettingsService, LayoutSettingsService>();
            // UserSettingsRepository serves both as the default ILayoutSettingsRepository and, two
            // lines below, as the user-level ISettingsRepository.
            _container.RegisterType<ILayoutSettingsRepository, UserSettingsRepository>();
            // ISettingsRepository gets two named registrations, and neither is a default mapping.
            // The names are the enum member names "Company" and "User", so a consumer resolves
            // with SettingsLevel.Company.ToString() to get SettingsRepository, or with
            // SettingsLevel.User.ToString() to get UserSettingsRepository.
            _container.RegisterType<ISettingsRepository, SettingsRepository>(SettingsLevel.Company.ToString());
            _container.RegisterType<ISettingsRepository, UserSettingsRepository>(SettingsLevel.User.ToString());

            // IColumnDescriptionNavigator
            _container.RegisterType<IColumnDescriptionNavigator, ColumnDescriptionRepository>(new ContainerControlledLifetimeManager());

            // IDynamicDataRepository
            _container.RegisterType<IDynamicDataRepository, DynamicDataRepository>();

            // IDynamicQueryGenerator
            _container.RegisterType<IDynamicQueryGenerator, DynamicQueryGenerator>();

            // IDynamicTypeBuilder 
            _container.RegisterType<IDynamicTypeBuilder, DynamicTypeBuilder>();

            // IMessageStore
            _container.RegisterType<IMessageStore, MessageStoreForSession>(new ContainerControlledLifetimeManager());
            // IMessagesListQueryableSource
            _container.RegisterTypeWithOurPolicy<IMessagesListQueryableSource, MessagesListQueryableSource>();

            // ICommandPlugin-MessageInstance
            _container.RegisterType<ICommandPlugin<MessageInstance>, DgcCommandWrapperPlugin<MessageInstance>>("ClearMessageStore",
                                                        new InjectionConstructor(MessageStoreViewCommands.ClearMessageStore),
                                                        new InjectionProperty("HeaderInfo", "Wyczyść"),
                                                        new InjectionProperty("ImageSourceName", "TrashIcon"));

            // ICompanyBankInfoRepository
            _container.RegisterType<ICompanyBankInfoRepository, SERPCompanyBankInfoRepository>();

            // ICompanyBankInfoService
            _container.RegisterTypeWithOurPolicy<ICompanyBankInfoService, CompanyBankInfoService>();

            // ICompanyDataRepository
            _container.RegisterType<ICompanyDataRepository, SERPCompanyRepository>(new ContainerControlledLifetimeManager())
                .RegisterType<ICompanyDataNavigator, SERPCompanyRepository>(new ContainerControlledLifetimeManager());
            // ICompanyDataService
            _container.RegisterTypeWithOurPolicy<ICompanyDataService, CompanyDataService>(new ContainerControlledLifetimeManager());
            // ICompanyListService
            _container.RegisterType<ICompanyListService, HMCompanyListService>(new ContainerControlledLifetimeManager());
            // IOrderFactory
            _container.RegisterType<IHmfOrderFactory, OrderFactory>();
            // ISaleDocFactory
            _container.RegisterType<IHmfSaleDocFactory, SaleDocFactory>();
            // IInventoryDocumentFactory
            _container.RegisterType<IHmfInventoryDocumentFactory, InventoryDocumentFactory>();
            // IHmfContextManager
            _container.RegisterType<IHmfContextManager, HmfContextManager>();

            // Resolved once so that the four ExplicitLifetimeManager registrations below all
            // receive the same UserLogOffCacheReset object.
            var explicitLifetimeManager = _container.Resolve<UserLogOffCacheReset>();
            // IDocumentCalculator
            _container.RegisterType<IHmfDocumentCalculator, HmfDocumentCalculator>(
                new ExplicitLifetimeManager(explicitLifetimeManager));
            // This second default registration of IHmfDocumentCalculator replaces the
            // HmfDocumentCalculator mapping just above, so resolving the interface yields
            // HmfDocumentCalculator2. Swapping these two registrations changes which class is
            // used.
            _container.RegisterType<IHmfDocumentCalculator, HmfDocumentCalculator2>(
                new ExplicitLifetimeManager(explicitLifetimeManager));
            // Each of these registrations gets its own ExplicitLifetimeManager, and all of them
            // wrap the same UserLogOffCacheReset object.
            _container.RegisterType<IOrderPositionProductsRepository, OrderPositionProductsRepository>(
                new ExplicitLifetimeManager(explicitLifetimeManager));
            _container.RegisterType<IProductAmountProvider, ProductAmountProvider>(
                new ExplicitLifetimeManager(explicitLifetimeManager));
        }

        /// <summary>
        /// Register commands to the IShellNavigator.
        /// </summary>
        private void RegisterCommands()
        {
            // RegisterTypes does not register IShellNavigator, so it must already be in the
            // container when Initialize runs, or Unity fails the resolve.
            IShellNavigator shell = _container.Resolve<IShellNavigator>();

            // CustomDynamicGridControlCommands.Refresh
            shell.RegisterCommand(CustomDynamicGridControlCommands.Refresh,
                CustomDynamicGridControlCommands.RefreshExecuted,
                CustomDynamicGridControlCommands.CanExecuteRefresh);

            // CustomDynamicGridControlCommands.EditFilter
            shell.RegisterCommand(CustomDynamicGridControlCommands.EditFilter,
                CustomDynamicGridControlCommands.EditFilterExecuted,
                CustomDynamicGridControlCommands.CanExecuteEditFilter);

            // CustomDynamicGridControlCommands.ShowSearchPanel
            shell.RegisterCommand(CustomDynamicGridControlCommands.ShowSearchPanel,
                CustomDynamicGridControlCommands.ShowSearchPanelExecuted,
                CustomDynamicGridControlCommands.CanExecuteShowSearchPanel);

            // CardIndexGridControlCommands.Refresh
            shell.RegisterCommand(CardIndexGridControlCommands.Refresh,
                CardIndexGridControlCommands.RefreshExecuted,
                CardIndexGridControlCommands.CanExecuteRefresh);

            // CardIndexGridControlCommands.EditFilter
            shell.RegisterCommand(CardIndexGridControlCommands.EditFilter,
                CardIndexGridControlCommands.EditFilterExecuted,
                CardIndexGridControlCommands.CanExecuteEditFilter);

            // CardIndexGridControlCommands.ShowSearchPanel
            shell.RegisterCommand(CardIndexGridControlCommands.ShowSearchPanel,
                CardIndexGridControlCommands.ShowSearchPanelExecuted,
                CardIndexGridControlCommands.CanExecuteShowSearchPanel);

            // WebCommands.NavigateToUrl
            shell.RegisterCommand(WebCommands.NavigateToUrl,
                WebCommands.OnNavigateToUrl,
                WebCommands.CanNavigateToUrl);
        }
    }
}
