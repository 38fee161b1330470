using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class DataSourceSecurityManager
	{
		/// <summary>
		/// The data source refuses new items when its subscription (or the user's account in it) has expired.
		/// </summary>
		public bool IsDataSourceExpired
		{
			get
			{
				var dataSource = DataSourceManager.DataSource;
				return dataSource != null && dataSource.IsExpired;
			}
		}

		#region Groups

		public SaveDataRowResult SaveGroupInfo(GroupInfoEntity groupInfo)
		{
			if (groupInfo == null || Security == null || !Security.IsSecurityGroupSupported)
			{
				return SaveDataRowResult.Error;
			}

			LogManager.LogError("The security group \"" + groupInfo.Name + "\" cannot be saved: this data source does not store security groups.");
			return SaveDataRowResult.Error;
		}

		public bool DeleteGroupInfo(Guid groupInfoId)
		{
			if (!GetAllGroupInfos().Any(g => g.ID == groupInfoId))
			{
				return false;
			}

			LogManager.LogError("The security group cannot be deleted: this data source does not store security groups.");
			return false;
		}

		public void LogGroupAdded(GroupInfoEntity groupInfo)
		{
			LogActivity("Security group added", groupInfo?.Name);
		}

		public void LogGroupEdited(GroupInfoEntity groupInfo)
		{
			LogActivity("Security group edited", groupInfo?.Name);
		}

		public void LogGroupDeleted(GroupInfoEntity groupInfo)
		{
			LogActivity("Security group deleted", groupInfo?.Name);
		}

		/// <summary>
		/// The users, each marked when a member of the group: the sources of this program keep no groups, so none.
		/// </summary>
		public RoleAssignment[] GetGroupAssignments(Guid groupInfoId)
		{
			return new RoleAssignment[0];
		}

		public void UpdateGroupUsers(Guid groupInfoId, RoleAssignment[] assignments)
		{
			if (assignments == null || assignments.Length == 0)
			{
				return;
			}

			LogManager.LogError("The members of the security group cannot be saved: this data source does not store security groups.");
		}

		#endregion

		#region Repositories

		public SaveDataRowResult SaveRepository(RepositoryEntity repository)
		{
			if (repository == null || !IsRepositorySupported)
			{
				return SaveDataRowResult.Error;
			}

			LogManager.LogError("The repository \"" + repository.Name + "\" cannot be saved: this data source does not store repositories.");
			return SaveDataRowResult.Error;
		}

		/// <summary>
		/// A repository is empty when no entry loaded from the data source belongs to it.
		/// </summary>
		public bool IsRepositoryEmpty(Guid repositoryId)
		{
			var id = repositoryId.ToString();
			var connections = ConnectionManager.Connections ?? new Connection[0];
			return !connections.Any(c => c != null && string.Equals(c.RepositoryID, id, StringComparison.OrdinalIgnoreCase));
		}

		public bool DeleteRepository(Guid repositoryId, Guid? targetRepositoryId)
		{
			if (!IsRepositorySupported || !GetAllRepositories().Any(r => r.ID == repositoryId))
			{
				return false;
			}

			LogManager.LogError("The repository cannot be deleted: this data source does not store repositories.");
			return false;
		}

		public void LogRepositoryAdded(RepositoryEntity repository)
		{
			LogActivity("Repository added", repository?.Name);
		}

		public void LogRepositoryEdited(RepositoryEntity repository)
		{
			LogActivity("Repository edited", repository?.Name);
		}

		public void LogRepositoryDeleted(RepositoryEntity repository)
		{
			LogActivity("Repository deleted", repository?.Name);
		}

		/// <summary>
		/// The users (or roles, in role mode) given access to the repository: the sources of this program keep no
		/// repositories of their own, so none.
		/// </summary>
		public RoleAssignment[] GetRepositoryAssignments(Guid repositoryId, bool roleMode)
		{
			return new RoleAssignment[0];
		}

		public void UpdateRepositoryAssignments(Guid repositoryId, bool roleMode, RoleAssignment[] assignments)
		{
			if (assignments == null || assignments.Length == 0)
			{
				return;
			}

			LogManager.LogError("The access to the repository cannot be saved: this data source does not store repositories.");
		}

		#endregion

		#region Licences

		public DataSourceLicense[] GetLicenses()
		{
			var settings = DataSourceManager.DataSourceSettings;
			return settings?.Licenses ?? new DataSourceLicense[0];
		}

		/// <summary>
		/// Adds the licence to the data source's settings, or replaces the one of the same ID, and saves the settings.
		/// </summary>
		public SaveDataRowResult SaveLicense(DataSourceLicense license)
		{
			var settings = DataSourceManager.DataSourceSettings;
			var dataSource = DataSourceManager.DataSource;
			if (license == null || settings == null || dataSource == null)
			{
				return SaveDataRowResult.Failed;
			}

			var licenses = (settings.Licenses ?? new DataSourceLicense[0]).ToList();
			var index = license.ID == Guid.Empty ? -1 : licenses.FindIndex(l => l.ID == license.ID);
			if (license.ID == Guid.Empty)
			{
				license.ID = Guid.NewGuid();
			}

			if (index >= 0)
			{
				licenses[index] = license;
			}
			else
			{
				licenses.Add(license);
			}

			try
			{
				settings.Licenses = licenses.ToArray();
				dataSource.SaveDataSourceSettings(settings);
			}
			catch (Exception exception)
			{
				LogManager.LogError(exception.Message);
				return SaveDataRowResult.Failed;
			}

			return index >= 0 ? SaveDataRowResult.Edited : SaveDataRowResult.Added;
		}

		public bool DeleteLicense(DataSourceLicense license)
		{
			var settings = DataSourceManager.DataSourceSettings;
			var dataSource = DataSourceManager.DataSource;
			if (license == null || settings == null || dataSource == null || settings.Licenses == null)
			{
				return false;
			}

			var remaining = settings.Licenses.Where(l => l.ID != license.ID).ToArray();
			if (remaining.Length == settings.Licenses.Length)
			{
				return false;
			}

			try
			{
				settings.Licenses = remaining;
				dataSource.SaveDataSourceSettings(settings);
				return true;
			}
			catch (Exception exception)
			{
				LogManager.LogError(exception.Message);
				return false;
			}
		}

		/// <summary>
		/// The users given the licence are kept by the security part of the source; the sources of this program keep
		/// none (GetLicenseUsers lists none), so only what was asked is logged.
		/// </summary>
		public void UpdateLicenseUsers(string serial, LicenseAssignmentEntity[] users)
		{
			if (!IsLicensesSupported)
			{
				return;
			}

			var members = users == null ? 0 : users.Count(u => u.IsMember);
			LogActivity("Licence users not kept by this data source (" + members + " asked)", serial);
		}

		public void LogLicenseAdded(DataSourceLicense license)
		{
			LogActivity("Licence added", license?.ProductName);
		}

		public void LogLicenseEdited(DataSourceLicense license)
		{
			LogActivity("Licence edited", license?.ProductName);
		}

		public void LogLicenseDeleted(DataSourceLicense license)
		{
			LogActivity("Licence deleted", license?.ProductName);
		}

		#endregion

		private static void LogActivity(string what, string name)
		{
			LogManager.LogInfo(string.IsNullOrEmpty(name) ? what : what + ": " + name);
		}
	}
}
