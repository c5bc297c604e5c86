// Stand-in for the contact manager's contracts (Contacts.Interfaces.*, Contacts.ApplicationLayer.Managers): services, repositories, plugins, events, texts and the XML extensions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Contacts.BusinessLayer.DTOs;
using Contacts.BusinessLayer.Entities;
using Contacts.BusinessLayer.Model;
using Sage.PL.Common.Application;

namespace Contacts.Interfaces.EntityDescriptors
{
    /// <summary>What the calendar's command plugins act on (ICommandPlugin&lt;SchedulerView&gt;).</summary>
    public class SchedulerView
    {
    }
}

namespace Contacts.Interfaces.ApplicationServices
{
    public interface IContactsApplicationService
    {
        List<ContactDTO> GetContactsWithContactor(int contractorId);
        /// <summary>Removes the contacts; returns the ids of those that could not be removed.</summary>
        List<int> RemoveContacts(IEnumerable<int> ids);
        Contact GetById(int id);
        List<ContactDTO> GetContacts();
        List<ContractorDTO> GetContractors();
        string GetAttachmentFilePath(int attachmentId);
    }

    public interface ICalendarApplicationService
    {
        IQueryable<SchedulerActivity> GetSchedulerActivitiesQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext);
        List<SchedulerActivity> GetAllSchedulerActivities();
        SchedulerActivity GetSchedulerActivity(int id);
        List<SchedulerUser> GetSchedulerUsers();
        int SaveSchedulerActivity(SchedulerActivity activity);
        void RemoveSchedulerActivity(int id);
        bool HasAttachments(int activityId);
        List<ActivityType> GetActivityTypes();
        List<SchedulerActivity> GetContactActivities(int contactId);
    }

    public interface IOfferApplicationService
    {
        string GetOfferNumberTemplate();
        Offer GetOfferById(int id);
        int SaveOffer(Offer offer);
        void SaveOfferNumberTemplate(string template);
        List<Offer> GetContactOffers(int contactId);
        List<Offer> GetContractorOffers(int contractorId);
        List<ArticleDTO> GetArticles();
    }

    public interface IOfferStatusService
    {
        List<OfferStatus> GetStatuses();
        void SaveStatuses(List<OfferStatus> statuses);
    }

    /// <summary>The new offer documents (document-style editor, card index and kinds).</summary>
    public interface IOfferDocumentApplicationService
    {
        Contacts.BusinessLayer.DTOs.NewOffer.IOfferDocumentDTO CreateNew(Sage.PL.Handel.Interfaces.DTO.NewDocumentParameters parameters);
        Contacts.BusinessLayer.DTOs.NewOffer.IOfferDocumentDTO GetById(int id);
        int? GetContractorId(int id);
        void Save(Contacts.BusinessLayer.DTOs.NewOffer.IOfferDocumentDTO document);
        List<ArticleDTO> SelectArticles();
        IQueryable<Contacts.BusinessLayer.DTOs.NewOffer.IOfferDocumentDTO> GetCardIndexSource();
        string GetOfferKindName(int offerKindId);
        int SaveOfferKind(int? offerKindId, string name);
    }

    public class OfferReportTemplate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
    }

    /// <summary>The old offers' print templates, designer and printing.</summary>
    public interface IOfferReportService
    {
        List<OfferReportTemplate> GetReportTemplates();
        void EditTemplate(int templateId);
        void NewTemplate();
        void NewTemplateFromFile(string fileName);
        void Print(List<int> offerIds, int templateId);
        void Preview(int offerId, int templateId);
    }

    public interface IOfferArticleQuantityCompletedService
    {
        decimal GetQuantityCompleted(int offerId, int offerArticleId, string unitOfMeasurement, int? articleId);
    }

    public interface IDepartmentService
    {
        bool HasDepartments();
        List<int> GetDepartments(int userId);
    }


    public interface IOrderService
    {
        void ShowOrderFromList(int orderId);
        List<OrderType> GetOrderTypes();
        int CreateOrderFromOffer(Offer offer, List<OfferArticle> articles, int orderTypeId, int seriesId);
        List<ShowOrderDTO> GetOrdersForOffer(int offerId);
        event Action OrdersChanged;
    }
}

namespace Contacts.Interfaces.Repositories
{
    public interface IContactsRepository
    {
        void SaveContact(Contact contact);
    }

    public interface ISchedulerSettingsRepository
    {
        SchedulerSettings GetSchedulerSettings(int userId);
        void SaveSchedulerSettings(SchedulerSettings settings);
    }
}

namespace Contacts.Interfaces.ViewModelsInterfaces
{
    public interface IContactPartialViewModel
    {
        void SetContact(Contact contact);
    }
}

namespace Contacts.Interfaces.Plugins
{
    using System.Windows.Controls;
    using Contacts.Interfaces.ViewModelsInterfaces;

