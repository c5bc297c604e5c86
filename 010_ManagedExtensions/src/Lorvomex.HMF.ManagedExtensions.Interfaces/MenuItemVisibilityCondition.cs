/*
 * Conditions under which a created menu item is shown; Always is the default for every
 * IMenuItemsCreator method.
 */
namespace Lorvomex.HMF.ManagedExtensions.Interfaces
{
	public enum MenuItemVisibilityCondition
	{
		WhenCompanyOpened,
		WhenCompanyOpened_HighEndSQL,
		WhenCompanyOpened_SQL,
		WhenCompanyOpened_BI,
		WhenCompanyOpenedAsSystemAdministrator,
		WhenCompanyOpenedAsSystemAdministratorMigration,
		WhenCompanyClosed,
		Always,
		NewCardIndex,
		OldCardIndex,
		WhenCompanyOpened_SmartBI
	}
}
