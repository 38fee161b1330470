/*
 * Exposes user administration as an IUserService instance, covering listing, naming, saving,
 * deleting and duplicate checks. Each member forwards its arguments unchanged to the static
 * UserManager and returns its result, and the class keeps no state of its own.
 */
using System;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using System.Data;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class UserService : IUserService
    {
        public UserService()
        {
        }

        /// <summary>
        /// GetCurrentMethod returns this getter's MethodInfo, which is passed to the GetSummary
        /// extension to produce the service name.
        /// </summary>
        public string ServiceName
        {
            get
            {
                return System.Reflection.MethodInfo.GetCurrentMethod().GetSummary();
            }
        }

        public DataTable CreateUserInfoDataTable()
        {
            return UserManager.CreateUserInfoDataTable();
        }

        public bool DeleteUser(UserEntity user)
        {
            return UserManager.DeleteUser(user);
        }

        /// <summary>
        /// The default of true applies whenever a caller leaves out useCache, and the value is
        /// forwarded as given.
        /// </summary>
        public UserEntity[] GetAllUsers(bool useCache = true)
        {
            return UserManager.GetAllUsers(useCache);
        }

        public string GetUserNameByUserInfoID(Guid userInfoID)
        {
            return UserManager.GetUserNameByUserInfoID(userInfoID);
        }

        public List<KeyValuePair<string, Guid>> GetUserNamesForComboBox()
        {
            return UserManager.GetUserNamesForComboBox();
        }

        /// <summary>
        /// All six arguments, including editMode and saveElement, reach UserManager.SaveUser in the
        /// same order.
        /// </summary>
        public SaveDataRowResult SaveUser(UserEntity user, bool editMode, string password, SecuritySubDataSource.SaveUserInfoCustomData customData, Guid[] userGroupInfos, SaveUserElement saveElement)
        {
            return UserManager.SaveUser(user, editMode, password, customData, userGroupInfos, saveElement);
        }

        public bool UserInfoDuplicateExists(string name, string existingID, ISecurityManager manager)
        {
            return UserManager.UserInfoDuplicateExists(name, existingID, manager);
        }
    }
}
