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
    /// <summary>The suite's EF6 configuration of its contexts.</summary>
    public class BaseDbConfiguration : DbConfiguration
    {
    }

    /// <summary>The context of the company database: its connection string is named "HM" in the configuration.</summary>
    [DbConfigurationType(typeof(BaseDbConfiguration))]
    public class BaseDbContext : DbContext
    {
        public BaseDbContext() : base("name=HM")
        {
        }
    }

    /// <summary>A card-index source: the rows of one SQL view, with its additional-field classifications.</summary>
    public abstract class CardIndexQueryableSource<T> : ICardIndexQueryableSource<T> where T : class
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
        }

        public string ViewName { get; }

        public virtual IQueryable Query => dynamicDataRepository.GetQuery<T>(ViewName);

        protected readonly List<ColumnDescriptionDTO> columnsDescriptions = new List<ColumnDescriptionDTO>();
        private bool columnsPrepared;

        /// <summary>The columns that the source adds to the view's own (prepared once, when first asked for).</summary>
        public IReadOnlyList<ColumnDescriptionDTO> ColumnsDescriptions
        {
            get
            {
                if (!columnsPrepared)
                {
                    columnsPrepared = true;
                    PrepareColumnsDescriptions();
                }
                return columnsDescriptions;
            }
        }

        protected virtual void PrepareColumnsDescriptions()
        {
        }

        public virtual void SetParams(IDictionary<string, object> dictParams)
        {
        }

        protected void FireQueryChanged()
        {
        }
    }

    public static class QueryableConditionExtensions
    {
        /// <summary>Filters the rows by a condition written over a shape class: its members are read from the row's members of the same name.</summary>
        public static IQueryable AddCondition<TShape>(this IQueryable query, System.Linq.Expressions.Expression<Func<TShape, bool>> condition)
        {
            var row = System.Linq.Expressions.Expression.Parameter(query.ElementType, condition.Parameters[0].Name);
            var body = new ShapeToRowVisitor(condition.Parameters[0], row).Visit(condition.Body);
            var predicate = System.Linq.Expressions.Expression.Lambda(body, row);
            return query.Provider.CreateQuery(System.Linq.Expressions.Expression.Call(typeof(Queryable), nameof(Queryable.Where),
                new[] { query.ElementType }, query.Expression, System.Linq.Expressions.Expression.Quote(predicate)));
        }

        private class ShapeToRowVisitor : System.Linq.Expressions.ExpressionVisitor
        {
            private readonly System.Linq.Expressions.ParameterExpression shape;
            private readonly System.Linq.Expressions.ParameterExpression row;

            public ShapeToRowVisitor(System.Linq.Expressions.ParameterExpression shape, System.Linq.Expressions.ParameterExpression row)
            {
                this.shape = shape;
                this.row = row;
            }

            protected override System.Linq.Expressions.Expression VisitMember(System.Linq.Expressions.MemberExpression node) =>
                node.Expression == shape ? System.Linq.Expressions.Expression.PropertyOrField(row, node.Member.Name) : base.VisitMember(node);
        }
    }
}

namespace Sage.PL.Common.Tools.StaticDependenciesWrappers.Entity
{
    public class DatabaseWrapper
    {
        private readonly System.Data.Entity.Database database;

        public DatabaseWrapper(System.Data.Entity.Database database)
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
