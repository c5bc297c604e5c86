/*
 * Server kinds passed to the company state queries and change event.
 */
namespace Lorvomex.HMF.ManagedExtensions.Interfaces
{
	public enum SqlServerType
	{
		LowEnd,
		
		HighEnd,

		Any
	}
}
