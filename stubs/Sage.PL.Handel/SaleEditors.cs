// Stand-in for the trade core's contracts that the sale-document and foreign-order editors use (Sage.PL.Handel.Interfaces.*, Sage.PL.HandelBusinessLayer.*): document kinds, numerations, the contractor part of the editor, reservations, plugins and host exceptions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sage.PL.HandelBusinessLayer.Entities
{
    public class DocumentNumeration
    {
        public int? Id { get; set; }
        public string Shortcut { get; set; }
        public string Template { get; set; }
    }

    /// <summary>A document kind: the defaults that a new document of the kind takes.</summary>
    public class DocumentsKinds
    {
        public int? PriceTypeId { get; set; }
        public int Tag { get; set; }
        public int? PaymentRegisterId { get; set; }
        public int? PaymentMethodId { get; set; }
        public short PriceKind { get; set; }
        public int? DepartmentId { get; set; }
        public string AccountingPattern { get; set; }
        public bool FkExported { get; set; }
        public short ReservationType { get; set; }
        public short PublishInventoryDocumentMode { get; set; }
        public string NumerationShortcut { get; set; }
        public string DocumentTypeShortcut { get; set; }
    }

    public class BankAccount
    {
        public string BankName { get; set; }
        public string AccountNumber { get; set; }
    }
}
namespace Sage.PL.HandelBusinessLayer.Enums
{
    /// <summary>The document kinds whose descriptions are kept (a character per kind).</summary>
    public static class DocumentsTypesDescriptionsEnum
    {
        public const char Sale = 'S';
        public const char CharacterForeignOrders = 'Z';
    }

    public enum PriceKind { None = 0, Unset = 0, Net = 2, Gross = 1 }

    public enum SaleDocumentStateEnum
    {
        [System.ComponentModel.Description("Nowy")]
        New = 0,
        [System.ComponentModel.Description("Wystawiony")]
        Issued = 1,
        [System.ComponentModel.Description("Anulowany")]
        Canceled = 2,
        [System.ComponentModel.Description("Zaimportowany")]
        Imported = 3
    }

    public enum ForeignOrderDocumentStateEnum
    {
        [System.ComponentModel.Description("Nowe")]
        New = 0,
        [System.ComponentModel.Description("Rozpoczęte")]
        Started = 4,
        [System.ComponentModel.Description("Wstrzymane")]
        Stopped = 8,
        [System.ComponentModel.Description("Przyjęte")]
        Accepted = 16,
        [System.ComponentModel.Description("Zrealizowane")]
        OrderAccepted = 32
    }

    public enum DocumentRelatedToTypeEnum { GoodsIssue = 33, Payment = 32 }

    public enum ContractorTypeEnum { ContractorTypePerson = 0 }

    public enum CommercialCardTypeEnum { Wholesaler = 15 }
}
namespace Sage.PL.Handel.Interfaces.Enums
{
    public static class EnumDescriptionExtensions
    {
        /// <summary>The [Description] of a document state, or its name.</summary>
        public static string GetDescription(this Enum value) => Sage.PL.Common.Application.EnumExtensions.GetDescription(value);
    }
}
namespace Sage.PL.Handel.BusinessLayer.Enums
{
    public enum DocumentTypeInRegisterDateEnum { DocumentIssueDate, ExecutionDate }
}
namespace Sage.PL.Handel.Interfaces.DTO.DynamicHelperXML
{
    public static class DynamicHelperXML
    {
        public static System.Xml.Linq.XElement ToXmlString(object obj) => new System.Xml.Linq.XElement("Document", obj);
        public static string SerializeJson(object obj) => Convert.ToString(obj);
    }
}
namespace Sage.PL.Handel.Interfaces.Exceptions
{
    /// <summary>A lock on a document (or a document related to it) could not be taken.</summary>
    public class CreateLockException : Exception
    {
        public CreateLockException(Sage.PL.Handel.Interfaces.Enums.Tables table, string message = null) : base(message)
        {
            Table = table;
        }

