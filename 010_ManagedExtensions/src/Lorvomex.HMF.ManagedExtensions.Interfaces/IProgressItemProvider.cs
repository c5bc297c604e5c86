/*
 * Contract with one call that returns a StatusProgressItem.
 */
using Sage.PL.Navigation.Services.StatusItems;

namespace Lorvomex.HMF.ManagedExtensions.Interfaces
{
	public interface IProgressItemProvider
	{
		StatusProgressItem GetProgressItem();
	}
}
