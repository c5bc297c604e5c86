/*
 * Upgrades a company by loading each requested module while the admin modules are loaded, then
 * unloading them.
 */
using System.Collections.Generic;
using Lorvomex.Common.DAL;
using Lorvomex.Common.Defs;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
     /// <summary>
     /// Aktualizacja firmy Sage50c: moduły do zainstalowania lub aktualizacji ładowane przy załadowanych modułach administracyjnych.
     /// </summary>
     public class Sage50cUpgradeCompany : Sage50cCreateOrUpgradeCompany
     {
          public IResult Upgrade(IEnumerable<CModuleToLoad> modulesToInstallOrUpgrade)
          {
               var result = CResult.New(nameof(Upgrade));
               result.AddAndVerify(LoadAdminModules());
               try
               {
                    foreach (var module in modulesToInstallOrUpgrade)
                         result.Add(FModules.Load(module));
               }
               finally
               {
                    // This sits in finally so the admin modules are unloaded even when loading a
                    // requested module throws; the unload result is not part of the returned
                    // result.
                    UnloadAdminModules();
               }
               return result;
          }
     }
}
