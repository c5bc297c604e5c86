using Sage.PL.OnlineLicencing.Interfaces;
using Sage.PL.OnlineLicencing.Interfaces.Entities;
using System.Collections.Generic;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
   /// <summary>
   /// represents a class responsible for registering and unregistering a main functionality use of HM module licence.
   /// </summary>
   public class LicenceUseRegistrar
   {
      private IFunctionalitiesUseManager functionalitiesUseManager;
      private ILicencingManager licencingManager;


      /// <summary>
      /// creates a new instance of the <see cref="LicenceUseRegistrar"/> class.
      /// </summary>
      /// <param name="licencingManager">a licencing module manager object.</param>
      /// <param name="functionalitiesUseManager">a functionalities use manager object.</param>
      public LicenceUseRegistrar( ILicencingManager licencingManager, IFunctionalitiesUseManager functionalitiesUseManager )
      {
         this.licencingManager = licencingManager;
         this.functionalitiesUseManager = functionalitiesUseManager;
      }


      /// <summary>
      /// performs registration of a main functionality use of a given module licence.
      /// </summary>
      /// <param name="moduleLicenceCode">a module licence code, validation verified.</param>
      public void RegisterLicenceUse( string moduleLicenceCode )
      {
         // holds exactly one entry. a null module licence code throws ArgumentNullException here,
         // before either manager is called.
         var moduleFunctionalitiesCodes = new Dictionary<string, IList<string>>
         {
            { moduleLicenceCode, new string[] { FunctionalityUse.MainFunctionalityCode } }
         };

         // required module licences are declared to the licencing manager before the use is
         // registered, and only the main functionality is listed for the given module.
         licencingManager.SetRequiredModuleLicencesAndFunctionalitiesCodes( moduleFunctionalitiesCodes );
         functionalitiesUseManager.RegisterModuleFunctionalityUse( moduleLicenceCode, FunctionalityUse.MainFunctionalityCode );
      }


      /// <summary>
      /// performs unregistration of a main functionality use of a given module licence.
      /// </summary>
      /// <param name="moduleLicenceCode">a module licence code, validation verified.</param>
      public void UnregisterLicenceUse( string moduleLicenceCode )
      {
         // only the functionalities use manager is called; the required codes given to the
         // licencing manager in RegisterLicenceUse are not touched.
         functionalitiesUseManager.UnregisterModuleFunctionalityUse( moduleLicenceCode, FunctionalityUse.MainFunctionalityCode );
      }
   }
}
