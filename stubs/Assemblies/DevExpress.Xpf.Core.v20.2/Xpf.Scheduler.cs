// Stand-in for DevExpress's WPF scheduler (DevExpress.Xpf.Scheduler.*): the control, its storage and mappings, and its event arguments.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Xpf.Bars;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduler
{
    public class AppointmentMapping
    {
        public string AppointmentId { get; set; }
        public string Type { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public string AllDay { get; set; }
        public string Subject { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        public string Label { get; set; }
        public string ReminderInfo { get; set; }
        public string RecurrenceInfo { get; set; }
        public string ResourceId { get; set; }
    }

    public class SchedulerCustomFieldMapping
    {
        public string Name { get; set; }
        public string Member { get; set; }
    }

    public class ResourceMapping
    {
        public string Id { get; set; }
        public string Caption { get; set; }
    }

    public class AppointmentLabelCollection : List<KeyValuePair<Color, string>>
    {
        public void Add(Color color, string displayName) => Add(new KeyValuePair<Color, string>(color, displayName));
    }

    public class AppointmentStorage : AppointmentDataStorage
    {
        public bool ResourceSharing { get; set; }
        public AppointmentMapping Mappings { get; set; }
        public List<SchedulerCustomFieldMapping> CustomFieldMappings { get; } = new List<SchedulerCustomFieldMapping>();
        public AppointmentLabelCollection Labels { get; } = new AppointmentLabelCollection();
        public List<Appointment> Items { get; } = new List<Appointment>();
        public Appointment CreateAppointment(AppointmentType type) => new AppointmentInstance(type);
    }

    public class ResourceStorage : FrameworkContentElement
    {
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(object), typeof(ResourceStorage));

        public object DataSource { get => GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public ResourceMapping Mappings { get; set; }
    }

    public class SchedulerStorage : SchedulerDataStorage
    {
        public string Name { get; set; }
        public AppointmentStorage AppointmentStorage { get; set; } = new AppointmentStorage();
        public override AppointmentDataStorage Appointments => AppointmentStorage;
        public ResourceStorage ResourceStorage { get; set; }
    }

    public class WorkTimeInterval
    {
        public TimeSpan Start { get; set; }
    }

    public class DayView
    {
        public TimeSpan TopRowTime { get; set; }
        public WorkTimeInterval WorkTime { get; } = new WorkTimeInterval { Start = TimeSpan.FromHours(8) };
    }

    public class AppointmentViewInfoOptions
    {
        public bool ShowBell { get; set; }
    }

    public class AppointmentViewInfo
    {
        public AppointmentViewInfoOptions Options { get; } = new AppointmentViewInfoOptions();
        public Appointment Appointment { get; set; }
        public string Location { get; set; }
        public object CustomViewInfo { get; set; }
    }

    public class AppointmentViewInfoCustomizingEventArgs : EventArgs
    {
        public AppointmentViewInfo ViewInfo { get; set; }
    }

    public delegate void AppointmentViewInfoCustomizingEventHandler(object sender, AppointmentViewInfoCustomizingEventArgs e);

    public class EditAppointmentFormEventArgs : EventArgs
    {
        public Appointment Appointment { get; set; }
        public bool Cancel { get; set; }
    }

    public delegate void EditAppointmentFormEventHandler(object sender, EditAppointmentFormEventArgs e);

    public class DeleteRecurrentAppointmentFormEventArgs : EventArgs
    {
        public List<Appointment> Appointments { get; } = new List<Appointment>();
        public bool Cancel { get; set; }
    }

    public delegate void DeleteRecurrentAppointmentFormEventHandler(object sender, DeleteRecurrentAppointmentFormEventArgs e);

    public class AppointmentDragEventArgs : EventArgs
    {
        public Appointment EditedAppointment { get; set; }
        public bool Allow { get; set; }
    }

    public delegate void AppointmentDragEventHandler(object sender, AppointmentDragEventArgs e);

    public class AppointmentResizeEventArgs : EventArgs
    {
        public Appointment EditedAppointment { get; set; }
        public bool Allow { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void AppointmentResizeEventHandler(object sender, AppointmentResizeEventArgs e);

    public class InplaceEditorEventArgs : EventArgs
    {
        public Appointment Appointment { get; set; }
        public object InplaceEditor { get; set; }
    }

    public delegate void InplaceEditorEventHandler(object sender, InplaceEditorEventArgs e);

    public class SchedulerMenuEventArgs : EventArgs
    {
        public PopupMenu Menu { get; set; }
    }

    public delegate void SchedulerMenuEventHandler(object sender, SchedulerMenuEventArgs e);

    public class AppointmentFormController
    {
        public AppointmentFormController(SchedulerControl control, Appointment appointment)
        {
            Control = control;
            Appointment = appointment;
        }

        public SchedulerControl Control { get; }
        public Appointment Appointment { get; }
    }

    public class RecurrenceFormEventArgs : EventArgs
    {
        public object ParentForm { get; set; }
        public AppointmentFormController Controller { get; set; }
    }

    public delegate void RecurrenceFormEventHandler(object sender, RecurrenceFormEventArgs e);

    [ContentProperty(nameof(Storage))]
    public class SchedulerControl : Control
    {
        public SchedulerStorage Storage { get; set; } = new SchedulerStorage();
        public DateTime Start { get; set; }
        public DayView DayView { get; } = new DayView();
        public SchedulerViewType ActiveViewType { get; set; }
        public SchedulerGroupType GroupType { get; set; }
        public List<Appointment> SelectedAppointments { get; } = new List<Appointment>();
        public TimeInterval SelectedInterval { get; set; } = new TimeInterval(DateTime.Today, DateTime.Today.AddDays(1));
        /// <summary>
        /// Only EditAppointmentFormShowing is ever raised in this stub, and only through
        /// ShowEditAppointmentForm, whereas the DevExpress scheduler raises these events on user
        /// actions such as dragging, resizing or opening menus.
        /// </summary>
        public event RemindersFormEventHandler RemindersFormShowing;
        public event AppointmentViewInfoCustomizingEventHandler AppointmentViewInfoCustomizing;
        public event SchedulerMenuEventHandler PopupMenuShowing;
        public event EditAppointmentFormEventHandler EditAppointmentFormShowing;
        public event DeleteRecurrentAppointmentFormEventHandler DeleteRecurrentAppointmentFormShowing;
        public event AppointmentDragEventHandler AppointmentDrag;
        public event InplaceEditorEventHandler InplaceEditorShowing;
        public event AppointmentResizeEventHandler AppointmentResizing;
        public event RecurrenceFormEventHandler RecurrenceFormShowing;

        /// <summary>Opens the appointment's edit form: raises EditAppointmentFormShowing, which the screens handle.</summary>
        public void ShowEditAppointmentForm(Appointment appointment) =>
            EditAppointmentFormShowing?.Invoke(this, new EditAppointmentFormEventArgs { Appointment = appointment });

        /// <summary>
        /// Always gives null, for any service type, whereas the DevExpress scheduler returns the
        /// services it has registered.
        /// </summary>
        public T GetService<T>() where T : class => null;
    }

    public class SchedulerUICommand
    {
        public ICommand OpenSchedule { get; set; }
        public ICommand SaveSchedule { get; set; }
        public ICommand NewAppointment { get; set; }
        public ICommand SwitchToDayView { get; set; }
        public ICommand SwitchToWorkWeekView { get; set; }
        public ICommand SwitchToWeekView { get; set; }
        public ICommand SwitchToFullWeekView { get; set; }
        public ICommand SwitchToMonthView { get; set; }
        public ICommand SwitchToGroupByNone { get; set; }
        public ICommand SwitchToGroupByDate { get; set; }
    }

    public class SchedulerDateNavigatorStyleSettings : DependencyObject
    {
        public static readonly DependencyProperty SchedulerControlProperty =
            DependencyProperty.Register("SchedulerControl", typeof(SchedulerControl), typeof(SchedulerDateNavigatorStyleSettings));

        public SchedulerControl SchedulerControl { get => (SchedulerControl)GetValue(SchedulerControlProperty); set => SetValue(SchedulerControlProperty, value); }
    }
}

namespace DevExpress.Xpf.Scheduler.Native
{
}

namespace DevExpress.Xpf.Scheduler.UI
{
    public class RemindersFormViewModel
    {
        /// <summary>
        /// The control is ignored and an empty view model comes back, while DevExpress builds the
        /// model from that scheduler's reminders.
        /// </summary>
        public static RemindersFormViewModel Create(SchedulerControl control) => new RemindersFormViewModel();

        public object Title => "Przypomnienia";

        public ObservableCollection<object> ReminderAlerts { get; } = new ObservableCollection<object>();

        public void InsertRemindersItems(IEnumerable<object> alertNotifications) => AddReminderAlert(alertNotifications);

        public void AddReminderAlert(IEnumerable<object> alertNotifications)
        {
            foreach (var alert in alertNotifications)
                ReminderAlerts.Add(alert);
        }

        public void Close(object sender, CancelEventArgs e)
        {
        }
    }
}