        public Sage.PL.Handel.Interfaces.Enums.Tables Table { get; }

        public int ResourceId { get; set; }
    }
}
namespace Sage.PL.Handel.Interfaces.DTO
{
    public class DocumentsTypesDescriptionsEvent
    {
        public char Character { get; set; }
        public string Description { get; set; }
    }
}
namespace Sage.PL.Handel.ApplicationLayer.Services
{
    /// <summary>Stores a document through the host's factory and the view-model mapper.</summary>
    public class DocumentStorageService<T> : IDocStorageService
    {
        public DocumentStorageService(object documentFactory, Sage.PL.Handel.Interfaces.DataPersistence.IViewModelToDTOMapper<T> mapper, Sage.PL.Common.Interfaces.IShowMessage showMessage) { }
    }
}
namespace Sage.PL.Handel.Interfaces.Services.Reservations
{
    /// <summary>A position whose product is reserved.</summary>
    public interface IProductReservationContext
    {
        Guid Guid { get; }
    }
}
namespace Sage.PL.Handel.Interfaces.ViewModels.Documents
{
    public delegate void ContractorChanged(ContractorChangedEventArgs eventArgs);
    public delegate void ReceiverChanged(ReceiverChangedEventArgs eventArgs);

    /// <summary>The contractor and delivery part of a document editor: it loads the contractor and receiver from the document, collects them back and announces a newly chosen contractor (and the receiver copied from it).</summary>
    public class DocumentContractorAndDeliveryDataViewModel<T> : IDocumentContractorAndDeliveryDataViewModel<T>
    {
        private Sage.PL.Handel.Interfaces.DTO.DocumentContractorInfoDTO currentContractorInfo;

        public event ContractorChanged ContractorChanged;
        public event ContractorChanged ContractorDataChanged;
        public event ReceiverChanged ReceiverChanged;

        public Action<Sage.PL.Handel.Interfaces.DTO.IDocumentContractorInfoDTO> AssignAdditionalDataFromContractor { get; set; }

        [Unity.Dependency]
        public Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IContractorRepository ContractorRepository { get; set; }

        /// <summary>The contractor; choosing one takes its data and its address (read from the contractors), hands it to the editor and announces it (the receiver follows it when it is taken from the contractor).</summary>
        public Sage.PL.Handel.Interfaces.DTO.DocumentContractorInfoDTO CurrentContractorInfo
        {
            get => currentContractorInfo;
            set
            {
                currentContractorInfo = value;
                ContractorId = value?.Id;
                ContractorShortcut = value?.Shortcut;
                ContractorName = value?.Name;
                ContractorNip = value?.NIP;
                var contractor = value == null ? null : ContractorRepository.GetContractor(value.Id);
                ContractorStreet = contractor?.Street;
                ContractorStreetNumber = contractor?.HouseNumber;
                ContractorFlatNumber = contractor?.FlatNumber;
                ContractorPostalCode = contractor?.PostalCode;
                ContractorCity = contractor?.City;
                ContractorCountry = contractor?.Country;
                if (value != null)
                    AssignAdditionalDataFromContractor?.Invoke(value);
                var args = new ContractorChangedEventArgs { NewContractorInfo = value };
                ContractorChanged?.Invoke(args);
                ContractorDataChanged?.Invoke(args);
                if (IsReceiverFromContractor)
                    SetReceiver(value);
            }
        }

