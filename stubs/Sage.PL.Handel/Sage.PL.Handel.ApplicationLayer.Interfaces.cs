// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.Interfaces: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.Interfaces
{
    public interface IAppSettingsProvider
    {
        T Get<T>(string key);
        bool UseMetadataFormCache { get; }
    }

    /// <summary>The program's settings from its configuration file.</summary>
    public class AppSettingsProvider : IAppSettingsProvider
    {
        public T Get<T>(string key)
        {
            var value = global::System.Configuration.ConfigurationManager.AppSettings[key];
            return value == null ? default(T) : (T)global::System.Convert.ChangeType(value, global::System.Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), global::System.Globalization.CultureInfo.InvariantCulture);
        }

        public bool UseMetadataFormCache => Get<bool>("UseMetadataFormCache");
    }
}

namespace Sage.PL.Handel.ApplicationLayer.Interfaces
{

    public interface IObjectPool<T>
    {
        T Acquire();
    }

    public interface IClassificationsDependentSqlViewsRefresher
    {
        void RegisterSqlViewClassificationDefDependency(string sqlViewName, System.Guid classificationDefinitionGuid);
    }

}
