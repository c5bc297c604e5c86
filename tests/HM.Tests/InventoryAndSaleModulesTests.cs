using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;
using System.Data.SqlClient;
using System.Linq;
using Sage.PL.App.Interfaces.DynamicDataAccess;
using Sage.PL.App.Interfaces.Repositories;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Forte.Handel.Sale.DbInterceptors;
using Sage.PL.Forte.SaleDocuments.Module.Sources;
using Sage.PL.Handel.BusinessLayer.DTO;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.InventoryDocuments;
using Sage.PL.Handel.Interfaces.Providers;
using Sage.PL.InventoryDocuments.Module.DbInterceptors;
using Sage.PL.InventoryDocuments.Module.Sources;
using Sage.PL.Users.Interfaces.DTO;
using Sage.PL.Users.Interfaces.Services;
using Unity;
using Xunit;

namespace HM.Tests
{
    /// <summary>003_DbInterceptors and 012_SagePLForteDocumentsModule: the inventory and sale modules' query sources and EF6 interceptors.</summary>
    public class InventoryAndSaleModulesTests
    {
        #region EF6 command texts of the card indexes

        private static string Count(string view) => "SELECT \n    [GroupBy1].[A1] AS [C1]\n    FROM ( SELECT \n        COUNT(1) AS [A1]\n        FROM [HM].[" + view +
            "] AS [Extent1]\n        WHERE [Extent1].[UserId] = @p__linq__0\n    )  AS [GroupBy1]";

        private static string Top(int top, string view, string column) => $"SELECT TOP ({top}) \n    [Extent1].[Id] AS [Id], \n    [Extent1].[{column}] AS [{column}]\n    FROM [HM].[{view}] AS [Extent1]";

        private static string Rewrite(IDbCommandInterceptor interceptor, string commandText)
        {
            var command = new SqlCommand(commandText);
            interceptor.ReaderExecuting(command, new DbCommandInterceptionContext<DbDataReader>());
            return command.CommandText;
        }

        #endregion

        [Fact]
        public void InventoryCountIsCountedOnTheDocumentsTableWithTheUsersRights()
        {
            var interceptor = new InventoryDocumentsCountQueryInterceptor();

            var count = Rewrite(interceptor, Count("InventoryDocumentsCardIndexView"));
            Assert.StartsWith("Select COUNT(1) as [C1] FROM HM.MG INNER JOIN HM.AppUserWarehouses", count);
            Assert.Contains("SSCommon.STGukView", count);
            Assert.Contains("typ=201", count);
            Assert.DoesNotContain("STGukView", Rewrite(interceptor, Count("InventoryDocumentsCardIndexViewWithoutGUK")));
            Assert.Equal(Count("DeliveryDocumentsCardIndexView"), Rewrite(interceptor, Count("DeliveryDocumentsCardIndexView")));
        }

        [Fact]
        public void SaleCardIndexQueriesAreCountedOnTheirTablesHintedAndSwappedToTheViewsWithoutTransfers()
        {
            var interceptor = new CardIndexQueryInterceptor();

            Assert.Contains("FROM HM.DK INNER JOIN HM.AppUserDepartments", Rewrite(interceptor, Count("SaleDocumentsCardIndexView")));
            Assert.Contains("FROM HM.ZO INNER JOIN HM.AppUserDepartments", Rewrite(interceptor, Count("ForeignOrdersCardIndexView")));

            var page = Rewrite(interceptor, Top(50, "SaleDocumentsCardIndexView", "DocumentNumber"));
            Assert.Contains("[HM].[SaleDocumentsCardIndexWithoutTrView]", page);
            Assert.EndsWith("OPTION(USE HINT('DISABLE_OPTIMIZER_ROWGOAL'))", page);

            var withTransfers = Top(500, "SaleDocumentsCardIndexView", "trStatus");
            Assert.Equal(withTransfers, Rewrite(interceptor, withTransfers));
            Assert.Contains("[HM].[ForeignOrdersCardIndexWithoutTrView]", Rewrite(interceptor, Top(500, "ForeignOrdersCardIndexView", "Number")));
            var settled = Top(500, "ForeignOrdersCardIndexView", "SettlementState");
            Assert.Equal(settled, Rewrite(interceptor, settled));
        }

        #region The platform of the query sources

