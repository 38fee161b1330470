namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	internal static class Sql
	{
		public const string InsertState =
			"INSERT INTO {0}ConnectionState (ID, ConnectionID, RepositoryID, UserInfoID, Type, Comment, ExpirationDate, MachineName, CreationDate, CreationUserName, CreationLoggedUserName) " +
			"VALUES (@Value, @ConnectionID, @RepositoryID, @UserInfoID, @Type, @Comment, @ExpirationDate, @MachineName, @CurrentTime, @CurrentWindowsUserName, @CurrentLoggedUserName)";

		public const string InsertLockEditState =
			"INSERT INTO {0}ConnectionState (ID, ConnectionID, RepositoryID, UserInfoID, Type, ExpirationDate, MachineName, CreationDate, CreationUserName, CreationLoggedUserName) " +
			"VALUES (@Value, @ConnectionID, @RepositoryID, @UserInfoID, @Type, @ExpirationDate, @MachineName, @CurrentTime, @CurrentWindowsUserName, @CurrentLoggedUserName)";

		public const string DeleteState =
			"DELETE FROM {0}ConnectionState WHERE ConnectionID = @ConnectionID AND Type = @Type";

		public const string DeleteAllStatesFromConnection =
			"DELETE FROM {0}ConnectionState WHERE ConnectionID = @ConnectionID";

		public const string DeleteRunningSessionState =
			"DELETE FROM {0}ConnectionState WHERE ConnectionID = @ConnectionID AND Type = @Type AND UserInfoID = @UserInfoID AND MachineName = @MachineName";

		public const string SelectAll =
			"SELECT ConnectionID, UserInfoID, Type, ExpirationDate, MachineName FROM {0}ConnectionState " +
			"WHERE (RepositoryID = @RepositoryID OR RepositoryID IS NULL) AND (ExpirationDate IS NULL OR ExpirationDate > {1})";

		public const string SelectCheckOut =
			"SELECT ConnectionID, RepositoryID, UserInfoID, Type, Comment, ExpirationDate, MachineName, CreationDate, CreationUserName, CreationLoggedUserName " +
			"FROM {0}ConnectionState WHERE ConnectionID = @ConnectionID AND Type = @Type AND @isNotDateExpired";

		public const string SelectLockEdit =
			"SELECT ConnectionID, RepositoryID, UserInfoID, Type, MachineName, CreationDate, CreationUserName, CreationLoggedUserName " +
			"FROM {0}ConnectionState WHERE ConnectionID = @ConnectionID AND Type = @Type AND @isNotDateExpired";

		public const string SelectCheckOutExist =
			"SELECT ID FROM {0}ConnectionState WHERE ConnectionID = @ConnectionID AND Type = @Type";
	}
}
