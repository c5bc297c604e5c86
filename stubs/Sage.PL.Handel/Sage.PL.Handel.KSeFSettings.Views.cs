// Stand-in for the suite's Sage.PL.Handel.KSeFSettings.Views: declarations that the first commit uses.

namespace Sage.PL.Handel.KSeFSettings.Views
{
    public class KsefCustomFieldsListView
    {
    }

    public class ClassificationsDependentSqlViewsRefresher : global::Sage.PL.Handel.ApplicationLayer.Interfaces.IClassificationsDependentSqlViewsRefresher
    {
        /// <summary>The SQL views rebuilt when the definitions of their classifications change.</summary>
        public global::System.Collections.Generic.Dictionary<string, global::System.Guid> Dependencies { get; } = new global::System.Collections.Generic.Dictionary<string, global::System.Guid>();

        public void RegisterSqlViewClassificationDefDependency(string sqlViewName, global::System.Guid classificationDefinitionGuid) => Dependencies[sqlViewName] = classificationDefinitionGuid;
    }

    public class ChecksArchiveMainView
    {
    }
}
