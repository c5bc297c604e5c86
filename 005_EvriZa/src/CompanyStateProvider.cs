using Lorvomex.HMF.ManagedExtensions.Interfaces;

/// <summary>
/// Stan firmy w HMF: czy firma jest otwarta, na jakim serwerze SQL i czy trwa jej migracja.
/// Natywna obsługa zmian stanu firmy (CompanyStateChangeHandler) przekazuje tu każdą zmianę.
/// </summary>
public class CompanyStateProvider : ICompanyStateProvider
{
    private bool hasCompany;
    private SqlServerType sqlType = SqlServerType.Any;
    private bool migration;
    private bool migrationError;

    public event CompanyStateChangedDelegate CompanyStateChanged;

    /// <summary>
    /// Zmiana stanu firmy zgłoszona przez HMF
    /// </summary>
    public void OnCompanyStateChanged(bool hasCompany, SqlServerType sqlType, bool migration = false, bool migrationError = false)
    {
        this.hasCompany = hasCompany;
        this.sqlType = sqlType;
        // The migration flags are cleared whenever no company is open, so a closed company never
        // reports a migration or a migration error, whatever the caller passes.
        this.migration = hasCompany && migration;
        this.migrationError = hasCompany && migrationError;

        CompanyStateChanged?.Invoke(hasCompany, sqlType);
    }

    public bool IsCompanyOpened()
    {
        return hasCompany;
    }

    public bool IsCompanyOpened(SqlServerType sqlType)
    {
        return hasCompany && IsOfType(sqlType);
    }

    public bool IsCompanyMigration(SqlServerType sqlType)
    {
        return migration && IsOfType(sqlType);
    }

    public bool IsMigrationError(SqlServerType sqlType)
    {
        return migrationError && IsOfType(sqlType);
    }

    private bool IsOfType(SqlServerType sqlType)
    {
        // Any on either side matches. For example, a stored Any asked about a specific type gives
        // true, and so does a query for Any.
        return sqlType == SqlServerType.Any || this.sqlType == SqlServerType.Any || this.sqlType == sqlType;
    }
}
