/*
 * Lists the activities linked to one contractor. The data comes from the appointment storage of
 * the shared global calendar control, not from a database query. SetContarctorById stores the
 * contractor id and fills Activities. Insert and change events from that storage refill the list
 * for the stored id. Filling keeps every appointment when the caller may read all calendars,
 * otherwise only those listing the logged-in user. The kept appointments are mapped to
 * SchedulerActivity and narrowed to those whose contractor field holds the id. Adding opens the
 * calendar's edit form on a new appointment. Removing asks for confirmation and deletes through
 * the calendar service, treating Id 0 as an item not yet stored.
 */
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.EntityDescriptors;
using Microsoft.Practices.Prism.Commands;
using Sage.PL.App.Interfaces.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Transactions;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Sage.PL.Users.Interfaces.Services;
using Contacts.Interfaces.ViewsInterfaces;
using Contacts.BusinessLayer.Model;
using DevExpress.XtraScheduler.Internal.Implementations;
using DevExpress.Xpf.Scheduler;
using DevExpress.XtraScheduler;
using Sage.PL.Users.Interfaces.DTO;
using Sage.PL.Common.Interfaces;
using Microsoft.Practices.Unity;
using Sage.PL.Common.Wpf;
using System.Text;

namespace Contacts.ApplicationLayer.ViewModels.Calendar
{
    /// <summary>
    /// ViewModel dla widoku zawierającego spis czynności dla jednego z kontaktów
    /// </summary>
    public class ContractorActivitiesViewModel
    {
        #region Constructor and Fields
        private readonly ICalendarApplicationService _calendarApplicationService;
        private readonly IUnityContainer _container;
        private readonly ILoginService _loginService;
        private readonly IModulePermissionManager _modulePermissionManager;
        private readonly IShowMessage _showMessageService;
        private readonly IUsersService _usersService;
        private readonly IGlobalCalendar _calendar;
        private User _loggedUser;
        private bool _hasPermissonToAllEvents;
        private int _contractorId;
        private ICommand _openActivityCommand;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="calendarApplicationService">Serwis kalendarza</param>
        public ContractorActivitiesViewModel(ICalendarApplicationService calendarApplicationService, IUnityContainer container,
            ILoginService loginService, IModulePermissionManager modulePermissionManager, IShowMessage showMessageService, IUsersService usersService)
        {
            _calendarApplicationService = calendarApplicationService;
            _container = container;
            _loginService = loginService;
            _usersService = usersService;
            _modulePermissionManager = modulePermissionManager;
            _showMessageService = showMessageService;
            // Named registration for the calendar whose control storage this view model reads and
            // whose edit form it opens.
            _calendar = _container.Resolve<IGlobalCalendar>("GlobalCalendar");
            // Called last because it uses the calendar, the login service and the container
            // assigned above.
            InitializeFields();
        }

        /// <summary>
        /// Inicjalizacja komend i kolekcji danych
        /// </summary>
        private void InitializeFields()
        {
            // The logged-in user is captured once. The permission checks below compare against
            // this snapshot.
            _loggedUser = _loginService.CurrentUser;
            // Checked once at construction and used only for removal rights and the confirmation
            // text. GetContactsActivities checks a different operation on every reload.
            _hasPermissonToAllEvents = _modulePermissionManager.HasOperationPermission("{'Lorvomex':'1020','LorvomexERP':'CMF1020'}");
            // One handler serves both the insert and change events. The shared storage holds
            // references to this view model through them.
            _calendar.Control.Storage.AppointmentsInserted += OnAppointmentsChanged;
            _calendar.Control.Storage.AppointmentsChanged += OnAppointmentsChanged;
            Activities = new ObservableCollection<SchedulerActivity>();
            SelectedActivities = new ObservableCollection<SchedulerActivity>();
            // The open command takes no parameter and acts on the current selection.
            _openActivityCommand = new DelegateCommand(OpenActivity);
            InitializeToolbarCommands();
        }

