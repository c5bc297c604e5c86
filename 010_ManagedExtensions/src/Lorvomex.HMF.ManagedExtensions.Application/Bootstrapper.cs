/*
 * Starts the module's Prism/Unity bootstrapper once per common-server session and later shuts it
 * down. Run(bool) stores a pending request, including the id of the session current at that
 * moment, and subscribes to SessionOpened. When that same session opens, the handler copies the
 * request into per-session data kept in the session store. It then builds the container, registers
 * licence use and post-initializes modules. Close deinitializes modules, hides the splash,
 * unregisters licence use and shuts down the WPF application. DIContainer forwards every call to
 * the container in the current session's data, which stays null until the bootstrapper has run in
 * that session.
 */
using Microsoft.Practices.Prism;
using System;
using System.Collections.Generic;
using System.Windows;
using Lorvomex.Common.Defs;
using Sage.PL.Common.Interfaces;
using Sage.PL.SplashAndLogin.Controls;
using System.Text;
using Microsoft.Practices.Unity;
using Sage.PL.CMNLibs.Interfaces;
using System.Linq;
using System.Reflection;
using Lorvomex.Common.Application;
using Microsoft.Practices.Prism.UnityExtensions;
using Sage.PL.Common.Wpf.ViewModel;


namespace Lorvomex.HMF.ManagedExtensions.Application
{
	public static class BootstrapperRunner
	{
		public static bool ShowSplash
		{
			get { return SessionData.ShowSplash; }
		}

		public static IUnityContainer Container
		{
			get { return SessionData.Container; }
		}

		/// <summary>
		/// Holds per-session state. One instance lives in the session store through SessionData. A
		/// separate instance serves as the pending request between Run(bool) and SessionOpened.
		/// </summary>
		private class CSessionData
		{
			public LicenceUseRegistrar LicenceUseRegistrar;
			public string ModuleLicenceCode;
			public bool Running;

			public bool IsOleVersion;
			public bool ShouldRunHMInThisSession;
			public string SessionIdToRun;

			public IUnityContainer Container;
			public bool ShowSplash = true;
		}

		/// <summary>
		/// Static and shared by all sessions, so it holds at most one pending request. A second
		/// Run(bool) before the session opens replaces the first request.
		/// </summary>
		private static CSessionData DataToRunSession;
		// Teoretycznie mogą być inne moduły dolinkowane, nie tylko te z tego assemblies (Sage.PL.HandelManagedExtensions):
		private static List<Type> ExternalModules;

		/// <summary>
		/// Looks up the data under the key "BootstrapperRunner" in whichever session is current,
		/// and creates and stores it on first use. Each session therefore gets its own instance.
		/// </summary>
		private static CSessionData SessionData
		{
			get
			{
				string key = typeof(BootstrapperRunner).Name;
				CSessionData csd = FCommonServer.CurrentSession.GetData<CSessionData>(key);
				if (csd == null)
				{
					csd = new CSessionData();
					FCommonServer.CurrentSession[key] = csd;
				}
				return csd;
			}
		}

		/// <summary>
		/// Runs before any member of the class is used, so the resolver is in place before the
		/// bootstrapper loads its assemblies.
		/// </summary>
		static BootstrapperRunner()
		{
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
		}

		private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			// Matches on a substring of the requested name. An assembly already loaded in the
			// domain is returned whatever its version; only if none is found is the fixed version
			// loaded.
			if (args.Name.Contains("Microsoft.Practices.ServiceLocation"))
			{
				// Find Assembly and set version:
				var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(i => i.FullName.Contains("Microsoft.Practices.ServiceLocation"));
				if (assembly != null)
					return assembly;

				try 
				{
					// Prevent cycle:
					AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
					// Not found in current domain then load assembly:
					return Assembly.Load("Microsoft.Practices.ServiceLocation, Version=1.3.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
				}
				finally
				{
					// Re-subscribing in finally restores the handler even when Load throws. The
					// temporary removal stops a failed lookup inside Load from re-entering this
					// method.
					AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
				}
			}
			// Returning null leaves every other assembly to the remaining resolvers or to the
			// normal load failure.
			return null;
		}

		public static void Run(bool isOleVersion)
		{
			DataToRunSession = new CSessionData { IsOleVersion = isOleVersion, SessionIdToRun = FCommonServer.CurrentSession.SessionId, ModuleLicenceCode = new Sage50cApplicationInfo().ModuleLicenceCode };
			// Removing before adding keeps a single subscription when Run(bool) is called
			// repeatedly.
			FCommonServer.SessionOpened -= FCommonServer_SessionOpened;
			FCommonServer.SessionOpened += FCommonServer_SessionOpened;
		}

