using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.Consts;
using Contacts.Interfaces.Events;
using Contacts.Interfaces.ViewModelsInterfaces;
using Contacts.Interfaces.ViewsInterfaces;
using DevExpress.XtraScheduler;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using Sage.PL.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Contacts.ApplicationLayer.ViewModels.Contacts
{
    /// <summary>
    /// ViewModel zakładki czynności kontaktu
    /// </summary>
    public class ContactDetailsActivitiesViewModel : IContactPartialViewModel
    {
        private readonly ICalendarApplicationService _calendarApplicationService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IShowMessage _showMessage;
        private readonly IUnityContainer _container;
        private Contact _contact;

        public ContactDetailsActivitiesViewModel(ICalendarApplicationService calendarApplicationService, IEventAggregator eventAggregator, IShowMessage showMessage, IUnityContainer container)
        {
            _calendarApplicationService = calendarApplicationService;
            _eventAggregator = eventAggregator;
            _showMessage = showMessage;
            _container = container;
            Activities = new ObservableCollection<SchedulerActivity>();
            SelectedActivities = new ObservableCollection<SchedulerActivity>();
        }

        public ObservableCollection<SchedulerActivity> Activities { get; private set; }
        public ObservableCollection<SchedulerActivity> SelectedActivities { get; private set; }

        public void SetContact(Contact contact)
        {
            _contact = contact;
            ReloadActivities();
        }

        public void RegisterEvents()
        {
            _eventAggregator.GetEvent<CompositePresentationEvent<NewAppointmentsEvent>>().Subscribe(OnNewAppointments);
            _eventAggregator.GetEvent<CompositePresentationEvent<AppointmentsChangedEvent>>().Subscribe(OnAppointmentsChanged);
            _eventAggregator.GetEvent<CompositePresentationEvent<AppointmentsRemovedEvent>>().Subscribe(OnAppointmentsRemoved);
        }

        public void DisposeEvents()
        {
            _eventAggregator.GetEvent<CompositePresentationEvent<NewAppointmentsEvent>>().Unsubscribe(OnNewAppointments);
            _eventAggregator.GetEvent<CompositePresentationEvent<AppointmentsChangedEvent>>().Unsubscribe(OnAppointmentsChanged);
            _eventAggregator.GetEvent<CompositePresentationEvent<AppointmentsRemovedEvent>>().Unsubscribe(OnAppointmentsRemoved);
        }

        /// <summary>
        /// Otwiera w kalendarzu formularz nowej czynności z tym kontaktem
        /// </summary>
        public void AddNewActivity()
        {
            // The new appointment is opened in the shared calendar's edit form, not stored here.
            // The list refreshes through the appointment events.
            var calendar = _container.Resolve<IGlobalCalendar>("GlobalCalendar");
            var appointment = calendar.Control.Storage.AppointmentStorage.CreateAppointment(AppointmentType.Normal);
            // Defaults: starts now and lasts one hour.
            appointment.Start = DateTime.Now;
            appointment.Duration = TimeSpan.FromHours(1);
            // Custom fields hold lists of ids. The contractor field is set only when the contact
            // has a contractor.
            appointment.CustomFields["ContactsCustomField"] = new List<object> { _contact.Id };
            if (_contact.ContractorId.HasValue)
                appointment.CustomFields["ContractorsCustomField"] = new List<object> { _contact.ContractorId.Value };
            calendar.Control.ShowEditAppointmentForm(appointment);
        }

        public void RemoveActivity()
        {
            if (_showMessage.ShowQuestion(Resourses.DeleteActivitiesQuestion, "Usuwanie czynności") != MessageResult.Yes)
                return;
            // ToList takes a snapshot of the selection. Each published removal reloads Activities,
            // and the selection may change while the loop runs.
            foreach (var activity in SelectedActivities.ToList())
            {
                _calendarApplicationService.RemoveSchedulerActivity(activity.Id);
                _eventAggregator.GetEvent<CompositePresentationEvent<AppointmentsRemovedEvent>>().Publish(new AppointmentsRemovedEvent(activity.Id));
            }
        }

        private void OnNewAppointments(NewAppointmentsEvent e) => ReloadActivities();
        private void OnAppointmentsChanged(AppointmentsChangedEvent e) => ReloadActivities();
        private void OnAppointmentsRemoved(AppointmentsRemovedEvent e) => ReloadActivities();

        private void ReloadActivities()
        {
            Activities.Clear();
            // An Id of 0 means the contact is not saved yet, so there are no activities to load
            // and the list stays empty.
            if (_contact != null && _contact.Id != 0)
                Activities.AddRange(_calendarApplicationService.GetContactActivities(_contact.Id));
        }
    }
}
