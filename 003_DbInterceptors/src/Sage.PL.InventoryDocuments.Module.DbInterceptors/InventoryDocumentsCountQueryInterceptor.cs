/*
 * Rewrites two specific Entity Framework count queries just before they run. The static
 * constructor registers one instance with DbInterception, so touching the type activates it, for
 * example by calling the empty Initialize. ReaderExecuting compares each reader command's text
 * with the two stored SQL strings. On an exact match it swaps in a hand-written count over HM.MG,
 * joined to the user's warehouse and document-type permission tables. Every other interceptor
 * callback is left empty.
 */
using Sage.PL.Common.SQL.DAL;
using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;
using System.Linq.Expressions;
using System.Reflection;

namespace Sage.PL.InventoryDocuments.Module.DbInterceptors
{
    public class InventoryDocumentsCountQueryInterceptor : IDbCommandInterceptor
    {
        /// <summary>
        /// ReaderExecuting compares this text with plain string equality, so it must match the
        /// generated SQL character for character, including line breaks and indentation. If the
        /// view query's shape or formatting changes, the rewrite stops happening and the original
        /// command runs unchanged.
        /// </summary>
        private string inventoryDocumentsCountQueryCmd = @"SELECT 
    [GroupBy1].[A1] AS [C1]
    FROM ( SELECT 
        COUNT(1) AS [A1]
        FROM [HM].[InventoryDocumentsCardIndexView] AS [Extent1]
        WHERE [Extent1].[UserId] = @p__linq__0
    )  AS [GroupBy1]";

        /// <summary>
        /// This string differs from the one above only in the view name. Its replacement leaves out
        /// the STGukView join.
        /// </summary>
        private string inventoryDocumentsWithoutGUKCountQueryCmd = @"SELECT 
    [GroupBy1].[A1] AS [C1]
    FROM ( SELECT 
        COUNT(1) AS [A1]
        FROM [HM].[InventoryDocumentsCardIndexViewWithoutGUK] AS [Extent1]
        WHERE [Extent1].[UserId] = @p__linq__0
    )  AS [GroupBy1]";

        /// <summary>
        /// A static constructor runs once, before the first use of the type, so only one
        /// interceptor instance is ever added to DbInterception.
        /// </summary>
        static InventoryDocumentsCountQueryInterceptor()
        {
            DbInterception.Add(new InventoryDocumentsCountQueryInterceptor());
        }

        /// <summary>
        /// The method is empty on purpose: calling it makes sure the static constructor has run and
        /// the interceptor is registered.
        /// </summary>
        public static void Initialize() { }

        public void NonQueryExecuted(DbCommand command, DbCommandInterceptionContext<int> interceptionContext)
        {

        }

        public void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> interceptionContext)
        {

        }

        public void ReaderExecuted(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {

        }

        public void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
            // Both replacement queries keep the @p__linq__0 name, so the parameter already
            // attached to the command supplies the user id to both permission conditions.
            if (this.inventoryDocumentsCountQueryCmd == command.CommandText)
                command.CommandText = @"Select COUNT(1) as [C1] FROM HM.MG INNER JOIN HM.AppUserWarehouses UsrRights ON UsrRights.WarehouseId = MG.magazyn INNER JOIN HM.DocumentTypePermission DocRights ON DocRights.DocumentTypeCode = MG.typ_dk INNER JOIN SSCommon.STGukView guk on ISNULL(guk.ContractorId,0)= ISNULL(mg.khid, 0) where typ=201 AND UsrRights.UserId = @p__linq__0 AND DocRights.UserId = @p__linq__0 ";
            else if (this.inventoryDocumentsWithoutGUKCountQueryCmd == command.CommandText)
                command.CommandText = @"Select COUNT(1) as [C1] FROM HM.MG INNER JOIN HM.AppUserWarehouses UsrRights ON UsrRights.WarehouseId = MG.magazyn INNER JOIN HM.DocumentTypePermission DocRights ON DocRights.DocumentTypeCode = MG.typ_dk where typ=201 AND UsrRights.UserId = @p__linq__0 AND DocRights.UserId = @p__linq__0 ";
        }

        public void ScalarExecuted(DbCommand command, DbCommandInterceptionContext<object> interceptionContext)
        {

        }

        public void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> interceptionContext)
        {

        }
    }
}
