/*
 * Holds the state behind the calendar view and the save, update and delete operations for its
 * activities. Construction stores the services, builds the two toolbar commands and then calls
 * LoadInitialData. LoadInitialData fetches an activity query from the calendar service, loads the
 * scheduler users and selects the logged-in user as the default shown user. Assigning
 * SelectedUsers raises OnSelectedUserChanged and rebuilds ShownSchedulerUsers. Each write goes
 * through the calendar service and then publishes a Prism event carrying the activity or its id,
 * so other subscribers can refresh.
 */
using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.DTO;
using Contacts.Interfaces.EntityDescriptors;
using Contacts.Interfaces.Events;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.Common.Application;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Users.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Transactions;
using System.Windows.Input;
using DevExpress.Xpf.Scheduler;
using DevExpress.XtraScheduler;

namespace Contacts.ApplicationLayer.ViewModels.Calendar
{
    /// <summary>
    /// ViewModel dla widoku karty kalendarza
    /// </summary>
    public class CalendarCardIndexViewModel : ViewModelBase
    {
        #region Constructor and Fields
        private readonly ICalendarApplicationService _calendarApplicationService;
        private readonly ILoginService _loginService;
        private readonly IUnityContainer _container;
        private readonly IModulePermissionManager _modulePermissionManager;
        private IEnumerable<ICommandPlugin<SchedulerView>> _commands;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Passed only to GetSchedulerActivitiesQueryable. Each view model creates its own
        /// instance.
        /// </summary>
        private WorkingContext workingContext = new WorkingContext();
        private ICommand _printWeekCommand;
        private ICommand _openSearchViewCommand;
        private BindingList<SchedulerUser> _shownSchedulerUsers;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="calendarApplicationService">Serwis kalendarza</param>
        /// <param name="loginService">Serwis do pobierania zalogowanego użytkownika</param>
        public CalendarCardIndexViewModel(ICalendarApplicationService calendarApplicationService, ILoginService loginService, IUnityContainer container, IEnumerable<ICommandPlugin<SchedulerView>> commands,
            IModulePermissionManager modulePermissionManager, IEventAggregator eventAggregator)
        {
            _calendarApplicationService = calendarApplicationService;
            _loginService = loginService;
            _container = container;
            _commands = commands;
            _modulePermissionManager = modulePermissionManager;
            this._eventAggregator = eventAggregator;
            _printWeekCommand = new DelegateCommand(PrintWeek);
            // The named Unity registration is resolved during construction, so a missing
            // registration fails as soon as the view model is built, not when the button is
            // pressed.
            _openSearchViewCommand = _container.Resolve<ICommand>("OpenSearchActivityCommand");
            // This is created before LoadInitialData, so the collection exists before anything
            // else runs.
            SelectedAppointments = new ObservableCollection<Appointment>();
            //Inicjalizacja wstępnych danych
            LoadInitialData();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Property contains print week command for window ActionBar button
        /// </summary>
        public ICommand PrintWeekCommand
        {
            get { return _printWeekCommand; }
        }
        
        /// <summary>
        /// Property contains open search view command for window ActionBar button
        /// </summary>
        public ICommand OpenSearchViewCommand
        {
            get { return _openSearchViewCommand; }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Commands plugins collection as defined in container
        /// </summary>
        public IEnumerable<ICommandPlugin<SchedulerView>> Commands
        {
            get { return _commands; }
            set { _commands = value; }
        }

        /// <summary>
        /// Collection containing all scheduler activities for select
        /// </summary>
        public IQueryable<SchedulerActivity> SchedulerActivities { get; set; }

        /// <summary>
        /// Collection containing all scheduler users
        /// </summary>
        public BindingList<SchedulerUser> SchedulerUsers { get; set; }

        /// <summary>
        /// Collection containing users shown on schedule choosen by user
        /// </summary>
        public BindingList<SchedulerUser> ShownSchedulerUsers
        {
            get { return _shownSchedulerUsers; }
            set
            {
                _shownSchedulerUsers = value;
                // Of the list properties, only this one raises change notification. A replaced
                // SchedulerUsers or SchedulerActivities is not announced to bindings.
                OnPropertyChanged("ShownSchedulerUsers");
            }
        }

        public SchedulerControl Scheduler { get; set; }

        public List<SchedulerUser> SchedulerUsersForComboBox { get; set; }

        /// <summary>
        /// Property contains selected appointments
        /// </summary>
        public virtual ObservableCollection<Appointment> SelectedAppointments { get; set; }
        public SchedulerUser  DefaultUser { get; set; }
        public ICommand AddNewAppointmentCommand { get; private set; }

        public ICommand GetSourceObjectCommand { get; private set; }
 
        /// <summary>
        /// Private backing store for SelectedUsers, declared as an auto-property.
        /// </summary>
        private List<object> _selectedUsers { get; set; }
        public List<object> SelectedUsers { 
            get { return _selectedUsers; }
            set
            {
                // A null assignment falls back to a one-item list holding DefaultUser. If
                // DefaultUser is itself null, that list contains a single null.
                _selectedUsers = value ?? new List<object>(){ DefaultUser };
                // The event fires before ShownSchedulerUsers is rebuilt, so handlers see the new
                // selection but the previous shown list.
                SelectedUserChanged();
                // Each selected object is cast to SchedulerUser, and the result is wrapped in a
                // fresh BindingList so bindings see a replaced collection.
                ShownSchedulerUsers = new BindingList<SchedulerUser>(_selectedUsers.Cast<SchedulerUser>().ToList());
            }
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Method load inital data
        /// </summary>
        private void LoadInitialData()
        {
            // Only a query is stored here. It is enumerated later, by whoever reads
            // SchedulerActivities.
            SchedulerActivities = _calendarApplicationService.GetSchedulerActivitiesQueryable(workingContext);
            InitializeSchedulerUsers();
            // A List copy is taken for the combo box, so later edits to the SchedulerUsers
            // BindingList do not appear in it.
            SchedulerUsersForComboBox = SchedulerUsers.ToList();
            // All users are shown for a moment here, through a second GetSchedulerUsers call. The
            // SelectedUsers assignment two lines below replaces this list.
            ShownSchedulerUsers = new BindingList<SchedulerUser>(_calendarApplicationService.GetSchedulerUsers());
            var userId = _loginService.CurrentUser.Id;
            // Keeps only scheduler users whose Id equals the logged-in user's id. If no user
            // matches, the list is empty and nothing is shown.
            SelectedUsers = SchedulerUsers.Where(x => x.Id == userId).Cast<Object>().ToList();
            // DefaultUser is set after the SelectedUsers assignment, so it is still null while
            // that setter runs. From then on it serves as the null fallback.
            DefaultUser = SelectedUsers.FirstOrDefault() as SchedulerUser;
        }

        private void InitializeSchedulerUsers()
        {
            // Scheduler users are only loaded when someone is logged in.
            if (_loginService.CurrentUser != null)
            {
                SchedulerUsers = new BindingList<SchedulerUser>(_calendarApplicationService.GetSchedulerUsers());
            }
        }


        public void PrintWeek()
        {
        }

        /// <summary>
        /// Method inserting new activity to database
        /// </summary>
        /// <param name="activity">Activity to insert</param>
        /// <returns>Newly added activity ID</returns>
        public int InsertNewActivity(SchedulerActivity activity)
        {
            // This value is replaced by the id the service returns. A throwing save propagates out
            // of the method instead of returning it.
            var activityId = -1;
            // Required joins an ambient transaction or starts one, with ReadCommitted isolation.
            // Disposing the scope without Complete rolls the save back.
            using (var transactionScope =
                            new TransactionScope(
                                TransactionScopeOption.Required,
                                new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted }))
            {
                activityId = _calendarApplicationService.SaveSchedulerActivity(activity);
                transactionScope.Complete();
            }

            // The event is published after the scope is disposed, so it follows the commit. It
            // carries the whole activity, not the new id.
            _eventAggregator.GetEvent<CompositePresentationEvent<NewAppointmentsEvent>>()
                .Publish(new NewAppointmentsEvent(activity));
            
            return activityId;
        }

        /// <summary>
        /// Method removing activity from database
        /// </summary>
        /// <param name="id">Activity ID to remove</param>
        /// <param name="isRecurring">Is activity recurring</param>
        public void DeleteActivity(int id, bool isRecurring)
        {
            // Unlike save and update, removal is not wrapped in a TransactionScope. The event
            // carries only the id.
            _calendarApplicationService.RemoveSchedulerActivity(id);
            _eventAggregator.GetEvent<CompositePresentationEvent<AppointmentsRemovedEvent>>()
                .Publish(new AppointmentsRemovedEvent(id));
        }

        /// <summary>
        /// Method saving changes on activity to database
        /// </summary>
        /// <param name="activity">Activity to save</param>
        public void UpdateActivity(SchedulerActivity activity)
        {
            using (var transactionScope =
                            new TransactionScope(
                                TransactionScopeOption.Required,
                                new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted }))
            {
                _calendarApplicationService.SaveSchedulerActivity(activity);
                transactionScope.Complete();
            }

            // Published after the update's scope is disposed, with the saved activity as payload.
            _eventAggregator.GetEvent<CompositePresentationEvent<AppointmentsChangedEvent>>()
                .Publish(new AppointmentsChangedEvent(activity));
        }

        private bool HasAccessToAllCalandars()
        {
            return _modulePermissionManager.HasOperationPermission("{'Lorvomex':'1010','LorvomexERP':'CMF1010'}");
        }

        #endregion

        /// <summary>
        /// Plain .NET event, raised by the SelectedUsers setter each time it is assigned.
        /// </summary>
        public event Action OnSelectedUserChanged;

        private void SelectedUserChanged()
        {
            // Raised only when at least one handler is attached.
            if (OnSelectedUserChanged != null)
                OnSelectedUserChanged();
        }
    }
}
