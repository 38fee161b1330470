using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial interface ISecurityManager
	{
		TwoFactorAuthenticationType DefaultTwoFactorAuthentication { get; }
		bool IsCreateDatabaseLoginSupported { get; }
		bool IsCustomRoleSupported { get; }
		bool IsDisableUserSupported { get; }
		bool IsDPSConsole { get; }
		bool IsLicensesSupported { get; }
		bool IsRepositorySupported { get; }
		bool IsRoleSupported { get; }
		bool IsSQLWindowsAuthenticationSupported { get; }
		bool IsTwoFactorSupported { get; }
		bool IsUserProfileSupported { get; }
		bool IsWindowsAuthenticationSupported { get; }
		GroupInfoEntity[] GetAllGroupInfos();
		RepositoryEntity[] GetAllRepositories();
		RoleEntity[] GetAllRoles(bool includeDefault = true);
		IEnumerable<LicenseAssignmentEntity> GetLicenseUsers(string serial);
		IEnumerable<RoleAssignment> GetRoleAssignments(string roleKey);
		TwoFactorInfo GetTwoFactorInfo(Guid userId);
		bool SaveTwoFactorInfo(Guid userId, TwoFactorInfo twoFactorInfo);
		ServerUserType[] SupportedServerUserTypes();
		void UpdateRoleUsers(string roleKey, RoleAssignment[] roleAssignments);
		bool ValidateUserName(string userName, bool integratedSecurity, bool isNew);
	}
}
