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

    /// <summary>The contractor and delivery part of a document editor.</summary>
    public class DocumentContractorAndDeliveryDataViewModel<T> : IDocumentContractorAndDeliveryDataViewModel<T>
    {
        public event ContractorChanged ContractorChanged;
        public event ContractorChanged ContractorDataChanged;
        public event ReceiverChanged ReceiverChanged;

        public Action<Sage.PL.Handel.Interfaces.DTO.IDocumentContractorInfoDTO> AssignAdditionalDataFromContractor { get; set; }
        public Sage.PL.Handel.Interfaces.DTO.DocumentContractorInfoDTO CurrentContractorInfo { get; set; }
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
        public void LoadData(T dto) { }
        public void CollectData(T dto) { }
    }
}
