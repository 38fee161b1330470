using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class UserManager
	{
		private static UserEntity[] cachedUsers;

		private static SecuritySubDataSource Security
		{
			get { return SecurityManager.SecurityDataSource; }
		}

		public static DataTable CreateUserInfoDataTable()
		{
			var table = new DataTable("UserInfo");
			table.Columns.Add("ID", typeof(Guid));
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("FirstName", typeof(string));
			table.Columns.Add("LastName", typeof(string));
			table.Columns.Add("Email", typeof(string));
			table.Columns.Add("IsAdministrator", typeof(bool));

			foreach (var user in GetAllUsers())
			{
				var security = user.UserSecurity ?? new UserSecurityEntity();
				var profile = user.UserProfile ?? new UserProfileEntity();
				table.Rows.Add(security.ID, security.Name ?? string.Empty, profile.FirstName ?? string.Empty, profile.LastName ?? string.Empty, security.LoginEmail ?? string.Empty, security.IsAdministrator);
			}

			return table;
		}

		public static bool DeleteUser(UserEntity user)
		{
			if (user == null || Security == null)
			{
				return false;
			}

			var deleted = Security.DeleteUser(user);
			ResetCache();
			return deleted;
		}

		public static UserEntity[] GetAllUsers(bool useCache = true)
		{
			if (useCache && cachedUsers != null)
			{
				return cachedUsers;
			}

			var security = Security;
			var users = security != null && security.IsUserSupported ? security.GetAllUsers() ?? new UserEntity[0] : new UserEntity[0];
			cachedUsers = users.OrderBy(u => u.UserSecurity != null ? u.UserSecurity.Name : string.Empty, StringComparer.CurrentCultureIgnoreCase).ToArray();
			return cachedUsers;
		}

		/// <summary>The name of the user; the ID itself when the source does not know it.</summary>
		public static string GetUserNameByUserInfoID(Guid userInfoID)
		{
			if (userInfoID == Guid.Empty)
			{
				return string.Empty;
			}

			var user = GetAllUsers().FirstOrDefault(u => u.UserSecurity != null && u.UserSecurity.ID == userInfoID);
			return user != null ? user.UserSecurity.Name : userInfoID.ToString();
		}

		public static List<KeyValuePair<string, Guid>> GetUserNamesForComboBox()
		{
			return GetAllUsers()
				.Where(u => u.UserSecurity != null && !string.IsNullOrEmpty(u.UserSecurity.Name))
				.Select(u => new KeyValuePair<string, Guid>(u.UserSecurity.Name, u.UserSecurity.ID))
				.ToList();
		}

		public static void ResetCache()
		{
			cachedUsers = null;
		}

		public static SaveDataRowResult SaveUser(UserEntity user, bool editMode, string password, SecuritySubDataSource.SaveUserInfoCustomData customData, Guid[] userGroupInfos, SaveUserElement saveElement)
		{
			if (user == null || Security == null)
			{
				return SaveDataRowResult.Fail;
			}

			var result = Security.SaveUser(user, editMode, password, customData, userGroupInfos, saveElement);
			ResetCache();
			return result;
		}

		/// <summary>Another user (not the one with existingID) already has the name.</summary>
		public static bool UserInfoDuplicateExists(string name, string existingID, ISecurityManager manager)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}

			return GetAllUsers(false).Any(u => u.UserSecurity != null
				&& string.Equals(u.UserSecurity.Name, name, StringComparison.CurrentCultureIgnoreCase)
				&& !string.Equals(u.UserSecurity.ID.ToString(), existingID, StringComparison.OrdinalIgnoreCase));
		}
	}
}
