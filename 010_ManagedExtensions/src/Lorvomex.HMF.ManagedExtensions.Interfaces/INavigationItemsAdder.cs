/*
 * Contract whose single parameterless call inserts navigation commands.
 */
namespace Lorvomex.HMF.ManagedExtensions.Interfaces
{
	public interface INavigationItemsAdder
	{
		void InsertCommands();
	}
}
