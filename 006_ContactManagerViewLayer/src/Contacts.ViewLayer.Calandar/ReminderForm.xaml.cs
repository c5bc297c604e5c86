using System.Windows.Controls;

namespace Contacts.ViewLayer.Calandar
{
    /// <summary>
    /// Okno przypomnień (DataContext: RemindersFormViewModel harmonogramu)
    /// </summary>
    public partial class ReminderForm : UserControl
    {
        /// <summary>
        /// Sets no DataContext; the control that hosts this form must assign it.
        /// </summary>
        public ReminderForm()
        {
            InitializeComponent();
        }
    }
}