        /// <summary>
        /// Dostarcza nagłówka grida
        /// </summary>
        public string HeaderInfo
        {
            get { return "Lista czynności kontrahenta"; }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Odświeża listę po dodaniu lub zmianie czynności w kalendarzu
        /// </summary>
        private void OnAppointmentsChanged(object sender, PersistentObjectsEventArgs persistentObjectsEventArgs)
        {
            // Reloads for the stored contractor id, which is 0 until SetContarctorById is called.
            ReloadGrid(this._contractorId);
        }

        /// <summary>
        /// Inicjalizuje polecenia dla toolbara
        /// </summary>
        private void InitializeToolbarCommands()
        {
            // The new-activity plugin comes first in the toolbar and the remove plugin second,
            // resolved by name from the container.
            List<ICommand> commands = new List<ICommand>() { _container.Resolve<ICommandPlugin<SchedulerActivity>>("ContractorNewActivityCommand"),
                                            _container.Resolve<ICommandPlugin<SchedulerActivity>>("ContractorRemoveActivityCommand") };
            ToolbarCommands = new ObservableCollection<ICommand>(commands);
        }


        /// <summary>
        /// Metoda otwierająca nową czynność do edycji
        /// </summary>
        private void OpenActivity()
        {
            // Only the first selected activity is opened.
            var selectedItem = SelectedActivities.FirstOrDefault();
            if (selectedItem == null)
            {
                return;
            }
            Appointment currentAppointment = null;
            // Id 0 marks an activity that has no database id yet.
            if (selectedItem.Id == 0) // jest to nowa czynność która nie została jeszcze dodana do bazy, więc nie ma jej id w bazie
            {
                // The newest storage item is taken to be the unsaved one. Last throws
                // InvalidOperationException if the storage is empty.
                currentAppointment = _calendar.Control.Storage.AppointmentStorage.Items.Last(); // to jest ta którą dodaliśmy tu
            }
            else
            {
              // Each storage id is cast to int and compared with the selected activity's id.
              currentAppointment = _calendar.Control.Storage.AppointmentStorage.Items.FirstOrDefault(x => (int)x.Id == SelectedActivities.FirstOrDefault().Id);

              // czynność może być wyjątkiem czynności cyklicznej, więc szukamy jej wśród wyjątków czynności bazowych

              if (currentAppointment == null)
              {

                // When the id is not found among top-level items, each recurring base
                // appointment's exceptions are searched, stopping at the first match.
                foreach (Appointment item in _calendar.Control.Storage.AppointmentStorage.Items.Where(x => x.IsBase == true))
                  if (item.HasExceptions)
                  {
                    var exceptionCurrentAppointment = item.GetExceptions().FirstOrDefault(x => (int)x.Id == selectedItem.Id);
                    if (exceptionCurrentAppointment != null)
                    {
                      currentAppointment = exceptionCurrentAppointment;
                      break;
                    }
                  }
              }

            }
            // Opens whatever was found for editing. The search above can leave this value null.
            _calendar.Control.ShowEditAppointmentForm(currentAppointment);
        }


        /// <summary>
        /// Ustawia wymgany kontakt i odświeża tabele
        /// </summary>
        public void SetContarctorById(int contactorId)
        {
            // The id is stored so later storage events reload the same contractor.
            _contractorId = contactorId;
            ReloadGrid(_contractorId);
        }

        /// <summary>
        /// odświeża
        /// </summary>
        private void ReloadGrid(int contactorId)
        {
            // The collection is cleared and refilled in place, so bindings keep the same instance.
            // The contactorId argument is not used; the list reads _contractorId.
            Activities.Clear();
            Activities.AddRange(GetContactsActivities());
        }


        /// <summary>
        ///  Zwraca wszystkie czynności powiązanymi z danym kontrahentem
        /// </summary>
        private List<SchedulerActivity> GetContactsActivities()
        {
            
            List<SchedulerActivity> listSchedulerActivities = new List<SchedulerActivity>();

            // Re-evaluated on every reload, so a permission change applies at the next refresh.
            bool canReadAll = _modulePermissionManager.HasOperationPermission("{'Lorvomex':'1010','LorvomexERP':'CMF1010'}");

            // jeżeli nie, to zwracamy tylko czynności zalogowanego użytkownika
            var appointments = canReadAll ? _calendar.Control.Storage.AppointmentStorage.Items :
                _calendar.Control.Storage.AppointmentStorage.Items.Where(UserHasPermissionToSchedulerActivity);

            // Each kept appointment is mapped by the calendar, and its SchedulerUser is replaced
            // with the joined user logins.
            listSchedulerActivities.AddRange(appointments.Select(x =>
                {
                    SchedulerActivity activity = _calendar.MapAppointmentInstanceToSchedulerActivity(x as AppointmentInstance);
                    activity.SchedulerUser = GetSchedulerUsersText(x as AppointmentInstance);
                    return activity;
                }));
            // Filtering by contractor happens after mapping. The field is cast to List<object> and
            // each element unboxed to int. For example, a field holding 3 and 7 with contractor 7
            // keeps the activity.
            return listSchedulerActivities.Where(x => ((List<object>)x.ContractorsCustomField).Any(y => (int)y == _contractorId))
                    .ToList();
        }

        private string GetSchedulerUsersText(AppointmentInstance appointmentInstance)
        {
            List<object> of = appointmentInstance.CustomFields["SchedulerUsersCustomField"] as List<object>;
            // Each user id is turned into a login and the logins are joined with "; ". For ids 2
            // and 5 with logins "ab" and "cd", the result is "ab; cd".
            return string.Join("; " , of.Select(x => _usersService.GetUserLoginById((int)x)));
        }

        /// <summary>
        /// Metoda sprawdza, czy wczytane czynności są dostępne dla zalogowanego użytkownika
        /// </summary>
        private bool UserHasPermissionToSchedulerActivity(Appointment appointment)
        {
            // The user ids are unboxed to int, and the appointment is visible when the logged-in
            // user's id is among them.
            return (appointment.CustomFields["SchedulerUsersCustomField"] as List<object>)
                                 .Cast<int>().Contains(_loggedUser.Id);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Lista czynności 
        /// </summary>
        public ObservableCollection<global::Contacts.BusinessLayer.Model.SchedulerActivity> Activities { get; set; }
        /// <summary>
        /// Lista zaznaczonych czynności 
        /// </summary>
        public ObservableCollection<global::Contacts.BusinessLayer.Model.SchedulerActivity> SelectedActivities { get; set; }
        /// <summary>
        /// Lista poleceń dla toolbara
        /// </summary>
        public ObservableCollection<ICommand> ToolbarCommands { get; set; }
        /// <summary>
        /// Polecenie otwierające zaznaczoną czynność do edycji
        /// </summary>
        public ICommand OpenActivityCommand
        {
            get { return _openActivityCommand; }

        }


        #endregion

        #region Public methods

        /// <summary>
        /// Tworzy nową czynność powiązaną z kontrahentem i otwiera ją do edycji
        /// </summary>
        public void AddNewActivity()
        {

            // New appointment starting now and lasting one hour.
            Appointment appointment = _calendar.Control.Storage.AppointmentStorage.CreateAppointment(AppointmentType.Normal);
            appointment.Start = DateTime.Now;
            appointment.Duration = TimeSpan.FromHours(1);
            // Setting the contractor field lets the saved appointment pass the filter in
            // GetContactsActivities when the storage events trigger a reload.
            appointment.CustomFields["ContractorsCustomField"] = new List<object>() { _contractorId };

            _calendar.Control.ShowEditAppointmentForm(appointment);
        }

        /// <summary>
        /// Po potwierdzeniu usuwa zaznaczone czynności, do których użytkownik ma uprawnienia
        /// </summary>
        public void RemoveActivity()
        {
            // The selection is split into activities the user may not remove and, further down,
            // those they may.
            var appointmentsWithoutPermissionToRemove = SelectedActivities
                            .Where(x => !CanRemoveAppointment(x)).ToList();
            // The message is built before the empty-selection check, so it is also built when
            // nothing is selected.
            var questionMessage = BuildMessage(appointmentsWithoutPermissionToRemove);
            // Short-circuit evaluation means no question is shown, and nothing is removed, when
            // the selection is empty.
            if (SelectedActivities.Count > 0 && _showMessageService.ShowQuestion(questionMessage, "Usuwanie czynności z kontaktu") == MessageResult.Yes)
            {
                // Except uses SchedulerActivity's default equality and returns a separate list, so
                // removing from Activities below does not disturb the loop.
                var appointmentsToRemove = SelectedActivities.Except(appointmentsWithoutPermissionToRemove).ToList();
                // The loop walks from the end of the list to the start.
                for (var i = appointmentsToRemove.Count - 1; i >= 0; i--)
                {
                    //jeżel id nie jest zerowe, to można je usunąć poprzez id, natomiast id zerowe wskazuje na czynność dodaną przez użytkownika a nie wysłaną do bazy
                    // dlatego w ciągu sekwencji ostatnia jest ta, którą usuwamy
                    if (appointmentsToRemove[i].Id != 0)
                    {
                        _calendarApplicationService.RemoveSchedulerActivity(appointmentsToRemove[i].Id);
                    }
                    else
                    {
                        // For an unsaved item, whatever activity the service lists last is removed
                        // instead of one matched by id.
                        _calendarApplicationService.RemoveSchedulerActivity(_calendarApplicationService.GetAllSchedulerActivities().Last().Id);
                    }
                    // Only the view's list is updated here. SelectedActivities and the calendar
                    // storage are not touched by this method.
                    Activities.Remove(appointmentsToRemove[i]);
                }
            }
        }

        private bool CanRemoveAppointment(SchedulerActivity activity)
        {
            // Removal is allowed for the user's own activities, or for any activity when the
            // all-events permission was granted at construction.
            return activity.SchedulerUserId == _loggedUser.Id
                || _hasPermissonToAllEvents;
        }

        private string BuildMessage(List<SchedulerActivity> appointmentsWithoutPermissionToRemove)
        {
            var stringBuilder = new StringBuilder();
            // Without the all-events permission, the message has up to two parts. With 5 selected
            // and 2 forbidden, it gives a "no permission for 2" line and then asks about deleting
            // 3.
            if (!_hasPermissonToAllEvents)
            {
                if (appointmentsWithoutPermissionToRemove.Count > 0)
                {
                    stringBuilder.AppendLine($"Nie masz uprawnień do usunięcia {appointmentsWithoutPermissionToRemove.Count} czynności.");
                }
                // When every selected activity is forbidden, only the refusal line is produced.
                if (SelectedActivities.Count - appointmentsWithoutPermissionToRemove.Count > 0)
                {
                    stringBuilder.AppendLine("Czy na pewno chcesz usunąć ");
                    stringBuilder.Append(SelectedActivities.Count - appointmentsWithoutPermissionToRemove.Count);
                    stringBuilder.Append(" czynności?");
                }
            }
            else
            {
                // With the all-events permission, nothing is forbidden. The text is singular for
                // one activity and otherwise includes the count.
                if (SelectedActivities.Count == 1)
                {
                    stringBuilder.AppendLine("Czy na pewno chcesz usunąć czynność?");
                }
                else
                {
                    stringBuilder.AppendLine("Czy na pewno chcesz usunąć ");
                    stringBuilder.Append(SelectedActivities.Count);
                    stringBuilder.Append("?");
                }
            }
            return stringBuilder.ToString();
        }
        #endregion
    }
}
