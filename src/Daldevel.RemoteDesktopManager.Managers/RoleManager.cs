using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class RoleManager
	{
		private static RoleEntity[] cachedRoles;

		private static SecuritySubDataSource Security
		{
			get { return SecurityManager.SecurityDataSource; }
		}

		public static bool DeleteRole(RoleEntity role)
		{
			if (role == null || Security == null)
			{
				return false;
			}

			var deleted = Security.DeleteRole(role);
			cachedRoles = null;
			return deleted;
		}

		public static void ResetCache()
		{
			cachedRoles = null;
		}

		public static string[] GetAllRoleNames()
		{
			return GetAllRoles().Select(RoleName).Where(n => !string.IsNullOrEmpty(n)).ToArray();
		}

		public static RoleEntity[] GetAllRoles()
		{
			if (cachedRoles == null)
			{
				var security = Security;
				var roles = security != null && security.IsRoleSupported ? security.GetAllRoles() ?? new RoleEntity[0] : new RoleEntity[0];
				cachedRoles = roles.OrderBy(RoleName, StringComparer.CurrentCultureIgnoreCase).ToArray();
			}

			return cachedRoles;
		}

		/// <summary>The names of the roles with these IDs, the unknown ones left out.</summary>
		public static string[] GetRoleNames(string[] roleIDs)
		{
			if (roleIDs == null || roleIDs.Length == 0)
			{
				return new string[0];
			}

			var roles = GetAllRoles();
			return roleIDs
				.Select(id => roles.FirstOrDefault(r => r.UserSecurity != null && string.Equals(r.UserSecurity.ID.ToString(), id, StringComparison.OrdinalIgnoreCase)))
				.Where(r => r != null)
				.Select(RoleName)
				.ToArray();
		}

		public static SaveDataRowResult SaveRole(RoleEntity role, Guid[] userGroupInfos, SaveRoleElement saveElement)
		{
			if (role == null || Security == null)
			{
				return SaveDataRowResult.Fail;
			}

			var result = Security.SaveRole(role, userGroupInfos, saveElement);
			cachedRoles = null;
			return result;
		}

		private static string RoleName(RoleEntity role)
		{
			return role.UserSecurity != null ? role.UserSecurity.Name : string.Empty;
		}
	}
}
