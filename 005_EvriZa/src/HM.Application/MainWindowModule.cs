/*
 * Module that keeps the Unity container passed to its constructor and native pointers to
 * company-state and Sage Connect state handlers. It reports through IsHmfWithGUI whether the
 * application mode is non-zero and exposes one static Application through App. Dispose calls
 * Dispose(true), which calls ReleaseResources whatever the flag is.
 */
using System;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows;

namespace HM.Application
{
    #region MainWindowModule
    partial class MainWindowModule : IModule, IDisposable
    {
    #region Constructors
        #region MainWindowModule
        public MainWindowModule(IUnityContainer container)
        {
            _container = container;
        }
        #endregion
    #endregion
    #region Methods
        #region Dispose
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #region IsHmfWithGUI
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsHmfWithGUI()
        {
            // An appMode of 0 gives false; any other value, for example 1, gives true.
            return GetAmFirma()->appMode != 0;
        }
        #endregion
        #region Dispose
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool flag)
        {
            ReleaseResources();
        }
        #endregion
    #endregion
    #region Fields
        #region companyStateChangeHandler
        unsafe CompanyStateChangeHandler* _companyStateChangeHandler;
        #endregion
        #region sageConnectStateChangedHandler
        unsafe SageConnectStateChangedHandler* _sageConnectStateChangedHandler;
        #endregion
        #region _container
        IUnityContainer _container;
        #endregion
        #region m_App
        /// <summary>
        /// Static, so one Application object is shared by all instances; the App property reads and
        /// writes it without any checks.
        /// </summary>
        static System.Windows.Application m_App;
        #endregion
    #endregion
    #region Autos
        #region App
        public static System.Windows.Application App
        {
            get
            {
                return m_App;
            }
            set
            {
                m_App = value;
            }
        }
        #endregion
    #endregion
    }
    #endregion

}
