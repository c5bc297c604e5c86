// Stand-in for the Lorvomex application, modules, DAL plugin, database and company facades (Lorvomex.Common.Application, .DAL, .Subjects.Company, .Resources, .UI.Controls, Forte.ForteVersions): configured databases and companies are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lorvomex.Common.Defs;

namespace Lorvomex.Common.Application
{
    /// <summary>What the running application is: whether it administers companies.</summary>
    public class CApplicationInfo
    {
        public bool AdministrationModule { get; set; }
    }

    public enum ApplicationState
    {
        NotStarted,
        Started,
        Closing
    }

    public static class FApplication
    {
        public static ApplicationState State { get; set; }

        public static CApplicationInfo Info { get; } = new CApplicationInfo();

        public static void SetResourcesParametersFromApplicationInfo()
        {
        }

        /// <summary>Raised when the application enters a company's instance.</summary>
        public static event ResultEventHandler<EventArgs> EnteredInstance;
    }

    /// <summary>The environment of the installation: its folders.</summary>
    public static class FEnvironment
    {
        public static class Paths
        {
            public static string AllUsersAppDataPathWithCommons =>
                System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lorvomex", "Commons");
        }
    }

    /// <summary>The platform's service locator: the container's, through CommonServiceLocator.</summary>
    public static class FServiceLocator
    {
        public static T GetInstance<T>() => CommonServiceLocator.ServiceLocator.Current.GetInstance<T>();
    }
}

namespace Lorvomex.Common.Resources
{
    public enum SageProductLine
    {
        Forte,
        Sage50c
    }

    public static class FResources
    {
        public static SageProductLine ProductLine { get; set; }
    }
}

namespace Lorvomex.Common.UI.Controls
{
    /// <summary>The progress of a long operation, in percent.</summary>
    public sealed class OperationProgressScope : IDisposable
    {
        public OperationProgressScope(string title, int maximum)
        {
            Title = title;
        }

        public string Title { get; }
        public int Position { get; private set; }

        public void BeginNested(int end)
        {
        }

        public void EndNested()
        {
        }

        public void End(int position, IResult result) => Position = position;

        public void Dispose()
        {
        }
    }
}

namespace Forte.ForteVersions
{
    public static class FForteVersions
    {
        public static IEnumerable<Version> SystemVersions { get; } = new[] { new Version(1, 0) };
    }
}

namespace Lorvomex.Common.DAL
{
    public enum DatabaseStatus
    {
        Unknown,
        Prepared,
        Broken,
        Corrupt
    }

    public enum CompanyStatus
    {
        Yes,
        NotPrepared,
        NotExists,
        CanLogOn,
        ReadOnly,
        NoDatabase
    }

    public interface IConfiguredDatabaseInfo
    {
        string FirmName { get; }
        string ServerName { get; }
        string DatabaseName { get; }
        string ServerAndDatabaseName { get; }
        Version SystemVersion { get; }
        string SelectedModules { get; }
    }

    public interface IConfiguredDatabaseInfo2 : IConfiguredDatabaseInfo
    {
        string SageDatabaseType { get; }
        DatabaseStatus DataBaseStatus { get; }
    }

    public interface IConfiguredDatabaseCompanyInfo : IConfiguredDatabaseInfo2
    {
        string CompanyNIP { get; }
        string CompanyFullName { get; }
    }

    public class CConfiguredDatabaseInfo : IConfiguredDatabaseCompanyInfo
    {
        public string FirmName { get; set; }
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string ServerAndDatabaseName => ServerName + "." + DatabaseName;
        public Version SystemVersion { get; set; }
        public string SelectedModules { get; set; }
        public string SageDatabaseType { get; set; }
        public DatabaseStatus DataBaseStatus { get; set; }
        public string CompanyNIP { get; set; }
        public string CompanyFullName { get; set; }
    }

    public interface ICompanyInfo
    {
        string CompanyName { get; }
        string CompanyFullName { get; }
        string CompanyNIP { get; }
        string ServerName { get; }
        string DatabaseName { get; }
        string DatabaseVersion { get; }
        CompanyStatus Status { get; }
    }

