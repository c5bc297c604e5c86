using Sage.PL.App.Interfaces.BasUpdate;

/// <summary>
/// Legacy BAS update service.
/// </summary>
internal class BasUpdateLegacyService : IBasUpdateLegacyService
{
    /// <summary>
    /// Parameterless constructor; this service holds no fields or injected dependencies.
    /// </summary>
    public BasUpdateLegacyService()
    {
    }
}
