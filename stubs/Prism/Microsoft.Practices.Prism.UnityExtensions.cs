// Stand-in for Prism 4's start pipeline on Unity (Microsoft.Practices.Prism.UnityExtensions): the bootstrapper, its console logger and the service locator over the container.
using System;
using System.Collections.Generic;
using System.Windows;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;

namespace Microsoft.Practices.Prism.Logging
{
    /// <summary>Writes each entry to the console.</summary>
    public class TextLogger : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority) =>
            Console.WriteLine("{0:HH:mm:ss} {1}({2}): {3}", DateTime.Now, category, priority, message);
    }
}

namespace Microsoft.Practices.Prism.UnityExtensions
{
    public class UnityServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly IUnityContainer container;

        public UnityServiceLocatorAdapter(IUnityContainer container)
        {
            this.container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key) => container.Resolve(serviceType, key);

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => container.ResolveAll(serviceType);
    }

    /// <summary>Runs the start in Prism's order: logger, module catalog, container, service locator, shell, modules.</summary>
    public abstract class UnityBootstrapper
    {
        protected ILoggerFacade Logger { get; set; }

        protected IModuleCatalog ModuleCatalog { get; set; }

        protected DependencyObject Shell { get; set; }

        public IUnityContainer Container { get; protected set; }

        public void Run() => Run(true);

        public virtual void Run(bool runWithDefaultConfiguration)
        {
            Logger = CreateLogger();
            Logger.Log("Creating module catalog.", Category.Debug, Priority.Low);
            ModuleCatalog = CreateModuleCatalog();
            Logger.Log("Configuring module catalog.", Category.Debug, Priority.Low);
            ConfigureModuleCatalog();
            Logger.Log("Creating Unity container.", Category.Debug, Priority.Low);
            Container = CreateContainer();
            Logger.Log("Configuring the Unity container.", Category.Debug, Priority.Low);
            ConfigureContainer();
            Logger.Log("Configuring ServiceLocator singleton.", Category.Debug, Priority.Low);
            ConfigureServiceLocator();
            Logger.Log("Creating the shell.", Category.Debug, Priority.Low);
            Shell = CreateShell();
            if (Shell != null)
            {
                Logger.Log("Initializing the shell.", Category.Debug, Priority.Low);
                InitializeShell();
            }

            Logger.Log("Initializing modules.", Category.Debug, Priority.Low);
            InitializeModules();
            Logger.Log("Bootstrapper sequence completed.", Category.Debug, Priority.Low);
        }

        protected virtual ILoggerFacade CreateLogger() => new TextLogger();

        protected virtual IModuleCatalog CreateModuleCatalog() => new ModuleCatalog();

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected virtual IUnityContainer CreateContainer() => new UnityContainer();

        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance(Logger);
            Container.RegisterInstance(ModuleCatalog);
            Container.RegisterType<IServiceLocator, UnityServiceLocatorAdapter>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IModuleInitializer, ModuleInitializer>(new ContainerControlledLifetimeManager());
            Container.RegisterType<global::Prism.Events.IEventAggregator, global::Prism.Events.EventAggregator>(new ContainerControlledLifetimeManager());
        }

        protected virtual void ConfigureServiceLocator()
        {
            var locator = Container.Resolve<IServiceLocator>();
            ServiceLocator.SetLocatorProvider(() => locator);
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        /// <summary>Initializes the catalog's modules, each after those that it depends on.</summary>
        protected virtual void InitializeModules()
        {
            var initializer = Container.Resolve<IModuleInitializer>();
            foreach (var moduleInfo in ModuleCatalog.CompleteListWithDependencies(ModuleCatalog.Modules))
                initializer.Initialize(moduleInfo);
        }
    }
}
