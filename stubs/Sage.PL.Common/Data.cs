// Stand-in for the suite's data access (Sage.PL.Common.SQL.DAL, Sage.PL.Common.Tools.*): the EF6 base context, the database wrapper and the card-index source base.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Sage.PL.App.Interfaces.DynamicDataAccess;
using Sage.PL.App.Interfaces.Repositories;
using Sage.PL.Common.Interfaces.CardIndex;

namespace Sage.PL.Common.SQL.DAL
{
    /// <summary>The context of the company database: its connection string is named "HM" in the configuration.</summary>
    [DbConfigurationType(typeof(BaseDbConfiguration))]
    public class BaseDbContext : DbContext
    {
        public BaseDbContext() : base("name=HM")
        {
        }
    }

    /// <summary>The EF configuration of the suite's contexts, named so that EF does not search the program's assembly for one.</summary>
    public class BaseDbConfiguration : DbConfiguration
    {
    }

    /// <summary>A card-index source: the rows of one SQL view, with its additional-field classifications.</summary>
    public abstract class CardIndexQueryableSource<T> where T : class
    {
        protected readonly IDynamicDataRepository dynamicDataRepository;
        protected readonly IColumnDescriptionNavigator columnDescriptionNavigator;
        protected readonly ICardIndexFeaturesSwitch cardIndexFeaturesSwitch;

        protected CardIndexQueryableSource(IDynamicDataRepository dynamicDataRepository, IColumnDescriptionNavigator columnDescriptionNavigator,
            ICardIndexFeaturesSwitch cardIndexFeaturesSwitch, string viewName, params Guid[] classificationGuids)
        {
            this.dynamicDataRepository = dynamicDataRepository;
            this.columnDescriptionNavigator = columnDescriptionNavigator;
            this.cardIndexFeaturesSwitch = cardIndexFeaturesSwitch;
            ViewName = viewName;
            ClassificationGuids = classificationGuids;
        }

        public string ViewName { get; }

        public IReadOnlyList<Guid> ClassificationGuids { get; }

        public virtual IQueryable Query => dynamicDataRepository.GetQuery<T>(ViewName);
    }
}

namespace Sage.PL.Common.Tools.StaticDependenciesWrappers.Entity
{
    public class DatabaseWrapper
    {
        private readonly Database database;

        public DatabaseWrapper(Database database)
        {
            this.database = database;
        }

        public IEnumerable<T> SqlQuery<T>(string sql, params object[] parameters) => database.SqlQuery<T>(sql, parameters);
    }
}

namespace Sage.PL.Common.Tools
{
    public static class MarkerHelper
    {
        /// <summary>The marker as the lists show it: its shortcut without the padding.</summary>
        public static string GetVisibleValue(string shortcut) => shortcut?.Trim();
    }
}
