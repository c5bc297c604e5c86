namespace Sage.PL.Forte.Handel.ManagedExtensions
{
    using System.Resources;

    /// <summary>
    /// Zasoby wyświetlane przez biblioteki CMN w imieniu HM.
    /// </summary>
    internal class ResourcesForCMN
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Sage.PL.Forte.Handel.ManagedExtensions.ResourcesForCMN", typeof(ResourcesForCMN).Assembly);
                return resourceMan;
            }
        }
    }
}
