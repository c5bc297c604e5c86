// Stand-in for the suite's administration, company, online-licensing and CMN contracts (Sage.PL.Administration.*, Sage.PL.Company.*, Sage.PL.OnlineLicencing.*, Sage.PL.CMNLibs.Interfaces). The licence stand-in refuses.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Lorvomex.Common.DAL;
using Sage.PL.OnlineLicencing.Interfaces.Entities;

namespace Sage.PL.Administration.Interfaces.Models
{
    public class DCompanyDataModel
    {
        public string ShortCompanyName { get; set; }
        public string CompanyName { get; set; }
        public string NIP { get; set; }
        public string AdminName { get; set; }
        public string AdminPassword { get; set; }
        public string ErrorMessage { get; set; }
        public string LicenceRegistrationError { get; set; }
    }

    public class DCompanySummaryModel
    {
        public string LogText { get; set; }
    }

    public class DServerDataModel
    {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public bool LoggingChecked { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
    }

    public class DLogParametersModel
    {
        public string DBAdminName { get; set; }
        public string DBAdminPassword { get; set; }
        public string DBUserName { get; set; }
        public string DBUserPassword { get; set; }
    }

    public class LicenceRegistrationModel
    {
        public bool IsRegistrationEnabled { get; set; }
        public RegistrationData RegistrationData { get; set; }
    }

    public interface IAddCompanyData
    {
        DCompanyDataModel DCompanyDataModel { get; }
        DCompanySummaryModel DCompanySummaryModel { get; }
        DServerDataModel DServerDataModel { get; }
        DLogParametersModel DLogParametersModel { get; }
        LicenceRegistrationModel LicenceRegistrationModel { get; }
    }
}

namespace Sage.PL.Administration.BusinessLayer.Models
{
    using Sage.PL.Administration.Interfaces.Models;

    public class AddCompanyData : IAddCompanyData
    {
        public DCompanyDataModel DCompanyDataModel { get; } = new DCompanyDataModel();
        public DCompanySummaryModel DCompanySummaryModel { get; } = new DCompanySummaryModel();
        public DServerDataModel DServerDataModel { get; } = new DServerDataModel();
        public DLogParametersModel DLogParametersModel { get; } = new DLogParametersModel();
        public LicenceRegistrationModel LicenceRegistrationModel { get; } = new LicenceRegistrationModel();
    }
}

namespace Sage.PL.Administration.Interfaces
{
    using Sage.PL.Administration.Interfaces.Models;

    public interface IDBAdmin
    {
    }

    public interface ICreateCompany
    {
        bool CompanyCreate(IAddCompanyData data, bool createDemoData = false);
    }
}

namespace Sage.PL.Administration.Interfaces.Services
{
    public interface IOnlineBackupService
    {
    }

    public interface IDisconnectCompanyService
    {
    }

    public interface ICompanyDataListService
    {
        ICollection<ICompanyInfo> GetCompanyInfoCollection();
    }

    public interface ICompanyDataListServiceExt1 : ICompanyDataListService
    {
        ICollection<ICompanyInfo> GetCompanyInfoCollection(bool update);
    }
}

namespace Sage.PL.Administration.ApplicationLayer
{
    public static class DBAdministrator
    {
        /// <summary>The MS SQL log-on parameters of a database for the DAL plugin.</summary>
        public static DALPluginParameterHolderList SetMSSQLServerDALPluginParameters(string serverName, string databaseName, bool createDatabase,
            bool integratedAdmin, string adminName, string adminPassword, bool integratedUser, string userName, string userPassword)
        {
            var parameters = new DALPluginParameterHolderList();
            parameters.Set("Server", serverName);
            parameters.Set("Database", databaseName);
            parameters.Set("IntegratedSecurity", integratedAdmin);
            parameters.Set("SAUser", adminName);
            parameters.Set("SAPwd", adminPassword);
            parameters.Set("UserName", userName);
            parameters.Set("Password", userPassword);
            return parameters;
        }
    }
}

namespace Sage.PL.Administration.ApplicationLayer.Cache
{
    /// <summary>The companies that can be opened, as last read.</summary>
    public static class CompanyToOpenCache
    {
        private static readonly Dictionary<string, CompanyInfo> companies = new Dictionary<string, CompanyInfo>(StringComparer.InvariantCultureIgnoreCase);

        public static IEnumerable<CompanyInfo> Companies => companies.Values;

        public static void AddOrRefresh(CompanyInfo company) => companies[company.ServerName + "." + company.DatabaseName] = company;
    }
}

namespace Sage.PL.Company.Interfaces.Services
{
    public interface ICompanyListService
    {
        ICollection<ICompanyInfo> GetCompanyInfoCollection();
    }

    public interface ICompanyBankInfoService { }

    /// <summary>The company's own data.</summary>
    public interface ICompanyDataService
    {
        CompanyAddress GetCompanyAddress();
    }

