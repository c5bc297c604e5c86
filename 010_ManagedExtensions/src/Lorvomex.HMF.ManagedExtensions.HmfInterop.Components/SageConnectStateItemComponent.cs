/*
 * Status-bar view model mirroring a connection state reported by an ISageConnectStateProvider.
 * Each state event overwrites the three cached values and refreshes all bindings, while the
 * company text is read from the provider on every get instead of being cached.
 */
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Forte.Handel.ManagedExtensions.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop.Components
{
    public class SageConnectStateItemComponent : ViewModelBase
    {
        private ISageConnectStateProvider sageConnectStateProvider;
        private ushort connectionStatus;
        private ushort processStatus;
        private ushort documentCounter;

        public SageConnectStateItemComponent(ISageConnectStateProvider sageConnectStateProvider)
        {
            this.sageConnectStateProvider = sageConnectStateProvider;
            this.sageConnectStateProvider.SageConnectStateChanged += SageConnectStateProvider_SageConnectStateChanged;
        }

        private void SageConnectStateProvider_SageConnectStateChanged(ushort connectionStatus, ushort processStatus, ushort documentCounter)
        {
            this.connectionStatus = connectionStatus;
            this.processStatus = processStatus;
            this.documentCounter = documentCounter;
            OnPropertyChanged(null);
        }

        public string Company
        {
            get { return sageConnectStateProvider.sdCompany; }
        }

        public ushort ConnectionStatus
        {
            get { return connectionStatus; }
        }

        public ushort ProcessStatus
        {
            get { return processStatus; }
        }

        public ushort DocumentCounter
        {
            get { return documentCounter; }
        }

        public bool IsVisible
        {
            // All fields start at 0, so the item stays hidden until an event brings a nonzero
            // connection status, and a later event with status 0 hides it again.
            get { return connectionStatus != 0; }
        }

        public string DockSide
        {
            get { return "Right"; }
        }
    }
}