		private static void FCommonServer_SessionOpened(object sender, SessionArgs e)
		{
			// Ignores any session other than the one recorded by Run(bool). The pending object is
			// cleared below, so a later SessionOpened with the same id does nothing.
			if (DataToRunSession == null || string.Equals(DataToRunSession.SessionIdToRun, e.SessionId) == false)
				return;

			SessionData.ShowSplash = DataToRunSession.ShowSplash;
			SessionData.IsOleVersion = DataToRunSession.IsOleVersion;
			SessionData.SessionIdToRun = DataToRunSession.SessionIdToRun;
			SessionData.ModuleLicenceCode = DataToRunSession.ModuleLicenceCode;
			// Marks this session as the one that owns a bootstrapper; both Run() and Close()
			// return early in sessions without this flag.
			SessionData.ShouldRunHMInThisSession = true;
			DataToRunSession = null;

			Run();
		}

		private static void Run()
		{
			if (SessionData.ShouldRunHMInThisSession == false)
				return;

			// Running becomes true only after a complete start, so this rejects a second start
			// within the same session.
			if (SessionData.Running)
				throw new Exception("HMBootstrapperRunner: Metoda Run() uruchomiona ponownie w sesji " + FCommonServer.CurrentSession.SessionId);

			try
			{
				if (SessionData.IsOleVersion == false)
					Sage.PL.Common.Styles.Generic.Behaviors.Styles.SetApplicationSageTheme();
				Sage50cBootstrapper bootstrap = new Sage50cBootstrapper(ExternalModules) { IsOleVersion = SessionData.IsOleVersion };
				bootstrap.Run();
				SessionData.Container = bootstrap.Container;
				// The order matters: the container must exist before the registrar can be
				// resolved, and licence use is registered before modules are post-initialized.
				SessionData.LicenceUseRegistrar = bootstrap.Container.Resolve<LicenceUseRegistrar>();
				SessionData.LicenceUseRegistrar.RegisterLicenceUse(SessionData.ModuleLicenceCode);

				var modExt = bootstrap.Container.Resolve<IModulesExtender>();
				modExt.PostInitializeModules();

				SessionData.Running = true;
			}
			catch (Exception ex)
			{
				// Collects the message of each exception in the InnerException chain, one per
				// line; an outer exception with one inner exception gives two lines. After the box
				// is shown the exception is rethrown, so the caller still sees the failure.
				StringBuilder message = new StringBuilder();
				message.AppendLine(ex.Message);
				while (ex.InnerException != null)
				{
					ex = ex.InnerException;
					message.AppendLine(ex.Message);
				}
				MessageBox.Show(message.ToString(), "Błąd uruchamiania aplikacji", MessageBoxButton.OK, MessageBoxImage.Error);
				throw;
			}
		}

		public static void Close()
		{
			if (SessionData.ShouldRunHMInThisSession == false)
				return;

			// Close requires a completed Run in this session; otherwise it throws.
			if (SessionData.Running == false)
				throw new Exception("STBootstrapperRunner: Zawołany Close() a Run() nie był uruchomony w sesji " + FCommonServer.CurrentSession.SessionId);
			try
			{
				IModulesExtender modExt = SessionData.Container.Resolve<IModulesExtender>();
				modExt.DeinitializeModules();

				if (SplashManager.IsVisible == true)
					SplashManager.Hide();

				SessionData.LicenceUseRegistrar.UnregisterLicenceUse(SessionData.ModuleLicenceCode);
				System.Windows.Application.Current.Shutdown();
			}
			finally
			{
				// Reset even if a step above throws, so calling Close a second time throws instead
				// of repeating the shutdown.
				SessionData.Running = false;
			}
		}
	}

	public static class DIContainer
	{
		public static IUnityContainer Container
		{
			get { return BootstrapperRunner.Container; }
		}

		/// <summary>
		/// Each member goes through BootstrapperRunner.Container, meaning the container of the
		/// session current at the time of the call.
		/// </summary>
		public static IServiceLocator GetServiceLocator()
		{
			return Container.Resolve<IServiceLocator>();
		}
		
		public static TInterface Resolve<TInterface>()
		{
			return Container.Resolve<TInterface>();
		}

		public static object Resolve(Type type)
		{
			return Container.Resolve(type);
		}

		public static void RegisterInstance<TInterface>(TInterface instance) where TInterface : class
		{
			Container.RegisterInstance(instance);
		}

		public static void RegisterType<TFrom, TTo>() where TTo : TFrom
		{
			Container.RegisterType<TFrom, TTo>();
		}

		public static bool IsRegistered(Type type)
		{
			return Container.IsRegistered(type);
		}
	}
}
