using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Scheduler;
using DevExpress.XtraScheduler;

namespace Contacts.ViewLayer.Calandar
{
    /// <summary>
    /// Formularz czynności otwierany z kalendarza (nowa lub edytowana czynność)
    /// </summary>
    public partial class SchedulerActivityFormView : UserControl, IDisposable
    {
        private readonly SchedulerControl _control;
        private readonly Appointment _appointment;

        /// <summary>
        /// Fills the editors from the appointment once. Nothing is written back until OK, so Cancel
        /// leaves the appointment unchanged.
        /// </summary>
        public SchedulerActivityFormView(SchedulerControl control, Appointment appointment)
        {
            _control = control;
            _appointment = appointment;
            Controller = new AppointmentFormController(control, appointment);
            InitializeComponent();
            SubjectEdit.EditValue = appointment.Subject;
            LocationEdit.EditValue = appointment.Location;
            StartEdit.EditValue = appointment.Start;
            EndEdit.EditValue = appointment.End;
            DescriptionEdit.EditValue = appointment.Description;
        }

        public AppointmentFormController Controller { get; private set; }

        private void Button_Ok(object sender, RoutedEventArgs e)
        {
            _appointment.Subject = SubjectEdit.EditValue as string;
            _appointment.Location = LocationEdit.EditValue as string;
            // These direct casts throw if a date editor holds null. The text fields use "as" and
            // take null instead.
            _appointment.Start = (DateTime)StartEdit.EditValue;
            _appointment.End = (DateTime)EndEdit.EditValue;
            _appointment.Description = DescriptionEdit.EditValue as string;
            // A new appointment is added to storage once. An edited one is already there and must
            // not be added again.
            if (!_control.Storage.AppointmentStorage.Items.Contains(_appointment))
                _control.Storage.AppointmentStorage.Items.Add(_appointment);
            // Setting DialogResult closes the host window. WPF throws here unless the window was
            // opened with ShowDialog.
            Window.GetWindow(this).DialogResult = true;
        }

        private void Button_Cancel(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).DialogResult = false;
        }

        public void Dispose()
        {
        }
    }
}
