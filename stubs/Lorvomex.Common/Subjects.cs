// Stand-in for the Lorvomex subjects layer (Lorvomex.Common.Subjects.*): contractors, persons, contacts and bank accounts, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lorvomex.Common.DAL;
using Lorvomex.Common.Defs;
using Lorvomex.Common.StructTree.Struct;
using Lorvomex.Common.Subjects.BankingInfos;
using Lorvomex.Common.Subjects.Contacts;
using Lorvomex.Common.Subjects.Persons;

namespace Lorvomex.Common.Subjects
{
    public class DSSubjects
    {
        public DSContractors Contractors { get; } = new DSContractors();
    }

    public class DSContractors
    {
        public DSColumn IdColumn { get; } = new DSColumn("Id");
        public DSColumn NIPColumn { get; } = new DSColumn("NIP");
    }

    public interface IPostOfficeAddress
    {
        IIdentifier Id { get; }
        string AddressName { get; set; }
        string Country { get; set; }
        string Province { get; set; }
        string Place { get; set; }
        string Street { get; set; }
        string HouseNo { get; set; }
        string ApartmentNo { get; set; }
        string PostCode { get; set; }
        string PostOffice { get; set; }
    }

    public class CPostOfficeAddress : IPostOfficeAddress
    {
        public IIdentifier Id { get; } = new CIdentifier();
        public string AddressName { get; set; }
        public string Country { get; set; }
        public string Province { get; set; }
        public string Place { get; set; }
        public string Street { get; set; }
        public string HouseNo { get; set; }
        public string ApartmentNo { get; set; }
        public string PostCode { get; set; }
        public string PostOffice { get; set; }
    }

    public interface IExAttribute
    {
        string Name { get; }
        object Value { get; set; }
    }

    public class CExAttribute : IExAttribute
    {
        public CExAttribute(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; set; }
    }
}

namespace Lorvomex.Common.Subjects.Persons
{
    public interface IPerson
    {
        string Firstname { get; set; }
        string Surname { get; set; }
    }

    public class CPerson : IPerson
    {
        public string Firstname { get; set; }
        public string Surname { get; set; }
    }

    public static class FPersons
    {
        public static IResult NewPerson(out IPerson person)
        {
            person = new CPerson();
            return new CResult("FPersons.NewPerson");
        }
    }
}

namespace Lorvomex.Common.Subjects.Contacts
{
    public interface ITeleITContact
    {
        string Email1 { get; set; }
        string Facebook { get; set; }
        string Fax { get; set; }
        string Telex { get; set; }
        string Telephone1 { get; set; }
        string Telephone2 { get; set; }
        string WWW { get; set; }
    }

    public class CTeleITContact : ITeleITContact
    {
        public string Email1 { get; set; }
        public string Facebook { get; set; }
        public string Fax { get; set; }
        public string Telex { get; set; }
        public string Telephone1 { get; set; }
        public string Telephone2 { get; set; }
        public string WWW { get; set; }
    }

    public interface IContact
    {
        IIdentifier Id { get; }
        ITeleITContact MainTeleITContact { get; set; }
        bool IsMainTeleItContactNull { get; }
        IPostOfficeAddress MainPostOfficeAddress { get; set; }
        IDictionary<string, IPostOfficeAddress> PostOfficeAddresses { get; }
        void AddPostOfficeAddress(IPostOfficeAddress address);
    }

    public class CContact : IContact
    {
        private IPostOfficeAddress mainPostOfficeAddress;

        public IIdentifier Id { get; } = new CIdentifier();
        public ITeleITContact MainTeleITContact { get; set; }
        public bool IsMainTeleItContactNull => MainTeleITContact == null;
        public IDictionary<string, IPostOfficeAddress> PostOfficeAddresses { get; } = new Dictionary<string, IPostOfficeAddress>();

        public IPostOfficeAddress MainPostOfficeAddress
        {
            get { return mainPostOfficeAddress; }
            set
            {
                mainPostOfficeAddress = value;
                if (value != null)
                    AddPostOfficeAddress(value);
            }
        }

        public void AddPostOfficeAddress(IPostOfficeAddress address) =>
            PostOfficeAddresses[address.AddressName ?? string.Empty] = address;
    }

    public static class FContacts
    {
        public static IResult NewContact(out IContact contact)
        {
            contact = new CContact();
            return new CResult("FContacts.NewContact");
        }

        public static IResult NewTeleITContact(out ITeleITContact contact)
        {
            contact = new CTeleITContact();
            return new CResult("FContacts.NewTeleITContact");
        }
    }
}

namespace Lorvomex.Common.Subjects.BankingInfos
{
    public interface IAccount
    {
        IIdentifier Id { get; }
        string AccountName { get; set; }
        string BankName { get; set; }
        string AccountNo { get; set; }
        string SWIFT_BIC { get; set; }
        bool Active { get; set; }
        bool VatAccount { get; set; }
        bool Electronic { get; set; }
        bool WhiteList { get; set; }
        DateTime? WhiteListDate { get; set; }
    }

