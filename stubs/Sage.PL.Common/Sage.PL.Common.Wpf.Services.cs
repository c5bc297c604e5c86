// Stand-in for the suite's Sage.PL.Common.Wpf.Services: declarations that the first commit uses.

namespace Sage.PL.Common.Wpf.Services
{
    public class GlobalResourcesManager
    {
        /// <summary>Adds the dictionary to the application's resources.</summary>
        public void RegisterResourceDictionary(global::System.Windows.ResourceDictionary dictionary) =>
            global::System.Windows.Application.Current.Resources.MergedDictionaries.Add(dictionary);
    }

    /// <summary>The UI strings of one resource set, for bindings.</summary>
    public class StringsProvider
    {
        public StringsProvider(string resourceSetName)
        {
        }
    }
}
