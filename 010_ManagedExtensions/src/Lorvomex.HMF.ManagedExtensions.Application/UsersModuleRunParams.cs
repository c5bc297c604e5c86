using Sage.PL.Users.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
   /// <summary>
   /// represents the run parameters of the users module in the Sage50c application.
   /// </summary>
   public class UsersModuleRunParams : IUsersModuleRunParams
   {
   }
}
