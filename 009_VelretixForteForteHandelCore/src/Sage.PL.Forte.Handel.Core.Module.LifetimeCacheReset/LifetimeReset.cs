/*
 * Calls the inherited UnloadCurrentInstances at session boundaries reported by the login service.
 * UserChangedCacheReset remembers the login of the user who logs off and, at the next logon,
 * unloads only if a different login arrives. UserLogOffCacheReset unloads on every logoff. Both
 * hook their handlers in the constructor, so events raised before construction are not seen.
 */
using System;
using Sage.PL.Common.Application.LifetimeManagement;
using Sage.PL.Users.Interfaces.Services;

namespace Sage.PL.Forte.Handel.Core.Module.LifetimeCacheReset
{
    class UserChangedCacheReset : LifetimeControlMediator
    {
        /// <summary>
        /// Login captured at the last logoff; it stays null until the first logoff, so the first
        /// logon after construction never unloads.
        /// </summary>
        string lastLoggedOnUsername;

        public UserChangedCacheReset(ILoginService loginService)
        {
            loginService.UserLoggedOn += LoginService_UserLoggedOn;
            loginService.UserLoggingOff += LoginService_UserLoggingOff;
        }

        void LoginService_UserLoggingOff(object sender, EventArgs e)
        {
            var loginService = sender as ILoginService;
            lastLoggedOnUsername = loginService?.CurrentUser?.Login;
        }

        void LoginService_UserLoggedOn(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(lastLoggedOnUsername))
            {
                var loginService = sender as ILoginService;
                var newUsername = loginService?.CurrentUser.Login;

                // Example: A logs off and B logs on, so the logins differ, instances are unloaded
                // and B is remembered; if A had logged back on, nothing would happen.
                if (newUsername != lastLoggedOnUsername)
                {
                    UnloadCurrentInstances();
                    lastLoggedOnUsername = newUsername;
                }
            }
        }
    }

    public class UserLogOffCacheReset : LifetimeControlMediator
    {
        public UserLogOffCacheReset(ILoginService loginService)
        {
            loginService.UserLoggingOff += LoginService_UserLoggingOff;
        }

        void LoginService_UserLoggingOff(object sender, EventArgs e)
        {
            UnloadCurrentInstances();
        }
    }
}
