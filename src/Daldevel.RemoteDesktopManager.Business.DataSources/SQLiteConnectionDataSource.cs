using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.DataSources.SQLite;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	[Serializable]
	public class SQLiteConnectionDataSource : DatabaseConnectionDataSource
	{
		public SQLiteConnectionDataSource()
		{
			CommandTimeout = 30;
		}

		/// <summary>The database file with the environment variables of its path expanded.</summary>
		[XmlIgnore]
		public string DatabasePathExpanded => string.IsNullOrEmpty(Database) ? Database : Path.GetFullPath(Environment.ExpandEnvironmentVariables(Database));

		/// <summary>The file is opened with a password (the safe password of the data source).</summary>
		[XmlIgnore]
		public bool RequiresPassword => !string.IsNullOrEmpty(DBLoginPassword);

		public override string ConnectionString
		{
			get
			{
				var builder = new SQLiteConnectionStringBuilder
				{
					DataSource = DatabasePathExpanded,
					BinaryGUID = false,
					DefaultTimeout = CommandTimeout > 0 ? CommandTimeout : 30
				};

				if (RequiresPassword)
				{
					builder.Password = DBLoginPassword;
				}

				return InjectAdvancedSettings(builder.ToString());
			}
		}

		public override DataSourceType DataSourceType => DataSourceType.SQLite;

		public override string TypeName => "SQLite";

		public override string Description => string.Format("{0} ({1})", Name, Database);

		public override bool SupportBackup => true;

		public override bool SupportOfflineMode => false;

		/// <summary>The file is compacted with VACUUM.</summary>
		public override bool SupportPackDataSource => true;

		/// <summary>A local file: open to every edition.</summary>
		public override bool IsEnterpriseDataSource => false;

		internal override string SQLGetUtcDate => "CURRENT_TIMESTAMP";

		internal override string SQLIsNullSyntax => "ifnull";

		internal override string SQLNewGuid => "lower(hex(randomblob(16)))";

		internal override string SQLVariableDeclare => ":";

		protected override string SQLConcatSeparator => "||";

		protected override string SQLParameterPrefix => ":";

		protected override bool AdaptSqlServerDialect => true;

		public override IDbConnection CreateDbConnection(string connectionString)
		{
			if (string.IsNullOrEmpty(connectionString))
			{
				return null;
			}

			var folder = Path.GetDirectoryName(DatabasePathExpanded);
			if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}

			return new SQLiteConnection(connectionString);
		}

		/// <summary>
		/// Saves an entry that is already in the file over its row. The update that the database sources share names a
		/// "_connection" table and has four "?" markers for the two parameters it gives (data, ID): the markers left without
		/// a parameter stayed "@" and SQLite refused them ("unrecognized token"). The row is updated by ID as it was inserted.
		/// </summary>
		protected override void UpdateConnection(Connection connection, IDbTransaction dbTransaction, ISecurityProvider provider, Guid? repositoryID)
		{
			var data = provider.Encrypt(this, connection);
			if (string.IsNullOrEmpty(data))
			{
				return;
			}

			var securityGroup = connection.SecurityGroup == Guid.Empty ? DBNull.Value : GetGuidValue(connection.SecurityGroup);
			IDbDataParameter[] parameters =
			{
				CreateParameter("ConnectionTypeID", (int)connection.ConnectionType),
				CreateParameter("Name", connection.Name),
				CreateParameter("GroupName", connection.Group),
				CreateParameter("Data", data),
				CreateParameter("SecurityGroupID", securityGroup),
				CreateParameter("UpdateDate", DateTime.UtcNow),
				CreateParameter("LastUpdatedBy", ToDBString(SecurityManager.CurrentWindowsUserName)),
				CreateParameter("ID", GetGuidValue(connection.ID))
			};

			ExecuteNonQuery($"UPDATE {SQLTablePrefix}Connection SET ConnectionTypeID = @ConnectionTypeID, Name = @Name, GroupName = @GroupName, Data = @Data, SecurityGroupID = @SecurityGroupID, UpdateDate = @UpdateDate, LastUpdatedBy = @LastUpdatedBy WHERE ID = @ID", dbTransaction, parameters);
			BumpVersion(dbTransaction);
		}

		protected override IDbDataParameter CreateParameter()
		{
			return new SQLiteParameter();
		}

		protected override IDbDataAdapter CreateDbDataAdapter(IDbCommand dbCommand)
		{
			return new SQLiteDataAdapter((SQLiteCommand)dbCommand);
		}

		protected override InformationSubDataSource CreateInformationSubDataSource()
		{
			return new SQLiteInformationSubDataSource();
		}

		protected override SecuritySubDataSource CreateSecuritySubDataSource()
		{
			return new SQLiteSecuritySubDataSource();
		}

		protected override TodoSubDataSource CreateTodoSubDataSource()
		{
			return new SQLiteTodoSubDataSource();
		}

		public override string GetDataSourceFileName()
		{
			return DatabasePathExpanded;
		}

		public override string GetErrorMessageInformation()
		{
			return $"SQLite v{Upgrader.DatabaseVersion}";
		}

		public override void SetDefaultSettings()
		{
			base.SetDefaultSettings();
			Database = Path.Combine(FileManager.DataSourceDefaultDirectory, "Connections.db");
		}

		public override void Assign(BaseConnectionDataSource dataSource)
		{
			base.Assign(dataSource);

			if (dataSource is SQLiteConnectionDataSource target)
			{
				target.Database = Database;
				target.SafeDBLoginPassword = SafeDBLoginPassword;
				target.CommandTimeout = CommandTimeout;
			}
		}

		/// <summary>Sets, changes or removes the password of the SQLite file of the data source.</summary>
		public static void ManagePassword(BaseConnectionDataSource dataSource)
		{
			if (!(dataSource is SQLiteConnectionDataSource sqlite))
			{
				return;
			}

			var newPassword = UIService.ShowLoginPassword(sqlite.Name);
			if (newPassword == null)
			{
				return;
			}

			try
			{
				using (var connection = (SQLiteConnection)sqlite.CreateDbConnection(sqlite.ConnectionString))
				{
					connection.Open();
					connection.ChangePassword(newPassword);
				}

				sqlite.DBLoginPassword = newPassword;
				OptionManager.SaveOptions(true);
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
				UIService.ShowErrorMessage(ex.Message);
			}
		}
	}
}
