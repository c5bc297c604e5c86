/*
 * Builds the native navigation UI in the main frame. Initialize resolves the native main-window
 * provider from _container and allocates unmanaged memory for a left navigation panel, a status
 * bar and a menu bar wrapper. It builds each of them from the frame or the frame's menu handle,
 * then hands the wrapper to the frame. The pointers are kept in fields, and both Dispose overloads
 * end in ReleaseResources.
 */
using System;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace HM.Application
{
    #region LegacyNavigationPanelModule
    partial class LegacyNavigationPanelModule : IModule, IDisposable
    {
    #region Methods
        #region Dispose
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #region Initialize
        public virtual unsafe void Initialize()
        {
            // The as cast gives null when the resolved object lacks IMainWindowProviderNative, and
            // the GetMainWindow call then throws NullReferenceException.
            CMainFrame* _frame = (_container.Resolve(typeof(IMainWindowProviderNative), null) as IMainWindowProviderNative).GetMainWindow();
            // AllocHGlobal memory is outside the garbage collector and is not cleared, so each
            // struct is built in place right after its allocation.
            _leftNavigationPanel = (LegacyLeftNavigationPanel*)Marshal.AllocHGlobal(sizeof(LegacyLeftNavigationPanel));
            *_leftNavigationPanel = new LegacyLeftNavigationPanel(_frame);
            _statusBar = (LegacyStatusBar*)Marshal.AllocHGlobal(sizeof(LegacyStatusBar));
            *_statusBar = new LegacyStatusBar(_frame);
            HMENU__* hMenu_ = _frame->_c_fMainHMenu;

            LegacyMenuBarWrapper* stateTmp = (LegacyMenuBarWrapper*)Marshal.AllocHGlobal(sizeof(LegacyMenuBarWrapper));
            *stateTmp = new LegacyMenuBarWrapper(hMenu_);
            // The field and the frame receive the same pointer, so both refer to one unmanaged
            // block.
            _legacyMenuBarWrapper = (IMenuBarWrapper*)stateTmp;
            _frame->SetMenuBarControl((IMenuBarWrapper*)stateTmp);
            _frame->WantToCloseCommonCaptionControl(true);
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
        #region _container
        IUnityContainer _container;
        #endregion
        #region _leftNavigationPanel
        unsafe LegacyLeftNavigationPanel* _leftNavigationPanel;
        #endregion
        #region _statusBar
        unsafe LegacyStatusBar* _statusBar;
        #endregion
        #region _legacyMenuBarWrapper
        unsafe IMenuBarWrapper* _legacyMenuBarWrapper;
        #endregion
    #endregion
    }
    #endregion

}
