using Sage.PL.OnlineLicencing.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
   /// <summary>
   /// represents a validator of a Sage50c licence to register; the online licencing module calls it.
   /// </summary>
   public class Sage50cLicenceToRegisterValidator : ILicenceToRegisterValidator
   {
   }
}
