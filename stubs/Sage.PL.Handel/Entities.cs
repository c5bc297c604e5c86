// Stand-in for the trade business entities (Sage.PL.HandelBusinessLayer.Entities, Sage.PL.Handel.BusinessLayer.Entities) and the work-parameter contract.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Sage.PL.Handel.BusinessLayer.Entities;

namespace Sage.PL.HandelBusinessLayer.Entities
{
    /// <summary>The contractor that the trade editor works on; every change is notified.</summary>
    public class Contractor : INotifyPropertyChanged
    {
        private int id;
        private string name, shortcut, street, houseNumber, flatNumber, postalCode, city, province, country;
        private string nip, regon, pesel, bankName, accountNo, registry, salesPriceType, salesPriceKind;
        private string firstName, lastName, phone, phone2, fax, email, www;
        private string street2, houseNumber2, flatNumber2, postalCode2, city2, province2, country2, contractorType;
        private bool vies, vatPayerActive, negotiation, limit;
        private double receivables, liabilities, discount, limitAmount;
        private int? paymentFormId, catalogId;
        private short contractorTag;
        private int idFK;

        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public int Id { get => id; set => Set(ref id, value); }
        public string Name { get => name; set => Set(ref name, value); }
        public string Shortcut { get => shortcut; set => Set(ref shortcut, value); }
        public double Receivables { get => receivables; set => Set(ref receivables, value); }
        public double Liabilities { get => liabilities; set => Set(ref liabilities, value); }
        public string Street { get => street; set => Set(ref street, value); }
        public string HouseNumber { get => houseNumber; set => Set(ref houseNumber, value); }
        public string FlatNumber { get => flatNumber; set => Set(ref flatNumber, value); }
        public string PostalCode { get => postalCode; set => Set(ref postalCode, value); }
        public string City { get => city; set => Set(ref city, value); }
        public string Province { get => province; set => Set(ref province, value); }
        public string Country { get => country; set => Set(ref country, value); }
        public string NIP { get => nip; set => Set(ref nip, value); }
        public string REGON { get => regon; set => Set(ref regon, value); }
        public string PESEL { get => pesel; set => Set(ref pesel, value); }
        public bool VIES { get => vies; set => Set(ref vies, value); }
        public bool VATPayerActive { get => vatPayerActive; set => Set(ref vatPayerActive, value); }
        public string BankName { get => bankName; set => Set(ref bankName, value); }
        public string AccountNo { get => accountNo; set => Set(ref accountNo, value); }
        public string Registry { get => registry; set => Set(ref registry, value); }
        public int? PaymentFormId { get => paymentFormId; set => Set(ref paymentFormId, value); }
        public string SalesPriceType { get => salesPriceType; set => Set(ref salesPriceType, value); }
        public string SalesPriceKind { get => salesPriceKind; set => Set(ref salesPriceKind, value); }
        public bool Negotiation { get => negotiation; set => Set(ref negotiation, value); }
        public double Discount { get => discount; set => Set(ref discount, value); }
        public bool Limit { get => limit; set => Set(ref limit, value); }
        public double LimitAmount { get => limitAmount; set => Set(ref limitAmount, value); }
        public string FirstName { get => firstName; set => Set(ref firstName, value); }
        public string LastName { get => lastName; set => Set(ref lastName, value); }
        public string Phone { get => phone; set => Set(ref phone, value); }
        public string Phone2 { get => phone2; set => Set(ref phone2, value); }
        public string Fax { get => fax; set => Set(ref fax, value); }
        public string Email { get => email; set => Set(ref email, value); }
        public string WWW { get => www; set => Set(ref www, value); }
        public string Street2 { get => street2; set => Set(ref street2, value); }
        public string HouseNumber2 { get => houseNumber2; set => Set(ref houseNumber2, value); }
        public string FlatNumber2 { get => flatNumber2; set => Set(ref flatNumber2, value); }
        public string PostalCode2 { get => postalCode2; set => Set(ref postalCode2, value); }
        public string City2 { get => city2; set => Set(ref city2, value); }
        public string Province2 { get => province2; set => Set(ref province2, value); }
        public string Country2 { get => country2; set => Set(ref country2, value); }
        public int? CatalogId { get => catalogId; set => Set(ref catalogId, value); }
        public string ContractorType { get => contractorType; set => Set(ref contractorType, value); }
        public short ContractorTag { get => contractorTag; set => Set(ref contractorTag, value); }
        public int IdFK { get => idFK; set => Set(ref idFK, value); }
        public int ContractorKindId { get; set; }
    }

    public class Province
    {
    }

    public class CashRegistry
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public bool Active { get; set; }
        public bool VatRegister { get; set; }
        public int? RegistryType { get; set; }
        public int? DefaultIdPaymentForm { get; set; }
        public int BankAccountId { get; set; }
    }

    public class PaymentForm
    {
        public int Id { get; set; }
        public int? Klient { get; set; }
        public string Name { get; set; }
        public int Long { get; set; }
        public short Active { get; set; }
        public int? RegistryType { get; set; }
    }

    public class ContractorCatalog
    {
    }

}

namespace Sage.PL.Handel.Core.Interfaces.DTO.Contractors
{
    public class Country
    {
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    public class ContractorKind
    {
    }
}

namespace Sage.PL.HandelBusinessLayer.Entities.Prices
{
    public class SellingPriceType
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Symbol { get; set; }
        public bool? IsActive { get; set; }
        public bool? DefinedType { get; set; }
    }
}

namespace Sage.PL.Handel.BusinessLayer.Entities
{
    /// <summary>The work-parameter definitions, read from XML.</summary>
    public class WorkParametersGraph
    {
    }
}

namespace Sage.PL.Handel.Interfaces.Repositories.WorkParameters
{
    public interface IWorkParameterDefinitionsRepository
    {
        WorkParametersGraph GetDefinitionsGraph();
    }
}
