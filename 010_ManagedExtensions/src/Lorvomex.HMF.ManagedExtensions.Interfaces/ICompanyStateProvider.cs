/*
 * Contract for querying whether a company is open, migrating or failed migration for a SQL server
 * type, with a change event.
 */
namespace Lorvomex.HMF.ManagedExtensions.Interfaces
{
	public delegate void CompanyStateChangedDelegate(bool hasCompany, SqlServerType sqlType);

	public interface ICompanyStateProvider
	{
		bool IsCompanyOpened();
		bool IsCompanyMigration(SqlServerType sqlType);
		bool IsMigrationError(SqlServerType sqlType);
		bool IsCompanyOpened(SqlServerType sqlType);

		event CompanyStateChangedDelegate CompanyStateChanged;
	}
}
