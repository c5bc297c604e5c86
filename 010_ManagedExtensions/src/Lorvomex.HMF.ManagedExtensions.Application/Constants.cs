using System;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
    /// <summary>
    /// PermissionToModuleGuid is the permission handed to ModuleRightToCheck when
    /// Sage50cBootstrapper configures its container.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Uprawnienie do uruchomienia modułu Handel
        /// </summary>
        public static readonly Guid PermissionToModuleGuid = new Guid("70328677-0130-4755-8cb9-3ec01c2231fc");
    }
}
