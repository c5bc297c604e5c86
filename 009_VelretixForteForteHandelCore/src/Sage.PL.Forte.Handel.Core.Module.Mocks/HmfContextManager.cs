/*
 * Reports the current user's context with fixed ids and ignores every attempt to change it.
 */
using Sage.PL.Handel.Interfaces.HmfInterop;
using Lorvomex.Common.Defs;

namespace Sage.PL.Forte.Handel.Core.Module.Mocks
{
    public class HmfContextManager : IHmfContextManager
    {
        public int GetDefaultDepartmentForCurrentUser()
        {
            // Every default getter and GetSelectedInventory return -1; only the selected
            // department differs.
            return -1;  
        }

        public int GetDefaultInventoryForCurrentUser()
        {
            return -1;
        }

        public int GetDefaultPaymentFormForCurrentUser()
        {
            return -1;
        }

        public int GetDefaultPaymentRegistryForCurrentUser()
        {
            return -1;
        }

        public int GetSelectedDepartment()
        {
            return 512;
        }

        public int GetSelectedInventory()
        {
            return -1;
        }

        /// <summary>
        /// Stores nothing, so GetSelectedDepartment still returns 512 after SetDepartment(7), and
        /// SetInventory likewise leaves GetSelectedInventory at -1.
        /// </summary>
        public void SetDepartment(int departmentId)
        {

        }            

        public void SetInventory(int inventoryId)
        {

        }
    }
}