    public class CAccount : IAccount
    {
        public CAccount(IIdentifier id, string accountName, string bankName, string accountNo, string swiftBic, bool active,
            string description, bool vatAccount, bool whiteList, DateTime? whiteListDate)
        {
            Id = id;
            AccountName = accountName;
            BankName = bankName;
            AccountNo = accountNo;
            SWIFT_BIC = swiftBic;
            Active = active;
            Description = description;
            VatAccount = vatAccount;
            WhiteList = whiteList;
            WhiteListDate = whiteListDate;
        }

        public IIdentifier Id { get; }
        public string AccountName { get; set; }
        public string BankName { get; set; }
        public string AccountNo { get; set; }
        public string SWIFT_BIC { get; set; }
        public bool Active { get; set; }
        public string Description { get; set; }
        public bool VatAccount { get; set; }
        public bool Electronic { get; set; }
        public bool WhiteList { get; set; }
        public DateTime? WhiteListDate { get; set; }
    }

    public interface IBankingInfo
    {
        string Name { get; }
        IAccount MainAccount { get; set; }
        IAccount[] Accounts { get; set; }
    }

    public class CBankingInfo : IBankingInfo
    {
        public CBankingInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public IAccount MainAccount { get; set; }
        public IAccount[] Accounts { get; set; } = new IAccount[0];
    }

    public static class FBankingInfos
    {
        private static int lastAccountId;

        /// <summary>Saves the accounts: each new account gets its number.</summary>
        public static IResult SaveBankingInfo(IBankingInfo bankingInfo)
        {
            foreach (var account in bankingInfo.Accounts.Where(a => a.Id.IntId == 0))
                ((CIdentifier)account.Id).IntId = System.Threading.Interlocked.Increment(ref lastAccountId);
            return new CResult("FBankingInfos.SaveBankingInfo");
        }

        /// <summary>The bank directory: a bank by its sort code (rows in the company database).</summary>
        private static (string SortCode, string BankName, string SwiftBic) FindBank(string accountNo)
        {
            var digits = new string((accountNo ?? string.Empty).Where(char.IsDigit).ToArray());
            return global::Sage.PL.Common.CompanyDatabase.Table<(string SortCode, string BankName, string SwiftBic)>().FirstOrDefault(b => digits.Length >= 10 && b.SortCode == digits.Substring(2, 8));
        }

        /// <summary>The name of the bank that the account number's sort code (digits 3-10 of the NRB) names; empty for a bank that the directory lacks.</summary>
        public static IResult GetBankNameFromAccountNo(string accountNo, out string bankName)
        {
            bankName = FindBank(accountNo).BankName ?? string.Empty;
            return new CResult("FBankingInfos.GetBankNameFromAccountNo");
        }

        /// <summary>The SWIFT/BIC of the bank that the account number's sort code names; empty for a bank that the directory lacks.</summary>
        public static IResult GetSwiftBicFromAccountNo(string accountNo, out string swiftBic)
        {
            swiftBic = FindBank(accountNo).SwiftBic ?? string.Empty;
            return new CResult("FBankingInfos.GetSwiftBicFromAccountNo");
        }

        public static string UndecorateAccountNo(string accountNo) =>
            accountNo == null ? null : Regex.Replace(accountNo, @"[\s-]", string.Empty).ToUpperInvariant();
    }
}

namespace Lorvomex.Common.Subjects.Contractors
{
    public interface IContractor
    {
        IIdentifier Id { get; }
        string Name { get; set; }
        string Shortcut { get; set; }
        string NIP { get; set; }
        string NIP_UE { get; set; }
        string PESEL { get; set; }
        string REGON { get; set; }
        bool VATPayerActive { get; set; }
        int PersonKind { get; set; }
        bool VIES { get; set; }
        bool LinkedUnit { get; set; }
        bool Active { get; set; }
        string Note { get; set; }
        IElement KatalogKh { get; set; }
        IElement RodzajKh { get; set; }
        IElement ZnacznikKh { get; set; }
        bool Limit { get; set; }
        decimal LimitAmount { get; set; }
        string LimitCurrency { get; set; }
        bool Negotiation { get; set; }
        IPerson MainPerson { get; set; }
        IContact Contact { get; set; }
        IBankingInfo BankingInfo { get; set; }
        IElement Element { get; set; }
    }

    public class CContractor : IContractor
    {
        public IIdentifier Id { get; } = new CIdentifier();
        public string Name { get; set; }
        public string Shortcut { get; set; }
        public string NIP { get; set; }
        public string NIP_UE { get; set; }
        public string PESEL { get; set; }
        public string REGON { get; set; }
        public bool VATPayerActive { get; set; }
        public int PersonKind { get; set; }
        public bool VIES { get; set; }
        public bool LinkedUnit { get; set; }
        public bool Active { get; set; } = true;
        public string Note { get; set; }
        public IElement KatalogKh { get; set; }
        public IElement RodzajKh { get; set; }
        public IElement ZnacznikKh { get; set; }
        public bool Limit { get; set; }
        public decimal LimitAmount { get; set; }
        public string LimitCurrency { get; set; }
        public bool Negotiation { get; set; }
        public IPerson MainPerson { get; set; }
        public IContact Contact { get; set; }
        public IBankingInfo BankingInfo { get; set; }
        public IElement Element { get; set; }
    }