    public class CompanyInfo : ICompanyInfo
    {
        public string CompanyName { get; set; }
        public string CompanyFullName { get; set; }
        public string CompanyNIP { get; set; }
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string DatabaseVersion { get; set; }
        public string VisibleModules { get; set; }
        public string DbAdminName { get; set; }
        public string DbUserName { get; set; }
        public System.Security.SecureString DbAdminPassword { get; set; }
        public System.Security.SecureString DbUserPassword { get; set; }
        public CompanyStatus Status { get; set; }
    }

    public class DALPluginParameterHolder
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class DALPluginParameterHolderList : List<DALPluginParameterHolder>
    {
        public DALPluginParameterHolder this[string name] =>
            this.FirstOrDefault(p => p.Name == name) ?? new DALPluginParameterHolder { Name = name };

        public void Set(string name, object value) => Add(new DALPluginParameterHolder { Name = name, Value = value });
    }

    public delegate IResult EncryptStringDelegate(string toCode, out string coded);

    /// <summary>The databases configured in the main DAL plugin, with their log-on parameters.</summary>
    public static class FDALPlugin
    {
        internal static readonly Dictionary<IConfiguredDatabaseInfo, DALPluginParameterHolderList> Configured =
            new Dictionary<IConfiguredDatabaseInfo, DALPluginParameterHolderList>();

        public static IResult GetMainPluginConfiguredDatabasesInfos(out IList<IConfiguredDatabaseInfo> infos)
        {
            infos = Configured.Keys.ToList();
            return CResult.New(nameof(GetMainPluginConfiguredDatabasesInfos));
        }

        public static IResult AddConfiguredDatabaseToMainPlugin(IConfiguredDatabaseInfo info, DALPluginParameterHolderList parameters)
        {
            Configured[info] = parameters;
            return CResult.New(nameof(AddConfiguredDatabaseToMainPlugin));
        }

        public static IResult ReplaceConfiguredDatabaseFromMainPlugin(IConfiguredDatabaseInfo oldInfo, IConfiguredDatabaseInfo newInfo, DALPluginParameterHolderList parameters)
        {
            Configured.Remove(oldInfo);
            return AddConfiguredDatabaseToMainPlugin(newInfo, parameters);
        }
    }

    public static class FDALPluginForteAppsDRUT
    {
        public static IResult GetMainPluginParameters(IConfiguredDatabaseInfo info, out DALPluginParameterHolderList parameters, EncryptStringDelegate encrypt)
        {
            FDALPlugin.Configured.TryGetValue(info, out parameters);
            return parameters == null ? CResult.Failed(nameof(GetMainPluginParameters), "Baza nie jest skonfigurowana") : CResult.New(nameof(GetMainPluginParameters));
        }
    }

    public static class FDatabase
    {
        public static bool Processing { get; set; }

        /// <summary>The database type that the installed product expects, from the program's configuration (appSettings "ExpectedDatabaseType"); none when it does not set one.</summary>
        public static string GetExpectedDatabaseType() => System.Configuration.ConfigurationManager.AppSettings["ExpectedDatabaseType"];

        /// <summary>Refreshes what the server says of its databases; without a server they stay as configured.</summary>
        public static IResult UpdateServerDatabasesInformations(string serverName, IEnumerable<IConfiguredDatabaseInfo> collectionOfConfiguredDatabaseInfo, out IList<IConfiguredDatabaseInfo> returnCollection)
        {
            returnCollection = collectionOfConfiguredDatabaseInfo.ToList();
            return CResult.New(nameof(UpdateServerDatabasesInformations));
        }
    }

    public sealed class DatabaseCreatingScope : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public static class FModulesVersions
    {
        public static bool VerifySystemVersion { get; set; }
        public static List<Version> SystemVersions { get; } = new List<Version>();

        public static void RegisterSystemVersions(IEnumerable<Version> versions) => SystemVersions.AddRange(versions.Except(SystemVersions));
    }

    public class CModuleToLoad
    {
        public CModuleToLoad(AssemblyName assemblyName, bool required)
        {
            AssemblyName = assemblyName;
            Required = required;
        }