    public interface IContactViewPlugin
    {
        string Header { get; }
        Control View { get; }
        IContactPartialViewModel ViewModel { get; }
    }
}

namespace Contacts.Interfaces.Plugins.Offers
{
    using System.ComponentModel;

    public interface IOfferPartialViewModel : INotifyPropertyChanged
    {
        string HeaderInfo { get; }
        bool IsVisible { get; }
        void SetOffer(Offer offer);
    }

    public interface IOfferViewPlugin
    {
        object View { get; }
        IOfferPartialViewModel ViewModel { get; }
    }

    public delegate DevExpress.Xpf.Grid.GridColumn CreateOfferPositionColumn();
}

namespace Contacts.Interfaces.ViewsInterfaces
{
    using DevExpress.Xpf.Scheduler;
    using DevExpress.XtraScheduler;

    public enum StatusBarControlAlignment
    {
        Left,
        Right
    }

    public interface IStatusBarItemsAdder
    {
        void AddControlToStatusBar(object control, StatusBarControlAlignment alignment);
        void RefreshControl(object control, StatusBarControlAlignment alignment);
    }

    /// <summary>The calendar that every screen shares (named instance "GlobalCalendar").</summary>
    public interface IGlobalCalendar
    {
        SchedulerControl Control { get; set; }
        SchedulerActivity MapAppointmentInstanceToSchedulerActivity(AppointmentInstance appointmentInstance);
    }
}

namespace Contacts.Interfaces.Commands
{
    public class AddFileActivityGeneric
    {
    }
}

namespace Contacts.Interfaces.Consts
{
    using System.Collections.Generic;

    public static class Resourses
    {
        public const string CantOpenFileMessage = "Nie można otworzyć pliku {0}.";
        public const string DeleteActivitiesQuestion = "Czy na pewno chcesz usunąć zaznaczone czynności?";
        public const string DeleteContactFailMessage = "Nie udało się usunąć kontaktu.";
        public const string DeleteContactsFailMessage = "Nie udało się usunąć niektórych kontaktów.";
        public const string DeleteContactHeader = "Usuwanie kontaktu";
        public const string DeleteContactQuestion = "Czy na pewno chcesz usunąć kontakt?";
        public const string DeleteContactsQuestion = "Czy na pewno chcesz usunąć zaznaczone kontakty?";
    }

    public static class Consts
    {
        public static readonly Dictionary<int, string> IconsForArticles = new Dictionary<int, string>();
        public static readonly Dictionary<string, string> IconsForPriceTypes = new Dictionary<string, string>();
    }
}

namespace Contacts.Interfaces.Events
{
    using System.Collections.Generic;

    public class ContactModifiedEvent
    {
        public List<int> Ids { get; set; }
    }

    public class NewContactEvent
    {
    }

    public class ContactRemovedEvent
    {
    }

    public class NewOfferEvent
    {
    }

    public class OfferModifiedEvent
    {
        public int Id { get; set; }
    }

    public class OfferRemovedEvent
    {
    }

    public class NewAppointmentsEvent
    {
        public NewAppointmentsEvent(SchedulerActivity activity)
        {
            Activity = activity;
        }

        public SchedulerActivity Activity { get; }
    }

    public class AppointmentsChangedEvent
    {
        public AppointmentsChangedEvent(SchedulerActivity activity)
        {
            Activity = activity;
        }

        public SchedulerActivity Activity { get; }
    }

    public class AppointmentsRemovedEvent
    {
        public AppointmentsRemovedEvent(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }

    public class AppointmentsStorageRefreshedEvent
    {
        public AppointmentsStorageRefreshedEvent(bool isSingleton)
        {
            IsSingleton = isSingleton;
        }

        public bool IsSingleton { get; }
    }
}

namespace Contacts.Interfaces.Extensions
{
    public static class XmlSerializationExtensions
    {
        public static string XmlSerializeToString<T>(this T value)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static T XmlDeserializeFromString<T>(this string xml)
        {
            using (var reader = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }
}

namespace Contacts.ApplicationLayer.Managers
{
    public interface IContactStateManager
    {
        bool IsSaving { get; set; }
    }

    public class QueryResult
    {
        public string FilterString { get; set; }
        public string Query { get; set; }
        public bool NoOffersFound { get; set; }
    }
}

namespace Contacts.ApplicationLayer.Managers.Interfaces
{
    public interface IOfferDataSourceService
    {
        object GetOfferDocumentReportDataSource(int documentId, object additionalData);
        object GetOfferDocumentReportDataSource();
    }
}

namespace Contacts.ApplicationLayer.Managers
{
    public interface IOfferSearchQueryBuilder
    {
        QueryResult BuildQuery(object searchOffersViewModel);
    }
}