        private class Login : ILoginService
        {
            public User CurrentUser { get; set; }
            public bool IsIntegratedLoginPossible { get; set; }
            public void AuthenticateUser() => throw new NotSupportedException();
            public void AuthenticateUser(string login, bool integrated, string password) => throw new NotSupportedException();
            public void ResetAuthenticatedUser() => throw new NotSupportedException();
            public event EventHandler<LoggingCancelEventArgs> UserLoggingOn { add { } remove { } }
            public event EventHandler<CancelEventArgs> UserLoggingOff { add { } remove { } }
            public event EventHandler<EventArgs> UserLoggedOn { add { } remove { } }
            public event EventHandler<EventArgs> UserLoggedOff { add { } remove { } }
            public event EventHandler<EventArgs> LoginRequired { add { } remove { } }
        }

        private class Views : IDynamicDataRepository, IColumnDescriptionNavigator
        {
            public readonly Dictionary<string, object> Rows = new Dictionary<string, object>();
            public IQueryable<T> GetQuery<T>(string viewName) where T : class => ((IEnumerable<T>)Rows[viewName]).AsQueryable();
            public void Initialize(string dataSourceName, string dataSourceSchema, System.Data.Entity.Core.Objects.ObjectParameter[] parameters, ColumnDescriptionDTO[] columns, Type elementType) => throw new NotSupportedException();
            public IQueryable GetDataQueryable() => throw new NotSupportedException();
            public GridDescriptionDTO GetDescription(string keyName) => throw new NotSupportedException();
            public void SaveDesciption(string keyName, GridDescriptionDTO gridDescription) => throw new NotSupportedException();
        }

        private static UnityContainer Platform(Views views, int userId)
        {
            var container = new UnityContainer();
            container.RegisterInstance<IDynamicDataRepository>(views);
            container.RegisterInstance<IColumnDescriptionNavigator>(views);
            container.RegisterInstance<ILoginService>(new Login { CurrentUser = new User { Id = userId, Login = "ADMIN" } });
            container.RegisterInstance<IHMFCardIndexFeaturesSwitch>(null);
            return container;
        }

        #endregion

        [Fact]
        public void DocumentListsShowTheCurrentUsersRowsAndDeliveriesTheChosenProducts()
        {
            var views = new Views();
            views.Rows["InventoryDocumentsCardIndexView"] = new[] { new InventoryDocumentCardIndexDTO { Id = 1, UserId = 7 }, new InventoryDocumentCardIndexDTO { Id = 2, UserId = 8 } };
            views.Rows["SaleDocumentsCardIndexView"] = new[] { new SaleDocumentListDto { Id = 3, UserId = 8 }, new SaleDocumentListDto { Id = 4, UserId = 7 } };
            views.Rows["DeliveryDocumentsCardIndexView"] = new[] { new DeliveryDocumentsCardIndexDTO { Id = 5, ProductId = 11 }, new DeliveryDocumentsCardIndexDTO { Id = 6, ProductId = 12 } };
            var container = Platform(views, 7);

            var inventory = container.Resolve<InventoryDocumentsCardIndexQueryableSource>();
            Assert.Equal(new[] { 1 }, inventory.Query.Cast<InventoryDocumentCardIndexDTO>().Select(d => d.Id));
            Assert.Equal("UserId", inventory.ColumnsDescriptions.Single().FieldName);
            Assert.Equal(new[] { 4 }, container.Resolve<SaleDocumentsListQueryableSource>().Query.Cast<SaleDocumentListDto>().Select(d => d.Id));

            var deliveries = container.Resolve<DeliveryDocumentsCardIndexQueryableSource>();
            var changed = 0;
            deliveries.QueryChanged += (s, e) => changed++;
            Assert.Equal(2, deliveries.Query.Cast<DeliveryDocumentsCardIndexDTO>().Count());
            deliveries.SetParams(new Dictionary<string, object> { { "Other", 1 } });
            Assert.Equal(0, changed);
            deliveries.SetParams(new Dictionary<string, object> { { "ProductId", 12 } });
            Assert.Equal(1, changed);
            Assert.Equal(new[] { 6 }, deliveries.Query.Cast<DeliveryDocumentsCardIndexDTO>().Select(d => d.Id));
        }
    }
}
