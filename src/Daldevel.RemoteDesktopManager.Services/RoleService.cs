/*
 * Implements IRoleService by forwarding each role operation to the static RoleManager and
 * returning its result unchanged. The service holds no state of its own.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class RoleService : IRoleService
    {
        public RoleService()
        {
        }

        public string ServiceName
        {
            get
            {
                return System.Reflection.MethodInfo.GetCurrentMethod().GetSummary();
            }
        }

        public bool DeleteRole(RoleEntity role)
        {
            return RoleManager.DeleteRole(role);
        }

        public string[] GetAllRoleNames()
        {
            return RoleManager.GetAllRoleNames();
        }

        public RoleEntity[] GetAllRoles()
        {
            return RoleManager.GetAllRoles();
        }

        /// <summary>
        /// The role IDs are passed as strings, not GUIDs, exactly as the caller supplies them.
        /// </summary>
        public string[] GetRoleNames(string[] roleIDs)
        {
            return RoleManager.GetRoleNames(roleIDs);
        }

        /// <summary>
        /// The array of user-group GUIDs and the saveElement choice go to the manager unchanged,
        /// and its SaveDataRowResult is returned as is.
        /// </summary>
        public SaveDataRowResult SaveRole(RoleEntity role, System.Guid[] userGroupInfos, SaveRoleElement saveElement)
        {
            return RoleManager.SaveRole(role, userGroupInfos, saveElement);
        }
    }
}
