/*
 * Builds the list of configured company databases for the administration layer. GetCompanyList
 * reads the main plugin's configured database infos and keeps those matching the expected database
 * type. It then groups them by server. When asked to update, it refreshes each server's database
 * information, replaces changed entries in the main plugin and refreshes CompanyToOpenCache.
 * GetCompanyInfo turns each entry into a CompanyInfo and pulls stored login parameters through
 * EncryptString. The two public GetCompanyInfoCollection overloads differ only in where the update
 * flag comes from.
 */
using Forte.ForteVersions;
using Microsoft.Practices.Unity;
using Sage.PL.Administration.ApplicationLayer.Cache;
using Sage.PL.Administration.BusinessLayer.Models;
using Sage.PL.Administration.Interfaces;
using Sage.PL.Administration.Interfaces.Models;
using Sage.PL.Administration.Interfaces.Services;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Tools;
using Sage.PL.Database.Interfaces;
using Sage.PL.Forte.Handel.ManagedExtensions.Properties;
using Sage.PL.OnlineLicencing.Interfaces;
using Lorvomex.Common.Application;
using Lorvomex.Common.DAL;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Resources;
using Lorvomex.Common.Subjects.Company;
using Lorvomex.Common.Users;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
     /// <summary>
     /// Its only field is the injected container, so every call rebuilds the list from the plugin
     /// configuration, apart from the static CompanyToOpenCache it refreshes.
     /// </summary>
     public class Sage50cCompanyInfoService : ICompanyDataListServiceExt1
     {

          #region Private Members

          private IUnityContainer diContainer;

          #endregion Private Members

          #region Ctor

          public Sage50cCompanyInfoService(IUnityContainer diContainer)
          {
               this.diContainer = diContainer;
          }

          #endregion Ctor

          /// <summary>
          /// Callback handed to GetMainPluginParameters: it copies the input into coded and
          /// encrypts that copy in place, so toCode itself is unchanged. The returned result
          /// carries only the method name.
          /// </summary>
          private IResult EncryptString(string toCode, out string coded)
          {
               coded = toCode;
               FCrypt.Symmetric.EncryptString(ref coded);

               return CResult.New(nameof(EncryptString));
          }

          /// <summary>
          /// Maps one configured database to a CompanyInfo and returns it paired with its source.
          /// The callers in this class use only Item1 and filter out the null returned for a null
          /// input.
          /// </summary>
          private Tuple<CompanyInfo, IConfiguredDatabaseInfo> GetCompanyInfo(IConfiguredDatabaseInfo configuredDatabaseInfo)
          {
               CompanyInfo companyInfo;

               // The display name falls back to server and database joined by a dot when FirmName
               // is null or empty, e.g. server SRV1 and database DB1 give "SRV1.DB1". The version
               // text falls back to a fixed literal when SystemVersion is null.
               if (null == configuredDatabaseInfo)
                    return null;

               // Ustawianie pól w modelu
               companyInfo = new CompanyInfo()
               {
                    CompanyName     = string.IsNullOrEmpty(configuredDatabaseInfo.FirmName) ? string.Join(".", configuredDatabaseInfo.ServerName, configuredDatabaseInfo.DatabaseName)
                                                                                     : configuredDatabaseInfo.FirmName,
                    DatabaseVersion = null == configuredDatabaseInfo.SystemVersion ? "Nieznana" : configuredDatabaseInfo.SystemVersion.ToString(),
                    ServerName      = configuredDatabaseInfo.ServerName,
                    DatabaseName    = configuredDatabaseInfo.DatabaseName,
                    VisibleModules  = configuredDatabaseInfo.SelectedModules
               };

               // Ustawianie parametrów logowania dla bazy dancyh
               var loginParam = new DALPluginParameterHolderList();
               // Login parameters are read from the plugin with EncryptString as the encryption
               // callback. If the call fails or yields no list, the four credential fields stay
               // unset.
               var res = FDALPluginForteAppsDRUT.GetMainPluginParameters(configuredDatabaseInfo, out loginParam, this.EncryptString);
               if (res.Success && null != loginParam)
               {
                    // Reads the four fixed keys SAUser, UserName, SAPwd and Password; the two
                    // password values are converted to secure strings after ToStringSafeNull.
                    companyInfo.DbAdminName     = loginParam["SAUser"  ].Value.ToStringSafeNull();
                    companyInfo.DbUserName      = loginParam["UserName"].Value.ToStringSafeNull();
                    companyInfo.DbAdminPassword = loginParam["SAPwd"   ].Value.ToStringSafeNull().ConvertToSecureString();
                    companyInfo.DbUserPassword  = loginParam["Password"].Value.ToStringSafeNull().ConvertToSecureString();
               }

               // IConfiguredDatabaseCompanyInfo is tested first, so an object implementing both
               // interfaces also gets NIP and full name. In both branches Broken maps to
               // NotExists, Prepared to Yes and any other status to NotPrepared; with neither
               // interface, Status keeps its default.
               if (configuredDatabaseInfo is IConfiguredDatabaseCompanyInfo info)
               {
                    companyInfo.CompanyNIP      = info.CompanyNIP;
                    companyInfo.CompanyFullName = info.CompanyFullName;
                    companyInfo.Status          = info.DataBaseStatus == DatabaseStatus.Broken   ? CompanyStatus.NotExists :
                                                     info.DataBaseStatus == DatabaseStatus.Prepared ? CompanyStatus.Yes       :
                                                                                                        CompanyStatus.NotPrepared;
               }
               else if (configuredDatabaseInfo is IConfiguredDatabaseInfo2 info2)
                    companyInfo.Status = info2.DataBaseStatus == DatabaseStatus.Broken ? CompanyStatus.NotExists :
                                            info2.DataBaseStatus == DatabaseStatus.Prepared ? CompanyStatus.Yes :
                                                                                              CompanyStatus.NotPrepared;

               return new Tuple<CompanyInfo, IConfiguredDatabaseInfo>(companyInfo, configuredDatabaseInfo);
          }
          /// <summary>
          /// Collects CompanyInfo entries for all matching configured databases, and update decides
          /// whether each server is refreshed first. An exception outside the per-server loop ends
          /// the work and returns what was gathered so far, possibly an empty list.
          /// </summary>
          private List<ICompanyInfo> GetCompanyList(bool update)
          {
               var result = new List<ICompanyInfo>();

               try
               {
                    // If reading the configured databases fails or yields null, the empty list is
                    // returned.
                    if (FDALPlugin.GetMainPluginConfiguredDatabasesInfos(out var configuredDatabasesInfos).Success && null != configuredDatabasesInfos)
                    {
                         // The filter drops an entry only when it implements
                         // IConfiguredDatabaseInfo2 and its SageDatabaseType is non-null and
                         // differs from dbType. With dbType "Sage50c", an entry typed "Other" is
                         // dropped, while one with a null type or without IConfiguredDatabaseInfo2
                         // is kept. dbType defaults to "Sage50c" when the expected type is null or
                         // empty.
                         var dbType = string.IsNullOrEmpty(FDatabase.GetExpectedDatabaseType()) ? "Sage50c" : FDatabase.GetExpectedDatabaseType();
                         var o = from c in configuredDatabasesInfos
                                 where !((c as IConfiguredDatabaseInfo2)?.SageDatabaseType?.Equals(dbType) == false)
                                 select c;


                         if(null != o)
                         {
                              // Server names are grouped case-insensitively, so "SRV" and "srv"
                              // share one group and one update call.
                              var groups = o.GroupBy(c => c.ServerName, StringComparer.InvariantCultureIgnoreCase).ToList();

                              if (update)
                              {
                                   foreach(var g in groups)
                                   {
                                        // Each server has its own try, so an exception drops only
                                        // that group and the loop moves on. A failed update result
                                        // likewise adds nothing for that group.
                                        try
                                        {
                                             var res = FDatabase.UpdateServerDatabasesInformations(g.Key, collectionOfConfiguredDatabaseInfo: g, out var returnCollection);
                                             if (res.Success)
                                             {
                                                  // Without a returned collection, the group's
                                                  // original entries are used unchanged and the cache
                                                  // is not touched.
                                                  if (returnCollection != null)
                                                  {
                                                       // Each original entry is matched to its refreshed
                                                       // counterpart by ServerAndDatabaseName. When a match
                                                       // exists and differs, the original's login
                                                       // parameters are fetched and the main plugin entry
                                                       // is replaced with the refreshed one.
                                                       foreach (var conf in g)
                                                       {
                                                            var configuredDatabaseInfo = returnCollection.FirstOrDefault(c => c.ServerAndDatabaseName.Equals(conf.ServerAndDatabaseName));

                                                            var loginParam = new DALPluginParameterHolderList();

                                                            if (null != configuredDatabaseInfo && !conf.Equals(configuredDatabaseInfo))
                                                            {
                                                                 if ((FDALPluginForteAppsDRUT.GetMainPluginParameters(conf, out loginParam, this.EncryptString).Success &&
                                                                        null != loginParam))
                                                                      FDALPlugin.ReplaceConfiguredDatabaseFromMainPlugin(conf, configuredDatabaseInfo, loginParam);
                                                            }
                                                       }

                                                       // The refreshed collection, not the original group,
                                                       // feeds the result, and each resulting company is
                                                       // also added to or refreshed in CompanyToOpenCache.
                                                       var config = returnCollection.Select(x => this.GetCompanyInfo(x))?.Where(x => x != null)?.Select(x => x.Item1)?.ToList();
                                                       result.AddRange(config);

                                                       config.ForEach(c=>
                                                       {
                                                            CompanyToOpenCache.AddOrRefresh(c);
                                                       });
                                                  }
                                                  else
                                                       result.AddRange(g.Select(x => this.GetCompanyInfo(x))?.Where(x => x != null)?.Select(x => x.Item1)?.ToList());
                                             }
                                        }
                                        catch
                                        {
                                        }
                                   }
                              }
                              else
                              {
                                   // Without update, entries are converted as read, with no server
                                   // call and no cache change.
                                   foreach (var g in groups)
                                   {
                                        result.AddRange(g.Select(x => this.GetCompanyInfo(x))?.Where(x => x != null)?.Select(x => x.Item1)?.ToList());
                                   }
                              }
                         }
                    }
               }
               catch
               {

               }
               return result;
          }

          #region ICompanyDataListService implementation

          public ICollection<ICompanyInfo> GetCompanyInfoCollection()
          {
               // The update flag comes from FCompany.CompanyListAutoRefresh.
               return GetCompanyList(FCompany.CompanyListAutoRefresh);
          }

          public ICollection<ICompanyInfo> GetCompanyInfoCollection(bool update)
          {
               return GetCompanyList(update);
          }
          #endregion
     }
}
