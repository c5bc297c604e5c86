/*
 * Contract creating navigation items that bind a native command ID to a given window handle or to
 * the main window.
 */
using System;
using Sage.PL.Navigation.Services;

namespace Lorvomex.HMF.ManagedExtensions.Interfaces
{
	public interface INativeCommandNavigationItemsCreator
	{
		NavigationItem Create(IntPtr targedWindowHandle, uint commandId, string commandName, Func<bool> isVisible = null, double order = 1000);
		NavigationItem CreateForMainWindow(uint commandId, string commandName, Func<bool> isVisible = null, double order = 1000);
		/// <summary>
		/// Adds an old command name and a predicate for showing it.
		/// </summary>
		NavigationItem CreateForMainWindowExtended(uint commandId, string commandName, string oldCommandName, Func<bool> showOldTitle, Func<bool> isVisible = null, double order = 1000);
	}
}
