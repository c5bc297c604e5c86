/*
 * Answers licence feature queries by handing the feature name unchanged to the injected licencing
 * manager and returning its answer; nothing is cached, so each call asks the manager again.
 */
namespace Lorvomex.HMF.ManagedExtensions.Implementations
{
    using Sage.PL.OnlineLicencing.Interfaces;
    using Lorvomex.HMF.ManagedExtensions.Interfaces;

    /// <summary>
    /// Sprawdza w licencji, czy funkcja (np. ALL_BI) jest aktywna.
    /// </summary>
    public class FunctionActivationChecker : IFunctionActivationChecker
    {
        private readonly ILicencingManager _licencingManager;

        public FunctionActivationChecker(ILicencingManager licencingManager)
        {
            _licencingManager = licencingManager;
        }

        public bool IsFunctionActive(string functionName)
        {
            return _licencingManager.IsFunctionalityActive(functionName);
        }
    }
}
