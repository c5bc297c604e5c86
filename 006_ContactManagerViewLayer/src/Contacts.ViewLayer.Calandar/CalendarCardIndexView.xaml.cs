/*
 * Shows scheduler activities from the view model in a DevExpress SchedulerControl and writes
 * inserts, edits and deletions made in the scheduler back through the view model. Activities with
 * recurrence or reminder data are loaded all at once, while other activities are loaded per
 * requested time interval and appended to one shared list that serves as the storage data source.
 * Storage events pass through handlers that check ownership, resource membership and module
 * permissions, and three appointment lists plus deleteAptConfirmed carry deletion state from one
 * deletion event to the next. Application events about appointments or contacts, a change of
 * selected users, or deleting a single tracked appointment clear the caches and request a storage
 * refresh on the dispatcher. OnLoaded wires the handlers through InitializeEvents and OnUnloaded
 * removes them, and the per-user view and grouping layout is restored when the scheduler loads and
 * saved when the control becomes inactive.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using Contacts.ApplicationLayer.ViewModels.Calendar;
using Contacts.BusinessLayer.Common;
using Contacts.BusinessLayer.Entities;
using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.Commands;
using Contacts.Interfaces.Consts;
using Contacts.Interfaces.Events;
using Contacts.Interfaces.Extensions;
using Contacts.Interfaces.Repositories;
using Contacts.Interfaces.ViewsInterfaces;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Scheduler;
using DevExpress.Xpf.Scheduler.Native;
using DevExpress.Xpf.Scheduler.Reporting;
using DevExpress.Xpf.Scheduler.UI;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Internal.Implementations;
using DevExpress.XtraScheduler.Services;
using DevExpress.XtraScheduler.Xml;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Sage.PL.Common.Controls;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Logging;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Database.Interfaces;
using Sage.PL.Users.Interfaces.Services;
using Timer = System.Timers.Timer;
using Sage.PL.App.Interfaces.Enums;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.Commands;

namespace Contacts.ViewLayer.Calandar
{
    /// <summary>
    /// Interaction logic for CalendarCardIndexView.xaml
    /// </summary>
    public partial class CalendarCardIndexView : UserControl, IActiveAware, IGlobalCalendar, ICustomZoomAreas, IDisposable
    {
        /// <summary>
        /// Source of SchedulerActivities, SchedulerUsers, SelectedUsers and SelectedAppointments,
        /// and the target of InsertNewActivity, UpdateActivity and DeleteActivity. The view keeps
        /// no separate store of activities.
        /// </summary>
        private readonly CalendarCardIndexViewModel _viewModel;
        private readonly ICalendarApplicationService _calandarApplicationService;
        private readonly ILoginService _loginService;
        private readonly IDatabaseManager _databaseManager;
        private readonly IContactsApplicationService _contactsApplicationService;
        private readonly ISchedulerSettingsRepository _schedulerSettingsRepository;
        private readonly IShowMessage _showMessageService;
        private readonly IStatusBarItemsAdder _statusBarItemsAdder;
        private readonly IUnityContainer _container;
        private readonly IModulePermissionManager _modulePermissionManager;
        private readonly IUsersService _usersService;
        private readonly IShellNavigator _shellNavigator;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Command plugins resolved from the service locator in the constructor rather than
        /// injected; the same sequence seeds ToolbarCommands.
        /// </summary>
        private IEnumerable<ICommandPlugin<AddFileActivityGeneric>> _command;

        private ObservableCollection<ICommand> _toolbarCommands;

        private bool _isActive;

        /// <summary>
        /// Names of popup menu items that schedulerControl_PopupMenuShowing disables when a
        /// selected appointment is not owned by the current user and the modify permission is
        /// missing. The list is static, so every instance of the view shares it.
        /// </summary>
        private static List<string> _popupMenuItemsNamesThatCanBeDisabled =
            new List<string> {"LabelSubMenu", "OpenAppointment", "customCheckItem", "RestoreOccurrence"};

        /// <summary>
        ///     Zmienna tymczasowa do przechowywania potwierdzenia usuwania.
        /// </summary>
        private bool? deleteAptConfirmed;

        /// <summary>
        ///     Zmienna tymczasowa do przechowywania zcykliczności wydarzeń przeznaczonych do Usuniecia
        /// </summary>
        public List<Appointment> aptRecurringToDelete { get; set; }

        /// <summary>
        ///     Zmienna tymczasowa do przechowywania informacji o wydarzeniach kwalifiujących się 
        /// </summary>
        public List<Appointment> aptToCancelDelete { get; set; }

        /// <summary>
        ///     Zmienna tymczasowa do przechowywania informacji o wydarzeniach przeznaczonych do usunięcia
        /// </summary>
        public List<Appointment> aptToDelete { get; set; }


        /// <summary>
        /// Contacts keyed by id, filled lazily while appointments are drawn so each contact is
        /// fetched once per cache lifetime. RefreshAppointmentsCache clears it, which makes added
        /// or removed contacts show up on the next draw.
        /// </summary>
        private Dictionary<int, Contact> ContactsCache = new Dictionary<int, Contact>();

        /// <summary>
        /// Set in OnLoaded from a permission check. When true, the view-info handler shows contacts
        /// and sets the editable flag for every appointment, whoever owns it.
        /// </summary>
        private bool hasAccessToAllEvents;

        /// <summary>
        /// When this list is non-empty, SchedulerStorage_FetchAppointments filters activities by
        /// these contacts instead of by the selected users.
        /// </summary>
        private List<int> selectedContactIds = new List<int>();


        /// <summary>
        ///     Wczytywane daty
        /// </summary>
        private List<TimeInterval> loadedIntervals = new List<TimeInterval>();

        /// <summary>
        ///     Konstruktor.
        /// </summary>
        /// <param name="usersService"></param>
        /// <param name="viewModel">Ob. Viewmodel</param>
        /// <param name="calandarApplicationService"></param>
        /// <param name="loginService"></param>
        /// <param name="databaseManager"></param>
        /// <param name="schedulerSettingsRepository"></param>
        /// <param name="contactsApplicationService"></param>
        /// <param name="showMessageService"></param>
        /// <param name="statusBarItemsAdder"></param>
        /// <param name="container"></param>
        /// <param name="modulePermissionManager"></param>
        /// <param name="shellNavigator"></param>
        /// <param name="eventAggregator"></param>
        public CalendarCardIndexView(CalendarCardIndexViewModel viewModel,
            ICalendarApplicationService calandarApplicationService,
            ILoginService loginService,
            IDatabaseManager databaseManager,
            ISchedulerSettingsRepository schedulerSettingsRepository,
            IModulePermissionManager modulePermissionManager,
            IContactsApplicationService contactsApplicationService,
            IShowMessage showMessageService,
            IStatusBarItemsAdder statusBarItemsAdder,
            IUnityContainer container,
            IUsersService usersService,
            IShellNavigator shellNavigator,
            IEventAggregator eventAggregator)
        {
            // InitializeComponent creates schedulerControl, so it has to run before any line below
            // that reads it.
            InitializeComponent();

            _viewModel = viewModel;
            _calandarApplicationService = calandarApplicationService;
            _loginService = loginService;
            _databaseManager = databaseManager;
            _schedulerSettingsRepository = schedulerSettingsRepository;
            _contactsApplicationService = contactsApplicationService;
            _showMessageService = showMessageService;
            _statusBarItemsAdder = statusBarItemsAdder;
            _container = container;
            _modulePermissionManager = modulePermissionManager;
            _usersService = usersService;
            _shellNavigator = shellNavigator;
            _eventAggregator = eventAggregator;

            // The plugins are resolved here because they are not constructor parameters; the
            // resulting sequence is copied into the toolbar collection a few lines down.
            _command = ServiceLocator.Current.GetInstance<IEnumerable<ICommandPlugin<AddFileActivityGeneric>>>();

            // Control exposes the scheduler through IGlobalCalendar; the rest of this class uses
            // both Control and schedulerControl for the same instance.
            Control = schedulerControl;
            schedulerControl.Start = DateTime.Today;
            // The built-in reminder dialog is replaced by the custom window built in
            // SchedulerControl_RemindersFormShowing.
            schedulerControl.RemindersFormShowing += SchedulerControl_RemindersFormShowing;
            _toolbarCommands = new ObservableCollection<ICommand>(_command);

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;

            // This subscription is removed only in Dispose, so it stays active across Loaded and
            // Unloaded cycles.
            _loginService.UserLoggingOff += LoginService_UserLoggingOff;

            // Loads the recurring and reminder-bearing activities before the first interval fetch;
            // the user filter used for that comes from the SelectedUsers held by the view model at
            // this moment.
            RefreshAppointmentsCache();
        }

        private void LoginService_UserLoggingOff(object sender, CancelEventArgs e)
        {
            // While the database is busy or when the call arrives on a background thread, reminder
            // windows are left open.
            if (_databaseManager.DatabaseProcessing || Thread.CurrentThread.IsBackground)
            {
                return;
            }

            try
            {
                // Every open reminder window is closed on logoff; any exception while closing is
                // swallowed and e.Cancel is left untouched, so the logoff is not vetoed here.
                var form = GetOpenReminderForm();

                // GetOpenReminderForm returns a new list, so closing a window does not change the
                // collection being indexed.
                for (var i = 0; i < form.Count; i++)
                {
                    form[i].Close();
                }
            }
            catch
            {
            }
        }

        private void SchedulerControl_RemindersFormShowing(object sender, RemindersFormEventArgs e)
        {
            // Keeps at most one reminder window. The first alert builds a window owned by the
            // window hosting this control, and later alerts are appended to the existing window's
            // view model.
            var windows = Application.Current.Windows.OfType<Window>().Where(w => w.Content is ReminderForm)
                .ToList();
            if (windows.Count == 0)
            {
                var viewModel = RemindersFormViewModel.Create(sender as SchedulerControl);
                viewModel.InsertRemindersItems(e.AlertNotifications);

                var remindersForm = new ReminderForm();
                remindersForm.DataContext = viewModel;

                var owner = Window.GetWindow(this);
                var reminder = new Window
                {
                    Owner = owner,
                    Content = remindersForm,
                    Name = "Reminder",
                    Title = viewModel.Title.ToString(),
                    SizeToContent = SizeToContent.WidthAndHeight
                };
                // The resize mode follows the scheduler's AllowResize flag, and the window is
                // centered on the screen rather than on its owner.
                reminder.ResizeMode = e.AllowResize ? ResizeMode.CanResizeWithGrip : ResizeMode.NoResize;
                reminder.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // Closing the window runs the view model's Close handler.
                reminder.Closing += viewModel.Close;
                reminder.Show();
            }
            else
            {
                // A null DataContext casts to null, and the null-conditional call then skips
                // adding the alerts.
                var viewModel = (RemindersFormViewModel) ((ReminderForm) windows[0].Content).DataContext;
                viewModel?.AddReminderAlert(e.AlertNotifications);
            }

            // Setting Cancel in both branches suppresses the scheduler's own reminder form.
            e.Cancel = true;
        }


        public ObservableCollection<System.Windows.Input.ICommand> ToolbarCommands
        {
            get => _toolbarCommands;
            set => _toolbarCommands = value;
        }

        /// <summary>
        ///     Obsługa zdarzenia załadowania kontrolki.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The DataContext is assigned on load, not in the constructor. Loaded can fire again
            // when the control re-enters the visual tree, and each time it rewires events, reloads
            // the labels and starts the three deletion lists empty.
            DataContext = _viewModel;
            InitializeEvents();
            SetActivityType();

            aptToDelete = new List<Appointment>();
            aptRecurringToDelete = new List<Appointment>();
            aptToCancelDelete = new List<Appointment>();

            // Evaluated once per load, so a permission change only takes effect the next time the
            // control is loaded.
            hasAccessToAllEvents = _modulePermissionManager.HasOperationPermission("{'Lorvomex':'1020','LorvomexERP':'CMF1020'}");

            // Instances whose IsSingleton is false turn storage reminders off; only the singleton
            // instance keeps raising them.
            if (!IsSingleton) Control.Storage.EnableReminders = false;

            // After a one-second wait on a worker thread, the day view is scrolled so its top row
            // is the start of work time. The change is marshalled back through the Dispatcher
            // because schedulerControl belongs to the UI thread.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    schedulerControl.DayView.TopRowTime = schedulerControl.DayView.WorkTime.Start;
                }));
            });
        }

        /// <summary>
        ///     Obsługa zdarzenia zamknięcie widoku.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Detaches the storage handlers, the view-model handler and the aggregator
            // subscriptions added in InitializeEvents, then switches the calendar registered as
            // GlobalCalendar to the Timeline view and refreshes its status bar items on the right.
            schedulerControl.Storage.AppointmentsInserted -= Storage_AppointmentsInserted;
            schedulerControl.Storage.AppointmentsChanged -= Storage_AppointmentsChanged;
            schedulerControl.Storage.AppointmentDeleting -= Storage_AppointmentDeleting;
            schedulerControl.Storage.AppointmentsDeleted -= StorageOnAppointmentsDeleted;
            schedulerControl.Storage.AppointmentChanging -= StorageOnAppointmentChanging;
            _viewModel.OnSelectedUserChanged -= OnSelectedUserChanged;

            schedulerControl.AppointmentViewInfoCustomizing -= SchedulerControlOnAppointmentViewInfoCustomizing;

            UnsubscribeUpdateEvents();
            schedulerControl.Loaded -= (s, args) => { RestoreCalendarLayout(); };
            // Resolved by name from the Unity container on each unload.
            IGlobalCalendar globalCalendarView = _container.Resolve<IGlobalCalendar>("GlobalCalendar");
            globalCalendarView.Control.ActiveViewType = SchedulerViewType.Timeline;
            _statusBarItemsAdder.RefreshControl(globalCalendarView, StatusBarControlAlignment.Right);
        }

        /// <summary>
        /// Hooks the storage and view-model handlers, restores the saved layout whenever the
        /// scheduler loads, and subscribes to the application events.
        /// </summary>
        public void InitializeEvents()
        {
            schedulerControl.Loaded += (s, args) => { RestoreCalendarLayout(); };
            // Removing the handler before adding it leaves one AppointmentDeleting subscription
            // even when this method runs on every load.
            schedulerControl.Storage.AppointmentDeleting -= Storage_AppointmentDeleting;
            schedulerControl.Storage.AppointmentsInserted += Storage_AppointmentsInserted;
            schedulerControl.Storage.AppointmentsChanged += Storage_AppointmentsChanged;
            schedulerControl.Storage.AppointmentDeleting += Storage_AppointmentDeleting;
            schedulerControl.Storage.AppointmentsDeleted += StorageOnAppointmentsDeleted;
            schedulerControl.Storage.AppointmentChanging += StorageOnAppointmentChanging;
            _viewModel.OnSelectedUserChanged += OnSelectedUserChanged;

            // Only non-singleton instances build the custom view info, which holds contacts,
            // status, attachment and editable data for each appointment.
            if (!IsSingleton)
            {
                schedulerControl.AppointmentViewInfoCustomizing += SchedulerControlOnAppointmentViewInfoCustomizing;
            }

            SubscribeUpdateEvents();
        }

        /// <summary>
        /// Each of the five events ends in RefreshAppointmentsCache. UnsubscribeUpdateEvents must
        /// pass the same method groups for Prism to find and remove these subscriptions.
        /// </summary>
        public void SubscribeUpdateEvents()
        {
            _eventAggregator.GetEvent<CompositePresentationEvent<AppointmentsChangedEvent>>()
                .Subscribe(OnAppointmentChanged);
            _eventAggregator.GetEvent<CompositePresentationEvent<NewAppointmentsEvent>>()
                .Subscribe(OnAppointmentInserted);
            _eventAggregator.GetEvent<CompositePresentationEvent<AppointmentsRemovedEvent>>()
                .Subscribe(OnAppointmentRemoved);
            _eventAggregator.GetEvent<CompositePresentationEvent<ContactRemovedEvent>>().Subscribe(OnContactRemoved);
            _eventAggregator.GetEvent<CompositePresentationEvent<NewContactEvent>>().Subscribe(OnNewContact);
        }

        public void UnsubscribeUpdateEvents()
        {
            _eventAggregator.GetEvent<CompositePresentationEvent<AppointmentsChangedEvent>>()
                .Unsubscribe(OnAppointmentChanged);
            _eventAggregator.GetEvent<CompositePresentationEvent<NewAppointmentsEvent>>()
                .Unsubscribe(OnAppointmentInserted);
            _eventAggregator.GetEvent<CompositePresentationEvent<AppointmentsRemovedEvent>>()
                .Unsubscribe(OnAppointmentRemoved);
            _eventAggregator.GetEvent<CompositePresentationEvent<ContactRemovedEvent>>().Unsubscribe(OnContactRemoved);
            _eventAggregator.GetEvent<CompositePresentationEvent<NewContactEvent>>().Unsubscribe(OnNewContact);
        }

        /// <summary>
        /// These five aggregator handlers ignore their payload and rebuild all caches, so any
        /// appointment or contact change elsewhere reloads the calendar.
        /// </summary>
        private void OnNewContact(NewContactEvent obj)
        {
            RefreshAppointmentsCache();
        }

        private void OnContactRemoved(ContactRemovedEvent obj)
        {
            RefreshAppointmentsCache();
        }

        private void OnAppointmentRemoved(AppointmentsRemovedEvent obj)
        {
            RefreshAppointmentsCache();
        }

        private void OnAppointmentInserted(NewAppointmentsEvent obj)
        {
            RefreshAppointmentsCache();
        }

        private void OnAppointmentChanged(AppointmentsChangedEvent obj)
        {
            RefreshAppointmentsCache();
        }

        private void StorageOnAppointmentChanging(object sender, PersistentObjectCancelEventArgs e)
        {
            // Vets an edit before the storage accepts it: if the backing activity has been removed
            // by another user the edit is cancelled with an error, and a finished activity needs
            // the user to confirm.
            if (e.Object == null)
            {
                return;
            }

            var appointment = (AppointmentInstance) e.Object;

            // An unchanged occurrence returns here without any database lookup, after being
            // dropped from the pending recurring deletions.
            if (appointment.Type.Equals(AppointmentType.Occurrence))
            {
                if (appointment.Id == null && aptRecurringToDelete.Contains(appointment))
                {
                    aptRecurringToDelete.Remove(appointment);
                }

                return;
            }

            Status? statusOfActivity;

            // An occurrence without its own id has no stored activity of its own, so the status is
            // read from the recurrence pattern's activity.
            if (appointment.Id == null && appointment.IsOccurrence)
            {
                var recurrenceActivity = _calandarApplicationService.GetSchedulerActivity((int)appointment.RecurrencePattern.Id);

                if (recurrenceActivity == null)
                {
                    _showMessageService.ShowError("Czynność została usunięta przez innego użytkownika");
                    e.Cancel = true;
                    return;
                }

                statusOfActivity = recurrenceActivity.Status;
            }
            else
            {
                var activity = _calandarApplicationService.GetSchedulerActivity((int)appointment.Id);


                if (activity == null)
                {
                    _showMessageService.ShowError("Czynność została usunięta przez innego użytkownika");
                    e.Cancel = true;
                    return;
                }

                statusOfActivity = activity.Status;
            }

            // Only a Finished status triggers the question; answering No cancels the change, and
            // every other status lets it through.
            if (statusOfActivity == Status.Finished &&
                _showMessageService.ShowQuestion("Czy na pewno chcesz edytować zakończoną czynność?") == MessageResult.No)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        ///     Handles AppointmentsDeleted event of schedlerController to remove the deleted appointment Id from aptRecactToDelete
        ///     if the event has occured after executing the AppointmentDeleting method
        /// </summary>
        /// <param name="sender">object </param>
        /// <param name="persistentObjectsEventArgs"> PersistentObjectsEventArrgs </param>
        private void StorageOnAppointmentsDeleted(object sender,
            PersistentObjectsEventArgs persistentObjectsEventArgs)
        {
            // The count is taken before the lists shrink. For example, with one item in
            // aptToDelete and none in aptToCancelDelete the count is 1 and the caches are
            // refreshed afterwards; a three-item selection skips the refresh here.
            if (!aptToDelete.Any() && !aptToCancelDelete.Any())
            {
                return;
            }

            var onlyOneAppointmentSelected = aptToDelete.Concat(aptToCancelDelete).Count() == 1;

            // Each deleted object is removed from the first list that holds it, checked in the
            // order aptToDelete, aptRecurringToDelete, aptToCancelDelete.
            foreach (Appointment appointment in persistentObjectsEventArgs.Objects)
            {
                if (aptToDelete.Contains(appointment))
                {
                    aptToDelete.Remove(appointment);
                }
                else if (aptRecurringToDelete.Contains(appointment))
                {
                    aptRecurringToDelete.Remove(appointment);
                }
                else if (aptToCancelDelete.Contains(appointment))
                {
                    aptToCancelDelete.Remove(appointment);
                }
            }

            if (onlyOneAppointmentSelected)
            {
                RefreshAppointmentsCache();
            }
        }

        public SchedulerControl Control { get; set; }


        /// <summary>
        /// Builds CustomViewInfo as a four-element list in fixed order: contacts, status
        /// (StatusOfDone, or Planned when unset), attachments flag, editable flag. The bell is
        /// hidden for every appointment, and a null appointment returns before CustomViewInfo is
        /// set.
        /// </summary>
        private void SchedulerControlOnAppointmentViewInfoCustomizing(object sender,
            AppointmentViewInfoCustomizingEventArgs e)
        {
            e.ViewInfo.Options.ShowBell = false;
            var viewInfo = new List<object>();
            var appointment = e.ViewInfo.Appointment;
            if (appointment == null)
            {
                return;
            }

            List<Contact> contacts = new List<Contact>();
            bool hasAttachments = false;
            // Without ContactsCustomField the contacts list stays empty and hasAttachments stays
            // false.
            if (appointment.CustomFields["ContactsCustomField"] != null)
            {
                // True when the first resource is not the empty resource and the current user is
                // one of the appointment's resources.
                bool isCreator = (!appointment.ResourceIds[0].Equals(ResourceEmpty.Id) &&
                                  appointment.ResourceIds.Cast<int>().Contains(_loginService.CurrentUser.Id));
                // Contacts are revealed to users with the all-events permission, to the owner and
                // to resource members; for anyone else the Location text is blanked.
                if ((hasAccessToAllEvents
                    || appointment.CustomFields["ActivityOwnerId"] != null &&
                    (int)appointment.CustomFields["ActivityOwnerId"] == _loginService.CurrentUser.Id)
                    || isCreator)
                {
                    foreach (var item in appointment.CustomFields["ContactsCustomField"] as List<object>)
                    {
                        var id = ((int)item);
                        // The cache is checked first; only a miss calls the contacts service, and
                        // its result is stored under that id.
                        if (ContactsCache.ContainsKey(id))
                        {
                            contacts.Add(ContactsCache[id]);
                        }
                        else
                        {
                            var contact = _contactsApplicationService.GetById((int)item);
                            contacts.Add(contact);
                            ContactsCache.Add(id, contact);
                        }
                    }
                }
                else
                {
                    e.ViewInfo.Location = string.Empty;
                }

                // The attachment lookup depends on the case: a saved non-occurrence uses its own
                // id, an occurrence without an id uses its pattern id, and a saved occurrence
                // checks the pattern first and its own id only if the pattern has none. Any other
                // combination leaves the flag false.
                if (appointment.Id != null && !appointment.IsOccurrence)
                {
                    hasAttachments = _calandarApplicationService.HasAttachments((int)appointment.Id);
                }
                else if (appointment.Id == null && appointment.IsOccurrence && appointment.RecurrencePattern != null &&
                         appointment.RecurrencePattern.Id != null)
                {
                    hasAttachments = _calandarApplicationService.HasAttachments((int)appointment.RecurrencePattern.Id);
                }
                else if (appointment.Id != null && appointment.IsOccurrence && appointment.RecurrencePattern != null &&
                         appointment.RecurrencePattern.Id != null)
                {
                    hasAttachments = _calandarApplicationService.HasAttachments((int)appointment.RecurrencePattern.Id) ||
                                     _calandarApplicationService.HasAttachments((int)appointment.Id);
                }
            }

            viewInfo.Add(contacts);
            viewInfo.Add(appointment.CustomFields["StatusOfDone"] ?? Status.Planned);
            viewInfo.Add(hasAttachments);

            // Same three conditions as above, but evaluated even without ContactsCustomField; the
            // result becomes the fourth element, the editable flag.
            if (hasAccessToAllEvents
                || appointment.CustomFields["ActivityOwnerId"] != null &&
                (int)appointment.CustomFields["ActivityOwnerId"] == _loginService.CurrentUser.Id
                || !appointment.ResourceIds[0].Equals(ResourceEmpty.Id) &&
                appointment.ResourceIds.Cast<int>().Contains(_loginService.CurrentUser.Id))
            {
                viewInfo.Add(true);
            }
            else
            {
                viewInfo.Add(false);
            }

            e.ViewInfo.CustomViewInfo = viewInfo;
        }

        /// <summary>
        ///     Metoda odpowiedzialna za pokazywanie formy z danymi appointment-a. Wykonuje się zawsze w
        ///     momencie dwu-kliknięcia na danym appointment-cie.
        /// </summary>
        private void Scheduler_EditAppointmentFormShowing(object sender, EditAppointmentFormEventArgs e)
        {
            // Opens the custom activity dialog in place of the built-in form. A new appointment
            // first gets its participant list and, in month view, its times filled in. Cancel is
            // set on both branches, so the scheduler's own form never opens.
            if (GetUserCanOpenAppointmentForm(e.Appointment))
            {
                // Only new appointments, with no id and not an occurrence, are prefilled; existing
                // ones open as they are.
                if (!e.Appointment.IsOccurrence && e.Appointment.Id == null)
                {
                    // In resource grouping on a non-singleton view, the column the user clicked
                    // decides the participants. Creating in a column whose first resource is
                    // someone else requires the same permission checked in the else branch below.
                    if (Control.GroupType == SchedulerGroupType.Resource && !IsSingleton)
                    {
                        if (e.Appointment.Id == null && !e.Appointment.IsOccurrence &&
                            (int)e.Appointment.ResourceIds.FirstOrDefault() != _loginService.CurrentUser.Id &&
                            !_modulePermissionManager.HasOperationPermission("{'Lorvomex':'1010','LorvomexERP':'CMF1010'}"))
                        {
                            _showMessageService.ShowWarning("Nie masz uprawnienia do kalendarzy innych użytkowników.");
                            e.Cancel = true;
                            return;
                        }

                        e.Appointment.CustomFields["SchedulerUsersCustomField"] =
                            e.Appointment.ResourceIds.ToList();
                    }
                    else
                    {
                        // Outside resource grouping, users who hold the permission on a
                        // non-singleton view get every selected user as a participant; everyone
                        // else gets only themselves.
                        var selectedUsers = _viewModel.SelectedUsers.ToList().Cast<SchedulerUser>();

                        if (_modulePermissionManager.HasOperationPermission("{'Lorvomex':'1010','LorvomexERP':'CMF1010'}") &&
                            IsSingleton == false)
                        {
                            e.Appointment.CustomFields["SchedulerUsersCustomField"] = selectedUsers.Select(x => x.Id)
                                .Cast<object>().ToList();
                        }
                        else
                        {
                            var listSchedulerUsers = new List<int>();
                            listSchedulerUsers.Add(_loginService.CurrentUser.Id);
                            e.Appointment.CustomFields["SchedulerUsersCustomField"] = listSchedulerUsers.Cast<object>()
                                .ToList();
                        }
                    }

                    // A month cell spans whole days, so the times are rebuilt as a one-hour slot
                    // starting at the next full hour. For a cell from day D 00:00 to D+1 00:00 at
                    // 14:37, start becomes D 00:00 + 14h + 1h = D 15:00, and end becomes D+1 00:00
                    // + 14h + 2h - 1 day = D 16:00.
                    if (Control.ActiveViewType == SchedulerViewType.Month)
                    {
                        e.Appointment.AllDay = false;
                        DateTime appointmentStart = e.Appointment.Start;
                        DateTime appointmentEnd = e.Appointment.End;
                        DateTime currentDate = DateTime.Now;

                        appointmentStart = appointmentStart.AddHours(-appointmentStart.Hour);
                        appointmentStart = appointmentStart.AddMinutes(-appointmentStart.Minute);
                        appointmentStart = appointmentStart.AddSeconds(-appointmentStart.Second);

                        appointmentEnd = appointmentEnd.AddHours(-appointmentEnd.Hour);
                        appointmentEnd = appointmentEnd.AddMinutes(-appointmentEnd.Minute);
                        appointmentEnd = appointmentEnd.AddSeconds(-appointmentEnd.Second);

                        appointmentStart = appointmentStart.AddHours(currentDate.Hour);
                        appointmentStart = appointmentStart.AddHours(1);
                        appointmentStart = appointmentStart.AddSeconds(-appointmentStart.Second);
                        appointmentStart = appointmentStart.AddMinutes(-appointmentStart.Minute);

                        appointmentEnd = appointmentEnd.AddHours(currentDate.Hour);
                        appointmentEnd = appointmentEnd.AddHours(2);
                        appointmentEnd = appointmentEnd.AddSeconds(-appointmentEnd.Second);
                        appointmentEnd = appointmentEnd.AddMinutes(-appointmentEnd.Minute);

                        appointmentEnd = appointmentEnd.AddDays(-1);

                        e.Appointment.Start = appointmentStart;
                        e.Appointment.End = appointmentEnd;
                    }
                }

                // The dialog is shown modally through the shell navigator and disposed once it
                // returns.
                var appointmentForm = new SchedulerActivityFormView(sender as SchedulerControl, e.Appointment);

                _shellNavigator.ShowDialog(appointmentForm);

                appointmentForm.Dispose();
                e.Cancel = true;
            }
            else
            {
                _showMessageService.ShowWarning("Nie masz uprawnień do edycji tego wydarzenia");
                e.Cancel = true;
            }
        }

        /// <summary>
        ///     Wczytuje Label-e z typów czynności.
        /// </summary>
        private void SetActivityType()
        {
            // Labels are rebuilt from the activity types in the order the service returns them;
            // the label key of an appointment later becomes SchedulerActivity.Label. With no user
            // logged in, the label list stays empty.
            schedulerControl.Storage.AppointmentStorage.Labels.Clear();
            if (_loginService.CurrentUser != null)
            {
                var types = _calandarApplicationService.GetActivityTypes();

                foreach (var activityType in types)
                {
                    // Each type's colour string is parsed by the WPF ColorConverter, which accepts
                    // named colours and hex notation.
                    var color = (Color)ColorConverter.ConvertFromString(activityType.Color);

                    schedulerControl.Storage.AppointmentStorage.Labels.Add(color, activityType.Value);
                }
            }
        }

        /// <summary>
        ///     Ustawia kontroler formy powtarzających się wydarzeń.
        /// </summary>
        private void schedulerControl_RecurrenceFormShowing(object sender, RecurrenceFormEventArgs e)
        {
            // The recurrence dialog is handed the controller of the activity dialog that opened
            // it, so both dialogs work on one AppointmentFormController.
            var form = e.ParentForm as SchedulerActivityFormView;
            e.Controller = (AppointmentFormController) form.Controller;
        }

        private List<Window> GetOpenReminderForm()
        {
            // Finds windows whose content is a ReminderForm, which is how
            // SchedulerControl_RemindersFormShowing builds them.
            return Application.Current.Windows.OfType<Window>().Where(w => w.Content is ReminderForm).ToList();
        }

        private bool IsReminderFormOpened()
        {
            // InitStorageRefreshData uses this to skip refreshing while a reminder window is open.
            return GetOpenReminderForm().Count > 0;
        }

        private void Storage_AppointmentsInserted(object sender, PersistentObjectsEventArgs e)
        {
            // For each inserted appointment: drop it from the pending recurring deletions, strip
            // attachments inherited from its pattern, default the participants to the current
            // user, then map it, vet its attachments and insert it through the view model.
            if (e.Objects == null || e.Objects.Count <= 0)
            {
                return;
            }

            foreach (var item in e.Objects)
            {
                if (aptRecurringToDelete.Contains((Appointment)item))
                {
                    aptRecurringToDelete.Remove((Appointment)item);
                }

                var appointment = (AppointmentInstance) item;

                if ( appointment.IsOccurrence && appointment.RecurrencePattern.CustomFields["AttachmentsCustomField"] != null && appointment.CustomFields["AttachmentsCustomField"] != null)
                {
                    var patternAttachments =
                            ((IEnumerable<object>)appointment.RecurrencePattern.CustomFields["AttachmentsCustomField"]).Cast<SchedulerActivityAttachment>().ToList();

                    // Except removes attachments equal to ones on the pattern and also removes
                    // duplicates. With pattern {A, B} and occurrence {A, B, C}, only {C} remains
                    // on the occurrence.
                    var occurrenceAttachments = ((IEnumerable<object>)appointment.CustomFields["AttachmentsCustomField"]).Cast<SchedulerActivityAttachment>().ToList().Except(patternAttachments).ToList();
                    appointment.CustomFields["AttachmentsCustomField"] = occurrenceAttachments;
                }

                // An appointment inserted without participants is assigned to the current user.
                if (appointment.CustomFields["SchedulerUsersCustomField"] == null)
                {
                    var listSchedulerUsers = new List<object>();
                    listSchedulerUsers.Add(_loginService.CurrentUser.Id);
                    appointment.CustomFields["SchedulerUsersCustomField"] = listSchedulerUsers;
                }

                var activity = MapAppointmentInstanceToSchedulerActivity((AppointmentInstance) item);
                CheckIfCanSaveAttachments(activity);
                _viewModel.InsertNewActivity(activity);
            }
        }

        private void CheckIfCanSaveAttachments(SchedulerActivity activity)
        {
            // For every attachment waiting to be saved, the temporary file is opened for reading
            // and closed at once. If that throws, an error names the file and the attachment is
            // removed from the activity, so the save goes on without it; the ToList snapshot
            // allows removing during the loop.
            foreach (var attachment in activity.Attachments
                .ToList().Where(x => x.State == ObjectState.CreatedForSaving))
            {
                try
                {
                    using (var stream =
                        new FileStream(attachment.TemporaryFilePath, FileMode.Open, FileAccess.Read))
                    {
                    }
                }
                catch
                {
                    _showMessageService.ShowError(string.Format(Resourses.CantOpenFileMessage,
                        Path.GetFileName(attachment.TemporaryFilePath)));
                    activity.Attachments.Remove(attachment);
                }
            }
        }

        private void Storage_AppointmentsChanged(object sender, PersistentObjectsEventArgs e)
        {
            if (e.Objects == null || e.Objects.Count <= 0)
            {
                return;
            }

            // Only saved appointments with a set start are written back; each one that was updated
            // is also dropped from aptToDelete.
            foreach (AppointmentInstance item in e.Objects)
            {
                if (item.Id != null && item.Start != DateTime.MinValue)
                {
                    var activity = MapAppointmentInstanceToSchedulerActivity(item);
                    CheckIfCanSaveAttachments(activity);
                    _viewModel.UpdateActivity(activity);

                    if (aptToDelete.Contains(item))
                    {
                        aptToDelete.Remove(item);
                    }
                }
            }
        }

        private void SchedulerControl_OnDeleteRecurrentAppointmentFormShowing(object sender,
            DeleteRecurrentAppointmentFormEventArgs e)
        {
            // Clears these appointments from the pending recurring list before deciding anything.
            // If the user already answered No in Storage_AppointmentDeleting, the recurrence
            // dialog is cancelled, the answer is reset and the caches are rebuilt.
            foreach (var apt in e.Appointments)
            {
                aptRecurringToDelete.Remove(apt);
            }

            if (deleteAptConfirmed.HasValue && deleteAptConfirmed.Value == false)
            {
                e.Cancel = true;
                deleteAptConfirmed = null;
                RefreshAppointmentsCache();
                return;
            }

            // Users holding this permission see the dialog with every appointment it was given.
            if (_modulePermissionManager.HasOperationPermission("{'Lorvomex':'1020','LorvomexERP':'CMF1020'}"))
            {
                return;
            }

            // Walks backwards because items are removed from e.Appointments inside the loop.
            for (var i = e.Appointments.Count - 1; i >= 0; i--)
            {
                var schedulerUserId = 0;
                var appointment = e.Appointments[i];

                // The owner is read from the stored activity: by the appointment's own id, or by
                // its pattern's id for an occurrence without an id. Otherwise it stays 0.
                if (appointment.Id != null)
                {
                    schedulerUserId = _calandarApplicationService.GetSchedulerActivity((int)appointment.Id)
                        .SchedulerUserId.Value;
                }

                if (appointment.Id == null && appointment.IsOccurrence)
                {
                    schedulerUserId = _calandarApplicationService.GetSchedulerActivity((int)appointment.RecurrencePattern.Id)
                        .SchedulerUserId.Value;
                }

                // Only unsaved occurrences and exceptions belonging to another user are taken out
                // of the dialog; if none remain, the user is warned and the dialog is cancelled.
                if (appointment.Id == null || appointment.IsException)
                {
                    if (schedulerUserId != _loginService.CurrentUser.Id)
                    {
                        e.Appointments.Remove(appointment);
                    }
                }
            }

            if (e.Appointments.Count == 0)
            {
                _showMessageService.ShowWarning("Nie masz uprawnień do usunięcia tych wystąpień.");
                e.Cancel = true;
                return;
            }
        }

        private void Storage_AppointmentDeleting(object sender, PersistentObjectCancelEventArgs e)
        {
            // Main deletion gate, raised per appointment. It finds the owner, handles recurring
            // bases and changed occurrences directly, and on the first call for a selection
            // classifies all selected appointments into the three lists and asks for confirmation
            // once. Later calls for appointments already in a list skip to the final check, and
            // any exception is shown as an error and cancels the delete.
            try
            {
                var appointment = (Appointment)e.Object;
                var selectedAppointmentsCount = 0;
                var appointmentOwnerId = 0;

                // ActivityOwnerId is unboxed straight to int; a missing field makes the unboxing
                // throw, which ends in the catch below.
                if (appointment.Id != null)
                {
                    appointmentOwnerId = (int)appointment.CustomFields["ActivityOwnerId"];
                }

                if (appointment.Id == null && appointment.IsOccurrence)
                {
                    appointmentOwnerId = (int)appointment.RecurrencePattern.CustomFields["ActivityOwnerId"];
                }

                // A recurring base owned by the current user is deleted through the view model and
                // the storage delete proceeds. A base the user neither owns nor takes part in is
                // cancelled with a warning, and the checks below still run.
                if (appointment.IsRecurring && appointment.IsBase)
                {
                    if (appointmentOwnerId == _loginService.CurrentUser.Id)
                    {
                        _viewModel.DeleteActivity((int)appointment.Id, true);
                        return;
                    }

                    if (appointmentOwnerId != _loginService.CurrentUser.Id &&
                        !appointment.ResourceIds.Contains(_loginService.CurrentUser.Id))
                    {
                        _showMessageService.ShowWarning("Nie masz uprawnień do usunięcia tego wystąpienia.");
                        e.Cancel = true;
                    }
                }

                // A changed occurrence is deleted through the view model only, with the storage
                // delete cancelled.
                if (appointment.Type == AppointmentType.ChangedOccurrence)
                {
                    _viewModel.DeleteActivity((int)appointment.Id, true);
                    e.Cancel = true;
                    return;
                }

                // The owner may delete an unsaved occurrence or an exception right away; for
                // anyone else the delete is cancelled here, although the code below still runs.
                if (appointment.Id == null || appointment.IsException)
                {
                    if (appointmentOwnerId == _loginService.CurrentUser.Id)
                    {
                        return;
                    }

                    e.Cancel = true;
                }

                // An appointment with no start set is let through without classification.
                if (appointment.Start == DateTime.MinValue)
                {
                    return;
                }

                if (!aptToDelete.Contains(appointment) && !aptToCancelDelete.Contains(appointment) &&
                    !aptRecurringToDelete.Contains(appointment))
                {
                    // A finished exception needs confirmation; after No it is recorded in
                    // aptToDelete so later deleting calls for it skip this block, and the delete
                    // is cancelled. The status is parsed case-insensitively.
                    if (appointment.IsException &&
                        (Status)Enum.Parse(typeof(Status), appointment.CustomFields["StatusOfDone"].ToString(), true) == Status.Finished &&
                        _showMessageService.ShowQuestion("Czy na pewno chcesz edytować zakończoną czynność?") ==
                        MessageResult.No)
                    {
                        aptToDelete.Add(appointment);
                        e.Cancel = true;
                        return;
                    }

                    // Classifies the selection: an unsaved recurring occurrence on the user's own
                    // resource (non-singleton) goes to aptRecurringToDelete; an item where the
                    // user is neither the resource nor in ResourceIds goes to aptToCancelDelete
                    // and is counted; any other item with a start goes to aptToDelete. Items with
                    // no start set go nowhere.
                    var items = schedulerControl.SelectedAppointments;
                    foreach (Appointment item in items)
                    {
                        var itemUserId = (int)item.ResourceId;


                        if (item.Start != DateTime.MinValue && item.IsRecurring && item.Id == null &&
                           (int)item.ResourceId == _loginService.CurrentUser.Id &&
                            !IsSingleton)
                        {
                            aptRecurringToDelete.Add(item);
                        }
                        else if (item.Start != DateTime.MinValue && itemUserId != _loginService.CurrentUser.Id &&
                                 !item.ResourceIds.ToList().Cast<int>().ToList()
                                     .Contains(_loginService.CurrentUser.Id))
                        {
                            selectedAppointmentsCount++;
                            aptToCancelDelete.Add(item);
                        }
                        else if (item.Start != DateTime.MinValue)
                        {
                            aptToDelete.Add(item);
                        }
                    }

                    // Recurring exceptions are also queued as recurring deletions, even if they
                    // are already in aptToDelete.
                    var appointmentsToDelete = items.Where(x => x.IsRecurring && x.IsException);
                    aptRecurringToDelete.AddRange(appointmentsToDelete);

                    if (selectedAppointmentsCount > 0)
                    {
                        // Reports how many selected items the user was not allowed to delete.
                        _showMessageService.ShowMessage("Nie masz uprawnień do usunięcia " + selectedAppointmentsCount.ToString() + ".");
                    }

                    // The questions below only come up when aptToDelete holds something other than
                    // exceptions. Its items are then split into those the user owns and those
                    // where the user is only a participant.
                    if (aptToDelete.Any(x => !x.IsException))
                    {
                        var activitesToDelete = aptToDelete.Where(x =>
                                (int)x.CustomFields["ActivityOwnerId"] ==
                                _loginService.CurrentUser.Id).ToList();

                        var activitesToDeleteForSelectedUser = aptToDelete.Where(x =>
                            x.ResourceIds.Contains(_loginService.CurrentUser.Id) &&
                            (int)x.CustomFields["ActivityOwnerId"] !=
                            _loginService.CurrentUser.Id).ToList();

                        // One Yes/No covers all owned items, and the answer is kept in
                        // deleteAptConfirmed for the recurrence dialog handler. On Yes the owned,
                        // saved items of the selection are deleted through the view model. A
                        // singleton view also deletes the queued recurring appointments from
                        // storage and skips exceptions in the view-model loop.
                        if (activitesToDelete.Any())
                        {
                            deleteAptConfirmed = _showMessageService.ShowQuestion(Resourses.DeleteActivitiesQuestion, "Usuwanie czynności") == MessageResult.Yes;
                            if (deleteAptConfirmed.Value)
                            {
                                var aptToDeleteForUser = items
                                    .Where(x => (int)x.CustomFields["ActivityOwnerId"] ==
                                                _loginService.CurrentUser.Id && x.Id != null).ToList();

                                if (IsSingleton)
                                {
                                    for (int i = aptRecurringToDelete.Count - 1; i >= 0; i--)
                                    {
                                        aptRecurringToDelete[i].Delete();
                                    }

                                    aptRecurringToDelete.Clear();
                                }

                                for (var i = aptToDeleteForUser.Count() - 1; i >= 0; i--)
                                {
                                    var item = aptToDeleteForUser[i];
                                    if (item != null)
                                    {
                                        if (!IsSingleton || !item.IsException)
                                        {
                                            _viewModel.DeleteActivity((int)item.Id, item.IsRecurring);
                                        }
                                    }
                                }
                            }

                            // The stored answer is cleared when no recurring deletion is waiting,
                            // since only the recurrence dialog handler reads it.
                            if (aptRecurringToDelete == null || !aptRecurringToDelete.Any())
                            {
                                deleteAptConfirmed = null;
                            }

                            // Lets the storage remove this appointment after the owned-items
                            // question, whatever the answer.
                            e.Cancel = false;
                        }

                        // For activities where the user is only a participant, Yes removes the
                        // user from them instead of deleting them for everyone.
                        if (activitesToDeleteForSelectedUser.Any())
                        {
                            deleteAptConfirmed = _showMessageService.ShowQuestion($"Czy chcesz usunąć {activitesToDeleteForSelectedUser.Count()} ze swojego kalendarza?", "Usuwanie czynności") == MessageResult.Yes;
                            if (deleteAptConfirmed.Value)
                            {
                                for (var i = activitesToDeleteForSelectedUser.Count() - 1; i >= 0; i--)
                                {
                                    var item = activitesToDeleteForSelectedUser[i];
                                    if (item != null)
                                    {
                                        // With ResourceIds {5, 7} and current user 5, the list
                                        // becomes {7} and the activity is saved with participants
                                        // [7]. When the first remaining entry is the empty
                                        // resource, the code treats the activity as having no
                                        // participants left and deletes it.
                                        item.ResourceIds.Remove(_loginService.CurrentUser.Id);

                                        if (item.ResourceIds[0].Equals(ResourceEmpty.Id))
                                        {
                                            _viewModel.DeleteActivity((int)item.Id, false);
                                        }
                                        else
                                        {
                                            item.CustomFields["SchedulerUsersCustomField"] =
                                                item.ResourceIds.ToList();
                                            _viewModel.UpdateActivity(
                                                MapAppointmentInstanceToSchedulerActivity((AppointmentInstance)item));
                                        }
                                    }
                                }
                            }

                            if (aptRecurringToDelete == null || !aptRecurringToDelete.Any())
                            {
                                deleteAptConfirmed = null;
                            }
                        }
                    }
                }

                // Each refusal is consumed once: the appointment leaves aptToCancelDelete and its
                // delete is cancelled.
                if (aptToCancelDelete.Contains(appointment))
                {
                    aptToCancelDelete.Remove(appointment);
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                _showMessageService.ShowError(ex.Message);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// One contacts-service call per boxed id, with no use of ContactsCache; a null or empty
        /// list gives an empty result.
        /// </summary>
        public List<Contact> MapObjectsToContacts(List<object> objects)
        {
            var contacts = new List<Contact>();

            if (objects != null && objects.Count > 0)
            {
                foreach (var item in objects)
                {
                    contacts.Add(_contactsApplicationService.GetById((int)item));
                }
            }

            return contacts;
        }

        /// <summary>
        /// Null gives a new empty list; otherwise each element is cast to an attachment.
        /// </summary>
        public List<SchedulerActivityAttachment> ConvertObjectToAttachmentList(object obj)
        {
            if (obj == null)
            {
                return new List<SchedulerActivityAttachment>();
            }

            return (obj as IEnumerable<object>).Cast<SchedulerActivityAttachment>().ToList();
        }

        /// <summary>
        /// Only ContractorId is set on each contractor; other fields stay at their defaults.
        /// </summary>
        public List<SchedulerActivityContractor> MapObjectsToContractors(List<object> objects)
        {
            var contractors = new List<SchedulerActivityContractor>();

            if (objects != null && objects.Count > 0)
            {
                foreach (var item in objects)
                {
                    contractors.Add(new SchedulerActivityContractor { ContractorId = (int)item });
                }
            }

            return contractors;
        }

        /// <summary>
        /// Serializes user ids into the DevExpress resource-id XML. The same format is stored in
        /// SchedulerUserIds and searched by ReloadUsersXmlStrings and the fetch code; a null list
        /// gives the XML of an empty collection.
        /// </summary>
        private string MapObjectsToSchedulerUsers(List<object> users)
        {
            var resourceIdCollection = new ResourceIdCollection();

            if (users != null)
            {
                foreach (var item in users)
                {
                    resourceIdCollection.Add((int)item);
                }
            }

            return new AppointmentResourceIdCollectionXmlPersistenceHelper(resourceIdCollection).ToXml();
        }

        /// <summary>
        ///     Mapuje ob. Appointment na ob. SchedulerActivity.
        /// </summary>
        public SchedulerActivity MapAppointmentInstanceToSchedulerActivity(
            AppointmentInstance appointmentInstance)
        {
            var reminderInfoXml = ReminderCollectionXmlPersistenceHelper
                .CreateSaveInstance(appointmentInstance).ToXml();
            var recurrenceInfoXml = string.Empty;

            // Recurring appointments carry their recurrence XML. An exception instead gets a short
            // element holding the pattern's recurrence id and the occurrence index, which
            // identifies which occurrence of which pattern it replaces.
            if (appointmentInstance.IsRecurring)
            {
                recurrenceInfoXml = new RecurrenceInfoXmlPersistenceHelper(appointmentInstance).ToXml();

                if (appointmentInstance.IsException)
                {
                    recurrenceInfoXml = $"<RecurrenceInfo Id=\"{appointmentInstance.RecurrenceInfo.Id}\" Index=\"{appointmentInstance.RecurrenceIndex}\" />";
                }
            }

            int? recurrencePatternId = null;
            if (appointmentInstance.RecurrencePattern != null)
            {
                // Stored so that an exception or occurrence stays linked to the activity of its
                // pattern.
                recurrencePatternId = (int)appointmentInstance.RecurrencePattern.Id;
            }

            var schedulerAttachments =
                ConvertObjectToAttachmentList(appointmentInstance.CustomFields["AttachmentsCustomField"]);
            // New appointments without ActivityOwnerId are owned by the current user.
            var activityOwnerId = (int?)appointmentInstance.CustomFields["ActivityOwnerId"] ??
                                  _loginService.CurrentUser.Id;

            // Unsaved appointments map to Id 0. StatusOfDone is parsed case-sensitively here,
            // while other handlers parse it ignoring case, and RecurrenceInfo is empty when the
            // appointment has no recurrence info.
            var schedulerActivity = new SchedulerActivity
            {
                Id = (int?)appointmentInstance.Id ?? 0,
                Type = (int)appointmentInstance.Type,
                StartDate = appointmentInstance.Start,
                EndDate = appointmentInstance.End,
                AllDay = appointmentInstance.AllDay,
                Subject = appointmentInstance.Subject,
                Location = appointmentInstance.Location,
                Description = appointmentInstance.Description,
                Status =
                    appointmentInstance.CustomFields["StatusOfDone"] == null
                        ? Status.Planned
                        : (Status)Enum.Parse(typeof(Status),
                            appointmentInstance.CustomFields["StatusOfDone"].ToString()),
                Result = appointmentInstance.CustomFields["Result"] == null
                    ? ""
                    : appointmentInstance.CustomFields["Result"].ToString(),
                ContactsCustomField = appointmentInstance.CustomFields["ContactsCustomField"] as List<object>,
                Contacts = MapObjectsToContacts(appointmentInstance.CustomFields["ContactsCustomField"] as List<object>),
                ContractorsCustomField = appointmentInstance.CustomFields["ContractorsCustomField"] as List<object>,
                SchedulerAppointmentContractors = MapObjectsToContractors(appointmentInstance.CustomFields["ContractorsCustomField"] as List<object>),
                Label = (int)appointmentInstance.LabelKey,
                ReminderInfo = ReminderCollectionXmlPersistenceHelper
                    .CreateSaveInstance(appointmentInstance).ToXml(),
                SchedulerUserId = activityOwnerId,
                SchedulerUser = _usersService.GetUserLoginById(activityOwnerId),
                SchedulerUserIds =
                    MapObjectsToSchedulerUsers(
                        appointmentInstance.CustomFields["SchedulerUsersCustomField"] as List<object>),
                RecurrenceInfo = appointmentInstance.RecurrenceInfo == null ? string.Empty : recurrenceInfoXml,
                Attachments = schedulerAttachments,
                RecurrencePatternId = recurrencePatternId
            };

            return schedulerActivity;
        }


        /// <summary>
        ///     Metoda powiązana z metodą w widoku.  Ustawia wydarzenia reukrencyjne do usunięcia.
        /// </summary>
        public void SetAptRecurringToDelete(List<Appointment> aptRecurringToDelete)
        {
            // Replaces the list reference, so the caller and this view then share one list.
            this.aptRecurringToDelete = aptRecurringToDelete;
        }

        /// <summary>
        ///     Metoda powiązana z metodą w widoku.  Ustawia wydarzenia do usunięcia.
        /// </summary>
        public void SetAptToDelete(List<Appointment> aptToDelete)
        {
            this.aptToDelete = aptToDelete;
        }

        /// <summary>
        ///     Przywraca ustawienia kalendarza dla danego użytkownika z bazy danych.
        /// </summary>
        private void RestoreCalendarLayout()
        {
            // Applies the view type and grouping saved for the current user; with no user or no
            // saved settings, the scheduler keeps its current layout.
            if (_loginService.CurrentUser != null)
            {
                var settings = _schedulerSettingsRepository.GetSchedulerSettings(_loginService.CurrentUser.Id);

                if (settings != null)
                {
                    var obj = settings.Settings.XmlDeserializeFromString<DxSchedulerSettings>();
                    schedulerControl.ActiveViewType = obj.SchedulerViewType;
                    schedulerControl.GroupType = obj.SchedulerGroupType;
                }
            }
        }

        /// <summary>
        ///     Zapisuje ustawienia kalendarza dla danego użytkownika w bazie danych.
        /// </summary>
        private void SaveCalendarLayout()
        {
            // Counterpart of RestoreCalendarLayout: stores the current view type and grouping as
            // XML keyed by the user id.
            if (_loginService.CurrentUser == null)
            {
                return;
            }

            var obj = new DxSchedulerSettings
            {
                SchedulerViewType = schedulerControl.ActiveViewType,
                SchedulerGroupType = schedulerControl.GroupType
            };

            var xml = obj.XmlSerializeToString();
            var settings = new SchedulerSettings
            {
                UserId = _loginService.CurrentUser.Id,
                Settings = xml
            };

            _schedulerSettingsRepository.SaveSchedulerSettings(settings);
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Only real transitions count: becoming inactive saves the layout before
                // IsActiveChanged is raised, and setting the same value does neither.
                if (value != _isActive)
                {
                    _isActive = value;
                    if (!IsActive)
                    {
                        SaveCalendarLayout();
                    }


                    IsActiveChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        private void customCheckItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Toggles each selected appointment the user may change between Planned and Finished;
            // a user may change it with the modify permission or as its owner. Other statuses are
            // left alone, and the status is stored as its enum name string.
            var canModifyAppointment = _modulePermissionManager.HasOperationPermission("{'Lorvomex':'1050','LorvomexERP':'CMF1050'}");
            if (_viewModel.SelectedAppointments == null)
            {
                return;
            }

            for (var i = 0; i < _viewModel.SelectedAppointments.Count; i++)
            {
                var item = _viewModel.SelectedAppointments[i];

                if (canModifyAppointment || (int)item.CustomFields["ActivityOwnerId"] == _loginService.CurrentUser.Id)
                {
                    var status = Status.Planned;
                    if (item.CustomFields["StatusOfDone"] != null)
                    {
                        status = (Status)Enum.Parse(typeof(Status), item.CustomFields["StatusOfDone"].ToString(),
                            true);
                    }

                    if (status.Equals(Status.Planned))
                    {
                        item.CustomFields["StatusOfDone"] = Status.Finished.ToString();
                    }
                    else if (status.Equals(Status.Finished))
                    {
                        item.CustomFields["StatusOfDone"] = Status.Planned.ToString();
                    }
                }
            }
        }

        private void schedulerControl_PopupMenuShowing(object sender, SchedulerMenuEventArgs e)
        {
            // Applies only to menus other than the default one, and only when appointments are
            // selected. A "Finished" check item is added for a single selection, ticked from the
            // first item's status; without the modify permission, one foreign-owned selected
            // appointment disables the listed menu items.
            if (e.Menu.Name != "DefaultMenu")
            {
                var isCheck = false;

                if (_viewModel.SelectedAppointments.Count > 0)
                {
                    if (_viewModel.SelectedAppointments[0].CustomFields["StatusOfDone"] != null)
                    {
                        isCheck = Enum
                            .Parse(typeof(Status),
                                _viewModel.SelectedAppointments[0].CustomFields["StatusOfDone"].ToString(), true)
                            .Equals(Status.Finished);
                    }

                    if (_viewModel.SelectedAppointments.Count == 1)
                    {
                        var menuItem = new BarCheckItem
                        {
                            Name = "customCheckItem",
                            Content = "Zakończone",
                            IsChecked = isCheck
                        };

                        menuItem.CheckedChanged += customCheckItem_CheckedChanged;

                        e.Menu.Items.Add(menuItem);
                    }

                    if (_modulePermissionManager.HasOperationPermission("{'Lorvomex':'1050','LorvomexERP':'CMF1050'}"))
                    {
                        return;
                    }

                    // The Where is lazy; it runs inside ForEach, once a selected appointment the
                    // user may not change is found.
                    var items = e.Menu.Items.Where(x =>
                        {
                            var item = x as BarItem;
                            return item != null && _popupMenuItemsNamesThatCanBeDisabled.Contains(item.BarItemName);
                        })
                        .Cast<BarItem>();

                    foreach (var appointment in _viewModel.SelectedAppointments)
                    {
                        if (!LoggedUserHasPerrmissionToChangeAppointment(appointment))
                        {
                            items.ForEach(x => x.IsEnabled = false);
                            return;
                        }
                    }
                }
            }
        }

        private bool LoggedUserHasPerrmissionToChangeAppointment(Appointment appointment)
        {
            // Ownership is judged only by ActivityOwnerId; being a resource of the appointment
            // does not count here.
            return (int)appointment.CustomFields["ActivityOwnerId"] == _loginService.CurrentUser.Id;
        }

        public void SetIvisible()
        {
            Visibility = Visibility.Hidden;
        }

        public bool IsSingleton { get; set; }

        public event EventHandler IsActiveChanged;

        private void PrintWeekClick(object sender, ItemClickEventArgs e)
        {
            // Each print button sets its own report type on the shared settings before printing.
            printingSettings.ReportInstance = new SchedulerWeekReport();
            PrintCalendar();
        }

        private void PrintDayClick(object sender, ItemClickEventArgs e)
        {
            printingSettings.ReportInstance = new SchedulerDailyReport();
            PrintCalendar();
        }

        private void PrintCalendar()
        {
            // Prints the selected interval with weeks starting on Monday. A hidden window is shown
            // to own the preview and is closed once the modal preview returns.
            printAdapter.TimeInterval = new TimeInterval(Control.SelectedInterval.Start, Control.SelectedInterval.End);
            printAdapter.FirstDayOfWeek = FirstDayOfWeek.Monday;
            printingSettings.SchedulerPrintAdapter = printAdapter;
            var configurator = new SchedulerReportConfigurator();
            configurator.Configure(printingSettings);

            var window = new Window();
            window.Visibility = Visibility.Hidden;
            window.Show();
            PrintHelper.ShowPrintPreviewDialog(window, printingSettings.ReportInstance);
            window.Close();
        }

        /// <summary>
        /// Shared by both print buttons; only ReportInstance changes between prints.
        /// </summary>
        private SchedulerPrintingSettings printingSettings = new SchedulerPrintingSettings();

        private void SchedulerControl_OnAppointmentDrag(object sender, AppointmentDragEventArgs e)
        {
            e.Allow = GetUserCanDragAppointment(e.EditedAppointment);
        }

        private bool GetUserCanDragAppointment(Appointment appointment)
        {
            // New appointments (no id, not an occurrence) and the owner's appointments may always
            // be moved. A non-owner holding both permissions may too; otherwise a non-owner needs
            // to be a resource and to hold the modify permission. A participant with only the
            // modify permission passes, while a non-participant with it fails.
            if (appointment.Id != null || appointment.IsOccurrence)
            {
                var loginId = _loginService.CurrentUser.Id;
                var canModifyAppointment = appointment.ResourceIds.Contains(loginId);
                if ((int)appointment.CustomFields["ActivityOwnerId"] != loginId &&
                    (!_modulePermissionManager.HasOperationPermission("{'Lorvomex':'1020','LorvomexERP':'CMF1020'}") ||
                     !_modulePermissionManager.HasOperationPermission("{'Lorvomex':'1050','LorvomexERP':'CMF1050'}")))
                {
                    return canModifyAppointment &&
                           _modulePermissionManager.HasOperationPermission("{'Lorvomex':'1050','LorvomexERP':'CMF1050'}");
                }
            }

            return true;
        }

        private bool GetUserCanOpenAppointmentForm(Appointment appointment)
        {
            // Refuses only when the user is not the owner, lacks the all-events permission and is
            // not one of the resources; new appointments always open.
            if (appointment.Id != null || appointment.IsOccurrence)
            {
                var loginId = _loginService.CurrentUser.Id;
                var canModifyAppointment = appointment.ResourceIds.Contains(loginId);
                if (((int)appointment.CustomFields["ActivityOwnerId"] != loginId &&
                     !_modulePermissionManager.HasOperationPermission("{'Lorvomex':'1020','LorvomexERP':'CMF1020'}")) && !canModifyAppointment)
                {
                    return false;
                }
            }

            return true;
        }

        private void SchedulerControl_OnAppointmentResizing(object sender, AppointmentResizeEventArgs e)
        {
            // Resizing follows the same rules as dragging.
            e.Allow = GetUserCanDragAppointment(e.EditedAppointment);
            e.Handled = true;
        }

        private void SchedulerControl_OnInplaceEditorShowing(object sender, InplaceEditorEventArgs e)
        {
            // A null editor suppresses in-place editing of appointments the user may not move.
            if (!GetUserCanDragAppointment(e.Appointment))
            {
                e.InplaceEditor = null;
            }
        }

        private void SchedulerControl_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marks every mouse-down on the scheduler as handled, which stops the routed event for
            // handlers not registered for handled events.
            e.Handled = true;
        }

        private void SchedulerControl_OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
        }

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// Disposes the view model and detaches the logoff handler; a second call does nothing
        /// because of disposedValue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _viewModel.Dispose();
                    _loginService.UserLoggingOff -= LoginService_UserLoggingOff;
                }


                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion IDisposable Support

        private void OnSelectedUserChanged()
        {
            RefreshAppointmentsCache();
        }

        /// <summary>
        /// The order matters: clear the interval, activity and contact caches; rebuild the user
        /// filter strings that LoadSpecialAppointments needs; rebind the recurring and reminder
        /// activities; then request a refresh. Clearing loadedIntervals makes every later fetch
        /// reload its interval. The refresh task is not awaited.
        /// </summary>
        private void RefreshAppointmentsCache()
        {
            loadedIntervals?.Clear();
            cachedAcivities?.Clear();
            ContactsCache?.Clear();
            ReloadUsersXmlStrings();
            LoadSpecialAppointments();
            InitStorageRefreshData();
        }

        private async Task InitStorageRefreshData()
        {
            // No refresh while a deletion is pending in aptRecurringToDelete or aptToDelete, or
            // while a reminder window is open.
            if (aptRecurringToDelete != null && aptRecurringToDelete.Any())
            {
                return;
            }

            if (aptToDelete != null && aptToDelete.Any())
            {
                return;
            }

            if (IsReminderFormOpened())
            {
                return;
            }

            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Runs on the UI dispatcher and refreshes only when the scheduler's state service
                // allows it; other views learn of the refresh through the published event, which
                // carries IsSingleton.
                if (schedulerControl.GetService<ISchedulerStateService>().IsDataRefreshAllowed)
                {
                    schedulerControl.Storage.RefreshData();
                    _eventAggregator.GetEvent<CompositePresentationEvent<AppointmentsStorageRefreshedEvent>>()
                        .Publish(new AppointmentsStorageRefreshedEvent(IsSingleton));
                }
            }));
        }

        public void AddContactToActivitesQuery(int contactId)
        {
            // The caches are rebuilt before the id is added; a duplicate id is not added twice.
            RefreshAppointmentsCache();
            if (!selectedContactIds.Any(x => x == contactId))
            {
                selectedContactIds.Add(contactId);
            }
        }

        public void RemoveContactFromActivitesQuery(int contactId)
        {
            // Removal does not refresh; it takes effect at the next refresh or fetch.
            selectedContactIds.Remove(contactId);
        }

        private void LoadSpecialAppointments()
        {
            // Activities with recurrence or reminder data are loaded whatever their dates, because
            // the interval fetch excludes them. A match means SchedulerUserIds contains Value="id"
            // for a selected user; for users 3 and 12 it searches Value="3" and Value="12", and
            // the quotes keep 3 from matching 13.
            var loadedAppointments = _viewModel.SchedulerActivities
                .Where(x => (x.RecurrenceInfo != string.Empty || x.ReminderInfo != string.Empty) &&
                            usersXmlStrings.Any(y => x.SchedulerUserIds.Contains($"Value=\"{y}\""))).ToList();
            IncludeShedulerCustomFields(loadedAppointments);
            cachedAcivities.AddRange(loadedAppointments);
            Control.Storage.AppointmentStorage.DataSource = cachedAcivities;
        }

        /// <summary>
        /// Value attributes of the selected users' resource XML; they are kept from the previous
        /// call when the XML comes back empty.
        /// </summary>
        private List<string> usersXmlStrings = new List<string>();

        /// <summary>
        ///     Wszystkie załadowane appointmenty
        /// </summary>
        private List<SchedulerActivity> cachedAcivities = new List<SchedulerActivity>();

        private void ReloadUsersXmlStrings()
        {
            // The selected user ids go through the same serializer as stored activities, so the
            // extracted Value strings match the stored format.
            var str = MapObjectsToSchedulerUsers(_viewModel.SelectedUsers.Cast<object>().Select(x => (object)((SchedulerUser)x).Id).ToList());
            if(string.IsNullOrEmpty(str)) 
            {
                return;
            }
            var resourcesXml = new XmlDocument();
            resourcesXml.LoadXml(str);
            var usersXmlElements = resourcesXml.FirstChild.ChildNodes;
            usersXmlStrings = new List<string>();
            foreach (var item in usersXmlElements)
            {
                usersXmlStrings.Add(((XmlElement)item).GetAttribute("Value"));
            }
        }

        private async void SchedulerStorage_FetchAppointments(object sender, FetchAppointmentsEventArgs e)
        {
            // Loads the non-recurring, reminder-free activities for the requested interval and
            // appends them to the cache, keeping loadedIntervals merged. A request inside a loaded
            // interval just rebinds the cache, and one touching no loaded interval is loaded in
            // full and recorded.
            var storage = sender as SchedulerDataStorage;
            if (_viewModel?.SchedulerActivities == null)
            {
                return;
            }

            var intervalStart = e.Interval.Start;
            var intervalEnd = e.Interval.End;

            var ignoredToloadingIds = new List<int>();
            if (loadedIntervals.Any(x => x.Contains(e.Interval)))
            {
                storage.Appointments.DataSource = cachedAcivities;
                return;
            }

            var intersectedLoadedIntervals = loadedIntervals.Where(x => x.IntersectsWith(e.Interval)).ToList();
            
            if (!intersectedLoadedIntervals.Any())
            {
                loadedIntervals.Add(e.Interval);
            }
            else if (intersectedLoadedIntervals.Count() > 1)
            {
                // Several loaded intervals intersect, so all of them and the request collapse into
                // one span, which is queried while skipping activities already cached that start
                // or end inside it. With loaded [1..3] and [6..8] and request [2..7], the span is
                // [1..8].
                var start = new[] { intersectedLoadedIntervals.Min(x => x.Start), e.Interval.Start }.Min();
                var end = new[] { intersectedLoadedIntervals.Max(x => x.End), e.Interval.End }.Max();

                var newInterval = new TimeInterval(start, end);
                foreach (var interval in intersectedLoadedIntervals)
                {
                    loadedIntervals.Remove(interval);
                }

                loadedIntervals.Add(newInterval);

                intervalStart = start;
                intervalEnd = end;

                ignoredToloadingIds = cachedAcivities
                    .Where(x => x.StartDate >= start && x.StartDate <= end || x.EndDate >= start && x.EndDate <= end)
                    .Select(x => x.Id).ToList();
            }
            else
            {
                // Exactly one overlap: activities cached in the overlap are skipped and that
                // interval is replaced by its merge with the request. With loaded [1..7] and
                // request [5..12], the overlap is [5..7], the entry becomes [1..12], and the query
                // still covers [5..12].
                var diff = intersectedLoadedIntervals.First().Intersect(e.Interval);
                ignoredToloadingIds = cachedAcivities
                    .Where(x => x.StartDate >= diff.Start && x.StartDate <= diff.End ||
                                x.EndDate >= diff.Start && x.EndDate <= diff.End).Select(x => x.Id).ToList();
                var index = loadedIntervals.IndexOf(intersectedLoadedIntervals.First());
                loadedIntervals[index] = intersectedLoadedIntervals.First().Merge(e.Interval);
            }

            List<SchedulerActivity> loadedAppointments;
            // An activity matches when its start or its end falls in the range. Contact mode
            // ignores the user selection and user mode ignores contacts; both modes leave out the
            // recurring and reminder-bearing activities that LoadSpecialAppointments handles.
            if (selectedContactIds.Any())
            {
                loadedAppointments = _viewModel.SchedulerActivities.Where(x => (x.StartDate >= intervalStart && x.StartDate <= intervalEnd || x.EndDate >= intervalStart && x.EndDate <= intervalEnd)
                    && x.Contacts.Any(y => selectedContactIds.Contains(y.ContactId))
                    && !ignoredToloadingIds.Contains(x.Id)
                    && x.RecurrenceInfo == string.Empty && x.ReminderInfo == string.Empty).ToList();
            }
            else
            {
                loadedAppointments = _viewModel.SchedulerActivities.Where(x => (x.StartDate >= intervalStart && x.StartDate <= intervalEnd || x.EndDate >= intervalStart && x.EndDate <= intervalEnd)
                   && usersXmlStrings.Any(y => x.SchedulerUserIds.Contains($"Value=\"{y}\""))
                   && !ignoredToloadingIds.Contains(x.Id)
                   && x.RecurrenceInfo == string.Empty && x.ReminderInfo == string.Empty).ToList(); 
            }

            // Builds a display string of participant names separated by "; " and trims the last
            // separator; users U1 and U2 give "U1; U2".
            foreach(var item in loadedAppointments)
            {
                var resourceIds = (ResourceIdCollection)new AppointmentResourceIdCollectionXmlPersistenceHelper(new ResourceIdCollection()).FromXml(item.SchedulerUserIds);
                var users = String.Empty;
                foreach (int resourceId in resourceIds)
                {
                    users += _viewModel.SchedulerUsers.Where(x => x.Id == resourceId).Select(x => x.UserName).FirstOrDefault();
                    users += "; ";
                }

                item.SchedulerUser = users.Substring(0, users.Length - 2);
            }

            IncludeShedulerCustomFields(loadedAppointments);
            cachedAcivities.AddRange(loadedAppointments);
            storage.Appointments.DataSource = cachedAcivities;
            // The refresh runs after the new items are bound, so they show at once.
            await InitStorageRefreshData();
        }

        public async Task<Appointment> AddAndGetSchedulerActivity(SchedulerActivity activity)
        {
            // The activity is appended to the cache without any interval check, the storage is
            // refreshed on the dispatcher, and the storage appointment with the same id is
            // returned, or null when none is found.
            cachedAcivities.Add(activity);
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (schedulerControl.GetService<ISchedulerStateService>().IsDataRefreshAllowed)
                {
                    schedulerControl.Storage.RefreshData();
                    _eventAggregator.GetEvent<CompositePresentationEvent<AppointmentsStorageRefreshedEvent>>()
                        .Publish(new AppointmentsStorageRefreshedEvent(IsSingleton));
                }
            }));
            return schedulerControl.Storage.AppointmentStorage.Items.FirstOrDefault(x => (int)x.Id == activity.Id);
        }

        /// <summary>
        /// Fills the custom-field lists from the related data: contact ids, contractor ids and
        /// resource ids parsed back from SchedulerUserIds. The property names match the custom
        /// fields that the handlers above read from appointments.
        /// </summary>
        private static void IncludeShedulerCustomFields(IEnumerable<SchedulerActivity> activities)
        {
            foreach (var activity in activities)
            {
                if (activity.Contacts != null)
                {
                    activity.ContactsCustomField = activity.Contacts.Select(x => x.ContactId).Cast<object>().ToList();
                }

                if (activity.SchedulerAppointmentContractors != null)
                {
                    activity.ContractorsCustomField = activity.SchedulerAppointmentContractors.Select(x => x.ContractorId)
                                        .Cast<object>().ToList();
                }

                if (!string.IsNullOrEmpty(activity.SchedulerUserIds))
                {
                    var resourceIds = (ResourceIdCollection)new AppointmentResourceIdCollectionXmlPersistenceHelper(new ResourceIdCollection()).FromXml(activity.SchedulerUserIds);
                    activity.SchedulerUsersCustomField = resourceIds.ToList();
                }
            }
        }
    }
}
