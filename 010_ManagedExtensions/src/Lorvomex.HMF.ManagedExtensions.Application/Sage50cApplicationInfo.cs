using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.Enums;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
   /// <summary>
   /// represents a object containing informations about a running Sage50c application.
   /// </summary>
   public class Sage50cApplicationInfo : BaseApplicationInfo, IApplicationInfo, IProductLineInfo, IModuleLicenceCode
   {
      /// <summary>
      /// creates a new instance of the <see cref="Sage50cApplicationInfo"/> class.
      /// </summary>
      public Sage50cApplicationInfo()
      {
      }


      public override string ProductName => "Handel";
      public override string ModuleCode => "HMF";
      /// <summary>
      /// BootstrapperRunner reads this code when it queues a start. It registers licence use under
      /// it on start and unregisters it on Close, so both use the same value.
      /// </summary>
      public string ModuleLicenceCode => "H50";

      public override AppDistribution Distribution => AppDistribution.Sage50CP;
      public override SageProductLine ProductLine => SageProductLine.Sage50c;
   }
}
