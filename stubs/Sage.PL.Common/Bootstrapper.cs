// Stand-in for the suite's session-aware bootstrapper (Sage.PL.Common.Application.CommonSessionAwareBootstrapper) and the module registry that it keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.UnityExtensions;
using Sage.PL.App.Interfaces;
using Sage.PL.Common.Interfaces;
using Unity;
using Unity.Lifetime;

namespace Sage.PL.Common.Interfaces
{
    public interface IModulesExtender
    {
        void PostInitializeModules();

        void DeinitializeModules();
    }

    public interface ISessionWithGUI
    {
        bool WithGUI { get; set; }
    }
}

namespace Sage.PL.Common.Application
{
    /// <summary>The program's bootstrapper: the application info and the session services over Prism's pipeline.</summary>
    public abstract class CommonSessionAwareBootstrapper : UnityBootstrapper
    {
        protected IApplicationInfo applicationInfo;
        protected IProductLineInfo productLineInfo;

        protected List<string> TypeNamesToLogExceptions { get; } = new List<string>();

        public override void Run(bool runWithDefaultConfiguration)
        {
            ShowSplash();
            base.Run(runWithDefaultConfiguration);
        }

        protected virtual void ShowSplash()
        {
        }

        /// <summary>After the modules, the ones that registered themselves are post-initialized.</summary>
        protected override void InitializeModules()
        {
            base.InitializeModules();
            Container.Resolve<IModulesExtender>().PostInitializeModules();
        }

        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();
            if (applicationInfo != null)
                Container.RegisterInstance(applicationInfo);
            Container.RegisterType<ISessionWithGUI, SessionWithGUI>(new ContainerControlledLifetimeManager());
        }
    }

    public class SessionWithGUI : ISessionWithGUI
    {
        public bool WithGUI { get; set; } = true;
    }

    /// <summary>The modules that registered themselves, in their order.</summary>
    public class ModulesContainer : IModulesContainer
    {
        public List<object> Modules { get; } = new List<object>();

        public void Register(object module) => Modules.Add(module);
    }

    /// <summary>Post-initializes the registered modules once each, and releases them at the end.</summary>
    public class ModulesExtender : IModulesExtender
    {
        private readonly ModulesContainer modulesContainer;
        private int postInitialized;

        public ModulesExtender(IModulesContainer modulesContainer)
        {
            this.modulesContainer = (ModulesContainer)modulesContainer;
        }

        public void PostInitializeModules()
        {
            for (; postInitialized < modulesContainer.Modules.Count; postInitialized++)
                (modulesContainer.Modules[postInitialized] as IPostInitializableModule)?.PostInitialize();
        }

        public void DeinitializeModules()
        {
            foreach (var module in modulesContainer.Modules.OfType<IDisposable>().Reverse())
                module.Dispose();
        }
    }
}

namespace Sage.PL.SplashAndLogin.Controls
{
    /// <summary>The start's splash window: shown while the suite loads, hidden at the end.</summary>
    public static class SplashManager
    {
        public static bool IsVisible { get; private set; }

        public static void Hide() => IsVisible = false;
    }
}

namespace Sage.PL.Users.Interfaces
{
    public interface IUsersModuleRunParams
    {
    }
}

namespace Sage.PL.App.Interfaces
{
    public interface IModuleLicenceCode
    {
        string ModuleLicenceCode { get; }
    }
}

namespace Sage.PL.Common.Wpf.Interfaces
{
    public interface IControlSettingsService
    {
    }
}

namespace Sage.PL.Common.Wpf.Services
{
    public class ControlSettingsService : Sage.PL.Common.Wpf.Interfaces.IControlSettingsService
    {
    }
}

namespace Sage.PL.Common.Styles.Generic.Behaviors
{
    /// <summary>The suite's WPF theme.</summary>
    public static class Styles
    {
        public static void SetApplicationSageTheme() { }
    }
}

namespace Sage.PL.Common.Application
{
    /// <summary>What the running program is: its licence code (the container and the OLE flag are read by nothing here).</summary>
    public class RuntimeContext : IRuntimeContext
    {
        public RuntimeContext(IUnityContainer container, bool isOleVersion)
        {
        }

        public string ModuleLicenceCode { get; set; }
    }
}
