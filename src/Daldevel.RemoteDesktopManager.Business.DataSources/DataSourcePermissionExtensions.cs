using System;
using Daldevel.RemoteDesktopManager.Business.Interfaces;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public static class DataSourcePermissionExtensions
	{
		public static IPermissionsProvider GetPermissionsProvider(this BaseConnectionDataSource dataSource)
		{
			var settings = dataSource?.GetDataSourceSettings();
			return new DataSourcePermissionsProvider(settings != null ? settings.Permissions : null);
		}

		/// <summary>
		/// Stores the permissions in the data source's settings and saves them.
		/// </summary>
		public static void SavePermissions(this BaseConnectionDataSource dataSource, IPermissionsProvider provider)
		{
			if (dataSource == null || provider == null)
			{
				return;
			}

			var settings = dataSource.GetDataSourceSettings();
			if (settings == null)
			{
				throw new InvalidOperationException("The data source has no settings to keep its permissions in.");
			}

			var permissions = provider as DataSourcePermissionsProvider;
			if (permissions == null)
			{
				permissions = new DataSourcePermissionsProvider(null);
				foreach (SecurityRoleDataSourceRight right in Enum.GetValues(typeof(SecurityRoleDataSourceRight)))
				{
					permissions.SetAllowedRoles(right, provider.GetAllowedRoles(right));
				}
			}

			settings.Permissions = permissions.ToPermissions();
			dataSource.SaveDataSourceSettings(settings);
		}
	}
}
