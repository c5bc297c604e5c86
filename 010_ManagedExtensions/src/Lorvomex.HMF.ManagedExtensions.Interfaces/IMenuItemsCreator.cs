/*
 * Contract building WPF MenuItem objects, plain or bound to a native command ID; every method
 * defaults its visibility condition to Always.
 */
using System.Windows.Controls;

namespace Lorvomex.HMF.ManagedExtensions.Interfaces
{
	public interface IMenuItemsCreator
	{
		MenuItem CreateMenuItem(string header, MenuItemVisibilityCondition visibilityCondition = MenuItemVisibilityCondition.Always);
		/// <summary>
		/// Overloads add an optional description and input gesture text to the header and command
		/// ID.
		/// </summary>
		MenuItem CreateNativeCommandMenuItem(string header, uint commandId, MenuItemVisibilityCondition visibilityCondition = MenuItemVisibilityCondition.Always);
		MenuItem CreateNativeCommandMenuItem(string header, string description, uint commandId, MenuItemVisibilityCondition visibilityCondition = MenuItemVisibilityCondition.Always);
		MenuItem CreateNativeCommandMenuItem(string header, string description, string inputGestureText, uint commandId, MenuItemVisibilityCondition visibilityCondition = MenuItemVisibilityCondition.Always);
		/// <summary>
		/// Takes the same parameters as the overload above, so only its name tells them apart.
		/// </summary>
		MenuItem CreateNativeCommandMenuItemExtended(string header, string description, string inputGestureText, uint commandId, MenuItemVisibilityCondition visibilityCondition = MenuItemVisibilityCondition.Always);
	}
}
