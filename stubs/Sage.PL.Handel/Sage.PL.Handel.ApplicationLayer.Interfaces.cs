// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.Interfaces: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.Interfaces
{
    public interface IAppSettingsProvider
    {
        T Get<T>(string key);
        bool UseMetadataFormCache { get; }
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