        public AssemblyName AssemblyName { get; }
        public bool Required { get; }
    }

    /// <summary>The platform's loaded modules.</summary>
    public static class FModules
    {
        public static List<string> Loaded { get; } = new List<string>();

        public static IResult Load(CModuleToLoad module)
        {
            if (!Loaded.Contains(module.AssemblyName.Name))
                Loaded.Add(module.AssemblyName.Name);
            return CResult.New(nameof(Load));
        }

        public static IResult Unload(AssemblyName assemblyName)
        {
            Loaded.Remove(assemblyName.Name);
            return CResult.New(nameof(Unload));
        }
    }
}

namespace Lorvomex.Common.Subjects.Company
{
    using Lorvomex.Common.DAL;
    using Lorvomex.Common.Users;

    public interface ICompany
    {
        string Name { get; set; }
        string NIP { get; set; }
    }

    public class CCompany : ICompany
    {
        public string ShortName { get; set; }
        public string Name { get; set; }
        public string NIP { get; set; }
        public string AdminName { get; set; }
        public string AdminPassword { get; set; }
    }

    /// <summary>Creates, opens and keeps the companies, each in its database.</summary>
    public static class FCompany
    {
        private static readonly Dictionary<string, CCompany> companies = new Dictionary<string, CCompany>(StringComparer.InvariantCultureIgnoreCase);
        private static CCompany opened;

        public static bool CompanyListAutoRefresh { get; set; }

        public static IResult CreateDBAndCompany(DALPluginParameterHolderList logMain, DALPluginParameterHolderList logSub, string shortName, string adminName, string adminPassword)
        {
            string server = (string)logMain["Server"].Value, database = (string)logMain["Database"].Value;
            if (companies.ContainsKey(server + "." + database))
                return CResult.Failed(nameof(CreateDBAndCompany), "Baza danych już istnieje");

            companies[server + "." + database] = new CCompany { ShortName = shortName, Name = shortName, AdminName = adminName, AdminPassword = adminPassword };
            var info = new CConfiguredDatabaseInfo { ServerName = server, DatabaseName = database, FirmName = shortName, DataBaseStatus = DatabaseStatus.Prepared, SystemVersion = FModulesVersions.SystemVersions.LastOrDefault() };
            return FDALPlugin.AddConfiguredDatabaseToMainPlugin(info, logMain);
        }

        public static IResult OpenCompany(string server, string database, IIdentifier userId, string login, bool integrated, CUserPassword password)
        {
            if (!companies.TryGetValue(server + "." + database, out var company))
                return CResult.Failed(nameof(OpenCompany), "Nie ma firmy w bazie " + database);
            if (company.AdminName != login || company.AdminPassword != password.Password)
                return CResult.Failed(nameof(OpenCompany), "Błędny użytkownik lub hasło");
            opened = company;
            return CResult.New(nameof(OpenCompany));
        }

        public static IResult GetCompany(out ICompany company)
        {
            company = opened;
            return opened == null ? CResult.Failed(nameof(GetCompany), "Firma nie jest otwarta") : CResult.New(nameof(GetCompany));
        }

        public static IResult SaveCompany(ICompany company) => CResult.New(nameof(SaveCompany));

        public static IResult CloseCompany()
        {
            opened = null;
            return CResult.New(nameof(CloseCompany));
        }

        public static ICompany FindCompany(string server, string database) =>
            companies.TryGetValue(server + "." + database, out var company) ? company : null;
    }
}

namespace Lorvomex.Common.Subjects.Company
{
    using System;
    using System.Collections.Generic;

    public class StartingDBAndCompanyUpgradeEventArgs : EventArgs
    {
    }

    public class CantStartDBAndCompanyUpgradeEventArgs : EventArgs
    {
    }

    public class UpgradeDBAndCompanyNeededEventArgs : EventArgs
    {
        public Dictionary<string, Lorvomex.Common.DAL.CModuleToLoad> ModulesToInstallOrUpgrade { get; } = new Dictionary<string, Lorvomex.Common.DAL.CModuleToLoad>();
    }
}
