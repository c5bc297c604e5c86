using System;
using System.Runtime.InteropServices;
using Sage.PL.App.Interfaces.Navigation;

namespace HM.Application
{
    #region MainWindowModule
    partial class MainWindowModule : IMainWindowProviderNative, IMainWindowHandleProvider
    {
    #region Methods
        #region Initialize
        /// <summary>
        /// Udostępnia główne okno HMF pozostałym modułom i podłącza obsługę zmian stanu firmy.
        /// </summary>
        public virtual unsafe void Initialize()
        {
            // Registers this same instance under both interfaces, so any module resolving either
            // one gets this object.
            _container.RegisterInstance<IMainWindowProviderNative>(this);
            _container.RegisterInstance<IMainWindowHandleProvider>(this);
            // AllocHGlobal memory is neither moved nor collected, and it starts uninitialized,
            // which is why a new struct is assigned into it at once. The block stays allocated
            // until ReleaseResources frees it.
            _companyStateChangeHandler = (CompanyStateChangeHandler*)Marshal.AllocHGlobal(sizeof(CompanyStateChangeHandler));
            *_companyStateChangeHandler = new CompanyStateChangeHandler();
            _sageConnectStateChangedHandler = (SageConnectStateChangedHandler*)Marshal.AllocHGlobal(sizeof(SageConnectStateChangedHandler));
            *_sageConnectStateChangedHandler = new SageConnectStateChangedHandler();
        }
        #endregion
        #region GetMainWindow
        public unsafe CMainFrame* GetMainWindow()
        {
            return HandelNative.GetMainFrame();
        }
        #endregion
        #region GetMainWindowHandle
        public unsafe IntPtr GetMainWindowHandle()
        {
            // When IsHmfWithGUI returns false, the frame pointer is never dereferenced and
            // IntPtr.Zero is returned.
            return IsHmfWithGUI() ? GetMainWindow()->m_hWnd : IntPtr.Zero;
        }
        #endregion
        #region ReleaseResources
        protected virtual unsafe void ReleaseResources()
        {
            // Each pointer is set to null after it is freed, so calling this again is harmless.
            if (_companyStateChangeHandler != null)
            {
                Marshal.FreeHGlobal((IntPtr)_companyStateChangeHandler);
                _companyStateChangeHandler = null;
            }
            if (_sageConnectStateChangedHandler != null)
            {
                Marshal.FreeHGlobal((IntPtr)_sageConnectStateChangedHandler);
                _sageConnectStateChangedHandler = null;
            }
        }
        #endregion
        #region GetAmFirma
        unsafe AmFirma* GetAmFirma()
        {
            return HandelNative.GetAmFirma();
        }
        #endregion
    #endregion
    }
    #endregion

}
