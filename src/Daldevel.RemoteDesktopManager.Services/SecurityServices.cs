using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class SecurityService : ISecurityService
	{
		public string ServiceName => "Security Service";

		public bool AllowAdd => SecurityManager.EnableAdd(null, false);

		public bool CanViewInformations => SecurityManager.CanViewInformations;

		public string CurrentLoggedUserName => SecurityManager.CurrentLoggedUserName;

		public string CurrentWindowsUserName => SecurityManager.CurrentWindowsUserName;

		public CustomSecurity CustomSecurity => SecurityManager.CustomSecurity;

		public ISecurityManager DefaultManager => SecurityManager.DefaultManager;

		public bool IsAdministrator => SecurityManager.IsAdministrator;

		public bool IsRoleSupported => SecurityManager.IsRoleSupported;

		public SecuritySubDataSource SecurityDataSource => SecurityManager.SecurityDataSource;

		public Guid? UserInfoID => SecurityManager.UserInfoID;

		public string UserInfoIDValue => SecurityManager.UserInfoID.HasValue ? SecurityManager.UserInfoID.Value.ToString() : string.Empty;

		public bool AllowRevealPassword(Connection connection, bool showMessage)
		{
			return SecurityManager.AllowRevealPassword(connection, showMessage);
		}

		public CanSaveResult CanAdd(Connection groupConnection)
		{
			return SecurityManager.CanAdd(groupConnection);
		}

		public CanSaveResult CanAddInGroup(string group)
		{
			return SecurityManager.CanAddInGroup(group);
		}

		public CanSaveResult CanDelete(Connection connection)
		{
			return SecurityManager.CanDelete(connection);
		}

		public CanSaveResult CanEdit(Connection connection)
		{
			return SecurityManager.CanEdit(connection);
		}

		public bool EnableAdd(Connection connection, bool inGroup)
		{
			return SecurityManager.EnableAdd(connection, inGroup);
		}

		public bool EnableDelete(Connection connection)
		{
			return SecurityManager.EnableDelete(connection);
		}

		public bool EnableEdit(Connection connection)
		{
			return SecurityManager.EnableEdit(connection);
		}

		public bool HasSecurityManagement()
		{
			return SecurityManager.HasSecurityManagement();
		}
	}

	public class SecurityRoleService : ISecurityRoleService
	{
		public string ServiceName => "Security Role Service";

		public bool CanExecuteInventoryReport(Connection connection)
		{
			return SecurityRoleManager.HasAccess(connection, SecurityRoleRight.ReadConnection);
		}

		public bool CanViewConnectionHistory(Connection connection)
		{
			return SecurityRoleManager.HasAccess(connection, SecurityRoleRight.ReadConnection);
		}

		public bool CanViewPassword(Connection connection)
		{
			return SecurityRoleManager.CanViewPassword(connection);
		}

		public bool HasAccess(Connection connection, SecurityRoleRight right)
		{
			return SecurityRoleManager.HasAccess(connection, right);
		}

		/// <summary>
		/// An item restricted to roles is open to administrators and to the users those roles name (by ID or name).
		/// </summary>
		public bool UserHasRole(string[] roles, string userInfoID, string userName)
		{
			if (roles == null || roles.Length == 0 || SecurityManager.IsAdministrator)
			{
				return true;
			}

			return roles.Any(r => string.Equals(r, userInfoID, StringComparison.OrdinalIgnoreCase) || string.Equals(r, userName, StringComparison.OrdinalIgnoreCase));
		}
	}

	public class SecurityGroupService : ISecurityGroupService
	{
		public string ServiceName => "Security Group Service";

		/// <summary>
		/// Sets on each security group what the user may do in it: everything for an administrator; in the groups
		/// chosen for the user, reading and the user's own add, edit and delete rights; nothing elsewhere.
		/// </summary>
		public void FillGroupInfoAttributes(IEnumerable<GroupInfoEntity> groupInfos, bool isAdministrator, CustomSecurity customSecurity, List<Guid> selectedGroupInfos, bool canAdd, bool canEdit, bool canDelete)
		{
			if (groupInfos == null)
			{
				return;
			}

			foreach (var groupInfo in groupInfos)
			{
				var member = isAdministrator || (selectedGroupInfos != null && selectedGroupInfos.Contains(groupInfo.ID));
				groupInfo.View = member;
				groupInfo.Add = member && (isAdministrator || canAdd);
				groupInfo.Edit = member && (isAdministrator || canEdit);
				groupInfo.Delete = member && (isAdministrator || canDelete);
			}
		}
	}

	public class SecurityProviderService : ISecurityProviderService
	{
		private static readonly ISecurityProvider[] providers = { DefaultSecurityProvider.Instance };

		public string ServiceName => "Security Provider Service";

		/// <summary>
		/// The provider the data source's settings name; the default one when they name none this program has.
		/// </summary>
		public ISecurityProvider Provider
		{
			get
			{
				var settings = ConnectionManager.DataSourceSettings;
				var name = settings != null ? settings.SecurityProviderName : null;
				return providers.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) ?? DefaultSecurityProvider.Instance;
			}
		}

		public ISecurityProvider[] Providers => providers;
	}
}
