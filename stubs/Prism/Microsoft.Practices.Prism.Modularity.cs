// Stand-in for Prism 4/5 modularity (Microsoft.Practices.Prism.Modularity, .Logging): modules, their catalog and initializer.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using CommonServiceLocator;

namespace Microsoft.Practices.Prism.Logging
{

}

namespace Microsoft.Practices.Prism.Modularity
{
    using Microsoft.Practices.Prism.Logging;

    public interface IModule
    {
        void Initialize();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }

    [Serializable]
    public class ModuleInfo
    {
        public ModuleInfo()
        {
        }

        public ModuleInfo(string name, string type, params string[] dependsOn)
        {
            ModuleName = name;
            ModuleType = type;
            DependsOn = new Collection<string>(dependsOn.ToList());
        }

        public string ModuleName { get; set; }
        public string ModuleType { get; set; }
        public string Ref { get; set; }
        public Collection<string> DependsOn { get; set; } = new Collection<string>();
    }

    public class ModuleInitializeException : Exception
    {
        public ModuleInitializeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        IEnumerable<ModuleInfo> CompleteListWithDependencies(IEnumerable<ModuleInfo> modules);
    }

    /// <summary>The modules of the program, each after the modules that it depends on.</summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> items = new List<ModuleInfo>();
        private bool loaded;

        public IEnumerable<ModuleInfo> Modules => items;

        public ModuleCatalog AddModule(ModuleInfo moduleInfo)
        {
            items.Add(moduleInfo);
            return this;
        }

        public ModuleCatalog AddModule(Type moduleType, params string[] dependsOn) =>
            AddModule(moduleType.Name, moduleType.AssemblyQualifiedName, dependsOn);

        public ModuleCatalog AddModule(string moduleName, string moduleType, params string[] dependsOn) =>
            AddModule(new ModuleInfo(moduleName, moduleType, dependsOn));

        public void Load()
        {
            if (loaded)
                return;
            loaded = true;
            InnerLoad();
        }

        protected virtual void InnerLoad()
        {
        }

        public virtual IEnumerable<ModuleInfo> CompleteListWithDependencies(IEnumerable<ModuleInfo> modules)
        {
            Load();
            return Sort(modules);
        }

        protected virtual IEnumerable<ModuleInfo> Sort(IEnumerable<ModuleInfo> modules)
        {
            var sorted = new List<ModuleInfo>();
            var pending = modules.ToList();
            while (pending.Count > 0)
            {
                var ready = pending.FirstOrDefault(m => m.DependsOn.All(d => sorted.Any(s => s.ModuleName == d) || pending.All(p => p.ModuleName != d)));
                if (ready == null)
                    throw new InvalidOperationException("Cykliczna zależność modułów");
                sorted.Add(ready);
                pending.Remove(ready);
            }
            return sorted;
        }
    }

    /// <summary>Finds the modules in the assemblies of a folder.</summary>
    public class DirectoryModuleCatalog : ModuleCatalog
    {
        public string ModulePath { get; set; }

        protected override void InnerLoad()
        {
            foreach (var file in Directory.GetFiles(ModulePath, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                catch (BadImageFormatException)
                {
                    continue;
                }

                foreach (var type in types.Where(t => t.IsClass && !t.IsAbstract && typeof(IModule).IsAssignableFrom(t)))
                {
                    var name = type.GetCustomAttribute<ModuleAttribute>()?.ModuleName ?? type.Name;
                    AddModule(new ModuleInfo(name, type.AssemblyQualifiedName) { Ref = file });
                }
            }
        }

        protected virtual AppDomain BuildChildDomain(AppDomain parentDomain)
        {
            var setup = new AppDomainSetup { ApplicationBase = parentDomain.SetupInformation.ApplicationBase };
            return AppDomain.CreateDomain("DiscoveryRegion", parentDomain.Evidence, setup);
        }
    }

    public interface IModuleInitializer
    {
        void Initialize(ModuleInfo moduleInfo);
    }

    /// <summary>Creates a module through the service locator and initializes it.</summary>
    public class ModuleInitializer : IModuleInitializer
    {
        private readonly IServiceLocator serviceLocator;
        private readonly ILoggerFacade loggerFacade;

        public ModuleInitializer(IServiceLocator serviceLocator, ILoggerFacade loggerFacade)
        {
            this.serviceLocator = serviceLocator;
            this.loggerFacade = loggerFacade;
        }

        public void Initialize(ModuleInfo moduleInfo)
        {
            try
            {
                // A suite module named by assembly that is absent here is the stand-in of the same full name, if there is one.
                var moduleType = Type.GetType(moduleInfo.ModuleType, false) ?? typeof(ModuleInitializer).Assembly.GetType(moduleInfo.ModuleType.Split(',')[0]) ?? Type.GetType(moduleInfo.ModuleType, true);
                var module = serviceLocator.GetInstance(moduleType);
                if (module is IModule prismModule)
                {
                    prismModule.Initialize();
                }
                else
                {
                    ((global::Prism.Modularity.IModule)module).RegisterTypes(null);
                    ((global::Prism.Modularity.IModule)module).OnInitialized(null);
                }
            }
            catch (Exception ex)
            {
                HandleModuleInitializationError(moduleInfo, moduleInfo.ModuleType, ex);
            }
        }

        public virtual void HandleModuleInitializationError(ModuleInfo moduleInfo, string assemblyName, Exception exception)
        {
            var message = string.Format("Błąd inicjalizacji modułu '{0}': {1}", moduleInfo.ModuleName, exception.Message);
            loggerFacade?.Log(message, Category.Exception, Priority.High);
            throw new ModuleInitializeException(message, exception);
        }
    }
}
