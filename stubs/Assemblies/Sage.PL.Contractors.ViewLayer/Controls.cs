// Stand-in for the contractors' WPF controls (Sage.PL.Contractors.Controls, Sage.PL.Contractors.Views in Sage.PL.Contractors.ViewLayer).
using System;
using System.Windows.Controls;

namespace Sage.PL.Contractors.Controls
{
    public class ContractorDropdownControl : Control
    {
        public event EventHandler OnPopupOpening;
        public event EventHandler OnPopupOpened;
        public event EventHandler OnPopupClosed;
    }
}

namespace Sage.PL.Contractors.Views
{
    public class EditIncidentalContractorDialog : UserControl
    {
        public object GetContractorData() => DataContext;
    }
}
