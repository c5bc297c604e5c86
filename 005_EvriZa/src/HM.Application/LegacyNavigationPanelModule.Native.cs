using System;
using System.Runtime.InteropServices;
using Microsoft.Practices.Unity;

namespace HM.Application
{
    #region LegacyNavigationPanelModule
    partial class LegacyNavigationPanelModule
    {
    #region Constructors
        #region LegacyNavigationPanelModule
        public LegacyNavigationPanelModule(IUnityContainer container)
        {
            _container = container;
        }
        #endregion
    #endregion
    #region Methods
        #region ReleaseResources
        /// <summary>
        /// FreeHGlobal requires that these blocks came from Marshal.AllocHGlobal. Each pointer is
        /// set to null after it is freed, so a repeated call frees nothing twice.
        /// </summary>
        protected virtual unsafe void ReleaseResources()
        {
            if (_leftNavigationPanel != null)
            {
                Marshal.FreeHGlobal((IntPtr)_leftNavigationPanel);
                _leftNavigationPanel = null;
            }
            if (_statusBar != null)
            {
                Marshal.FreeHGlobal((IntPtr)_statusBar);
                _statusBar = null;
            }
            if (_legacyMenuBarWrapper != null)
            {
                Marshal.FreeHGlobal((IntPtr)_legacyMenuBarWrapper);
                _legacyMenuBarWrapper = null;
            }
        }
        #endregion
    #endregion
    }
    #endregion

}
