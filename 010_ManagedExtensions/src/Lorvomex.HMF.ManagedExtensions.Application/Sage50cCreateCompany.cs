/*
 * Creates a new Sage50c company database with its company record, reporting progress and writing
 * errors back into the input data models. CompanyCreate refuses demo data and overlapping runs,
 * which it detects through the static mainSessionId. It builds main and secondary connection
 * parameters, then creates the database and company under a password policy scope while creation
 * modules are loaded. Next it opens the company to set name and NIP, optionally send a licence
 * registration and add rights for the current user, and closes it again. The inherited module load
 * and unload helpers are also exposed through FModulesLoad and FModulesUnLoad.
 */
using Forte.ForteVersions;
using Microsoft.Practices.Unity;
using Sage.PL.Administration.ApplicationLayer;
using Sage.PL.Administration.BusinessLayer.Models;
using Sage.PL.Administration.Interfaces;
using Sage.PL.Administration.Interfaces.Models;
using Sage.PL.Common.Application;
using Sage.PL.Company.Interfaces.Models;
using Sage.PL.Forte.Handel.ManagedExtensions.Properties;
using Sage.PL.OnlineLicencing.Interfaces;
using System;
using System.Reflection;
using Lorvomex.Common.Application;
using Lorvomex.Common.DAL;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Resources;
using Lorvomex.Common.Subjects.Company;
using Lorvomex.Common.UI.Controls;
using Lorvomex.Common.Users;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
     public class Sage50cCreateCompany : Sage50cCreateOrUpgradeCompany, ICreateCompany
     {
          #region Private Members

          /// <summary>
          /// Used here only to resolve ILicencingManager for licence registration.
          /// </summary>
          private IUnityContainer container;

          /// <summary>
          /// Shared by all instances and non-empty only while a CompanyCreate call runs. It is set
          /// to a fresh GUID-based id at the start and cleared in the outer finally, and
          /// IsSessionOpened reads it.
          /// </summary>
          private static string mainSessionId ;

          #endregion Private Members

          #region Ctor

          public Sage50cCreateCompany(IUnityContainer container) 
          {
               this.container = container;
          }

          #endregion

          #region Public Methods

          /// <summary>
          /// Tworzenie firmy Sage50c
          /// </summary>
          public bool CompanyCreate(IAddCompanyData data, bool createDemoData = false)
          {
               // Supplies its own 100-step progress scope, which is disposed when the call
               // returns.
               using (var progressScope = new OperationProgressScope("Tworzenie firmy Sage50c", 100))
               {

                    return this.CompanyCreate(data, createDemoData, progressScope);
               }
          }

          /// <summary>
          /// Returns true only when the accumulated result holds no error. Exceptions from the
          /// creation steps are caught at the outer level and copied into ErrorMessage and LogText
          /// instead of escaping.
          /// </summary>
          public bool CompanyCreate(IAddCompanyData data, bool createDemoData, OperationProgressScope progress)
          {
               var result = CResult.New("Tworzenie firmy Sage50c");

               // Demo data is not supported: the error message and the log text both receive the
               // same resource message, and nothing is created.
               if (createDemoData)
               {
                    data.DCompanyDataModel.ErrorMessage = data.DCompanySummaryModel.LogText = Resources.UnimplementedDemoDatabaseCreation;
                    return false;
               }

               // A creation already in progress makes this call return false at once, with the
               // models and the progress left untouched.
               if(IsSessionOpened())
               {
                    return false;
               }
               // The nested stage covers setup, module loading and database creation up to 90 of
               // the 100 steps; later stages report 92, 95, 98 and 100.
               if (null != progress)
                    progress.BeginNested(90);

               try
               {
                    mainSessionId = SCTUtility.FormatString("Sage50c_MainSession_{0}", Guid.NewGuid());
                    // When LoggingChecked is true, the main parameters get empty user names and
                    // passwords; otherwise the server model's user name and password fill both
                    // credential pairs.
                    var logMain = data.DServerDataModel.LoggingChecked ?
                         DBAdministrator.SetMSSQLServerDALPluginParameters(data.DServerDataModel.ServerName, data.DServerDataModel.DatabaseName, true,
                         data.DServerDataModel.LoggingChecked, string.Empty,                          string.Empty,                          data.DServerDataModel.LoggingChecked, string.Empty                         , string.Empty) :
                         DBAdministrator.SetMSSQLServerDALPluginParameters(data.DServerDataModel.ServerName, data.DServerDataModel.DatabaseName, true,
                         data.DServerDataModel.LoggingChecked, data.DServerDataModel.UserName, data.DServerDataModel.UserPassword, data.DServerDataModel.LoggingChecked, data.DServerDataModel.UserName, data.DServerDataModel.UserPassword);

                    // The secondary parameters always use the admin and user credentials from the
                    // log parameters model, with both flags passed as false.
                    var logSub = DBAdministrator.SetMSSQLServerDALPluginParameters(data.DServerDataModel.ServerName, data.DServerDataModel.DatabaseName, true,
                         false, data.DLogParametersModel.DBAdminName, data.DLogParametersModel.DBAdminPassword, false, data.DLogParametersModel.DBUserName, data.DLogParametersModel.DBUserPassword);
                    
                    // Product line, resource and version settings are set before any module is
                    // loaded.
                    FResources.ProductLine = SageProductLine.Forte;
                    FApplication.SetResourcesParametersFromApplicationInfo();
                    
                    FModulesVersions.RegisterSystemVersions(FForteVersions.SystemVersions);

                    // The administration module assembly is loaded here only when no progress
                    // scope is given, and its name is built from the current core version.
                    if (null == progress)
                         result.AddAndVerify(FModules.Load(new CModuleToLoad(
                              new AssemblyName("Lorvomex.Modules.Administration" +
                              ", Version = " + SCTUtility.GetCoreVersion() + ", Culture = neutral, PublicKeytoken = 94f0c0fc2739de1f"), true)));


                    using (new PasswordPolicyScope(new CPasswordPolicy()))
                    {
                       try
                         {
                         result.AddAndVerify(LoadVersionRegisteringModules());
                         result.AddAndVerify(LoadAdminModules());

                         result.AddAndVerify(FCompany.CreateDBAndCompany(logMain, logSub, data.DCompanyDataModel.ShortCompanyName,
                              data.DCompanyDataModel.AdminName, data.DCompanyDataModel.AdminPassword));


                         }
                       catch
                         {
                         throw;
                         }
                       finally
                         {
                         // Modules are unloaded in reverse order of loading, whether creation
                         // succeeded or threw.
                         UnloadAdminModules();
                         UnloadVersionRegisteringModules();
                         }

                         // The company is then opened with the admin login passed to
                         // CreateDBAndCompany so that its record can be edited.
                         if (null != progress)
                              progress.EndNested();
                    
                         // Teraz w razie czego otwieramy firmę
                         result.AddAndVerify(FCompany.OpenCompany(data.DServerDataModel.ServerName, data.DServerDataModel.DatabaseName,
                              new CIdentifier(), data.DCompanyDataModel.AdminName, false, new CUserPassword(data.DCompanyDataModel.AdminPassword)));


                         if (null != progress)
                              progress.End(92, result);
                         // Name and NIP are assigned together when either is non-blank, so a blank
                         // one still replaces the stored value.
                         try
                         {
                              // Ustawianie opisu firmy (nazwy, nip)
                              if (!string.IsNullOrWhiteSpace(data.DCompanyDataModel.CompanyName) || !string.IsNullOrWhiteSpace(data.DCompanyDataModel.NIP))
                              {
                                   using (new DatabaseCreatingScope())
                                   {
                                        result.AddAndVerify(FCompany.GetCompany(out ICompany comp));
                                        if(null != comp)
                                        {
                                             comp.Name   = data.DCompanyDataModel.CompanyName;
                                             comp.NIP    = data.DCompanyDataModel.NIP;

                                             result.AddAndVerify(FCompany.SaveCompany(comp));
                                        }
                                   }
                              }
                              if(data.LicenceRegistrationModel.IsRegistrationEnabled && null != data.LicenceRegistrationModel.RegistrationData)
                              {
                                   // Registration needs both name and NIP in the registration
                                   // data. Missing values or a failing send are reported only
                                   // through LicenceRegistrationError, and creation continues.
                                   if (string.IsNullOrWhiteSpace(data.LicenceRegistrationModel.RegistrationData.CompanyData.Name) ||
                                        string.IsNullOrWhiteSpace(data.LicenceRegistrationModel.RegistrationData.CompanyData.NIP))
                                   {
                                        data.DCompanyDataModel.LicenceRegistrationError = "Rejestracja licencji wymaga podania nazwy i NIP firmy";
                                   }
                                   else
                                   {
                                        try
                                        {
                                             container.Resolve<ILicencingManager>().SendRegistration(data.LicenceRegistrationModel.RegistrationData);
                                        }
                                        catch (Exception e)
                                        {
                                             data.DCompanyDataModel.LicenceRegistrationError = e.Message;
                                        }
                                   }
                              }
                              if (null != progress)
                                   progress.End(95, result);

                              // Z racji tego, że właśnie powstała firma i jeszcze nie ma żadnego operatora trzeba go dodać
                              result.AddAndVerify(AddRightsForCurrentUser());


                              if (null != progress)
                                   progress.End(98, result);
                         }
                         catch (Exception ex)
                         {
                              // A failure after opening is recorded and rethrown to the outer
                              // handler, while the finally below still closes the company.
                              result.Add(ex);
                              throw;
                         }
                         finally
                         {
                              result.AddAndVerify(FCompany.CloseCompany());
                         }
                    }

               }
               catch (Exception e)
               {
                    result.Add(e);
                    // The same short result text goes to both the error message and the summary
                    // log.
                    data.DCompanyDataModel.ErrorMessage = result.ToStringShort();
                    data.DCompanySummaryModel.LogText = result.ToStringShort();
               }
               finally
               {
                    // Clearing the id here lets the next CompanyCreate call proceed, even after a
                    // failure.
                    mainSessionId = string.Empty;
               }

               if (null != progress)
                    progress.End(100, result);

               return !result.Error;
          }

          public bool FModulesLoad()
          {
               // Short-circuits: when loading the version-registering modules fails, the admin
               // modules are not loaded and false is returned.
               return (LoadVersionRegisteringModules().Success && LoadAdminModules().Success);
                    
          }

          public bool FModulesUnLoad()
          {
               // Unloads the version-registering modules first; if that fails, the admin modules
               // stay loaded and false is returned.
               return (UnloadVersionRegisteringModules().Success && UnloadAdminModules().Success);
          }

          public static bool IsSessionOpened()
          {
               // A null or whitespace id, as before the first call or after a finished run, means
               // no creation is in progress.
               return !string.IsNullOrWhiteSpace(mainSessionId) ;
          }

          #endregion Public Methods
     }
}
