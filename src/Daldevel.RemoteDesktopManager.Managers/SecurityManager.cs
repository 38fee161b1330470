using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class SecurityManager
	{
		private static UserSecurityEntity userSecurity;
		private static Guid? userInfoID;
		private static bool userInfoIDLoaded;
		private static CustomSecurity customSecurity;
		private static readonly DataSourceSecurityManager defaultManager = new DataSourceSecurityManager();

		#region User

		public static SecuritySubDataSource SecurityDataSource
		{
			get { return ConnectionManager.DataSource != null ? ConnectionManager.DataSource.Security : null; }
		}

		/// <summary>The user groups of the user in the current data source.</summary>
		public static Guid[] GetUserGroupInfos(Guid userInfoID, bool includeInherited)
		{
			var security = SecurityDataSource;
			return security != null ? security.GetUserGroupInfos(userInfoID, includeInherited) : new Guid[0];
		}

		public static ISecurityManager DefaultManager
		{
			get { return defaultManager; }
		}

		public static string CurrentLoggedUserName
		{
			get { return SecurityDataSource != null ? SecurityDataSource.CurrentLoggedUserName : Environment.UserName; }
		}

		public static string CurrentWindowsUserName
		{
			get { return Environment.UserName; }
		}

		/// <summary>
		/// The key that encrypts the second copy of an entry's password that the data source keeps for outside tools;
		/// none (no copy kept) until the data source gives one.
		/// </summary>
		public static string ConnectionUnsafePassword { get; set; }

		/// <summary>
		/// The ID of the current user in the data source's users; null for a source without users.
		/// </summary>
		public static Guid? UserInfoID
		{
			get
			{
				if (!userInfoIDLoaded)
				{
					userInfoIDLoaded = true;
					var security = SecurityDataSource;
					var loginData = security != null && security.IsUserSupported ? security.GetUserLoginData(CurrentLoggedUserName) : null;
					userInfoID = loginData != null ? loginData.UserID : (Guid?)null;
				}

				return userInfoID;
			}
		}

		/// <summary>
		/// The rights of the current user: all of them for a source without users or for an administrator.
		/// </summary>
		public static UserSecurityEntity UserSecurity
		{
			get
			{
				if (userSecurity == null)
				{
					var security = SecurityDataSource;
					var administrator = security == null || !security.IsUserSupported || security.IsSystemAdministrator;

					userSecurity = new UserSecurityEntity
					{
						Name = CurrentLoggedUserName,
						IsAdministrator = administrator,
						CanAdd = administrator,
						CanEdit = administrator,
						CanDelete = administrator,
					};
				}

				return userSecurity;
			}
		}

		public static bool IsAdministrator
		{
			get { return UserSecurity.IsAdministrator; }
		}

		public static CustomSecurity CustomSecurity
		{
			get { return customSecurity ?? (customSecurity = UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity()); }
		}

		public static bool IsRoleSupported
		{
			get { return SecurityRoleManager.IsSupported; }
		}

		public static bool IsRepositorySupported
		{
			get { return SecurityDataSource != null && SecurityDataSource.IsRepositorySupported; }
		}

		public static bool IsLicensesSupported
		{
			get { return SecurityDataSource != null && SecurityDataSource.IsLicensesSupported; }
		}

		public static bool IsChangePasswordAllowed
		{
			get { return SecurityDataSource != null && SecurityDataSource.IsChangePasswordAllowed; }
		}

		public static bool IsDPSConsole
		{
			get { return false; }
		}

		public static bool HasSecurityManagement()
		{
			return SecurityDataSource != null && SecurityDataSource.IsUserSupported;
		}

		/// <summary>
		/// Reads again who the user is in the data source; false when its security cannot be read (offline without cache).
		/// </summary>
		public static bool LoadSecurity(BaseConnectionDataSource dataSource)
		{
			ResetUserSecurityContextAndCaches();
			return dataSource == null || OfflineManager.LoadSecurity(dataSource);
		}

		public static void ResetUserSecurityContextAndCaches()
		{
			userSecurity = null;
			userInfoID = null;
			userInfoIDLoaded = false;
			customSecurity = null;
		}

		#endregion

		#region Rights on entries

		private static bool IsWritable
		{
			get { return !DataSourceManager.IsReadOnly && OfflineManager.IsOnlineOrWritableOffline && !PrivateConnectionManager.IsCurrent || (PrivateConnectionManager.IsCurrent && !PrivateConnectionManager.IsReadOnly); }
		}

		public static bool CanViewInformations
		{
			get { return true; }
		}

		public static bool CanImport
		{
			get { return IsWritable && UserSecurity.CanAdd; }
		}

		public static bool CanExport
		{
			get { return OfflineManager.AllowExport && (IsAdministrator || UserSecurity.CanEdit); }
		}

		public static bool CanMove
		{
			get { return IsWritable && UserSecurity.CanEdit; }
		}

		public static bool AllowDragAndDrop
		{
			get { return IsWritable && UserSecurity.CanEdit; }
		}

		public static bool EnableAdd(Connection connection, bool inGroup)
		{
			if (!IsWritable || !UserSecurity.CanAdd)
			{
				return false;
			}

			return connection == null || SecurityRoleManager.HasAccess(connection, SecurityRoleRight.Update);
		}

		public static bool EnableEdit(Connection connection)
		{
			return connection != null && IsWritable && UserSecurity.CanEdit && SecurityRoleManager.HasAccess(connection, SecurityRoleRight.Update);
		}

		public static bool EnableDelete(Connection connection)
		{
			return connection != null && IsWritable && UserSecurity.CanDelete && SecurityRoleManager.HasAccess(connection, SecurityRoleRight.Full);
		}

		public static CanSaveResult CanAdd(Connection groupConnection)
		{
			return new CanSaveResult(EnableAdd(groupConnection, groupConnection != null));
		}

		public static CanSaveResult CanAddInGroup(string group)
		{
			var groupConnection = string.IsNullOrEmpty(group) ? null : ConnectionManager.Connections.FirstOrDefault(c => c.ConnectionType == ConnectionType.Group && string.Equals(c.Group, group, StringComparison.OrdinalIgnoreCase));
			return CanAdd(groupConnection);
		}

		public static CanSaveResult CanEdit(Connection connection)
		{
			return new CanSaveResult(EnableEdit(connection));
		}

		public static CanSaveResult CanDelete(Connection connection)
		{
			return new CanSaveResult(EnableDelete(connection));
		}

		public static bool CanViewPassword(Connection connection)
		{
			return SecurityRoleManager.CanViewPassword(connection);
		}

		public static bool AllowSendKeyPassword
		{
			get { return IsAdministrator || !SecurityRoleManager.IsSupported; }
		}

		/// <summary>
		/// Whether the password of the entry may be shown; tells the user when it may not and a message is asked.
		/// </summary>
		public static bool AllowRevealPassword(Connection connection, bool showMessage)
		{
			var allowed = connection != null && CanViewPassword(connection);

			if (!allowed && showMessage && Kernel.UIService != null)
			{
				Kernel.UIService.ShowErrorMessage(Properties.MsgResources.AccessDenied);
			}

			return allowed;
		}

		/// <summary>
		/// An entry without security group is open to all; otherwise the user must be in its group.
		/// </summary>
		public static bool HasAccess(Guid securityGroup, IEnumerable<Guid> userGroupInfos)
		{
			return securityGroup == Guid.Empty || IsAdministrator || (userGroupInfos != null && userGroupInfos.Contains(securityGroup));
		}

		public static bool HasPermissionOpenSession(Guid securityGroup, IEnumerable<Guid> userGroupInfos, bool inherited)
		{
			return HasAccess(securityGroup, userGroupInfos);
		}

		#endregion
	}

	/// <summary>
	/// The security screens' view of the current data source's users, roles and groups, through its security part;
	/// what the source does not support it has none of.
	/// </summary>
	public partial class DataSourceSecurityManager : ISecurityManager
	{
		private static SecuritySubDataSource Security
		{
			get { return SecurityManager.SecurityDataSource; }
		}

		/// <summary>
		/// The data sources of this program set no default second factor: the first kind is offered.
		/// </summary>
		public TwoFactorAuthenticationType DefaultTwoFactorAuthentication
		{
			get { return default(TwoFactorAuthenticationType); }
		}

		public bool IsCreateDatabaseLoginSupported => Security != null && Security.IsCreateDatabaseLoginSupported;

		public bool IsCustomRoleSupported => Security != null && Security.IsCustomRoleSupported;

		public bool IsDisableUserSupported => Security != null && Security.IsUserAccountSupported;

		public bool IsDPSConsole => SecurityManager.IsDPSConsole;

		public bool IsLicensesSupported => Security != null && Security.IsLicensesSupported;

		public bool IsRepositorySupported => Security != null && Security.IsRepositorySupported;

		public bool IsRoleSupported => Security != null && Security.IsRoleSupported;

		public bool IsSQLWindowsAuthenticationSupported => Security != null && Security.IsSQLWindowsAuthenticationSupported;

		public bool IsTwoFactorSupported => Security != null && Security.IsTwoFactorSupported;

		public bool IsUserProfileSupported => Security != null && Security.IsUserProfileSupported;

		public bool IsWindowsAuthenticationSupported => Security != null && Security.IsWindowsAuthenticationSupported;

		public GroupInfoEntity[] GetAllGroupInfos()
		{
			return new GroupInfoEntity[0];
		}

		/// <summary>
		/// The repositories known here: those of the offline cache of the source.
		/// </summary>
		public RepositoryEntity[] GetAllRepositories()
		{
			return IsRepositorySupported ? OfflineManager.GetOfflineRepositories() : new RepositoryEntity[0];
		}

		public RoleEntity[] GetAllRoles(bool includeDefault = true)
		{
			return new RoleEntity[0];
		}

		public IEnumerable<LicenseAssignmentEntity> GetLicenseUsers(string serial)
		{
			return Enumerable.Empty<LicenseAssignmentEntity>();
		}

		public IEnumerable<RoleAssignment> GetRoleAssignments(string roleKey)
		{
			return Enumerable.Empty<RoleAssignment>();
		}

		/// <summary>
		/// The security part of a source keeps the second factor of its users without handing it back.
		/// </summary>
		public TwoFactorInfo GetTwoFactorInfo(Guid userId)
		{
			return null;
		}

		public bool SaveTwoFactorInfo(Guid userId, TwoFactorInfo twoFactorInfo)
		{
			return Security != null && Security.IsTwoFactorSupported && Security.SaveTwoFactorInfo(userId.ToString(), twoFactorInfo);
		}

		public ServerUserType[] SupportedServerUserTypes()
		{
			return Security != null ? Security.SupportedServerUserTypes() : new ServerUserType[0];
		}

		/// <summary>
		/// The source has no roles to give users to unless it supports them; nothing is sent otherwise.
		/// </summary>
		public void UpdateRoleUsers(string roleKey, RoleAssignment[] roleAssignments)
		{
			if (!IsRoleSupported)
			{
				throw new NotSupportedException("This data source has no roles.");
			}
		}

		/// <summary>
		/// A user name is not empty and holds none of the characters that logins refuse.
		/// </summary>
		public bool ValidateUserName(string userName, bool integratedSecurity, bool isNew)
		{
			if (string.IsNullOrWhiteSpace(userName))
			{
				return false;
			}

			var forbidden = integratedSecurity ? "/[]:;|=,+*?<>\"" : "\\/[]:;|=,+*?<>\"";
			return userName.IndexOfAny(forbidden.ToCharArray()) < 0;
		}
	}
}
