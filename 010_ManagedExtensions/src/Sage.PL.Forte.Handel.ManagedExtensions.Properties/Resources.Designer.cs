namespace Sage.PL.Forte.Handel.ManagedExtensions.Properties
{
    using System.Resources;

    /// <summary>
    /// Zasoby tekstowe modułu rozszerzającego HM.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Sage.PL.Forte.Handel.ManagedExtensions.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static string UnimplementedDemoDatabaseCreation
        {
            get { return ResourceManager.GetString("UnimplementedDemoDatabaseCreation"); }
        }
    }
}
