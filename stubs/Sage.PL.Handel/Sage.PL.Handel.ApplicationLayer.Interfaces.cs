// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.Interfaces: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.Interfaces
{
    public interface IAppSettingsProvider
    {
    }
}

namespace Sage.PL.Handel.ApplicationLayer.Interfaces
{
    public interface IHmfViewRegistry
    {
    }

    public interface IObjectPool<T>
    {
    }

    public interface IClassificationsDependentSqlViewsRefresher
    {
    }


}