    /// <summary>The company's address (a row of the company data).</summary>
    public class CompanyAddress
    {
        public string City { get; set; }
        public string Street { get; set; }
        public string HouseNo { get; set; }
        public string ApartmentNo { get; set; }
        public string PostalCode { get; set; }
    }
}

namespace Sage.PL.Company.Interfaces.Repositories
{
    public interface ICompanyBankInfoRepository { }
    public interface ICompanyDataRepository { }
    public interface ICompanyDataNavigator { }
}

namespace Sage.PL.Company.SQL.DAL
{
    public class SERPCompanyBankInfoRepository : Interfaces.Repositories.ICompanyBankInfoRepository { }
    public class SERPCompanyRepository : Interfaces.Repositories.ICompanyDataRepository, Interfaces.Repositories.ICompanyDataNavigator { }
}

namespace Sage.PL.Company.ApplicationLayer.Services
{
    public class CompanyBankInfoService : Interfaces.Services.ICompanyBankInfoService { }
    /// <summary>The company's data read from the company database.</summary>
    public class CompanyDataService : Interfaces.Services.ICompanyDataService
    {
        public Interfaces.Services.CompanyAddress GetCompanyAddress() => System.Linq.Enumerable.FirstOrDefault(Sage.PL.Common.CompanyDatabase.Table<Interfaces.Services.CompanyAddress>());
    }
}

namespace Sage.PL.OnlineLicencing.Interfaces.Entities
{
    public class CompanyData
    {
        public string Name { get; set; }
        public string NIP { get; set; }
    }

    public class RegistrationData
    {
        public CompanyData CompanyData { get; set; } = new CompanyData();
    }

    public static class FunctionalityUse
    {
        public const string MainFunctionalityCode = "MAIN";
    }
}

namespace Sage.PL.OnlineLicencing.Interfaces
{
    public interface ILicencesAdminApp
    {
    }

    public interface ILicenceToRegisterValidator
    {
    }

    public interface ILicencingManager
    {
        void SetRequiredModuleLicencesAndFunctionalitiesCodes(IDictionary<string, IList<string>> moduleFunctionalitiesCodes);
        void SendRegistration(RegistrationData registrationData);
        bool IsFunctionalityActive(string functionalityCode);
    }

    public interface IFunctionalitiesUseManager
    {
        void RegisterModuleFunctionalityUse(string moduleLicenceCode, string functionalityCode);
        void UnregisterModuleFunctionalityUse(string moduleLicenceCode, string functionalityCode);
    }

    public class LicenceException : Exception
    {
        public LicenceException(string message) : base(message)
        {
        }
    }

    /// <summary>The online licence service is not reachable: it refuses.</summary>
    public class LicencingManager : ILicencingManager, IFunctionalitiesUseManager
    {
        public void SetRequiredModuleLicencesAndFunctionalitiesCodes(IDictionary<string, IList<string>> moduleFunctionalitiesCodes)
        {
        }

        public void SendRegistration(RegistrationData registrationData) =>
            throw new LicenceException("Usługa licencji jest niedostępna: rejestracja odrzucona");

        public bool IsFunctionalityActive(string functionalityCode) => false;

        public void RegisterModuleFunctionalityUse(string moduleLicenceCode, string functionalityCode) =>
            throw new LicenceException("Usługa licencji jest niedostępna: brak licencji " + moduleLicenceCode);

        public void UnregisterModuleFunctionalityUse(string moduleLicenceCode, string functionalityCode)
        {
        }
    }
}

namespace Sage.PL.CMNLibs.Interfaces
{
    public interface ICMNLibsRunParams
    {
        string ClientId { get; }
        string SessionId { get; }
        bool UIAllowed { get; }
        IEnumerable<AssemblyName> AdditionalModulesToLoad { get; }
        ResourceManager DisplayResources { get; }
        bool RegisterForteModulesVersion { get; }
        void AddModulesToLoad(IEnumerable<AssemblyName> list);
    }
}

namespace Lorvomex.PL.Common.eArchive.DTO.DTOs
{
    public class SodDocumentAttachment
    {
        public string FileName { get; set; }
    }
}

namespace Lorvomex.PL.Common.eArchive.API.Interfaces
{
    using Lorvomex.PL.Common.eArchive.DTO.DTOs;

    public interface ISodInvoiceImportService
    {
        bool Import(string txtPath, List<SodDocumentAttachment> sodDocumentAttachments);
    }

    public interface IInvoiceImportService { }
}

namespace Sage.PL.Administration.ApplicationLayer.Services
{
    public class DisconnectCompanyService : Sage.PL.Administration.Interfaces.Services.IDisconnectCompanyService
    {
    }
}

namespace Sage.PL.BackupOnline.Service
{
    /// <summary>The online backup: a service of the suite's servers, not reachable here.</summary>
    public class OnlineBackupService : Sage.PL.Administration.Interfaces.Services.IOnlineBackupService
    {
    }
}
