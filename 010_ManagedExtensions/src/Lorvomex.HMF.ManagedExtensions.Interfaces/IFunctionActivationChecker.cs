/*
 * Contract answering whether a function, named by string, is active.
 */
namespace Lorvomex.HMF.ManagedExtensions.Interfaces
{
	public interface IFunctionActivationChecker
	{
		bool IsFunctionActive(string functionName);
	}
}
