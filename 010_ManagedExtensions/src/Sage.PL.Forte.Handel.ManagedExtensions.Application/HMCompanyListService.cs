/*
 * Builds the company list offered for logon from the configured databases the DAL plugin reports.
 * GetCompanyInfoCollection keeps databases matching the expected database type, groups them by
 * server name and turns each one into a CompanyInfo through GetCompanyInfo. GetCompanyInfo fills
 * in names, the version, credentials read from plugin parameters and a logon status. EncryptString
 * is handed to the parameter lookup as its encryption callback.
 */
using Sage.PL.Common.Tools;
using Sage.PL.Company.Interfaces;
using Sage.PL.Company.Interfaces.DTO;
using Sage.PL.Company.Interfaces.Services;
using Sage.PL.Company.Test;
using Sage.PL.Database.Interfaces.Controls;
using Sage.PL.Forte.Company.DAL;
using Sage.PL.Forte.Company.DTO;
using Sage.PL.Forte.Database.DTO;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.Navigation.Interfaces.DTO;
using Sage.PL.Navigation.Services;
using Sage.PL.SplashAndLoginService;
using Lorvomex.Common.DAL;
using Lorvomex.Common.Resources;
using Lorvomex.Common.Subjects;
using Lorvomex.Common.Subjects.Properties;
using Lorvomex.Common.Subjects.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security;

namespace Sage.PL.Forte.Handel.ManagedExtensions.Application
{
	public class HMCompanyListService : ICompanyListService
	{


		#region ICompanyListService Members

		public HMCompanyListService()
		{
		}

		/// <summary>
		/// The input is copied to coded and encrypted in place by the symmetric helper; the
		/// returned result is labelled with this method's name.
		/// </summary>
		private Lorvomex.Common.Defs.IResult EncryptString(string toCode, out string coded)
		{
			coded = toCode;
			Lorvomex.Common.Defs.FCrypt.Symmetric.EncryptString(ref coded);
			return Lorvomex.Common.Defs.CResult.New($"{nameof(EncryptString)}");
		}

		private Tuple<CompanyInfo, IConfiguredDatabaseInfo> GetCompanyInfo(IConfiguredDatabaseInfo configuredDatabaseInfo)
		{
			if (configuredDatabaseInfo == null)
			{
				return null;
			}
			// An empty FirmName falls back to server and database joined by a dot, e.g. SRV and DB
			// give "SRV.DB"; a null SystemVersion gives a fixed placeholder text.
			CompanyInfo companyInfo = new CompanyInfo()
			{
				CompanyName = string.IsNullOrEmpty(configuredDatabaseInfo.FirmName) ? string.Join(".", configuredDatabaseInfo.ServerName, configuredDatabaseInfo.DatabaseName) : configuredDatabaseInfo.FirmName,
				DatabaseVersion = configuredDatabaseInfo.SystemVersion == null ? "Nieznana" : configuredDatabaseInfo.SystemVersion.ToString(),
				ServerName = configuredDatabaseInfo.ServerName,
				DatabaseName = configuredDatabaseInfo.DatabaseName,
				VisibleModules = configuredDatabaseInfo.SelectedModules
			};


			// Credentials are set only when the lookup succeeds and yields a holder; otherwise
			// they stay unset. Passwords are stored as SecureString.
			if (Lorvomex.Common.DAL.FDALPluginForteAppsDRUT.GetMainPluginParameters(configuredDatabaseInfo, out var dalPluginParameterHolder, EncryptString).Success && dalPluginParameterHolder != null)
			{
				companyInfo.DbAdminName = dalPluginParameterHolder["SAUser"].Value.ToStringSafeNull();
				companyInfo.DbUserName = dalPluginParameterHolder["UserName"].Value.ToStringSafeNull();
				companyInfo.DbAdminPassword = dalPluginParameterHolder["SAPwd"].Value.ToStringSafeNull().ConvertToSecureString();
				companyInfo.DbUserPassword = dalPluginParameterHolder["Password"].Value.ToStringSafeNull().ConvertToSecureString();
			}

			// The company subtype is checked first because it also supplies NIP and full name.
			// Both branches map Corrupt to NoDatabase, Unknown to ReadOnly and anything else to
			// CanLogOn. If neither type matches, Status keeps its default.
			if (configuredDatabaseInfo is IConfiguredDatabaseCompanyInfo companyDatabaseInfo)
			{
				companyInfo.CompanyNIP = companyDatabaseInfo.CompanyNIP;
				companyInfo.CompanyFullName = companyDatabaseInfo.CompanyFullName;
				companyInfo.Status = companyDatabaseInfo.DataBaseStatus.Equals(DatabaseStatus.Corrupt) ? CompanyStatus.NoDatabase : companyDatabaseInfo.DataBaseStatus.Equals(DatabaseStatus.Unknown) ? CompanyStatus.ReadOnly : CompanyStatus.CanLogOn;
			}
			else if (configuredDatabaseInfo is IConfiguredDatabaseInfo2 info2)
			{
				companyInfo.Status = info2.DataBaseStatus.Equals(DatabaseStatus.Corrupt) ? CompanyStatus.NoDatabase : info2.DataBaseStatus.Equals(DatabaseStatus.Unknown) ? CompanyStatus.ReadOnly : CompanyStatus.CanLogOn;
			}

			// The source info rides along in the tuple, but GetCompanyInfoCollection reads only
			// Item1.
			return new Tuple<CompanyInfo, IConfiguredDatabaseInfo>(companyInfo, configuredDatabaseInfo);
		}

		public ICollection<ICompanyInfo> GetCompanyInfoCollection()
		{
			List<ICompanyInfo> result = new List<ICompanyInfo>();
			try
			{
				if (FDALPlugin.GetMainPluginConfiguredDatabasesInfos(out IList<IConfiguredDatabaseInfo> configDatabaseInfos).Success && configDatabaseInfos != null)
				{
					string dbType = Lorvomex.Common.DAL.FDatabase.GetExpectedDatabaseType();
					// A database is kept if it is not IConfiguredDatabaseInfo2, has no type, or
					// its type equals the expected type.
					var dbToUse = configDatabaseInfos.Where((IConfiguredDatabaseInfo c) => (c as IConfiguredDatabaseInfo2)?.SageDatabaseType == null || (c as IConfiguredDatabaseInfo2)?.SageDatabaseType?.Equals(dbType) == true);

					if (dbToUse != null)
					{
						// Grouping places companies from one server, ignoring case (e.g. "srv" and
						// "SRV"), next to each other, in order of first appearance. ToList builds
						// each group fully before AddRange, so a failing entry drops its whole
						// group.
						foreach (IGrouping<string, IConfiguredDatabaseInfo> item in dbToUse.GroupBy((IConfiguredDatabaseInfo c) => c.ServerName, StringComparer.InvariantCultureIgnoreCase))
							result.AddRange(item.Select((IConfiguredDatabaseInfo x) => GetCompanyInfo(x))?.Where(x => x != null)?.Select(x => x.Item1)?.ToList());
					}
				}
			}
			catch
			{
			}

			// Exceptions are swallowed, so the caller gets whatever groups were added before the
			// failure, possibly an empty list.
			return result;
		}

		#endregion

	}
}
