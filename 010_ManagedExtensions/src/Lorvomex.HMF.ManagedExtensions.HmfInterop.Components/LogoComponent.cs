/*
 * View model for the logo item that holds only its dock side, defaulting to Left. The setter
 * raises PropertyChanged for DockSide on every assignment, even when the value does not change.
 */
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Interfaces.HmfInterop;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop.Components
{
    public class LogoComponent : ViewModelBase
    {
        protected string dockSide = "Left";

        public string DockSide
        {
            get { return dockSide; }
            set
            {
                dockSide = value;
                OnPropertyChanged("DockSide");
            }
        }
    }
}
