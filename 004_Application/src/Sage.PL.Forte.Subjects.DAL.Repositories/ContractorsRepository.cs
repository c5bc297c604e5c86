/*
 * Maps contractor records between the subject layer's objects (IContractor, CContractor and
 * related) and the Contractor DTO, in both directions. Reads go through FContractors lookups and a
 * private GetContractor(IContractor) converter, or through two SQL procedures that return XML.
 * Writes load the stored contractor by Id, or start a new CContractor, and copy the DTO fields
 * onto it. The Prepare* helpers then fill in person, contact, addresses and banking data inside a
 * TransScope before saving. The constructor also subscribes to FContractors.ContractorChanged and
 * re-raises each change as ContractorDataChanged.
 */
using Sage.PL.App.Interfaces;
using Sage.PL.Common.SQL.DAL;
using Sage.PL.Common.Tools.StaticDependenciesWrappers.Entity;
using Sage.PL.Subjects.Interfaces.Contractors.DTO;
using Sage.PL.Subjects.Interfaces.Contractors.Enum;
using Sage.PL.Subjects.Interfaces.Contractors.Repositories;
using Lorvomex.Common.Defs;
using Lorvomex.Common.DAL;
using Lorvomex.Common.StructTree.Struct;
using Lorvomex.Common.Subjects;
using Lorvomex.Common.Subjects.BankingInfos;
using Lorvomex.Common.Subjects.Contacts;
using Lorvomex.Common.Subjects.Contractors;
using Lorvomex.Common.Subjects.Persons;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sage.PL.Forte.Subjects.DAL.Repositories
{
    /// <summary>
    /// Stateless apart from the injected application info, so one instance can serve every read and
    /// save; ContractorDataChanged is raised from the handler the constructor registers.
    /// </summary>
    public class ContractorsRepository : IContractorsRepository
    {
        private readonly IApplicationInfo applicationInfo;

        public ContractorsRepository(IApplicationInfo applicationInfo)

        {
            this.applicationInfo = applicationInfo;
            // Every constructed repository registers this handler, so each instance raises its own
            // ContractorDataChanged for every change FContractors reports.
            FContractors.ContractorChanged += FContractors_ContractorChanged;
        }

        #region Implementacja IContractorRepository

        /// <summary>
        /// Returns null when the lookup yields no contractor; otherwise it converts through the
        /// private GetContractor(IContractor) overload.
        /// </summary>
        public Contractor GetContractor(int contractorId)
        {
            SCTUtility.Verify(FContractors.GetContractor(new CIdentifier(contractorId), out var cmnContractor));
            return cmnContractor == null ? null : GetContractor(cmnContractor);
        }

        /// <summary>
        /// Runs the XML read procedure with the contractor id and the module code as SQL
        /// parameters, so neither value is spliced into the command text.
        /// </summary>
        public string GetContractorXml(int contractorId)
        {
            const string pPrefix = "@contractorId";
            const string moduleCodePrefix = "@moduleCode";
            const string NAME = "Common.ReadContractorAsXML";
            using (var context = new BaseDbContext())
            {
                var db = new DatabaseWrapper(context.Database);
                // The command text has the form "Common.ReadContractorAsXML @contractorId,
                // @moduleCode", and each returned row is read as a string.
                var contractorXXml = db.SqlQuery<string>($"{NAME} {pPrefix}, {moduleCodePrefix}",
                        new SqlParameter(pPrefix, contractorId),
                        new SqlParameter(moduleCodePrefix, applicationInfo.ModuleCode)).ToList();

                // If the procedure returns the XML in several rows, they are joined in order with
                // no separator. No rows give an empty string.
                return contractorXXml != null ? String.Join("", contractorXXml) : string.Empty;
            }
        }

        /// <summary>
        /// With ignoreFormat the NIP is matched against every spelling produced by
        /// GetAllFormatedNip using an IN condition; otherwise only the exact string is matched.
        /// </summary>
        public Contractor GetContractor(string nip, bool ignoreFormat)
        {
            DREnumerable<CContractor> dreNipContractors;

            if (ignoreFormat)
                SCTUtility.Verify(FContractors.GetContractors(out dreNipContractors,
                    new CCondition(new DSSubjects().Contractors.NIPColumn, SSOperationType.OpIn, GetAllFormatedNip(nip))));
            else
                SCTUtility.Verify(FContractors.GetContractors(out dreNipContractors,
                    new CCondition(new DSSubjects().Contractors.NIPColumn, SSOperationType.OpEqual, nip)));

            // Inactive matches are skipped and the first active one is returned, so duplicates
            // sharing a NIP resolve to whichever active record the query yields first. Null means
            // no active match.
            foreach (CContractor cmnContractor in dreNipContractors)
                if (cmnContractor.Active)
                    return GetContractor(cmnContractor);
            return null;
        }

        /// <summary>
        /// Builds the set of NIP spellings to search for: the input as given, the input with dashes
        /// and spaces removed, and six regrouped forms. Example: "123-456-78-90" gives
        /// "1234567890", then "123-456-78-90", "123 456 78 90", "123-45-67-890", "123 45 67 890",
        /// "12-34-567-890" and "12 34 567 890". Distinct drops the repeated input, which leaves
        /// seven values.
        /// </summary>
        private IList<string> GetAllFormatedNip(string nip)
        {
            // A null NIP yields a single-element list holding null, so the IN condition is still
            // built with one value.
            if (nip == null)
                return new List<string>() { null };

            // Only dashes and spaces are stripped. Dots or other separators stay, and the value
            // then no longer fits the ten-character patterns.
            string pureNip = nip.Replace("-", "").Replace(" ", "");
            // Each pattern matches exactly ten characters of any kind. When pureNip has any other
            // length, Regex.Replace returns it unchanged, and Distinct collapses those copies into
            // pureNip.
            IList<string> nipPatterns = new List<string>()
            {
                "^(...)(...)(..)(..)$",
                "^(...)(..)(..)(...)$",
                "^(..)(..)(...)(...)$",
            };
            IList<string> nipReplacements = new List<string>()
            {
                @"$1-$2-$3-$4",
                @"$1 $2 $3 $4",
            };

            // The caller's spelling is kept first, so an exact stored match is still found even
            // when it fits none of the grouping patterns.
            IList<string> nipsToCheck = new List<string>() { nip, pureNip };
            foreach (var nipPattern in nipPatterns)
                foreach (var nipReplacement in nipReplacements)
                    nipsToCheck.Add(Regex.Replace(pureNip, nipPattern, nipReplacement));
            return nipsToCheck.Distinct().ToList();
        }

        /// <summary>
        /// Zwraca wszystkie kontrahenty, jeśli w argumencie nie zostaną podane <paramref name="contractorsIds"/>
        /// </summary>
        public IEnumerable<Contractor> GetContractors(IList<int> contractorsIds = null)
        {
            // With no id list the query has no condition and returns every contractor; with a list
            // it uses an IN condition on the Id column. An empty list is passed to that condition
            // as is.
            DREnumerable<CContractor> dreContractors;
            if (contractorsIds == null)
            {
                SCTUtility.Verify(FContractors.GetContractors(out dreContractors));
            }
            else
            {
                SCTUtility.Verify(FContractors.GetContractors(out dreContractors,
                    new CCondition(new DSSubjects().Contractors.IdColumn, SSOperationType.OpIn, contractorsIds)));
            }
            // Because the method uses yield, neither the lookup nor any conversion runs until the
            // caller starts enumerating, and each enumeration queries again.
            foreach (CContractor cmnContractor in dreContractors)
            {
                yield return GetContractor(cmnContractor);
            }
        }

        /// <summary>
        /// Copies the DTO's first name and surname onto the main person, creating a person only
        /// when there is a name to store.
        /// </summary>
        protected void PrepareMainPerson(Contractor contractor, IContractor iContractor)
        {
            if (iContractor == null)
                return;
            // With no existing person and both names blank, nothing is created, so contractors
            // without a person do not get an empty one.
            if (iContractor.MainPerson == null &&
                string.IsNullOrWhiteSpace(contractor.FirstName) && string.IsNullOrWhiteSpace(contractor.Surname))
                return;
            // A person already attached is always overwritten, even when both DTO names are blank;
            // those names then become empty strings.
            if (iContractor.MainPerson == null)
            {
                SCTUtility.Verify(FPersons.NewPerson(out IPerson person));
                iContractor.MainPerson = person;
            }
            // Null names become empty strings, so the stored person never gets a null name from
            // this path.
            iContractor.MainPerson.Firstname = contractor.FirstName ?? string.Empty;
            iContractor.MainPerson.Surname = contractor.Surname ?? string.Empty;
        }

        /// <summary>
        /// Copies the DTO contact channels onto the main tele/IT contact, creating the contact and
        /// that sub-contact as needed. A null DTO contact leaves the stored contact untouched.
        /// </summary>
        protected void PrepareContact(Contractor contractor, IContractor iContractor)
        {
            if (iContractor == null || contractor.Contact == null)
                return;
            // The contact must exist before its MainTeleITContact can be read, so these two
            // creation steps must stay in this order.
            if (iContractor.Contact == null)
            {
                SCTUtility.Verify(FContacts.NewContact(out IContact contact));
                iContractor.Contact = contact;
            }
            if (iContractor.Contact.MainTeleITContact == null)
            {
                SCTUtility.Verify(FContacts.NewTeleITContact(out ITeleITContact mainTeleITContact));
                iContractor.Contact.MainTeleITContact = mainTeleITContact;
            }

            // Every channel is overwritten, and a null DTO value becomes an empty string. The
            // DTO's Website maps to WWW and Email maps to Email1.
            iContractor.Contact.MainTeleITContact.Email1 = contractor.Contact.Email ?? string.Empty;
            iContractor.Contact.MainTeleITContact.Facebook = contractor.Contact.Facebook ?? string.Empty;
            iContractor.Contact.MainTeleITContact.Fax = contractor.Contact.Fax ?? string.Empty;
            iContractor.Contact.MainTeleITContact.Telex = contractor.Contact.Telex ?? string.Empty;
            iContractor.Contact.MainTeleITContact.Telephone1 = contractor.Contact.Telephone1 ?? string.Empty;
            iContractor.Contact.MainTeleITContact.Telephone2 = contractor.Contact.Telephone2 ?? string.Empty;
            iContractor.Contact.MainTeleITContact.WWW = contractor.Contact.Website ?? string.Empty;
        }

        /// <summary>
        /// Writes two DTO addresses, picked by exact name, into the contact: "adres domyślny"
        /// becomes the main post office address, and "adres korespondencyjny" is stored under that
        /// key in PostOfficeAddresses. Addresses with any other name are ignored.
        /// </summary>
        protected void PrepareAddresses(Contractor contractor, IContractor iContractor)
        {
            if (iContractor == null && iContractor.Contact == null && contractor.Addresses != null && contractor.Addresses.Count == 0)
                return;
            // A contact is created when missing, because both address targets hang off
            // iContractor.Contact.
            if (iContractor.Contact == null)
            {
                SCTUtility.Verify(FContacts.NewContact(out IContact contact));
                iContractor.Contact = contact;
            }

            #region Adres Domyślny
            // Equals here is an ordinal, case-sensitive comparison, so "Adres domyślny" with a
            // capital letter would not be picked up. When several addresses share the name, the
            // first one wins.
            Sage.PL.Subjects.Interfaces.Contractors.DTO.Address defaultAddress = contractor.Addresses
                .FirstOrDefault(a => a.Name.Equals("adres domyślny"));
            if (defaultAddress != null)
            {
                if (iContractor.Contact.MainPostOfficeAddress == null)
                    iContractor.Contact.MainPostOfficeAddress = new CPostOfficeAddress();

                iContractor.Contact.MainPostOfficeAddress.AddressName = defaultAddress.Name;
                iContractor.Contact.MainPostOfficeAddress.Country = defaultAddress.Country ?? "";
                iContractor.Contact.MainPostOfficeAddress.Province = defaultAddress.Province ?? "";
                iContractor.Contact.MainPostOfficeAddress.Place = defaultAddress.Place ?? "";
                iContractor.Contact.MainPostOfficeAddress.Street = defaultAddress.Street ?? "";
                iContractor.Contact.MainPostOfficeAddress.HouseNo = defaultAddress.HouseNo ?? "";
                iContractor.Contact.MainPostOfficeAddress.ApartmentNo = defaultAddress.ApartmentNo ?? "";
                iContractor.Contact.MainPostOfficeAddress.PostCode = defaultAddress.PostalCode ?? "";
                iContractor.Contact.MainPostOfficeAddress.PostOffice = defaultAddress.PostOffice ?? "";
            }
            #endregion

            #region Adres Korespondencyjny
            // The mailing address is located in the existing dictionary by the literal key. The
            // stored object is updated in place, or a new one is created and added.
            Sage.PL.Subjects.Interfaces.Contractors.DTO.Address mailingAddress = contractor.Addresses
                .FirstOrDefault(a => a.Name.Equals("adres korespondencyjny"));
            if (mailingAddress != null)
            {
                bool addressFound = iContractor.Contact.PostOfficeAddresses.TryGetValue("adres korespondencyjny", out var CMNPostOfficeAddress);
                if (!addressFound)
                    CMNPostOfficeAddress = new CPostOfficeAddress();

                CMNPostOfficeAddress.AddressName = mailingAddress.Name;
                CMNPostOfficeAddress.Country = mailingAddress.Country ?? "";
                CMNPostOfficeAddress.Province = mailingAddress.Province ?? "";
                CMNPostOfficeAddress.Place = mailingAddress.Place ?? "";
                CMNPostOfficeAddress.Street = mailingAddress.Street ?? "";
                CMNPostOfficeAddress.HouseNo = mailingAddress.HouseNo ?? "";
                CMNPostOfficeAddress.ApartmentNo = mailingAddress.ApartmentNo ?? "";
                CMNPostOfficeAddress.PostCode = mailingAddress.PostalCode ?? "";
                CMNPostOfficeAddress.PostOffice = mailingAddress.PostOffice ?? "";

                // AddPostOfficeAddress is called only for a newly created address; an address
                // found in the dictionary is already attached and is only edited.
                if (!addressFound)
                    iContractor.Contact.AddPostOfficeAddress(CMNPostOfficeAddress);
            }
            #endregion
        }

        /// <summary>
        /// Rebuilds the banking info's account list from the DTO accounts. Stored accounts are
        /// matched first by Id, then by digits-only account number. Accounts not listed in the DTO
        /// drop out of Accounts, because the array is replaced as a whole. With
        /// saveOnlyWhiteListCheck, a matched account only has its white-list fields updated.
        /// </summary>
        protected void PrepareContractorBankInfo(Contractor contractor, IContractor iContractor, bool saveOnlyWhiteListCheck)
        {
            if (iContractor == null)
                return;

            if (contractor.BankAccounts == null)
                return;

            // New banking info is labelled "ContractorBankingInfo_" followed by the contractor
            // name, e.g. "ContractorBankingInfo_Acme".
            if (iContractor.BankingInfo == null)
                iContractor.BankingInfo = new CBankingInfo($"ContractorBankingInfo_{contractor.Name}");

            List<IAccount> accounts = new List<IAccount>();
            IAccount mainAccount = null;

            foreach (Sage.PL.Subjects.Interfaces.Contractors.DTO.BankAccount bankAccount in contractor.BankAccounts)
            {
                // The bank name derived from the account number takes priority. If the lookup
                // reports an error the name is left empty, and only a successful but empty lookup
                // falls back to the DTO's BankName.
                if (FBankingInfos.GetBankNameFromAccountNo(bankAccount.AccountNo, out var bankName).Error)
                    bankName = string.Empty;
                else if (string.IsNullOrEmpty(bankName))
                    bankName = bankAccount.BankName ?? string.Empty;

                // SWIFT/BIC follows the same rule: an error gives an empty value, and an empty
                // success falls back to the DTO value.
                if (FBankingInfos.GetSwiftBicFromAccountNo(bankAccount.AccountNo, out var swiftBIC).Error)
                    swiftBIC = string.Empty;
                else if (string.IsNullOrEmpty(swiftBIC))
                    swiftBIC = bankAccount.SWIFT_BIC ?? string.Empty;

                // Matching by Id first keeps an edited account number tied to its stored account;
                // a DTO Id of 0 normally matches nothing here.
                var cBankAccount = iContractor.BankingInfo.Accounts.FirstOrDefault(a => a.Id.IntId == bankAccount.Id);
                // The fallback compares numbers with the country letters and decoration removed,
                // so "PL12 3456" and "123456" can refer to the same stored account.
                if (cBankAccount == null)
                    cBankAccount = iContractor.BankingInfo.Accounts.FirstOrDefault(a => GetUndecoratedOnlyDigitAccountNo(a.AccountNo).Equals(GetUndecoratedOnlyDigitAccountNo(bankAccount.AccountNo)));
                if (cBankAccount == null)
                {
                    // Unmatched DTO accounts are always added as new electronic accounts with a
                    // fresh identifier, regardless of saveOnlyWhiteListCheck.
                    cBankAccount = new CAccount(new CIdentifier(),
                        bankAccount.AccountName,
                        bankName,
                        bankAccount.AccountNo,
                        swiftBIC,
                        true,
                        "",
                        bankAccount.IsVatAccount,
                        bankAccount.WhiteList,
                        bankAccount.WhiteListDate)
                    {
                        Electronic = true
                    };
                }
                else
                {
                    // When the caller saves only the white-list check, the account's descriptive
                    // fields are left as stored.
                    if (!saveOnlyWhiteListCheck)
                    {
                        cBankAccount.AccountName = bankAccount.AccountName;
                        cBankAccount.BankName = bankName;
                        cBankAccount.AccountNo = bankAccount.AccountNo;
                        cBankAccount.SWIFT_BIC = swiftBIC;
                        cBankAccount.Active = bankAccount.IsActive;
                        cBankAccount.VatAccount = bankAccount.IsVatAccount;
                        cBankAccount.Electronic = bankAccount.IsElectronic;
                    }
                    // The white-list flag and its date are written for every matched account in
                    // both modes.
                    cBankAccount.WhiteList = bankAccount.WhiteList;
                    cBankAccount.WhiteListDate = bankAccount.WhiteListDate;
                }

                // When several DTO accounts are marked default, the last one wins. When none is
                // marked, MainAccount is cleared below.
                if (bankAccount.IsDefault)
                    mainAccount = cBankAccount;

                accounts.Add(cBankAccount);
            }
            iContractor.BankingInfo.MainAccount = mainAccount;
            // The accounts array is assigned after MainAccount; both come from the same loop, so
            // the main account is always one of the listed accounts or null.
            iContractor.BankingInfo.Accounts = accounts.ToArray();
        }

        /// <summary>
        /// Saves only the banking info of an existing or new contractor; the contractor record
        /// itself is not saved here. A null BankAccounts list means nothing is loaded or saved.
        /// </summary>
        protected void SaveContractorBankInfo(Contractor contractor, bool saveOnlyWhiteListCheck)
        {
            if (contractor.BankAccounts != null)
            {
                // When no stored contractor has this Id, a blank CContractor is used, so its
                // banking info is built fresh and saved without a contractor save.
                SCTUtility.Verify(FContractors.GetContractor(new CIdentifier(contractor.Id), out var cContractor));
                if (cContractor == null)
                    cContractor = new CContractor();
                // Complete is called only after SaveBankingInfo returns. If no banking info was
                // produced, the scope ends without Complete.
                using (TransScope transaction = new TransScope())
                {
                    PrepareContractorBankInfo(contractor, cContractor, saveOnlyWhiteListCheck);

                    if (cContractor.BankingInfo != null)
                    {
                        SCTUtility.Verify(FBankingInfos.SaveBankingInfo(cContractor.BankingInfo));
                        transaction.Complete();
                    }
                }
            }
        }

        /// <summary>
        /// White-list mode: matched accounts only get WhiteList and WhiteListDate, while unmatched
        /// accounts are still added and missing ones dropped.
        /// </summary>
        public void SaveBankInfoWhiteListCheck(Contractor contractor) =>
            SaveContractorBankInfo(contractor, true);

        /// <summary>
        /// All contractors are saved under one outer TransScope, and each per-contractor save opens
        /// its own scope inside it. Complete runs only when the loop finishes without throwing; a
        /// null list does nothing.
        /// </summary>
        public void SaveBankInfoWhiteListCheck(IList<Contractor> contractors)
        {
            if (contractors != null)
            {
                using (TransScope transaction = new TransScope())
                {
                    foreach (Contractor contractor in contractors)
                        SaveBankInfoWhiteListCheck(contractor);
                    transaction.Complete();
                }
            }
        }

        /// <summary>
        /// Full mode: matched accounts get all their fields overwritten from the DTO.
        /// </summary>
        public void SaveContractorBankInfo(Contractor contractor) =>
            SaveContractorBankInfo(contractor, false);

        /// <summary>
        /// Zapisuje dane bankowe kontrahentom z <paramref name="contractors"/>, wykrytych po ich Id;
        /// </summary>
        public void SaveContractorBankInfo(IList<Contractor> contractors)
        {
            if (contractors != null)
            {
                // Wraps the per-contractor saves in one outer scope, the same way as the
                // white-list batch above.
                using (TransScope transaction = new TransScope())
                {
                    foreach (Contractor contractor in contractors)
                        SaveContractorBankInfo(contractor);
                    transaction.Complete();
                }
            }
        }

        /// <summary>
        /// Loads the stored contractor by DTO Id, or starts a new one, and copies every DTO field
        /// onto it. It then prepares the related objects and saves them in one TransScope. A new
        /// contractor's generated Id and Guid are written back into the DTO.
        /// </summary>
        public void SaveContractor(Contractor contractor)
        {
            SCTUtility.Verify(FContractors.GetContractor(new CIdentifier(contractor.Id), out var cmnContractor));
         
            if (cmnContractor == null)
                cmnContractor = new CContractor();
            // Name, Shortcut and Note are copied as they are, while the tax numbers below turn
            // null into an empty string.
            cmnContractor.Name = contractor.Name;
            cmnContractor.NIP = contractor.NIP ?? string.Empty;
            cmnContractor.NIP_UE = contractor.NIP_UE ?? string.Empty;
            cmnContractor.PESEL = contractor.PESEL ?? string.Empty;
            cmnContractor.REGON = contractor.REGON ?? string.Empty;
            cmnContractor.VATPayerActive = contractor.VATPayerActive;
            cmnContractor.PersonKind = contractor.PersonKind;
            cmnContractor.Shortcut = contractor.Shortcut;
            cmnContractor.VIES = contractor.VIES;
            cmnContractor.LinkedUnit = contractor.LinkedUnit;
            SetElementExAttributes(contractor, cmnContractor);
            // Any status other than ContractorStatus.Active stores the contractor as inactive.
            cmnContractor.Active = contractor.Status.Equals(ContractorStatus.Active);
            cmnContractor.Note = contractor.Note;
            // Catalog, kind and marker each need both the int id and the element Guid, so the Guid
            // is fetched from FElements before the identifier is built. A null identifier is
            // passed when the DTO has no value.
            IIdentifier zneidentifier = null;
            // HasValue alone is checked here, so a CatalogId of 0 is still looked up. MarkerId
            // below is used only when it is greater than zero.
            if (contractor.CatalogId.HasValue)
            {
                CResult.Verify(Lorvomex.Common.StructTree.Struct.FElements.GetElementGuidFromId((int)contractor.CatalogId!, out Guid elementGuid));
                zneidentifier = new CIdentifier((int)contractor.CatalogId!, elementGuid);
            }
            CResult.Verify(FContractors.SetKatalogKh(cmnContractor, zneidentifier));

            IIdentifier rodidentifier = null;
            if (contractor.ContractorKindId.HasValue)
            {
                CResult.Verify(Lorvomex.Common.StructTree.Struct.FElements.GetElementGuidFromId((int)contractor.ContractorKindId!, out Guid elementGuid));
                rodidentifier = new CIdentifier((int)contractor.ContractorKindId!, elementGuid);
            }
            CResult.Verify(FContractors.SetRodzajKh(cmnContractor, rodidentifier));

            IIdentifier znaidentifier = null;
            if (contractor.MarkerId is > 0)
            {
                CResult.Verify(Lorvomex.Common.StructTree.Struct.FElements.GetElementGuidFromId((int)contractor.MarkerId!, out Guid elementGuid));
                znaidentifier = new CIdentifier((int)contractor.MarkerId!, elementGuid);
            }
            CResult.Verify(FContractors.SetZnacznikKh(cmnContractor, znaidentifier));
            cmnContractor.Limit = contractor.IsLimitActive;
            cmnContractor.LimitAmount = contractor.LimitValue;
            cmnContractor.LimitCurrency = contractor.LimitCurrency ?? string.Empty;
            cmnContractor.Negotiation = contractor.PriceNegotiation;

            // Person, contact, addresses and banking info are all prepared inside the scope, and
            // the banking info is saved before the contractor. Complete is reached only after both
            // saves return.
            using (TransScope transaction = new TransScope())
            {
                PrepareMainPerson(contractor, cmnContractor);
                PrepareContact(contractor, cmnContractor);
                PrepareAddresses(contractor, cmnContractor);

                PrepareContractorBankInfo(contractor, cmnContractor, false);
                if (cmnContractor.BankingInfo != null)
                    SCTUtility.Verify(FBankingInfos.SaveBankingInfo(cmnContractor.BankingInfo));

                SCTUtility.Verify(FContractors.SaveContractor(cmnContractor));
                transaction.Complete();
            }

            // Only new contractors (DTO Id 0) get the generated identifiers copied back. For
            // existing ones the DTO keeps its own Id and Guid.
            if (contractor.Id == 0)
            {
                contractor.Id = cmnContractor.Id.IntId;
                contractor.Guid = cmnContractor.Id.GuidId;
            }
        }

        /// <summary>
        /// Passes the caller's XML text and the module code to the update procedure as parameters,
        /// and returns whatever string rows come back, joined in order.
        /// </summary>
        public string SaveContractorXml(string contractor)
        {
            const string pPrefix = "@xml";
            const string moduleCodePrefix = "@moduleCode";
            const string NAME = "Common.UpdateContractorFromXML";
            using (var context = new BaseDbContext())
            {
                var db = new DatabaseWrapper(context.Database);
                var contractorXXml = db.SqlQuery<string>($"{NAME} {pPrefix}, {moduleCodePrefix}",
                        new SqlParameter(pPrefix, contractor),
                        new SqlParameter(moduleCodePrefix, applicationInfo.ModuleCode)).ToList();

                return contractorXXml != null ? String.Join("", contractorXXml) : string.Empty;
            }
        }

        /// <summary>
        /// Zapisuje dane kontrahentow z <paramref name="contractors"/>;
        /// </summary>
        public void SaveContractors(IList<Contractor> contractors)
        {
            if (contractors != null)
            {
                // Every SaveContractor call opens its own scope inside this one; the outer
                // Complete runs only if all of them finish without throwing.
                using (TransScope transaction = new TransScope())
                {
                    foreach (Contractor contractor in contractors)
                        SaveContractor(contractor);
                    transaction.Complete();
                }
            }
        }

        public bool CheckNIP(string nip) =>
            FContractors.CheckNIP(nip);

        public bool CheckREGON(string regon) =>
            FContractors.CheckREGON(regon);

        /// <summary>
        /// The decoration rules live in FBankingInfos; GetUndecoratedOnlyDigitAccountNo below
        /// builds on this result.
        /// </summary>
        public string GetUndecoratedAccountNo(string accountNo) =>
            FBankingInfos.UndecorateAccountNo(accountNo);

        public string GetUndecoratedText(string number) =>
           FContractors.UndercorateText(number);

        /// <summary>
        /// Undecorates the number, then drops two leading letters when the result is longer than
        /// two characters. Example: an undecorated "PL12345678" becomes "12345678", while
        /// "12345678" and a bare "PL" stay as they are.
        /// </summary>
        public string GetUndecoratedOnlyDigitAccountNo(string accountNo)
        {
            accountNo = GetUndecoratedAccountNo(accountNo);
            if (accountNo == null) return accountNo;
            if (accountNo.Length > 2 && char.IsLetter(accountNo[0]) && char.IsLetter(accountNo[1])) accountNo = accountNo.Remove(0, 2);
            return accountNo;
        }
        #endregion

        #region GetContractor

        /// <summary>
        /// Builds the DTO from a subject-layer contractor. Bank accounts are copied when an account
        /// list exists. Contact data, addresses, extended attributes, catalog/kind/marker ids,
        /// note, status, limits and main person are filled only when the contact and its address
        /// dictionary are both present. Identity, names and tax numbers are always copied.
        /// </summary>
        private Contractor GetContractor(IContractor cmnContractor)
        {
            Contractor contractor = new Contractor();

            if (cmnContractor.BankingInfo != null && cmnContractor.BankingInfo.Accounts != null)
            {
                contractor.BankAccounts = new List<BankAccount>();
                foreach (IAccount bankAccount in cmnContractor.BankingInfo.Accounts)
                {
                    BankAccount comBankAccount = new BankAccount();
                    comBankAccount.Id = bankAccount.Id.IntId;
                    comBankAccount.Guid = bankAccount.Id.GuidId;
                    comBankAccount.AccountNo = bankAccount.AccountNo;
                    comBankAccount.AccountName = bankAccount.AccountName;
                    // IsDefault is true when the account's Id equals the main account's Id. With
                    // no main account the comparison is against null.
                    comBankAccount.IsDefault = bankAccount.Id.Equals(cmnContractor.BankingInfo.MainAccount?.Id);
                    comBankAccount.IsElectronic = bankAccount.Electronic;
                    comBankAccount.IsActive = bankAccount.Active;
                    comBankAccount.IsVatAccount = bankAccount.VatAccount;
                    comBankAccount.WhiteList = bankAccount.WhiteList;
                    comBankAccount.WhiteListDate = bankAccount.WhiteListDate;
                    comBankAccount.SWIFT_BIC = bankAccount.SWIFT_BIC;
                    comBankAccount.BankName = bankAccount.BankName;
                    contractor.BankAccounts.Add(comBankAccount);
                }
            }

            // Without a contact or address dictionary, the DTO keeps its defaults for status,
            // limits, note, person names and extended attributes, as well as for contact data.
            if (cmnContractor.Contact != null && cmnContractor.Contact.PostOfficeAddresses != null)
            {
                contractor.Contact = new Sage.PL.Subjects.Interfaces.Contractors.DTO.Contact();
                contractor.Contact.Id = cmnContractor.Contact.Id.IntId;
                contractor.Contact.Guid = cmnContractor.Contact.Id.GuidId;
                // The tele/IT fields are copied only when the contact reports a main tele/IT
                // contact; otherwise the DTO contact keeps only its Id and Guid.
                if (!cmnContractor.Contact.IsMainTeleItContactNull)
                {
                    contractor.Contact.Email = cmnContractor.Contact.MainTeleITContact.Email1;
                    contractor.Contact.Facebook = cmnContractor.Contact.MainTeleITContact.Facebook;
                    contractor.Contact.Fax = cmnContractor.Contact.MainTeleITContact.Fax;
                    contractor.Contact.Telex = cmnContractor.Contact.MainTeleITContact.Telex;
                    contractor.Contact.Telephone1 = cmnContractor.Contact.MainTeleITContact.Telephone1;
                    contractor.Contact.Telephone2 = cmnContractor.Contact.MainTeleITContact.Telephone2;
                    contractor.Contact.Website = cmnContractor.Contact.MainTeleITContact.WWW;
                }

                foreach (KeyValuePair<string, IPostOfficeAddress> postOfficeAddress in cmnContractor.Contact.PostOfficeAddresses)
                {
                    Sage.PL.Subjects.Interfaces.Contractors.DTO.Address address = new Sage.PL.Subjects.Interfaces.Contractors.DTO.Address();
                    address.Name = postOfficeAddress.Value.AddressName;
                    address.ApartmentNo = postOfficeAddress.Value.ApartmentNo;
                    address.Country = postOfficeAddress.Value.Country;
                    address.HouseNo = postOfficeAddress.Value.HouseNo;
                    address.Id = postOfficeAddress.Value.Id.IntId;
                    address.Guid = postOfficeAddress.Value.Id.GuidId;
                    address.Place = postOfficeAddress.Value.Place;
                    address.PostalCode = postOfficeAddress.Value.PostCode;
                    address.PostOffice = postOfficeAddress.Value.PostOffice;
                    address.Province = postOfficeAddress.Value.Province;
                    address.Street = postOfficeAddress.Value.Street;
                    // Every stored address is returned, including ones other than the two named
                    // addresses that PrepareAddresses writes.
                    contractor.Addresses.Add(address);
                }
                // Catalog, kind and marker become null when the related object is missing, because
                // of the null-conditional access.
                GetElementExAttributes(cmnContractor, contractor);
                contractor.CatalogId = cmnContractor.KatalogKh?.Id.IntId;
                contractor.ContractorKindId = cmnContractor.RodzajKh?.Id.IntId;
                contractor.MarkerId = cmnContractor.ZnacznikKh?.Id.IntId;
                contractor.Note = cmnContractor.Note;
                // Status is two-valued on read: active maps to Active and anything else to
                // Deactivated.
                contractor.Status = cmnContractor.Active ? ContractorStatus.Active : ContractorStatus.Deactivated;
                contractor.IsLimitActive = cmnContractor.Limit;
                contractor.LimitCurrency = cmnContractor.LimitCurrency;
                contractor.LimitValue = cmnContractor.LimitAmount;
                contractor.PriceNegotiation = cmnContractor.Negotiation;

                if (cmnContractor.MainPerson != null)
                {
                    contractor.FirstName = cmnContractor.MainPerson.Firstname;
                    contractor.Surname = cmnContractor.MainPerson.Surname;
                }
            }
            contractor.Id = cmnContractor.Id.IntId;
            contractor.Guid = cmnContractor.Id.GuidId;
            contractor.Name = cmnContractor.Name;
            contractor.NIP = cmnContractor.NIP;
            contractor.NIP_UE = cmnContractor.NIP_UE;
            contractor.PESEL = cmnContractor.PESEL;
            contractor.REGON = cmnContractor.REGON;
            contractor.VATPayerActive = cmnContractor.VATPayerActive;
            contractor.PersonKind = cmnContractor.PersonKind;
            contractor.Shortcut = cmnContractor.Shortcut;
            contractor.VIES = cmnContractor.VIES;
            contractor.LinkedUnit = cmnContractor.LinkedUnit;
            return contractor;
        }

        /// <summary>
        /// Reads the known extended attributes by exact, case-sensitive name into DTO fields.
        /// Numeric values that do not parse become null, and an unparseable splitPayment becomes
        /// SplitPaymentRequest.None. Unknown names are skipped.
        /// </summary>
        private void GetElementExAttributes(IContractor cmnContractor, Contractor contractor)
        {
            if (cmnContractor.Element != null && cmnContractor.Element.ExtendedAttributes != null)
            {
                foreach (IExAttribute exAttribute in cmnContractor.Element.ExtendedAttributes)
                {
                    switch (exAttribute.Name)
                    {
                        case "idFK":
                            // SetElementExAttributes stores an empty string for an absent id, and
                            // int.TryParse fails on it, so the value round-trips back to null.
                            contractor.IdFk = int.TryParse(exAttribute.Value.ToString(), out int idFk) ? idFk : null;
                            break;
                        case "parametrFK":
                            contractor.AccountantParameter = exAttribute.Value?.ToString();
                            break;
                        case "typCeny":
                            contractor.PriceTypeId = int.TryParse(exAttribute.Value.ToString(), out int priceTypeId) ? priceTypeId : null;
                            break;
                        case "rodzajCeny":
                            contractor.SaleKindId = int.TryParse(exAttribute.Value.ToString(), out int saleKindId) ? saleKindId : null;
                            break;
                        case "rejestr":
                            contractor.PayRegistryId = int.TryParse(exAttribute.Value.ToString(), out int payRegistryId) ? payRegistryId : null;
                            break;
                        case "formaPlatnosci":
                            contractor.PaymentFormId = int.TryParse(exAttribute.Value.ToString(), out int payMethodId) ? payMethodId : null;
                            break;
                        case "splitPayment":
                            // Enum.TryParse accepts the enum member name written by
                            // SetElementExAttributes, and also numeric strings.
                            contractor.RequestMppTransfers = Enum.TryParse(exAttribute.Value.ToString(), out SplitPaymentRequest mppTransfers) ? mppTransfers : SplitPaymentRequest.None;
                            break;
                        default: continue;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the seven known extended attributes onto the contractor's element. It merges with
        /// any attributes already there, so attributes it does not know about are kept. The element
        /// is created first when the contractor has none.
        /// </summary>
        private void SetElementExAttributes(Contractor contractor, IContractor cmnContractor)
        {
            if (contractor == null)
                return;

            // Existing attributes are copied into a working list and then replaced as a whole
            // array at the end, so the element is never left half-updated by this method.
            var extendedAttributes = new List<IExAttribute>();

            if (cmnContractor.Element == null)
            {
                CResult.Verify(FContractors.ElementForContractor(cmnContractor, out var element));
                cmnContractor.Element = element;
            }
            else if (cmnContractor.Element.ExtendedAttributes != null)
            {
                extendedAttributes.AddRange(cmnContractor.Element.ExtendedAttributes);
            }

            // Updates an attribute whose name matches case-insensitively or appends a new one, so
            // repeated saves never duplicate a known attribute.
            Action<string, object> addExtendedAttribute = new Action<string, object>((name, value) =>
            {
                var attribute = extendedAttributes.FirstOrDefault(a => a.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
                if (attribute == null)
                    extendedAttributes.Add(new CExAttribute(name, value));
                else attribute.Value = value;
            });

            // Ids that are null, zero or negative are stored as an empty string. Example: IdFk 15
            // stores "15", while IdFk 0 stores "".
            addExtendedAttribute("idFK", contractor.IdFk != null && contractor.IdFk > 0 ? (contractor.IdFk).Value.ToString() : "");
            addExtendedAttribute("parametrFK", contractor.AccountantParameter);
            addExtendedAttribute("typCeny", contractor.PriceTypeId != null && contractor.PriceTypeId > 0 ? (contractor.PriceTypeId).Value.ToString() : "");
            addExtendedAttribute("rodzajCeny", contractor.SaleKindId != null && contractor.SaleKindId > 0 ? (contractor.SaleKindId).Value.ToString() : "");
            addExtendedAttribute("rejestr", contractor.PayRegistryId != null && contractor.PayRegistryId > 0 ? (contractor.PayRegistryId).Value.ToString() : "");
            addExtendedAttribute("formaPlatnosci", contractor.PaymentFormId != null && contractor.PaymentFormId > 0 ? (contractor.PaymentFormId).Value.ToString() : "");
            // Stored by enum member name, which GetElementExAttributes parses back with
            // Enum.TryParse.
            addExtendedAttribute("splitPayment", contractor.RequestMppTransfers.ToString());

            cmnContractor.Element.ExtendedAttributes = extendedAttributes.ToArray();
        }
        #endregion

        #region Zmiany na kontrahentach
        /// <summary>
        /// Zmiana kontrahenta sregistracji zmian na kmnContractorach, zgloszenie eventu 
        /// dla aplikacji ze kontrahenci zostali zmienieni
        /// </summary>
        public event Action<Sage.PL.Subjects.Interfaces.Contractors.DTO.ContractorChangedEventArgs> ContractorDataChanged;

        /// <summary>
        /// Translates a subject-layer change notification into the DTO event args and raises
        /// ContractorDataChanged. It always returns a fresh result named after this handler,
        /// whether or not anyone is subscribed.
        /// </summary>
        private IResult FContractors_ContractorChanged(object sender, Lorvomex.Common.Subjects.Contractors.ContractorChangedEventArgs args)
        {
            CResult result = new CResult("ContractorsRepository_ContractorChanged");

            SubjectChangeType changeType = GetSubjectChangeType(args.ChangeType);
            // Local changes count as generated by this application; a remote one counts only when
            // its session UID equals the open session's runtime UID.
            var notificationGeneratedByCurrentApplication = true;

            // With no open session a remote notification keeps the default true, because there is
            // no session to compare against.
            if (args.RemoteNotification != null && FCommonServer.CurrentSessionOpened)
            {
                notificationGeneratedByCurrentApplication = args.RemoteNotification.SessionUID == FCommonServer.CurrentSession.RuntimeUID;
            }

            Sage.PL.Subjects.Interfaces.Contractors.DTO.ContractorChangedEventArgs changed;

            // A single id uses the args' ContractorId. Any other count, including zero, builds a
            // list of the int ids from IdsList.
            if (args.IdsList.Count == 1)
            {
                changed = new Sage.PL.Subjects.Interfaces.Contractors.DTO.ContractorChangedEventArgs(
                    args.ContractorId.IntId,
                    changeType,
                    notificationGeneratedByCurrentApplication);
            }
            else
            {
                List<int> affected = new List<int>();
                foreach (IIdentifier id in args.IdsList) affected.Add(id.IntId);
                changed = new Sage.PL.Subjects.Interfaces.Contractors.DTO.ContractorChangedEventArgs(
                    affected, changeType, notificationGeneratedByCurrentApplication);
            }

            // Subscribers are invoked synchronously on the thread that raised
            // FContractors.ContractorChanged.
            ContractorDataChanged?.Invoke(changed);
            return result;
        }

        /// <summary>
        /// Maps by enum member name first, case-insensitively, so any DataChangeType name that also
        /// exists in SubjectChangeType converts directly. The switch covers the three named cases,
        /// and anything else becomes Unknown.
        /// </summary>
        private SubjectChangeType GetSubjectChangeType(DataChangeType dataChangeType)
        {
            if (!Enum.TryParse(dataChangeType.ToString(), true, out SubjectChangeType changeType))
            {
                switch (dataChangeType)
                {
                    case DataChangeType.Removed: changeType = SubjectChangeType.Removed; break;
                    case DataChangeType.Updated: changeType = SubjectChangeType.Updated; break;
                    case DataChangeType.Inserted: changeType = SubjectChangeType.Inserted; break;
                    default: changeType = SubjectChangeType.Unknown; break;
                }
            }
            return changeType;
        }
        #endregion
    }
}
