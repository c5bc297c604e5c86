using Sage.PL.OnlineLicencing.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
   /// <summary>
   /// represents the licences administration of the Sage50c application; the online licencing module uses it.
   /// </summary>
   public class LicencesAdminApp : ILicencesAdminApp
   {
   }
}
