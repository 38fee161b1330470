namespace Daldevel.RemoteDesktopManager.Business.DataSources.Info
{
	internal static class DataSourceProvider
	{
		public const string NotStandardSQLTablePrefix = "{TablePrefix}";

		public const string UpdateAdvancedConnectionPermissionSQL = "{PermissionSet}";

		public const string UpdatePermissionSQL = ", {0}";

		public const string UpdateAdvancedConnectionPermissionSQLSet = "PermissionChanged = @PermissionsChanged";

		public const string UpdateConnectionRepositoryIDSQL = "{RepositorySet}";

		public const string UpdateConnectionRepositorySQLSet = ", {0}";

		public const string UpdateConnectionRepositorySQL = "RepositoryID = @CurrentRepositoryID";

		public const string UpdateConnectionSQL = "UPDATE {TablePrefix}Connection SET Data = @SData{RepositorySet} WHERE ID = @ConnectionID";

		public const string UpdateConnectionRepositoryIDNoExistentSQL = UpdateConnectionSQL;

		public const string UpdateAdvancedConnectionSQL =
			"UPDATE {TablePrefix}Connection SET Data = @SData, SecurityGroupID = @SecurityGroupID, Name = @ConnectionName, ConnectionTypeID = @ConnectionType, " +
			"GroupName = @ConnectionGroup, MetaInformation = @MetaInformation, UpdateDate = @LastUpdateDate, UpdatedBy = @UpdatedBy, LastUpdatedBy = @LastUpdatedBy" +
			"{PermissionSet}{RepositorySet} WHERE ID = @ConnectionID";
	}
}

namespace Daldevel.RemoteDesktopManager.Business.Info
{
	internal static class DataSourceMySqlProxy
	{
		/// <summary>What the MySQL connection string must hold for a login by the Windows user; nothing is needed with MySql.Data.</summary>
		public const string IntegratedSecurityUserKey = "";
	}
}
