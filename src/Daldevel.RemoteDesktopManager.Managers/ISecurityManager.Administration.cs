using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial interface ISecurityManager
	{
		bool IsDataSourceExpired { get; }

		SaveDataRowResult SaveGroupInfo(GroupInfoEntity groupInfo);
		bool DeleteGroupInfo(Guid groupInfoId);
		void LogGroupAdded(GroupInfoEntity groupInfo);
		void LogGroupEdited(GroupInfoEntity groupInfo);
		void LogGroupDeleted(GroupInfoEntity groupInfo);
		RoleAssignment[] GetGroupAssignments(Guid groupInfoId);
		void UpdateGroupUsers(Guid groupInfoId, RoleAssignment[] assignments);

		SaveDataRowResult SaveRepository(RepositoryEntity repository);
		bool IsRepositoryEmpty(Guid repositoryId);
		bool DeleteRepository(Guid repositoryId, Guid? targetRepositoryId);
		void LogRepositoryAdded(RepositoryEntity repository);
		void LogRepositoryEdited(RepositoryEntity repository);
		void LogRepositoryDeleted(RepositoryEntity repository);
		RoleAssignment[] GetRepositoryAssignments(Guid repositoryId, bool roleMode);
		void UpdateRepositoryAssignments(Guid repositoryId, bool roleMode, RoleAssignment[] assignments);

		DataSourceLicense[] GetLicenses();
		SaveDataRowResult SaveLicense(DataSourceLicense license);
		bool DeleteLicense(DataSourceLicense license);
		void UpdateLicenseUsers(string serial, LicenseAssignmentEntity[] users);
		void LogLicenseAdded(DataSourceLicense license);
		void LogLicenseEdited(DataSourceLicense license);
		void LogLicenseDeleted(DataSourceLicense license);
	}
}
