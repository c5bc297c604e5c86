/*
 * Rewrites SQL that Entity Framework sends for the card index views just before it runs. A static
 * constructor adds one instance to DbInterception the first time the type is touched, and the
 * empty static Initialize lets a caller trigger that at a chosen moment. Only ReaderExecuting does
 * work. It swaps two known per-user count queries for direct counts. It appends a SQL Server
 * optimizer hint to small TOP queries. It redirects queries to the WithoutTr views when they
 * reference none of certain columns.
 */
using System;
using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;
using System.Text.RegularExpressions;

namespace Sage.PL.Forte.Handel.Sale.DbInterceptors
{
    public class CardIndexQueryInterceptor : IDbCommandInterceptor
    {
        /// <summary>
        /// Matched against CommandText with exact string equality, so any change in spacing or line
        /// breaks in the generated SQL stops the replacement from happening.
        /// </summary>
        private string saleDocumentsCountQueryCmd =
@"SELECT 
    [GroupBy1].[A1] AS [C1]
    FROM ( SELECT 
        COUNT(1) AS [A1]
        FROM [HM].[SaleDocumentsCardIndexView] AS [Extent1]
        WHERE [Extent1].[UserId] = @p__linq__0
    )  AS [GroupBy1]";

        private string foreignOrdersCountQueryCmd =
@"SELECT 
    [GroupBy1].[A1] AS [C1]
    FROM ( SELECT 
        COUNT(1) AS [A1]
        FROM [HM].[ForeignOrdersCardIndexView] AS [Extent1]
        WHERE [Extent1].[UserId] = @p__linq__0
    )  AS [GroupBy1]";

        /// <summary>
        /// Captures the row count after TOP in both the 'TOP (50)' and 'TOP 50' forms; group 1
        /// holds the digits.
        /// </summary>
        private Regex topRegex = new Regex(@"SELECT TOP(?:\s*\(\s*|\s+)(\d+)");


        static CardIndexQueryInterceptor()
        {

            DbInterception.Add(new CardIndexQueryInterceptor());
        }

        /// <summary>
        /// Żeby metoda rejestrująca została wywołana przed tym jak stosowna klasa zostanie załadowana.
        /// </summary>
        public static void Initialize()
        {

        }

        public void NonQueryExecuted(DbCommand command, DbCommandInterceptionContext<int> interceptionContext)
        {
        }

        public void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> interceptionContext)
        {
        }

        public void ReaderExecuted(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
        }

        /// <summary>
        /// Runs before each data reader command. The two count cases exclude the rest; for any
        /// other command the hint step and the view-name step can both apply to the same command.
        /// </summary>
        public void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
            if (saleDocumentsCountQueryCmd == command.CommandText)
            {
                // Keeps the parameter name @p__linq__0 so the parameter EF already attached to the
                // command still binds to the new text.
                command.CommandText = @"Select COUNT(1) as [C1] FROM HM.DK INNER JOIN HM.AppUserDepartments UsrRights ON UsrRights.DepartmentId=DK.magazyn where typ=0 AND UsrRights.UserId = @p__linq__0";
            }
            else if (foreignOrdersCountQueryCmd == command.CommandText)
            {
                command.CommandText = @"Select COUNT(1) as [C1] FROM HM.ZO INNER JOIN HM.AppUserDepartments UsrRights ON UsrRights.DepartmentId=ZO.magazyn where typ=1 AND UsrRights.UserId = @p__linq__0";
            }
            else
            {
                // The hint is considered only for commands that start with SELECT TOP and mention
                // both a CardIndexView name and [Extent1].
                if (command.CommandText.StartsWith("SELECT TOP") && command.CommandText.Contains("CardIndexView")
                    && command.CommandText.Contains("[Extent1]"))
                {
                    try
                    {
                        var match = topRegex.Match(command.CommandText);
                        if (match.Success)
                        {
                            var top = match.Groups[1].Value;
                            var topNumer = 0;
                            // Example: 'SELECT TOP (50) ...' gives 50, so the hint is added;
                            // 'SELECT TOP 128' or larger adds nothing. The hint is SQL Server's
                            // switch that stops the optimizer from planning around the TOP row
                            // goal.
                            if (Int32.TryParse(top, out topNumer) && topNumer < 128)
                            {
                                // Dodaje 'magic bullet' optymalizujaca zapytania do 128 wierszy
                                command.CommandText += " \r\n OPTION(USE HINT('DISABLE_OPTIMIZER_ROWGOAL'))";
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }


                }

                if (command.CommandText.Contains("[HM].[SaleDocumentsCardIndexView]"))
                {
                    // Replace works on the bare name, so every occurrence, bracketed or not, is
                    // renamed. Because of the else-if, a query touching both views only has the
                    // sale documents view changed.
                    if (!command.CommandText.Contains("trFlag") && !command.CommandText.Contains("trStatus") && !command.CommandText.Contains("SettledInWarehouse"))
                    {
                        command.CommandText = command.CommandText.Replace("SaleDocumentsCardIndexView", "SaleDocumentsCardIndexWithoutTrView");
                    }
                }
                else if (command.CommandText.Contains("[HM].[ForeignOrdersCardIndexView]"))
                {
                    if (!command.CommandText.Contains("SettlementState"))
                    {
                        command.CommandText = command.CommandText.Replace("ForeignOrdersCardIndexView", "ForeignOrdersCardIndexWithoutTrView");
                    }
                }
            }
        }

        public void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> interceptionContext)
        {
        }

        public void ScalarExecuted(DbCommand command, DbCommandInterceptionContext<object> interceptionContext)
        {
        }
    }
}