    public class RemoteNotification
    {
        public Guid SessionUID { get; set; }
    }

    public class ContractorChangedEventArgs : EventArgs
    {
        public ContractorChangedEventArgs(DataChangeType changeType, IList<IIdentifier> idsList)
        {
            ChangeType = changeType;
            IdsList = idsList;
        }

        public DataChangeType ChangeType { get; }
        public IList<IIdentifier> IdsList { get; }
        public IIdentifier ContractorId => IdsList.FirstOrDefault();
        public RemoteNotification RemoteNotification { get; set; }
    }

    public delegate IResult ContractorChangedEventHandler(object sender, ContractorChangedEventArgs args);

    /// <summary>The contractor facade: an in-memory contractor register.</summary>
    public static class FContractors
    {
        private static readonly Dictionary<int, CContractor> contractors = new Dictionary<int, CContractor>();
        private static int lastId;

        public static event ContractorChangedEventHandler ContractorChanged;

        public static IResult GetContractor(IIdentifier id, out CContractor contractor)
        {
            lock (contractors)
                contractors.TryGetValue(id.IntId, out contractor);
            return new CResult("FContractors.GetContractor");
        }

        public static IResult GetContractors(out DREnumerable<CContractor> result, params CCondition[] conditions)
        {
            lock (contractors)
                result = new DREnumerable<CContractor>(contractors.Values.Where(c => conditions.All(condition => condition.Matches(ColumnValue(c, condition.Column)))));
            return new CResult("FContractors.GetContractors");
        }

        private static object ColumnValue(CContractor contractor, DSColumn column) =>
            column.Name == "NIP" ? (object)contractor.NIP : contractor.Id.IntId;

        public static IResult SaveContractor(IContractor contractor)
        {
            var changeType = DataChangeType.Updated;
            lock (contractors)
            {
                if (contractor.Id.IntId == 0)
                {
                    ((CIdentifier)contractor.Id).IntId = ++lastId;
                    changeType = DataChangeType.Inserted;
                }
                contractors[contractor.Id.IntId] = (CContractor)contractor;
            }
            ContractorChanged?.Invoke(null, new ContractorChangedEventArgs(changeType, new List<IIdentifier> { contractor.Id }));
            return new CResult("FContractors.SaveContractor");
        }

        public static IResult SetKatalogKh(IContractor contractor, IIdentifier catalogId)
        {
            contractor.KatalogKh = catalogId == null ? null : new CElement(catalogId);
            return new CResult("FContractors.SetKatalogKh");
        }

        public static IResult SetRodzajKh(IContractor contractor, IIdentifier kindId)
        {
            contractor.RodzajKh = kindId == null ? null : new CElement(kindId);
            return new CResult("FContractors.SetRodzajKh");
        }

        public static IResult SetZnacznikKh(IContractor contractor, IIdentifier markerId)
        {
            contractor.ZnacznikKh = markerId == null ? null : new CElement(markerId);
            return new CResult("FContractors.SetZnacznikKh");
        }

        public static IResult SetZnacznikKh(IIdentifier contractorId, string markerShortcut)
        {
            GetContractor(contractorId, out var contractor);
            if (contractor == null)
                return CResult.Failed("FContractors.SetZnacznikKh", $"Nie znaleziono kontrahenta {contractorId.IntId}.");
            var marker = FElements.FindElement(e => e.Shortcut == markerShortcut);
            if (marker == null)
                return CResult.Failed("FContractors.SetZnacznikKh", $"Nie znaleziono znacznika {markerShortcut}.");
            contractor.ZnacznikKh = marker;
            return new CResult("FContractors.SetZnacznikKh");
        }

        public static IResult ElementForContractor(IContractor contractor, out IElement element)
        {
            element = new CElement(contractor.Id);
            return new CResult("FContractors.ElementForContractor");
        }

        public static bool CheckNIP(string nip)
        {
            var digits = UndercorateText(nip);
            if (digits == null || !Regex.IsMatch(digits, @"^\d{10}$"))
                return false;
            int[] weights = { 6, 5, 7, 2, 3, 4, 5, 6, 7 };
            int sum = weights.Select((w, i) => w * (digits[i] - '0')).Sum() % 11;
            return sum != 10 && sum == digits[9] - '0';
        }

        public static bool CheckREGON(string regon)
        {
            var digits = UndercorateText(regon);
            int[] weights;
            if (digits != null && Regex.IsMatch(digits, @"^\d{9}$"))
                weights = new[] { 8, 9, 2, 3, 4, 5, 6, 7 };
            else if (digits != null && Regex.IsMatch(digits, @"^\d{14}$"))
                weights = new[] { 2, 4, 8, 5, 0, 9, 7, 3, 6, 1, 2, 4, 8 };
            else
                return false;
            int sum = weights.Select((w, i) => w * (digits[i] - '0')).Sum() % 11 % 10;
            return sum == digits[digits.Length - 1] - '0';
        }

        public static string UndercorateText(string text) =>
            text == null ? null : Regex.Replace(text, @"[\s-]", string.Empty);
    }
}
