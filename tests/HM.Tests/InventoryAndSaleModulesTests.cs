/*
 * Checks how the inventory and sale modules' EF6 interceptors rewrite card-index SQL, and how
 * their query sources filter rows. No server is used. Server registers LineEnds, then the
 * interceptor under test, then itself. It runs a LINQ query against a compiled model that maps the
 * small Row classes to the card-index views, answers each reader with an empty table and returns
 * the last SQL text. The later tests resolve query sources from a Unity container that holds
 * in-memory views and a logged-on user. They also drive an inventory form's view model on the
 * shared company tables and check a navigator handler that refuses the sale form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Interception;
using System.Data.SqlClient;
using System.Linq;
using Sage.PL.App.Interfaces.DynamicDataAccess;
using Sage.PL.App.Interfaces.Repositories;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.SQL.DAL;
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
        #region The card indexes' views as EF6 maps them, and a server faked through EF6's interception

        /// <summary>
        /// Every mapped class derives from Row, so Count&lt;T&gt; can filter any of them on UserId.
        /// Sql&lt;T&gt; maps each class name to its own view.
        /// </summary>
        public class Row { public int Id { get; set; } public int UserId { get; set; } }
        public class Inventory : Row { }
        public class InventoryWithoutGuk : Row { }
        public class Deliveries : Row { }
        /// <summary>
        /// trStatus is part of the full entity, so selecting whole rows reads it, while the
        /// projected page in the sale test leaves it out.
        /// </summary>
        public class SaleDocuments : Row { public string DocumentNumber { get; set; } public int trStatus { get; set; } }
        public class ForeignOrders : Row { public string Number { get; set; } public int SettlementState { get; set; } }

        [DbConfigurationType(typeof(BaseDbConfiguration))]
        private class CardIndexes : DbContext
        {
            /// <summary>
            /// A null initializer stops EF6 from checking or creating a database on first use,
            /// which would need a real server.
            /// </summary>
            static CardIndexes() => Database.SetInitializer<CardIndexes>(null);

            /// <summary>
            /// The connection string names no real server. Server suppresses opening, so no
            /// connection is ever made. The context owns the connection and disposes it with
            /// itself.
            /// </summary>
            public CardIndexes(DbCompiledModel model) : base(new SqlConnection("Data Source=(none)"), model, contextOwnsConnection: true) { }
        }

        /// <summary>EF6 on Mono ends the lines of its SQL with "\r\n" and "\n" mixed (on .NET Framework all "\r\n"); the
        /// interceptors' texts have the line ends of their source files (LF here): EF6's text is given them before they compare.</summary>
        private sealed class LineEnds : DbCommandInterceptor
        {
            public override void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext) =>
                command.CommandText = command.CommandText.Replace("\r\n", "\n");
        }

        /// <summary>Answers EF6 instead of SQL Server: the connection opens without a server and each reader is an empty table
        /// (one count of 0 for a COUNT); keeps the command text as the interceptor started after LineEnds left it.</summary>
        private sealed class Server : DbCommandInterceptor, IDbConnectionInterceptor, IDisposable
        {
            /// <summary>
            /// The field is static, so the model is built and compiled once and shared by every
            /// call of Sql&lt;T&gt; in the class.
            /// </summary>
            private static DbCompiledModel model;
            private readonly LineEnds lineEnds = new LineEnds();
            /// <summary>
            /// Tracks whether the faked connection counts as open. StateGetting reports Open only
            /// while this is set.
            /// </summary>
            private bool open;
            /// <summary>
            /// Holds the last command text seen by ReaderExecuting. Sql&lt;T&gt; returns it after
            /// the query has run.
            /// </summary>
            private string text;

            public Server(Action startInterceptor)
            {
                DbInterception.Add(lineEnds);
                startInterceptor();
                DbInterception.Add(this);
            }

            public void Dispose()
            {
                DbInterception.Remove(this);
                DbInterception.Remove(lineEnds);
            }

            public string Sql<T>(Func<IQueryable<T>, object> query) where T : class
            {
                if (model == null)
                {
                    // Applies the configuration that CardIndexes names through its
                    // DbConfigurationType attribute, before the model builder is used.
                    DbConfiguration.LoadConfiguration(typeof(CardIndexes));
                    var builder = new DbModelBuilder();
                    builder.Entity<Inventory>().ToTable("InventoryDocumentsCardIndexView", "HM");
                    builder.Entity<InventoryWithoutGuk>().ToTable("InventoryDocumentsCardIndexViewWithoutGUK", "HM");
                    builder.Entity<Deliveries>().ToTable("DeliveryDocumentsCardIndexView", "HM");
                    builder.Entity<SaleDocuments>().ToTable("SaleDocumentsCardIndexView", "HM");
                    builder.Entity<ForeignOrders>().ToTable("ForeignOrdersCardIndexView", "HM");
                    // Building for the SqlClient provider with the "2008" manifest token gives SQL
                    // Server syntax without asking a server for its version.
                    model = builder.Build(new DbProviderInfo("System.Data.SqlClient", "2008")).Compile();
                }
                // The query runs inside the using block, so ReaderExecuting has captured its text
                // before the context and its connection are disposed.
                using (var context = new CardIndexes(model))
                    query(context.Set<T>());
                return text;
            }

            public override void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
            {
                text = command.CommandText;
                var table = new DataTable();
                // EF6 reads a count's result as one row in column C1, so a count needs that row.
                // Every other query gets a table with no columns and no rows, which reads as an
                // empty result.
                if (text.Contains("COUNT(1)"))
                {
                    table.Columns.Add("C1", typeof(int));
                    table.Rows.Add(0);
                }
                // Setting Result stops EF6 from executing the command, so nothing reaches a
                // server.
                interceptionContext.Result = table.CreateDataReader();
            }

            public void Opening(DbConnection connection, DbConnectionInterceptionContext interceptionContext) => Change(connection, interceptionContext, ConnectionState.Open);
            public void Closing(DbConnection connection, DbConnectionInterceptionContext interceptionContext) => Change(connection, interceptionContext, ConnectionState.Closed);

            /// <summary>EF6 follows the store connection's state through its StateChange event, which SqlConnection raises only when it really opens.</summary>
            private void Change(DbConnection connection, DbConnectionInterceptionContext interceptionContext, ConnectionState state)
            {
                // Suppressing execution keeps SqlConnection from dialling the nonexistent server,
                // or from closing a connection it never opened.
                interceptionContext.SuppressExecution();
                open = state == ConnectionState.Open;
                // OnStateChange is protected, so it is reached through reflection to raise
                // StateChange.
                var raise = typeof(DbConnection).GetMethod("OnStateChange", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                // The event arguments carry the opposite state as the previous one. EF6 then sees
                // an ordinary transition from closed to open, or from open to closed.
                raise.Invoke(connection, new object[] { new StateChangeEventArgs(open ? ConnectionState.Closed : ConnectionState.Open, state) });
            }

            /// <summary>
            /// While not open, the real state is left alone, and it stays Closed because the
            /// SqlConnection never opened.
            /// </summary>
            public void StateGetting(DbConnection connection, DbConnectionInterceptionContext<ConnectionState> interceptionContext) { if (open) interceptionContext.Result = ConnectionState.Open; }
            public void BeganTransaction(DbConnection connection, BeginTransactionInterceptionContext interceptionContext) { }
            public void BeginningTransaction(DbConnection connection, BeginTransactionInterceptionContext interceptionContext) { }
            public void Closed(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
            public void ConnectionStringGetting(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void ConnectionStringGot(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void ConnectionStringSetting(DbConnection connection, DbConnectionPropertyInterceptionContext<string> interceptionContext) { }
            public void ConnectionStringSet(DbConnection connection, DbConnectionPropertyInterceptionContext<string> interceptionContext) { }
            public void ConnectionTimeoutGetting(DbConnection connection, DbConnectionInterceptionContext<int> interceptionContext) { }
            public void ConnectionTimeoutGot(DbConnection connection, DbConnectionInterceptionContext<int> interceptionContext) { }
            public void DatabaseGetting(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void DatabaseGot(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void DataSourceGetting(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void DataSourceGot(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void Disposing(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
            public void Disposed(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
            public void EnlistingTransaction(DbConnection connection, EnlistTransactionInterceptionContext interceptionContext) { }
            public void EnlistedTransaction(DbConnection connection, EnlistTransactionInterceptionContext interceptionContext) { }
            public void Opened(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
            public void ServerVersionGetting(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void ServerVersionGot(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void StateGot(DbConnection connection, DbConnectionInterceptionContext<ConnectionState> interceptionContext) { }
        }

        /// <summary>
        /// Counts the rows of user 7. The id sits in a local captured by the lambda, so EF6 sends
        /// it as a parameter and does not inline it as a constant.
        /// </summary>
        private static string Count<T>(Server server) where T : Row
        {
            var userId = 7;
            // Count() runs at once, so the SQL is recorded before Sql<T> returns it.
            return server.Sql<T>(rows => rows.Where(r => r.UserId == userId).Count());
        }

        #endregion

        [Fact]
        public void InventoryCountIsCountedOnTheDocumentsTableWithTheUsersRights()
        {
            // Server receives the inventory interceptor's Initialize method and calls it between
            // its own two registrations.
            using (var server = new Server(InventoryDocumentsCountQueryInterceptor.Initialize))
            {
                var count = Count<Inventory>(server);
                // The count over the inventory view is rewritten to count directly on the
                // documents table joined to the user's warehouses.
                Assert.StartsWith("Select COUNT(1) as [C1] FROM HM.MG INNER JOIN HM.AppUserWarehouses", count);
                Assert.Contains("SSCommon.STGukView", count);
                Assert.Contains("typ=201", count);
                // The view without GUK gets the same rewrite but no join to STGukView.
                var withoutGuk = Count<InventoryWithoutGuk>(server);
                Assert.StartsWith("Select COUNT(1) as [C1] FROM HM.MG", withoutGuk);
                Assert.DoesNotContain("STGukView", withoutGuk);
                // Deliveries are not rewritten, so the SQL still reads EF6's own extent of the
                // view.
                Assert.Contains("FROM [HM].[DeliveryDocumentsCardIndexView] AS [Extent1]", Count<Deliveries>(server));
            }
        }

        [Fact]
        public void SaleCardIndexQueriesAreCountedOnTheirTablesHintedAndSwappedToTheViewsWithoutTransfers()
        {
            using (var server = new Server(CardIndexQueryInterceptor.Initialize))
            {
                // Counts on both sale card indexes are moved to their tables, joined to the user's
                // departments.
                Assert.Contains("FROM HM.DK INNER JOIN HM.AppUserDepartments", Count<SaleDocuments>(server));
                Assert.Contains("FROM HM.ZO INNER JOIN HM.AppUserDepartments", Count<ForeignOrders>(server));

                // This page takes 50 rows and projects only Id and DocumentNumber, leaving
                // trStatus out.
                var page = server.Sql<SaleDocuments>(rows => rows.OrderBy(d => d.Id).Select(d => new { d.Id, d.DocumentNumber }).Take(50).ToList());
                Assert.Contains("[HM].[SaleDocumentsCardIndexWithoutTrView]", page);
                // The test expects the row-goal hint at the very end of this statement.
                Assert.EndsWith("OPTION(USE HINT('DISABLE_OPTIMIZER_ROWGOAL'))", page);

                // Whole entities include trStatus. This 500-row query stays on the full view and
                // carries no OPTION clause.
                var withTransfers = server.Sql<SaleDocuments>(rows => rows.OrderBy(d => d.Id).Take(500).ToList());
                Assert.Contains("[HM].[SaleDocumentsCardIndexView]", withTransfers);
                Assert.DoesNotContain("OPTION", withTransfers);
                // Foreign orders split the same way. A projection without SettlementState moves to
                // the view without transfers even at 500 rows, and whole rows stay on the full
                // view.
                Assert.Contains("[HM].[ForeignOrdersCardIndexWithoutTrView]", server.Sql<ForeignOrders>(rows => rows.OrderBy(d => d.Id).Select(d => new { d.Id, d.Number }).Take(500).ToList()));
                Assert.Contains("[HM].[ForeignOrdersCardIndexView]", server.Sql<ForeignOrders>(rows => rows.OrderBy(d => d.Id).Take(500).ToList()));
            }
        }

        #region The platform of the query sources

        /// <summary>
        /// Login only supplies CurrentUser. Every authenticating method throws, and the events
        /// accept and drop handlers, so a source that tried to log on would fail the test.
        /// </summary>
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

        /// <summary>
        /// One object serves both interfaces, and only GetQuery works. It returns the list stored
        /// under the view name and throws KeyNotFoundException for a view the test did not fill.
        /// </summary>
        private class Views : IDynamicDataRepository, IColumnDescriptionNavigator
        {
            public readonly Dictionary<string, object> Rows = new Dictionary<string, object>();
            /// <summary>
            /// The stored array must be an IEnumerable of the requested element type, or the cast
            /// throws.
            /// </summary>
            public IQueryable<T> GetQuery<T>(string viewName) where T : class => ((IEnumerable<T>)Rows[viewName]).AsQueryable();
            public void Initialize(string dataSourceName, string dataSourceSchema, System.Data.Entity.Core.Objects.ObjectParameter[] parameters, ColumnDescriptionDTO[] columns, Type elementType) => throw new NotSupportedException();
            public IQueryable GetDataQueryable() => throw new NotSupportedException();
            public GridDescriptionDTO GetDescription(string keyName) => throw new NotSupportedException();
            public void SaveDesciption(string keyName, GridDescriptionDTO gridDescription) => throw new NotSupportedException();
        }

        /// <summary>
        /// Builds the container that the query sources are resolved from, with the user userId
        /// logged on.
        /// </summary>
        private static UnityContainer Platform(Views views, int userId)
        {
            var container = new UnityContainer();
            container.RegisterInstance<IDynamicDataRepository>(views);
            container.RegisterInstance<IColumnDescriptionNavigator>(views);
            container.RegisterInstance<ILoginService>(new Login { CurrentUser = new User { Id = userId, Login = "ADMIN" } });
            // The feature switch is registered as null, so the sources receive null for it instead
            // of failing to resolve.
            container.RegisterInstance<IHMFCardIndexFeaturesSwitch>(null);
            return container;
        }

        #endregion

        [Fact]
        public void DocumentListsShowTheCurrentUsersRowsAndDeliveriesTheChosenProducts()
        {
            var views = new Views();
            // Each view holds one row for user 7 and one for user 8, so the current-user filter
            // shows in the result.
            views.Rows["InventoryDocumentsCardIndexView"] = new[] { new InventoryDocumentCardIndexDTO { Id = 1, UserId = 7 }, new InventoryDocumentCardIndexDTO { Id = 2, UserId = 8 } };
            views.Rows["SaleDocumentsCardIndexView"] = new[] { new SaleDocumentListDto { Id = 3, UserId = 8 }, new SaleDocumentListDto { Id = 4, UserId = 7 } };
            views.Rows["DeliveryDocumentsCardIndexView"] = new[] { new DeliveryDocumentsCardIndexDTO { Id = 5, ProductId = 11 }, new DeliveryDocumentsCardIndexDTO { Id = 6, ProductId = 12 } };
            var container = Platform(views, 7);

            var inventory = container.Resolve<InventoryDocumentsCardIndexQueryableSource>();
            // Only row 1 belongs to user 7.
            Assert.Equal(new[] { 1 }, inventory.Query.Cast<InventoryDocumentCardIndexDTO>().Select(d => d.Id));
            // The inventory source describes one column, UserId.
            Assert.Equal("UserId", inventory.ColumnsDescriptions.Single().FieldName);
            // Sale documents are filtered the same way: of rows 3 and 4, only 4 belongs to user 7.
            Assert.Equal(new[] { 4 }, container.Resolve<SaleDocumentsListQueryableSource>().Query.Cast<SaleDocumentListDto>().Select(d => d.Id));

            var deliveries = container.Resolve<DeliveryDocumentsCardIndexQueryableSource>();
            Assert.Equal(2, deliveries.Query.Cast<DeliveryDocumentsCardIndexDTO>().Count());
            // A parameter name the source does not use leaves the deliveries unfiltered.
            deliveries.SetParams(new Dictionary<string, object> { { "Other", 1 } });
            Assert.Equal(2, deliveries.Query.Cast<DeliveryDocumentsCardIndexDTO>().Count());
            // ProductId filters the deliveries to the chosen product: 12 leaves row 6.
            deliveries.SetParams(new Dictionary<string, object> { { "ProductId", 12 } });
            Assert.Equal(new[] { 6 }, deliveries.Query.Cast<DeliveryDocumentsCardIndexDTO>().Select(d => d.Id));
        }

        [Fact]
        public void InventoryDocumentFormLoadsTheStoredDocumentPrintsItsValuesAndRemovesTheSelectedPositions()
        {
            var stored = new Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentRow { Id = 9101, DocumentNumber = "MM 1/2024" };
            stored.Positions.Add(new Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentPositionRow { VatRateName = "23", ValueNet = 10m, ValueVat = 2.3m, ValueGross = 12.3m });
            stored.Positions.Add(new Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentPositionRow { VatRateName = "8", ValueNet = 5m, ValueVat = 0.4m, ValueGross = 5.4m });
            // The form reads the document from the shared in-memory company table, so the row is
            // added there before Open.
            Sage.PL.Common.CompanyDatabase.Table<Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentRow>().Add(stored);
            var form = new Sage.PL.InventoryDocuments.ApplicationLayer.ViewModels.Documents.InventoryDocumentMasterViewModel();

            form.Open(9101);
            // The report is taken before any removal: net 10 + 5 = 15, VAT 2.3 + 0.4 = 2.7, gross
            // 12.3 + 5.4 = 17.7.
            var report = form.GetDataForReport();
            var positions = form.PositionsViewModel;
            // Removal is disabled while nothing is selected.
            Assert.False(positions.RemoveSelectedPositionsCommand.CanExecute(null));
            positions.SelectedPositions.Add(positions.Positions[0]);
            positions.RemoveSelectedPositionsCommand.Execute(null);

            Assert.Equal(new object[] { "MM 1/2024", 15m, 2.7m, 17.7m, "8" }, new object[] { form.DocumentNumber, report.NetValue, report.VatValue, report.GrossValue, report.PositionsDtoForReport[1].VatRateName });
            // After the first position is removed, the collected document keeps only the position
            // with a net value of 5.
            Assert.Equal(new[] { 5m }, form.CollectData() is Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentRow collected ? collected.Positions.Select(p => p.ValueNet) : null);
        }

        /// <summary>SaleModule cannot be loaded under Mono (its fields are the pools of its WPF forms): its handler, followed through the code
        /// (SaleModule.cs:249-254), shows a user without right 2130 its warning and answers null for "Dokument sprzedaży". A handler that
        /// answers so on the program's navigator, beside the inventory module's handler that the start registers, opens nothing and ends the asking.</summary>
        [Fact]
        public void SaleDocumentFormThatItsHandlerRefusesOpensNothing()
        {
            using (var program = new StartTests.StartedProgram())
            {
                var navigator = program.Container.Resolve<ICardIndexFormsNavigator>();
                // For the sale form this handler answers null, and for any other form it answers
                // false.
                navigator.RegisterHandler(args => args.FormName == "Dokument sprzedaży" ? null : (CardIndexViewOpenResult)false, 90);
                var asked = new List<string>();
                // This handler records every form it is asked about. The list staying empty shows
                // that the priority-90 handler was asked first and its null answer stopped the
                // search.
                navigator.RegisterHandler(args => { asked.Add(args.FormName); return true; }, 0);

                var answer = navigator.OpenForm(new OpenEditFormArgs("Dokument sprzedaży"));

                // The form was not opened and there is no message, so a null answer is neither a
                // success nor an error text.
                Assert.False(answer.Opened);
                Assert.Null(answer.Message);
                Assert.Empty(asked);
            }
        }
    }
}
