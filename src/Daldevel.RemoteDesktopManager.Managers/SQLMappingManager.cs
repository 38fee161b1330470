using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class SQLMappingManager
	{
		private static readonly Lazy<SQLMappingManager> instance = new Lazy<SQLMappingManager>(() => new SQLMappingManager());

		private readonly Dictionary<string, string> mappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			// The vault a user last opened in a data source, one row per user, setting and vault.
			{
				"AddEditUserConfigurationInformation",
				"DELETE FROM UserConfigurationInformation WHERE LoggedUserName = @LoggedUserName AND WindowsUserName = @WindowsUserName AND SettingType = @SettingType AND DataSourceName = @DataSourceName AND (RepositoryID = @RepositoryID OR (RepositoryID IS NULL AND @RepositoryID IS NULL));" +
				" INSERT INTO UserConfigurationInformation (LoggedUserName, WindowsUserName, DataSourceName, RepositoryID, SettingType, SettingValue) VALUES (@LoggedUserName, @WindowsUserName, @DataSourceName, @RepositoryID, @SettingType, @SettingValue)"
			},

			// Gives the user's connection overrides (roaming setting 0) the machine they were saved from; {0} is the table prefix.
			{
				"UpdateConnectionOverride",
				"UPDATE {0}UserRoamingSettings SET CacheID = @MachineName WHERE UserInfoID = @UserInfoID AND SettingType = 0 AND (@UserName IS NOT NULL)"
			},
		};

		public static SQLMappingManager Instance => instance.Value;

		/// <summary>The statement of that name; null when there is none.</summary>
		public string GetMapping(string name)
		{
			string sql;
			return name != null && mappings.TryGetValue(name, out sql) ? sql : null;
		}
	}
}
