// Stand-in for the suite's Sage.PL.Handel.KSeFSettings.Views: declarations that the first commit uses.

namespace Sage.PL.Handel.KSeFSettings.Views
{
    public class KsefCustomFieldsListView
    {
    }

    public class ClassificationsDependentSqlViewsRefresher : global::Sage.PL.Handel.ApplicationLayer.Interfaces.IClassificationsDependentSqlViewsRefresher
    {
    }

    public class ChecksArchiveMainView
    {
    }
}
