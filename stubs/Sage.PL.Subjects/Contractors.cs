// Stand-in for the suite's subjects contracts (Sage.PL.Subjects.Interfaces.Contractors.*): the contractor DTOs and the repository interfaces.
using System;
using System.Collections.Generic;
using Sage.PL.Subjects.Interfaces.Contractors.Enum;

namespace Sage.PL.Subjects.Interfaces.Contractors.Enum
{
    public enum ContractorStatus
    {
        Active,
        Deactivated
    }

    public enum SplitPaymentRequest
    {
        None,
        Always,
        Never
    }

    public enum SubjectChangeType
    {
        Unknown,
        Inserted,
        Updated,
        Removed
    }
}

namespace Sage.PL.Subjects.Interfaces.Contractors.DTO
{
    public class Contractor
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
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
        public ContractorStatus Status { get; set; }
        public string Note { get; set; }
        public int? CatalogId { get; set; }
        public int? ContractorKindId { get; set; }
        public int? MarkerId { get; set; }
        public bool IsLimitActive { get; set; }
        public decimal LimitValue { get; set; }
        public string LimitCurrency { get; set; }
        public bool PriceNegotiation { get; set; }
        public string FirstName { get; set; }
        public string Surname { get; set; }
        public int? IdFk { get; set; }
        public string AccountantParameter { get; set; }
        public int? PriceTypeId { get; set; }
        public int? SaleKindId { get; set; }
        public int? PayRegistryId { get; set; }
        public int? PaymentFormId { get; set; }
        public SplitPaymentRequest RequestMppTransfers { get; set; }
        public Contact Contact { get; set; }
        public List<Address> Addresses { get; set; } = new List<Address>();
        public List<BankAccount> BankAccounts { get; set; }
    }

    public class Address
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public string Country { get; set; }
        public string Province { get; set; }
        public string Place { get; set; }
        public string Street { get; set; }
        public string HouseNo { get; set; }
        public string ApartmentNo { get; set; }
        public string PostalCode { get; set; }
        public string PostOffice { get; set; }
    }

    public class Contact
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string Email { get; set; }
        public string Facebook { get; set; }
        public string Fax { get; set; }
        public string Telex { get; set; }
        public string Telephone1 { get; set; }
        public string Telephone2 { get; set; }
        public string Website { get; set; }
    }

    public class BankAccount
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string AccountName { get; set; }
        public string BankName { get; set; }
        public string AccountNo { get; set; }
        public string SWIFT_BIC { get; set; }
        public bool IsDefault { get; set; }
        public bool IsActive { get; set; }
        public bool IsElectronic { get; set; }
        public bool IsVatAccount { get; set; }
        public bool WhiteList { get; set; }
        public DateTime? WhiteListDate { get; set; }
    }

    public class ContractorChangedEventArgs : EventArgs
    {
        public ContractorChangedEventArgs(int contractorId, SubjectChangeType changeType, bool generatedByCurrentApplication)
            : this(new List<int> { contractorId }, changeType, generatedByCurrentApplication)
        {
        }

        public ContractorChangedEventArgs(List<int> contractorIds, SubjectChangeType changeType, bool generatedByCurrentApplication)
        {
            ChangeType = changeType;
        }

        public SubjectChangeType ChangeType { get; }
    }

    public class ContractorBankAccountWhiteListCheck
    {
        public int Id { get; set; }
        public string ContractorNip { get; set; }
        public string ContractorRegon { get; set; }
        public DateTime CheckTime { get; set; }
    }

    public class ContractorVatPayerStatusCheck
    {
        public int Id { get; set; }
    }

    public class ContractorsCardIndexDTO
    {
    }

    public class VatPayerChecksCardIndexDTO
    {
    }

    public class WhiteListChecksCardIndexDTO
    {
    }
}

namespace Sage.PL.Subjects.Interfaces.Contractors.Repositories
{
    public interface IContractorsRepository
    {
    }

    public interface IContractorsVatPayerStatusChecksRepository
    {
    }

    public interface IContractorsBankAccountWhiteListChecksRepository
    {
    }
}
