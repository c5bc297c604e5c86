/*
 * Contract exposing a settable in-progress flag and text for an operation.
 */
namespace Lorvomex.HMF.ManagedExtensions.Interfaces
{
	public interface IOperationProgressIndicator
	{
		bool IsOperationInProgress { get; set; }
		string Text { get; set; }
	}
}
