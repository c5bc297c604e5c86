/*
 * Three-way result: None, Reconcile or SaveAsNew; None is the enum's default value.
 */
namespace Sage.PL.Contractors.ApplicationLayer.ViewModels
{
    public enum ReconciliationResult
    {
        None,
        Reconcile,
        SaveAsNew
    }
}
