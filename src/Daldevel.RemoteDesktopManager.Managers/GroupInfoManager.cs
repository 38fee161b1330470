using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class GroupInfoManager
	{
		private static GroupInfoEntity[] groupInfosCache;
		private static readonly Dictionary<Guid, Guid[]> userGroupInfosCache = new Dictionary<Guid, Guid[]>();

		/// <summary>A table of the groups (ID, Name, Description) for the lists that bind to one.</summary>
		public static DataTable CreateGroupInfoDataTable()
		{
			var table = new DataTable("GroupInfo");
			table.Columns.Add("ID", typeof(Guid));
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Description", typeof(string));

			foreach (var groupInfo in GetAllGroupInfos())
			{
				table.Rows.Add(groupInfo.ID, groupInfo.Name, groupInfo.Description);
			}

			return table;
		}

		/// <summary>
		/// Deletes a group of the data source. The security parts of the data sources here store no groups
		/// (SecuritySubDataSource has no group store), so there is none to delete: false.
		/// </summary>
		public static bool DeleteGroupInfo(Guid groupInfoID)
		{
			return false;
		}

		/// <summary>Whether another group (not <paramref name="existingID"/>) already has this name.</summary>
		public static bool DuplicateExists(string name, Guid existingID, ISecurityManager manager)
		{
			var groupInfos = manager != null ? manager.GetAllGroupInfos() : GetAllGroupInfos();
			return groupInfos.Any(g => g.ID != existingID && string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		public static GroupInfoEntity[] GetAllGroupInfos()
		{
			if (groupInfosCache == null)
			{
				groupInfosCache = SecurityManager.DefaultManager.GetAllGroupInfos() ?? new GroupInfoEntity[0];
			}

			return groupInfosCache;
		}

		/// <summary>The groups the user belongs to; the ids are kept for the offline mode.</summary>
		public static GroupInfoEntity[] GetGroupInfos(Guid userInfoID, bool includeInherited)
		{
			var ids = SecurityManager.GetUserGroupInfos(userInfoID, includeInherited) ?? new Guid[0];
			userGroupInfosCache[userInfoID] = ids;
			return GetAllGroupInfos().Where(g => ids.Contains(g.ID)).ToArray();
		}

		/// <summary>The groups of the current user as last read from the data source (the offline mode cannot ask it).</summary>
		public static Guid[] GetOfflineUserGroupInfos()
		{
			Guid[] ids;
			var userInfoID = SecurityManager.UserInfoID;
			if (userInfoID != null && userGroupInfosCache.TryGetValue(userInfoID.Value, out ids))
			{
				return ids;
			}

			return new Guid[0];
		}

		/// <summary>Forgets the groups read so far; the next call reads them again.</summary>
		public static void ResetCache()
		{
			groupInfosCache = null;
		}
	}
}
