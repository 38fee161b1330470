using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public abstract class SubDataSource
	{
		/// <summary>The data source that owns this part; set when the data source creates it.</summary>
		public BaseConnectionDataSource Parent { get; set; }

		public virtual bool IsSupported => false;

		protected static object ToDBString(string value)
		{
			return value ?? (object)DBNull.Value;
		}
	}

	/// <summary>Describes the data source for the "data source information" page.</summary>
	public class InformationSubDataSource : SubDataSource
	{
		public override bool IsSupported => true;

		protected virtual string Server => string.Empty;

		protected virtual string Database => Parent?.Name ?? string.Empty;

		protected virtual string ServerLabel => "Server";

		protected virtual string DatabaseLabel => Properties.UIResources.lblDatabase;

		protected virtual bool ShowSessions => true;

		protected virtual bool ShowGeneral => true;

		/// <summary>The schema version of the database, as its upgrader read it; 0 where the source has none.</summary>
		protected int Version => (Parent as DatabaseConnectionDataSource)?.Upgrader?.DatabaseVersion ?? 0;

		/// <summary>Writes the information page of the data source.</summary>
		public string GetInformation(OfflineMode offlineMode, string offlineFilePath, string department)
		{
			var sb = new StringBuilder();
			if (ShowGeneral && Parent != null)
			{
				DataSourceInformationManager.AddHeader(sb, Properties.UIResources.mnuMyDataSourceInfo, Parent.Name);
				DataSourceInformationManager.BeginTable(sb, null, Properties.UIResources.gbProperties, Properties.UIResources.lbl_VALUE);
				DataSourceInformationManager.AddRow(sb, ServerLabel, Server);
				DataSourceInformationManager.AddRow(sb, DatabaseLabel, Database);
				DataSourceInformationManager.EndTable(sb);
			}

			AddDetails(sb, offlineMode, offlineFilePath, department);
			return sb.ToString();
		}

		protected virtual void AddDetails(StringBuilder sb, OfflineMode offlineMode, string offlineFilePath, string department)
		{
		}
	}

	/// <summary>Check-outs, edit locks and running-session marks of the entries.</summary>
	public class StateSubDataSource : SubDataSource
	{
		public virtual bool IsSupportedMarkAsClosedRunnings => false;

		public virtual bool CheckIn(Guid connectionID)
		{
			return false;
		}

		public virtual bool CheckOut(Connection connection, string comment, DateTime? expirationDate)
		{
			return false;
		}

		public virtual bool DeleteAllStatesFromConnection(Guid connectionID)
		{
			return false;
		}

		public virtual ConnectionStateInformation[] GetAllConnectionStates()
		{
			return null;
		}

		public virtual ConnectionStateInformationDetail GetCheckOut(string connectionID, bool canRetry = true)
		{
			return null;
		}

		public virtual ConnectionStateInformationDetail GetLockEdit(string connectionID)
		{
			return null;
		}

		public virtual bool LockEdit(Connection connection)
		{
			return false;
		}

		public virtual bool MarkAsClosed(Guid connectionID)
		{
			return false;
		}

		public virtual bool MarkAsClosedRunnings(Guid connectionID)
		{
			return false;
		}

		public virtual bool ReleaseLockEdit(Guid connectionID)
		{
			return false;
		}
	}

	/// <summary>The to-dos attached to the entries.</summary>
	public class TodoSubDataSource : SubDataSource
	{
		public virtual void DeleteTodos(Connection connection, IDbTransaction transaction)
		{
		}

		public virtual List<TodoEntity> GetTodo(TodoFilter todoFilter)
		{
			return new List<TodoEntity>();
		}

		public virtual void SaveTodo(TodoEntity todo)
		{
		}

		public virtual bool TodoExists(Guid id)
		{
			return false;
		}
	}

	/// <summary>The handbook pages of the entries; a source that keeps none has no pages and no history.</summary>
	public class HandbookSubDataSource : SubDataSource
	{
		public virtual ConnectionHandbookPage[] GetHandbookPages(Connection connection)
		{
			return new ConnectionHandbookPage[0];
		}

		public virtual ConnectionHandbookPageHistory[] GetHandbookPagesHistory(Connection connection)
		{
			return new ConnectionHandbookPageHistory[0];
		}

		public virtual void DeleteHandbookPageHistory(ConnectionHandbookPageHistory history)
		{
		}

		/// <summary>Keeps the pages as the whole handbook of the entry (a source that keeps none drops them).</summary>
		public virtual void SaveHandbookPages(Connection connection, ConnectionHandbookPage[] pages)
		{
		}
	}

	/// <summary>Handbook pages kept in the data source's database.</summary>
	public class DatabaseHandbookSubDataSource : HandbookSubDataSource
	{
		public override bool IsSupported => Parent is DatabaseConnectionDataSource;
	}

	/// <summary>The files attached to the entries.</summary>
	public class AttachmentSubDataSource : SubDataSource
	{
		public virtual bool IsPrivateAttachmentSupported => false;

		public virtual void DeleteAttachment(AttachmentItem attachmentItem)
		{
		}

		public virtual void DeleteAttachments(Connection connection, object transaction = null)
		{
		}

		public virtual SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
		{
			return new SortableBindingList<AttachmentItem>();
		}

		public virtual byte[] GetDocument(AttachmentItem attachmentItem)
		{
			return null;
		}

		public virtual AttachmentItem GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType)
		{
			return null;
		}

		public virtual SortableBindingList<AttachmentItem> GetPrivateAttachments(Connection connection, PrivateAttachmentType privateSubType)
		{
			return new SortableBindingList<AttachmentItem>();
		}

		public virtual void SaveAttachment(AttachmentItem attachmentItem)
		{
		}

		/// <summary>Saves the attachment with the content of the file at the path.</summary>
		public virtual void SaveAttachment(AttachmentItem attachmentItem, string attachmentPath)
		{
			byte[] data = null;
			if (!string.IsNullOrEmpty(attachmentPath) && System.IO.File.Exists(attachmentPath))
			{
				data = System.IO.File.ReadAllBytes(attachmentPath);
			}

			SaveAttachment(attachmentItem, attachmentPath, data);
		}

		public virtual void SaveAttachment(AttachmentItem attachmentItem, string attachmentPath, byte[] data)
		{
		}

		public virtual void UpdateAttachment(AttachmentItem attachmentItem, string attachmentPath)
		{
			if (string.IsNullOrEmpty(attachmentPath) || !System.IO.File.Exists(attachmentPath))
			{
				SaveAttachment(attachmentItem, attachmentItem.Filename, GetDocument(attachmentItem));
				return;
			}

			SaveAttachment(attachmentItem, attachmentPath);
		}
	}

	/// <summary>Attachments kept in the data source's database, in the attachment table that the schema creates.</summary>
	public class DatabaseAttachmentSubDataSource : AttachmentSubDataSource
	{
		private DatabaseConnectionDataSource DataSource => Parent as DatabaseConnectionDataSource;

		private string Table => DataSource.SQLTablePrefix + "Attachment";

		public override SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
		{
			var result = new SortableBindingList<AttachmentItem>();
			var rows = DataSource.GetData($"SELECT ID, Title, Filename, Size, CreationDate FROM {Table} WHERE ConnectionID = @ConnectionID AND IsPrivate = 0 ORDER BY CreationDate",
				new[] { DataSource.CreateParameter("ConnectionID", connection.ID) }).Rows;
			foreach (DataRow row in rows)
			{
				result.Add(new AttachmentItem
				{
					ID = new Guid(Convert.ToString(row["ID"])),
					ConnectionID = connection.ID,
					Title = Convert.ToString(row["Title"]),
					Filename = Convert.ToString(row["Filename"]),
					Size = row["Size"] == DBNull.Value ? 0 : Convert.ToInt32(row["Size"]),
					CreationDateTime = row["CreationDate"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["CreationDate"])
				});
			}

			return result;
		}

		public override byte[] GetDocument(AttachmentItem attachmentItem)
		{
			return DataSource.ExecuteScalar<byte[]>($"SELECT Data FROM {Table} WHERE ID = @ID", new[] { DataSource.CreateParameter("ID", attachmentItem.ID) });
		}

		public override void SaveAttachment(AttachmentItem attachmentItem, string attachmentPath, byte[] data)
		{
			DataSource.ExecuteNonQuery($"REPLACE INTO {Table} (ID, ConnectionID, Title, Filename, IsPrivate, Size, CreationDate, Data) VALUES (@ID, @ConnectionID, @Title, @Filename, @IsPrivate, @Size, @CreationDate, @Data)", new[]
			{
				DataSource.CreateParameter("ID", attachmentItem.ID),
				DataSource.CreateParameter("ConnectionID", attachmentItem.ConnectionID),
				DataSource.CreateParameter("Title", attachmentItem.Title),
				DataSource.CreateParameter("Filename", System.IO.Path.GetFileName(attachmentPath)),
				DataSource.CreateParameter("IsPrivate", attachmentItem.IsPrivate ? 1 : 0),
				DataSource.CreateParameter("Size", data?.Length ?? 0),
				DataSource.CreateParameter("CreationDate", attachmentItem.CreationDateTime),
				DataSource.CreateParameter("Data", data)
			});
		}
	}

	/// <summary>Users, roles, vaults and the rights of the logged user.</summary>
	public class SecuritySubDataSource : SubDataSource
	{
		/// <summary>What the user editor asks of the database login that goes with a new user.</summary>
		public class SaveUserInfoCustomData
		{
			public bool CreateLogin { get; set; }

			public bool IntegratedSecurity { get; set; }
		}

		/// <summary>The same, for the sources that create the database login with the user (SQL Server).</summary>
		public class SaveUserInfoAdvancedCustomData : SaveUserInfoCustomData
		{
		}

		public virtual string ConnectionProtocol => string.Empty;

		public virtual string CurrentLoggedUserName => Parent?.ConnectionUserName ?? Environment.UserName;

		public virtual string OfflinePasswordValidationWarning => string.Empty;

		public virtual bool IsAdministratorChangePasswordAllowed => false;
		public virtual bool IsAuthenticationTypeSupported => false;
		public virtual bool IsChangePasswordAllowed => false;
		public virtual bool IsConnectionSecured => false;
		public virtual bool IsConnectionUserOverrideSupported => false;
		public virtual bool IsContainedDatabaseUserSupported => false;
		public virtual bool IsCreateDatabaseLoginSupported => false;
		public virtual bool IsCustomRoleSupported => false;
		public virtual bool IsDatabaseAdministrator => IsSystemAdministrator;
		public virtual bool IsEmailNotificationSupported => false;
		public virtual bool IsFixSqlLoginSupported => false;
		public virtual bool IsGetRepositoryNameSupported => false;
		public virtual bool IsHasAccessSupported => false;
		public virtual bool IsLoginEmailSupported => false;
		public virtual bool IsLicensesSupported => false;
		public virtual bool IsOfflinePasswordValidationSupported => false;
		public virtual bool IsOfflineTwoFactorSupported => false;
		public virtual bool IsPermissionChangedSupported => false;
		public virtual bool IsPrivateVaultDatabaseSupported => false;
		public virtual bool IsRepositoryNotificationSupported => false;
		public virtual bool IsRepositorySupported => false;
		public virtual bool IsRepositorySwitchSupported => false;
		public virtual bool IsRoleSupported => false;
		public virtual bool IsSecurityGroupSupported => false;
		public virtual bool IsSQLWindowsAuthenticationSupported => false;
		public virtual bool IsSystemAdministrator => true;
		public virtual bool IsTransferRepositorySupported => false;
		public virtual bool IsTwoFactorSupported => false;
		public virtual bool IsUserAccountSupported => false;
		public virtual bool IsUserLicenceTypeModeSupported => false;
		public virtual bool IsUserMustChangePasswordAtNextLogonSupported => false;
		public virtual bool IsUserProfileJobTitleSupported => false;
		public virtual bool IsUserProfilePhoneNumbersSupported => false;
		public virtual bool IsUserProfileSupported => false;
		public virtual bool IsUserRenameSupported => false;
		public virtual bool IsUserRoleSupported => false;
		public virtual bool IsUserSupported => false;
		public virtual bool IsUserTemplateSupported => false;
		public virtual bool IsWindowsAuthenticationSupported => false;

		/// <summary>Creates the user record of the logged user where the source keeps users; true when there is one to use.</summary>
		public virtual bool CreateInternalUserInfo()
		{
			return IsUserSupported;
		}

		public virtual bool ChangePassword(UserEntity userEntity, SecureString oldPassword, SecureString newPassword, out string message)
		{
			message = null;
			return false;
		}

		public virtual bool DeleteUser(UserEntity user)
		{
			return false;
		}

		/// <summary>The users the source keeps; none where it keeps no users.</summary>
		public virtual UserEntity[] GetAllUsers()
		{
			return new UserEntity[0];
		}

		/// <summary>The roles the source keeps; none where it keeps no roles.</summary>
		public virtual RoleEntity[] GetAllRoles()
		{
			return new RoleEntity[0];
		}

		public virtual bool DeleteRole(RoleEntity role)
		{
			return false;
		}

		public virtual SaveDataRowResult SaveRole(RoleEntity role, Guid[] userGroupInfos, SaveRoleElement saveElement)
		{
			return SaveDataRowResult.Fail;
		}

		public virtual SubscriptionEntity[] GetSubscriptions(Guid userId)
		{
			return new SubscriptionEntity[0];
		}

		public virtual UserLoginData GetUserLoginData(string userName)
		{
			return null;
		}

		/// <summary>The user groups the user belongs to; none where the source has no user groups.</summary>
		public virtual Guid[] GetUserGroupInfos(Guid userInfoID, bool includeInherited)
		{
			return new Guid[0];
		}

		public virtual Guid[] GetUsersWithSubscription()
		{
			return new Guid[0];
		}

		public virtual bool ResetPassword(UserEntity user, string newPassword)
		{
			return false;
		}

		public virtual SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions)
		{
			return new SaveInfoItem[0];
		}

		public virtual bool SaveTwoFactorInfo(string userSecurityEntityID, TwoFactorInfo twoFactorInfo)
		{
			return false;
		}

		/// <summary>Checks the code of the second factor (the one sent by SMS) of the logged user; false where the source checks none.</summary>
		public virtual bool ValidateTwoFactorCode(string code)
		{
			return false;
		}

		public virtual SaveDataRowResult SaveUser(UserEntity user, bool editMode, string password, SaveUserInfoCustomData saveUserInfoCustomData, Guid[] userGroupInfos, SaveUserElement saveElement)
		{
			return SaveDataRowResult.Fail;
		}

		/// <summary>The user's own overrides of entry settings, kept with the user's roaming settings.</summary>
		public virtual string GetConnectionOverrides()
		{
			return Parent?.GetUserRoamingSettings(UserRoamingSettingType.ConnectionOverrides, null);
		}

		/// <summary>The vault with that ID as far as the source knows it: its current vault when it is that one.</summary>
		public virtual RepositoryEntity GetRepository(string repositoryID)
		{
			var repository = (Parent as DatabaseConnectionDataSource)?.Repository;
			return repository != null && string.Equals(repository.ID.ToString(), repositoryID, StringComparison.OrdinalIgnoreCase) ? repository : null;
		}

		public virtual void SetResetTwoFactor(string userID, bool resetTwoFactor)
		{
		}

		/// <summary>The number of vaults of the source: its vaults where it keeps them, else its one default vault.</summary>
		public virtual int GetRepositoryCount()
		{
			return IsRepositorySupported ? RepositoryManager.Repositories.Length : 1;
		}

		public virtual ServerUserType[] SupportedServerUserTypes()
		{
			return new ServerUserType[0];
		}

		public virtual SaveDataRowResult UnlockUsers(string[] users)
		{
			return SaveDataRowResult.Fail;
		}

		public virtual bool UpdateUserName(UserEntity user)
		{
			return false;
		}

		public virtual bool ValidateOfflinePassword(SecurityInfo securityInfo)
		{
			return false;
		}

		/// <summary>True when the password gives the hash kept for offline use (the hash of the last login's password).</summary>
		public virtual bool ValidateOfflinePassword(string offlineHash, SecureString password)
		{
			if (string.IsNullOrEmpty(offlineHash) || password == null)
			{
				return false;
			}

			return string.Equals(offlineHash, EncryptionManager.CreateHash(Daldevel.Utils.StringUtils.FromSecureString(password)), StringComparison.OrdinalIgnoreCase);
		}

		internal virtual string ModifyDatatbaseUserName(string fullUserName)
		{
			return fullUserName;
		}

		internal virtual bool TryConnectAlternativeUser(SecurityInfo securityInfo)
		{
			return false;
		}
	}

	/// <summary>Security of a data source kept in a database: the logged user is the database login.</summary>
	public partial class DatabaseSecuritySubDataSource : SecuritySubDataSource
	{
		public override string CurrentLoggedUserName
		{
			get
			{
				var parent = Parent;
				if (parent == null)
				{
					return base.CurrentLoggedUserName;
				}

				return string.IsNullOrEmpty(parent.ConnectionUserName) ? Environment.UserName : parent.ConnectionUserName;
			}
		}
	}

	/// <summary>Security of a MySQL data source: the logged user is the MySQL login and has every right on the schema.</summary>
	public class MySQLSecuritySubDataSource : DatabaseSecuritySubDataSource
	{
		public override bool IsSupported => true;

		public override string OfflinePasswordValidationWarning => "The offline password is checked against the MySQL password of the last login.";

		public override bool IsOfflinePasswordValidationSupported => true;
	}

	/// <summary>The history of the entries and the log of the opened sessions; a source without a log keeps none.</summary>
	public class LogSubDataSource : SubDataSource
	{
		public virtual bool IsVersionHistorySupported => false;

		public virtual bool IsVersionHistoryDeleteSupported => false;

		public virtual ConnectionHistoryEntity[] GetHistory(Guid connectionID)
		{
			return new ConnectionHistoryEntity[0];
		}

		public virtual ConnectionHistoryEntity[] GetHistoryDeleted()
		{
			return new ConnectionHistoryEntity[0];
		}

		/// <summary>The entry as it was saved in that version (its serialized form).</summary>
		public virtual string GetHistoryData(Guid connectionID, Guid historyID)
		{
			return null;
		}

		/// <summary>Deletes the whole history.</summary>
		public virtual void DeleteHistory()
		{
		}

		/// <summary>Deletes the history of one entry.</summary>
		public virtual void DeleteHistory(Guid connectionID)
		{
		}

		/// <summary>Deletes one version of an entry.</summary>
		public virtual void DeleteHistory(Guid connectionID, Guid historyID)
		{
		}

		public virtual ConnectionLogEntity[] GetOpenedConnections()
		{
			return new ConnectionLogEntity[0];
		}

		public virtual ConnectionLogEntity[] GetOpenedConnectionInfo(Guid connectionID)
		{
			return GetOpenedConnections().Where(c => c.ConnectionID == connectionID).ToArray();
		}

		public virtual void LogConnectionComment(LogConnectionCommentInfo logConnectionCommentInfo)
		{
		}
	}

	/// <summary>The log of a MySQL data source: the versions of the entries in the history table that the schema creates.</summary>
	public class MySQLLogSubDataSource : LogSubDataSource
	{
		public override bool IsSupported => true;

		public override bool IsVersionHistorySupported => true;

		public override bool IsVersionHistoryDeleteSupported => true;

		private DatabaseConnectionDataSource DataSource => Parent as DatabaseConnectionDataSource;

		private string Table => DataSource.SQLTablePrefix + "ConnectionHistory";

		public override ConnectionHistoryEntity[] GetHistory(Guid connectionID)
		{
			return ReadHistory($"SELECT HistoryID, ID, UpdateTime, DataSourceUser FROM {Table} WHERE ID = @ID AND IsDeleted = 0 ORDER BY UpdateTime DESC",
				DataSource.CreateParameter("ID", connectionID));
		}

		public override ConnectionHistoryEntity[] GetHistoryDeleted()
		{
			return ReadHistory($"SELECT HistoryID, ID, UpdateTime, DataSourceUser FROM {Table} WHERE IsDeleted = 1 ORDER BY UpdateTime DESC");
		}

		public override string GetHistoryData(Guid connectionID, Guid historyID)
		{
			return DataSource.ExecuteScalar<string>($"SELECT Data FROM {Table} WHERE ID = @ID AND HistoryID = @HistoryID", new[]
			{
				DataSource.CreateParameter("ID", connectionID),
				DataSource.CreateParameter("HistoryID", historyID)
			});
		}

		public override void DeleteHistory()
		{
			DataSource.ExecuteNonQuery($"DELETE FROM {Table}");
		}

		public override void DeleteHistory(Guid connectionID)
		{
			DataSource.ExecuteNonQuery($"DELETE FROM {Table} WHERE ID = @ID", new[] { DataSource.CreateParameter("ID", connectionID) });
		}

		public override void DeleteHistory(Guid connectionID, Guid historyID)
		{
			DataSource.ExecuteNonQuery($"DELETE FROM {Table} WHERE ID = @ID AND HistoryID = @HistoryID", new[]
			{
				DataSource.CreateParameter("ID", connectionID),
				DataSource.CreateParameter("HistoryID", historyID)
			});
		}

		private ConnectionHistoryEntity[] ReadHistory(string sql, params IDbDataParameter[] parameters)
		{
			var result = new List<ConnectionHistoryEntity>();
			using (var connection = DataSource.CreateDbConnection())
			{
				DataSource.OpenConnection(connection);
				using (var reader = DataSource.ExecuteReader(sql, connection, parameters))
				{
					while (reader.Read())
					{
						result.Add(new ConnectionHistoryEntity
						{
							ID = ReadGuid(reader, 0),
							ConnectionID = ReadGuid(reader, 1),
							ModifiedDate = reader.IsDBNull(2) ? DateTime.MinValue : Convert.ToDateTime(reader.GetValue(2)),
							ModifiedUsername = reader.IsDBNull(3) ? string.Empty : Convert.ToString(reader.GetValue(3))
						});
					}
				}
			}

			return result.ToArray();
		}

		private static Guid ReadGuid(IDataReader reader, int index)
		{
			Guid value;
			return !reader.IsDBNull(index) && Guid.TryParse(Convert.ToString(reader.GetValue(index)), out value) ? value : Guid.Empty;
		}
	}
}