        public Sage.PL.Common.Wpf.Validation.ErrorInformation.ErrorSeverity MissingContractorSeverity { get; set; }
        public bool IsIncidentalContractor { get; set; }
        public bool IsIncidentalReceiver { get; set; }
        public bool IsReceiverFromContractor { get; set; }
        public int? ContractorId { get; set; }
        public string ContractorShortcut { get; set; }
        public string ContractorName { get; set; }
        public string ContractorStreet { get; set; }
        public string ContractorStreetNumber { get; set; }
        public string ContractorFlatNumber { get; set; }
        public string ContractorNip { get; set; }
        public string ContractorPostalCode { get; set; }
        public string ContractorCity { get; set; }
        public string ContractorCountry { get; set; }
        public int? ReceiverId { get; set; }
        public string ReceiverShortcut { get; set; }
        public string ReceiverAddressName { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverStreet { get; set; }
        public string ReceiverStreetNumber { get; set; }
        public string ReceiverFlatNumber { get; set; }
        public string ReceiverNip { get; set; }
        public string ReceiverPostalCode { get; set; }
        public string ReceiverCity { get; set; }

        public void BlockReceiverEditionPosibility() { }
        public void Initialize(IDocumentBaseViewModel<T> masterViewModel) { }

        private void SetReceiver(Sage.PL.Handel.Interfaces.DTO.DocumentContractorInfoDTO value)
        {
            ReceiverId = value?.Id;
            ReceiverShortcut = value?.Shortcut;
            ReceiverName = value?.Name;
            ReceiverNip = value?.NIP;
            ReceiverChanged?.Invoke(new ReceiverChangedEventArgs { NewReceiverInfo = value, IsReceiverCopiedFromContractor = true });
        }

        /// <summary>Takes the contractor and the receiver of the document.</summary>
        public void LoadData(T dto)
        {
            var document = (Sage.PL.Handel.Interfaces.DTO.Sale.ICommonSaleDocumentDTO)dto;
            var contractor = document.ContractorAddressData;
            var receiver = document.ReceiverAddressData;
            currentContractorInfo = document.CurrentContractorInfo as Sage.PL.Handel.Interfaces.DTO.DocumentContractorInfoDTO;
            ContractorId = document.ContractorId;
            ContractorShortcut = document.ContractorCode;
            ContractorName = contractor.Name;
            ContractorStreet = contractor.Street;
            ContractorStreetNumber = contractor.HouseNumber;
            ContractorFlatNumber = contractor.FlatNumber;
            ContractorNip = contractor.NIP;
            ContractorPostalCode = contractor.PostalCode;
            ContractorCity = contractor.City;
            ContractorCountry = contractor.CountrySymbol;
            ReceiverId = document.ReceiverId;
            ReceiverShortcut = document.ReceiverCode;
            ReceiverAddressName = receiver.AddressName;
            ReceiverName = receiver.Name;
            ReceiverStreet = receiver.Street;
            ReceiverStreetNumber = receiver.HouseNumber;
            ReceiverFlatNumber = receiver.FlatNumber;
            ReceiverNip = receiver.NIP;
            ReceiverPostalCode = receiver.PostalCode;
            ReceiverCity = receiver.City;
        }

        /// <summary>Puts the contractor and the receiver into the document.</summary>
        public void CollectData(T dto)
        {
            var document = (Sage.PL.Handel.Interfaces.DTO.Sale.ICommonSaleDocumentDTO)dto;
            document.CurrentContractorInfo = currentContractorInfo;
            document.ContractorId = ContractorId;
            document.ContractorCode = ContractorShortcut;
            document.ContractorAddressData = new Sage.PL.Handel.Interfaces.DTO.Contractors.ContractorAddressDataDTO
            {
                Name = ContractorName, Street = ContractorStreet, HouseNumber = ContractorStreetNumber, FlatNumber = ContractorFlatNumber,
                NIP = ContractorNip, PostalCode = ContractorPostalCode, City = ContractorCity, CountrySymbol = ContractorCountry
            };
            document.ReceiverId = ReceiverId;
            document.ReceiverCode = ReceiverShortcut;
            document.ReceiverAddressData = new Sage.PL.Handel.Interfaces.DTO.Contractors.ContractorAddressDataDTO
            {
                AddressName = ReceiverAddressName, Name = ReceiverName, Street = ReceiverStreet, HouseNumber = ReceiverStreetNumber,
                FlatNumber = ReceiverFlatNumber, NIP = ReceiverNip, PostalCode = ReceiverPostalCode, City = ReceiverCity
            };
        }
    }
}
