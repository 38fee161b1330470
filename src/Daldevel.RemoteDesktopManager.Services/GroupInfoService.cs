/*
 * Implements IGroupInfoService by forwarding each group-info operation to the static
 * GroupInfoManager and returning its result unchanged, with no state kept in the service.
 */
using System;
using System.Data;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class GroupInfoService : IGroupInfoService
    {
        public GroupInfoService()
        {
        }

        public string ServiceName
        {
            get
            {
                return System.Reflection.MethodInfo.GetCurrentMethod().GetSummary();
            }
        }

        public DataTable CreateGroupInfoDataTable()
        {
            return GroupInfoManager.CreateGroupInfoDataTable();
        }

        public bool DeleteGroupInfo(Guid groupInfoID)
        {
            return GroupInfoManager.DeleteGroupInfo(groupInfoID);
        }

        /// <summary>
        /// The name, the ID of the existing record and the security manager are all passed through,
        /// and the manager decides what counts as a duplicate.
        /// </summary>
        public bool DuplicateExists(string name, Guid existingID, ISecurityManager manager)
        {
            return GroupInfoManager.DuplicateExists(name, existingID, manager);
        }

        public GroupInfoEntity[] GetAllGroupInfos()
        {
            return GroupInfoManager.GetAllGroupInfos();
        }

        /// <summary>
        /// This always passes true as the manager's second argument, so callers of the interface
        /// cannot choose that option.
        /// </summary>
        public GroupInfoEntity[] GetGroupInfos(Guid userInfoID)
        {
            return GroupInfoManager.GetGroupInfos(userInfoID, true);
        }
    }
}
