/*
 * Contract whose single parameterless call inserts menu items, returning nothing.
 */
namespace Lorvomex.HMF.ManagedExtensions.Interfaces
{
	public interface IMenuItemsAdder
	{
		void InsertMenuItems();
	}
}
