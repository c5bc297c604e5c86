// Stand-in for the contact manager's business layer (Contacts.BusinessLayer.*): contacts, activities, offers and their DTOs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Contacts.BusinessLayer.Common;
using Contacts.BusinessLayer.Entities;

namespace Contacts.BusinessLayer.Common
{
    public enum Status
    {
        Planned,
        Finished
    }

    public enum ObjectState
    {
        Unchanged,
        CreatedForSaving,
        Modified,
        Deleted
    }
}

namespace Contacts.BusinessLayer.Model
{
    public enum ConnectionType
    {
        Unknown,
        PhoneNumber,
        Email,
        Www,
        Fax
    }

    public class Connection
    {
        public ConnectionType ConnectionType { get; set; }
        public bool IsDefault { get; set; }
        public string Content { get; set; }
        public string Comment { get; set; }
    }

    public class Address
    {
        public string Street { get; set; }
        public string Town { get; set; }
        public string Country { get; set; }
    }

    public class ContactAttachment
    {
        public int Id { get; set; }
        public string FileName { get; set; }
        public string Description { get; set; }
        public string TemporaryFilePath { get; set; }
        public ObjectState State { get; set; }
    }

    public class Contact
    {
        public int Id { get; set; }
        public int ContactId { get => Id; set => Id = value; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Position { get; set; }
        public int? ContractorId { get; set; }
        public int OwnerId { get; set; }
        public bool IsActive { get; set; }
        public bool IsContactDirty { get; set; }
        public Address Address { get; set; }
        public ObservableCollection<Connection> Connections { get; set; }
        public ObservableCollection<ContactAttachment> Attachments { get; set; }
        public ObservableCollection<SchedulerActivity> SchedulerActivities { get; set; }
        public string Notes { get; set; }
    }

    public class SchedulerUser
    {
        public int Id { get; set; }
        public string UserName { get; set; }
    }

    public class ActivityType
    {
        public string Color { get; set; }
        public string Value { get; set; }
    }

    public class SchedulerActivity
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool AllDay { get; set; }
        public string Subject { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        public Status Status { get; set; }
        public string Result { get; set; }
        public int Label { get; set; }
        public string ReminderInfo { get; set; } = string.Empty;
        public string RecurrenceInfo { get; set; } = string.Empty;
        public int? RecurrencePatternId { get; set; }
        public int? SchedulerUserId { get; set; }
        public string SchedulerUser { get; set; }
        public string SchedulerUserIds { get; set; }
        public List<object> ContactsCustomField { get; set; }
        public List<object> ContractorsCustomField { get; set; }
        public List<object> SchedulerUsersCustomField { get; set; }
        public List<Contact> Contacts { get; set; }
        public List<SchedulerActivityContractor> SchedulerAppointmentContractors { get; set; }
        public List<SchedulerActivityAttachment> Attachments { get; set; } = new List<SchedulerActivityAttachment>();
    }

    public class OfferAttachment
    {
        public int Id { get; set; }
        public string FileName { get; set; }
        public string Description { get; set; }
    }

    public class OfferArticle
    {
        public int Id { get; set; }
        public int OfferId { get; set; }
        public int ArticleId { get; set; }
        public string ArticleName { get; set; }
        public string ArticleCode { get; set; }
        public string UnitOfMeasurement { get; set; }
        public int VatRateId { get; set; }
        public decimal VatRatePercent { get; set; }
        public bool IsCustomDiscount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal StartPrice { get; set; }
        public decimal PriceListPrice { get; set; }
        public decimal PriceListPriceInCurrency { get; set; }
        public decimal Price { get; set; }
        public string NonCatalogArticleName { get; set; }
        public decimal Quantity { get; set; }
        public decimal ValueAfterDiscount { get; set; }
        public decimal ValueBeforDiscount { get; set; }
        public bool IsFromCatalog { get; set; }
        public string PriceType { get; set; }
        public decimal ValueNet { get; set; }
        public decimal ValueGross { get; set; }
        public decimal ValueVAT { get; set; }
        public int OrdinalNumber { get; set; }
        public DateTime? PlannedCompletionDate { get; set; }
    }

    public class Offer
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public int? ContractorId { get; set; }
        public int? ContactId { get; set; }
        public int? StatusId { get; set; }
        public List<OfferArticle> Articles { get; set; } = new List<OfferArticle>();
    }

    public class OfferStatus
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsInitial { get; set; }
    }

    public class OrderSeries
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class OrderType
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<OrderSeries> Series { get; set; } = new List<OrderSeries>();
    }
}

namespace Contacts.BusinessLayer.Entities
{
    public class SchedulerActivityAttachment
    {
        public int Id { get; set; }
        public string TemporaryFilePath { get; set; }
        public ObjectState State { get; set; }
    }

    public class SchedulerActivityContractor
    {
        public int ContractorId { get; set; }
    }

    public class SchedulerSettings
    {
        public int UserId { get; set; }
        public string Settings { get; set; }
    }

    public class DxSchedulerSettings
    {
        public DevExpress.XtraScheduler.SchedulerViewType SchedulerViewType { get; set; }
        public DevExpress.XtraScheduler.SchedulerGroupType SchedulerGroupType { get; set; }
    }
}

namespace Contacts.BusinessLayer.DTOs
{
    public class ContactDTO
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int? ContractorId { get; set; }
    }

    public class ContractorDTO
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public class ArticleDTO
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public int VatRateId { get; set; }
        public decimal VatRatePercent { get; set; }
        public bool CanEditPrice { get; set; }
        public List<string> UnitsOfMeasurement { get; set; } = new List<string>();
    }

    public class PriceTypeDTO
    {
        public string Symbol { get; set; }
    }

    public class ShowOrderDTO
    {
        public int OrderId { get; set; }
        public string Number { get; set; }
        public DateTime Date { get; set; }
    }
}

namespace Contacts.BusinessLayer.DTOs.NewOffer
{
    public interface IOfferDocumentDTO
    {
        int? Id { get; }
        string Description { get; set; }
        List<OfferDocumentPositionDTO> Positions { get; set; }
        /// <summary>The incidental contractor's and receiver's data (name and address) from the dialog.</summary>
        object IncidentalContractor { get; set; }
        object IncidentalReceiver { get; set; }
    }

    public class OfferDocumentPositionDTO
    {
        public int? ArticleId { get; set; }
        public string ArticleName { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal DiscountPercent { get; set; }
    }
}
