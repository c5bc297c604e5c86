/*
 * Loads and unloads the platform modules needed while a company database is created or upgraded,
 * and grants rights to the current operator. Two fixed name lists feed shared private helpers.
 * Loading builds a full assembly name that includes the core version, while unloading uses the
 * bare module name. Each helper collects one entry per module into a result named after the
 * calling public method, and derived classes wrap their work between loading and unloading the
 * admin modules.
 */
using System.Reflection;
using Lorvomex.Common.DAL;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Users;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
     /// <summary>
     /// Część wspólna tworzenia i aktualizacji firmy Sage50c: ładowanie modułów platformy i prawa operatora.
     /// </summary>
     public abstract class Sage50cCreateOrUpgradeCompany
     {
          #region Private Members

          /// <summary>
          /// Moduły rejestrujące wersje bazy danych
          /// </summary>
          private static readonly string[] versionRegisteringModules = { "Lorvomex.Modules.Handel" };

          /// <summary>
          /// Moduły administracyjne potrzebne do utworzenia lub aktualizacji bazy
          /// </summary>
          private static readonly string[] adminModules = { "Lorvomex.Modules.Administration", "Lorvomex.Modules.Users" };

          #endregion Private Members

          #region Public Methods

          public IResult LoadVersionRegisteringModules()
          {
               return LoadModules(versionRegisteringModules, nameof(LoadVersionRegisteringModules));
          }

          public IResult UnloadVersionRegisteringModules()
          {
               return UnloadModules(versionRegisteringModules, nameof(UnloadVersionRegisteringModules));
          }

          public IResult LoadAdminModules()
          {
               return LoadModules(adminModules, nameof(LoadAdminModules));
          }

          public IResult UnloadAdminModules()
          {
               return UnloadModules(adminModules, nameof(UnloadAdminModules));
          }

          #endregion Public Methods

          #region Protected Methods

          /// <summary>
          /// Nadaje wszystkie prawa zalogowanemu operatorowi nowo utworzonej firmy
          /// </summary>
          protected IResult AddRightsForCurrentUser()
          {
               var result = CResult.New(nameof(AddRightsForCurrentUser));
               // Looks up the current operator's id without a logon; when the id comes back null
               // or empty the rights step is skipped and the result holds only the lookup entry.
               result.AddAndVerify(FLoginService.GetCurrentUserIdWithoutLogon(out IIdentifier userId));
               if (!CIdentifier.IsNullOrEmpty(userId))
                    result.AddAndVerify(FUsers.AddAllRights(userId));
               return result;
          }

          #endregion Protected Methods

          #region Private Methods

          /// <summary>
          /// The version part comes from SCTUtility.GetCoreVersion on each call, so the requested
          /// module assembly carries the same version as the running core; each module's load
          /// result is added with Add, and an empty list yields a result with no entries.
          /// </summary>
          private static IResult LoadModules(string[] modules, string name)
          {
               var result = CResult.New(name);
               foreach (var module in modules)
                    result.Add(FModules.Load(new CModuleToLoad(new AssemblyName(module + ", Version = " + SCTUtility.GetCoreVersion() + ", Culture = neutral, PublicKeytoken = 94f0c0fc2739de1f"), true)));
               return result;
          }

          private static IResult UnloadModules(string[] modules, string name)
          {
               var result = CResult.New(name);
               foreach (var module in modules)
                    result.Add(FModules.Unload(new AssemblyName(module)));
               return result;
          }

          #endregion Private Methods
     }
}
