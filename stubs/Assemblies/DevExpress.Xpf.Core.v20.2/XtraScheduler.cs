// Stand-in for DevExpress's scheduler core (DevExpress.XtraScheduler.*): appointments, their custom fields, resources, intervals and the XML helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors.Settings")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid.LookUp")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/bars", "DevExpress.Xpf.Bars")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/richedit", "DevExpress.Xpf.RichEdit")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/office", "DevExpress.Xpf.Office.UI")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/scheduler", "DevExpress.Xpf.Scheduler")]

namespace DevExpress.XtraScheduler
{
    public enum AppointmentType
    {
        Normal,
        Pattern,
        Occurrence,
        ChangedOccurrence,
        DeletedOccurrence
    }

    public enum SchedulerViewType
    {
        Day,
        Week,
        Month,
        Timeline,
        WorkWeek,
        FullWeek
    }

    public enum SchedulerGroupType
    {
        None,
        Date,
        Resource
    }

    public class CustomFieldCollection
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string name]
        {
            get => values.TryGetValue(name, out var value) ? value : null;
            set => values[name] = value;
        }
    }

    public class ResourceIdCollection : List<object>
    {
    }

    public static class ResourceEmpty
    {
        public static readonly object Id = "ResourceEmpty";
    }

    public enum RecurrenceType
    {
        Daily,
        Weekly,
        Monthly,
        Yearly,
        Minutely,
        Hourly
    }

    public enum RecurrenceRange
    {
        NoEndDate,
        OccurrenceCount,
        EndByDate
    }

    /// <summary>The recurrence pattern that the appointment form sets.</summary>
    public class RecurrenceInfo
    {
        public object Id { get; set; } = Guid.NewGuid();
        public RecurrenceType Type { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public RecurrenceRange Range { get; set; }
        public int Periodicity { get; set; } = 1;
        public int OccurrenceCount { get; set; }
        public DayOfWeek[] WeekDays { get; set; } = new DayOfWeek[0];
    }

    /// <summary>A reminder that the appointment form sets: it alerts this long before the start.</summary>
    public class Reminder
    {
        public TimeSpan TimeBeforeStart { get; set; }
    }

    public class Appointment
    {
        private readonly List<Appointment> exceptions = new List<Appointment>();

        public Appointment(AppointmentType type)
        {
            Type = type;
            ResourceIds = new ResourceIdCollection { ResourceEmpty.Id };
        }

        public object Id { get; set; }
        public AppointmentType Type { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public TimeSpan Duration { get => End - Start; set => End = Start + value; }
        public bool AllDay { get; set; }
        public string Subject { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        public object LabelKey { get; set; } = 0;
        public CustomFieldCollection CustomFields { get; } = new CustomFieldCollection();
        public ResourceIdCollection ResourceIds { get; }
        public object ResourceId => ResourceIds.FirstOrDefault();
        public Appointment RecurrencePattern { get; set; }
        public RecurrenceInfo RecurrenceInfo { get; set; }
        public List<Reminder> Reminders { get; } = new List<Reminder>();
        public int RecurrenceIndex { get; set; }
        public bool IsOccurrence => Type == AppointmentType.Occurrence || Type == AppointmentType.ChangedOccurrence;
        public bool IsException => Type == AppointmentType.ChangedOccurrence || Type == AppointmentType.DeletedOccurrence;
        public bool IsRecurring => Type != AppointmentType.Normal;
        public bool IsBase => Type == AppointmentType.Normal || Type == AppointmentType.Pattern;
        /// <summary>
        /// Nothing in this stub ever adds to the exceptions list, so HasExceptions stays false and
        /// GetExceptions gives an empty list, whereas in DevExpress a recurrence pattern reports
        /// its changed and deleted occurrences.
        /// </summary>
        public bool HasExceptions => exceptions.Count > 0;
        public List<Appointment> GetExceptions() => exceptions;
        public event EventHandler Deleted;
        /// <summary>
        /// Delete here only raises this stub's Deleted event and removes the appointment from no
        /// storage, whereas DevExpress's Appointment.Delete removes it from the scheduler storage.
        /// </summary>
        public void Delete() => Deleted?.Invoke(this, EventArgs.Empty);
    }

    public class AppointmentInstance : Appointment
    {
        public AppointmentInstance(AppointmentType type) : base(type)
        {
        }
    }

    public class TimeInterval
    {
        public TimeInterval(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; }
        public DateTime End { get; }
        public bool Contains(TimeInterval interval) => Start <= interval.Start && interval.End <= End;
        public bool IntersectsWith(TimeInterval interval) => Start <= interval.End && interval.Start <= End;
        public TimeInterval Intersect(TimeInterval interval) =>
            new TimeInterval(Start > interval.Start ? Start : interval.Start, End < interval.End ? End : interval.End);
        public TimeInterval Merge(TimeInterval interval) =>
            new TimeInterval(Start < interval.Start ? Start : interval.Start, End > interval.End ? End : interval.End);
    }

    public class PersistentObjectsEventArgs : EventArgs
    {
        public PersistentObjectsEventArgs(IList<object> objects)
        {
            Objects = objects;
        }

        public IList<object> Objects { get; }
    }

    public delegate void PersistentObjectsEventHandler(object sender, PersistentObjectsEventArgs e);

    public class PersistentObjectCancelEventArgs : EventArgs
    {
        public PersistentObjectCancelEventArgs(object obj)
        {
            Object = obj;
        }

        public object Object { get; }
        public bool Cancel { get; set; }
    }

    public delegate void PersistentObjectCancelEventHandler(object sender, PersistentObjectCancelEventArgs e);

    public class FetchAppointmentsEventArgs : EventArgs
    {
        public FetchAppointmentsEventArgs(TimeInterval interval)
        {
            Interval = interval;
        }

        public TimeInterval Interval { get; }
    }

    public delegate void FetchAppointmentsEventHandler(object sender, FetchAppointmentsEventArgs e);

    public class RemindersFormEventArgs : EventArgs
    {
        public IList<object> AlertNotifications { get; } = new List<object>();
        public bool AllowResize { get; set; }
        public bool Cancel { get; set; }
    }

    public delegate void RemindersFormEventHandler(object sender, RemindersFormEventArgs e);

    /// <summary>The data storage: its appointments' source, with the insert/change/delete notices.</summary>
    public class SchedulerDataStorage
    {
        /// <summary>
        /// The stub never raises any of these storage events, whereas DevExpress raises them as
        /// appointments are inserted, changed, deleted or fetched.
        /// </summary>
        public event PersistentObjectsEventHandler AppointmentsInserted;
        public event PersistentObjectsEventHandler AppointmentsChanged;
        public event PersistentObjectsEventHandler AppointmentsDeleted;
        public event PersistentObjectCancelEventHandler AppointmentDeleting;
        public event PersistentObjectCancelEventHandler AppointmentChanging;
        public event FetchAppointmentsEventHandler FetchAppointments;

        public virtual AppointmentDataStorage Appointments { get; } = new AppointmentDataStorage();
        public bool EnableReminders { get; set; } = true;

        /// <summary>
        /// Empty in this stub, unlike DevExpress, where RefreshData reloads the storage's data from
        /// its data source.
        /// </summary>
        public void RefreshData()
        {
        }
    }

    public class AppointmentDataStorage
    {
        public object DataSource { get; set; }
    }
}

namespace DevExpress.XtraScheduler.Internal.Implementations
{
}

namespace DevExpress.XtraScheduler.Services
{
    public interface ISchedulerStateService
    {
        bool IsDataRefreshAllowed { get; }
    }
}

namespace DevExpress.XtraScheduler.Xml
{
    /// <summary>The resource ids as the storage keeps them: &lt;ResourceIds&gt;&lt;ResourceId Type="..." Value="..." /&gt;&lt;/ResourceIds&gt;.</summary>
    public class AppointmentResourceIdCollectionXmlPersistenceHelper
    {
        private readonly ResourceIdCollection ids;

        public AppointmentResourceIdCollectionXmlPersistenceHelper(ResourceIdCollection ids)
        {
            this.ids = ids;
        }

        public string ToXml() =>
            new XElement("ResourceIds", ids.Select(id => new XElement("ResourceId",
                new XAttribute("Type", id.GetType().FullName), new XAttribute("Value", id)))).ToString(SaveOptions.DisableFormatting);

        public object FromXml(string xml)
        {
            ids.Clear();
            foreach (var element in XElement.Parse(xml).Elements("ResourceId"))
            {
                var value = (string)element.Attribute("Value");
                ids.Add((string)element.Attribute("Type") == typeof(int).FullName ? (object)int.Parse(value) : value);
            }
            return ids;
        }
    }

    /// <summary>The appointment's reminders: &lt;Reminders&gt;&lt;Reminder TimeBeforeStart="..." /&gt;&lt;/Reminders&gt;, empty when it has none.</summary>
    public class ReminderCollectionXmlPersistenceHelper
    {
        private readonly Appointment appointment;

        private ReminderCollectionXmlPersistenceHelper(Appointment appointment)
        {
            this.appointment = appointment;
        }

        public static ReminderCollectionXmlPersistenceHelper CreateSaveInstance(Appointment appointment) => new ReminderCollectionXmlPersistenceHelper(appointment);

        public string ToXml() => appointment.Reminders.Count == 0 ? string.Empty :
            new XElement("Reminders", appointment.Reminders.Select(r => new XElement("Reminder",
                new XAttribute("TimeBeforeStart", r.TimeBeforeStart)))).ToString(SaveOptions.DisableFormatting);
    }

    /// <summary>The appointment's recurrence pattern: &lt;RecurrenceInfo Id="..." Type="..." Start="..." ... /&gt;.</summary>
    public class RecurrenceInfoXmlPersistenceHelper
    {
        private readonly Appointment appointment;

        public RecurrenceInfoXmlPersistenceHelper(Appointment appointment)
        {
            this.appointment = appointment;
        }

        public string ToXml()
        {
            var info = appointment.RecurrenceInfo;
            return new XElement("RecurrenceInfo", new XAttribute("Id", info.Id), new XAttribute("Type", info.Type),
                new XAttribute("Start", info.Start), new XAttribute("End", info.End), new XAttribute("Range", info.Range),
                new XAttribute("Periodicity", info.Periodicity), new XAttribute("OccurrenceCount", info.OccurrenceCount),
                new XAttribute("WeekDays", string.Join(",", info.WeekDays))).ToString(SaveOptions.DisableFormatting);
        }
    }
}
