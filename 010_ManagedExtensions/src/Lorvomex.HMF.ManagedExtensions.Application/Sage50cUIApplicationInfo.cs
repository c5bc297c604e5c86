using Sage.PL.App.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
   /// <summary>
   /// represents a object containing informations about a running Sage50c application with its user interface.
   /// </summary>
   public class Sage50cUIApplicationInfo : Sage50cApplicationInfo, IUIApplicationInfo
   {
   }
}
