using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Daldevel.DatabaseUpgrade;
using Daldevel.RemoteDesktopManager.Business.DataSources.SQLServer;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	[Serializable]
	public class SQLServerConnectionDataSource : DatabaseConnectionDataSource
	{
		public SQLServerConnectionDataSource()
		{
			CommandTimeout = 30;
			LoginMode = SqlServerLoginMode.Windows;
		}

		#region Properties

		public string Server { get; set; }

		public string User { get; set; }

		public string SafePassword { get; set; }

		[XmlIgnore]
		public string Password
		{
			get { return string.IsNullOrEmpty(SafePassword) ? string.Empty : EncryptionManager.DecryptBasic(SafePassword, ID.ToString()); }
			set { SafePassword = string.IsNullOrEmpty(value) ? string.Empty : EncryptionManager.EncryptBasic(value, ID.ToString()); }
		}

		public SqlServerLoginMode LoginMode { get; set; }

		/// <summary>The server is an Azure SQL database.</summary>
		public bool SqlAzure { get; set; }

		/// <summary>The users log in with the database login of the data source rather than their own.</summary>
		public bool UseDBLogin { get; set; }

		/// <summary>The database belongs to a Devolutions Server, which manages its logins.</summary>
		public bool IsRDMSMode { get; set; }

		[XmlIgnore]
		public bool IntegratedSecurity => LoginMode == SqlServerLoginMode.Windows;

		[XmlIgnore]
		public string ResolvedServer => Environment.ExpandEnvironmentVariables(Server ?? string.Empty);

		[XmlIgnore]
		public string ResolvedDatabase => Environment.ExpandEnvironmentVariables(Database ?? string.Empty);

		/// <summary>The security manager to ask instead of the source's own security (a Devolutions Server manages it).</summary>
		[XmlIgnore]
		public ISecurityManager SecurityManagerOverride { get; set; }

		/// <summary>True once the source is opened and online: the database can be asked.</summary>
		[XmlIgnore]
		public bool ReadyToQueryDatabase => Loaded && !IsOffline;

		public override DataSourceType DataSourceType => DataSourceType.SQLServer;

		public override string TypeName => "Microsoft SQL Server";

		public override string Description => string.Format("{0} ({1}\\{2})", Name, ResolvedServer, ResolvedDatabase);

		public override bool IsAdvancedDataSource => true;

		public override bool SupportBackup => true;

		public override bool SupportIntelligentCaching => true;

		public override string ConnectionString => BuildConnectionString(null, null);

		#endregion

		#region Provider

		private string BuildConnectionString(string userName, string password)
		{
			var builder = new SqlConnectionStringBuilder
			{
				DataSource = ResolvedServer,
				InitialCatalog = ResolvedDatabase,
				ConnectTimeout = CommandTimeout > 0 ? CommandTimeout : 30,
				Encrypt = SqlAzure
			};

			if (userName != null)
			{
				builder.UserID = userName;
				builder.Password = password ?? string.Empty;
			}
			else if (IntegratedSecurity)
			{
				builder.IntegratedSecurity = true;
			}
			else
			{
				builder.UserID = string.IsNullOrEmpty(ConnectionUserName) ? User ?? string.Empty : ConnectionUserName;
				builder.Password = ConnectionPassword != null ? ConnectionPassword.FromSecureString() : Password;
			}

			return InjectAdvancedSettings(builder.ToString());
		}

		public override IDbConnection CreateDbConnection(string connectionString)
		{
			return string.IsNullOrEmpty(connectionString) ? null : new SqlConnection(connectionString);
		}

		/// <summary>A connection to the data source's server, to its database or to master (logins are made there).</summary>
		public IDbConnection CreateDbConnection(int? overrideTimeout, bool useMasterDatabase)
		{
			var builder = new SqlConnectionStringBuilder(ConnectionString);
			if (useMasterDatabase)
			{
				builder.InitialCatalog = "master";
			}

			if (overrideTimeout.HasValue)
			{
				builder.ConnectTimeout = overrideTimeout.Value;
			}

			return CreateDbConnection(builder.ToString());
		}

		protected override IDbDataParameter CreateParameter()
		{
			return new SqlParameter();
		}

		protected override IDbDataAdapter CreateDbDataAdapter(IDbCommand dbCommand)
		{
			return new SqlDataAdapter((SqlCommand)dbCommand);
		}

		/// <summary>
		/// SQL Server takes named parameters as they are written (@Name); a parameter that the text does not name takes
		/// the place of the next bare "?" marker, in order.
		/// </summary>
		public override void PrepareDbCommand(IDbCommand dbCommand)
		{
			var text = dbCommand.CommandText ?? string.Empty;
			foreach (IDbDataParameter parameter in dbCommand.Parameters)
			{
				if (Regex.IsMatch(text, Regex.Escape(parameter.ParameterName) + @"(?!\w)"))
				{
					continue;
				}

				text = PositionalMarker.Replace(text, parameter.ParameterName, 1);
			}

			dbCommand.CommandText = text;
			if (CommandTimeout > dbCommand.CommandTimeout)
			{
				dbCommand.CommandTimeout = CommandTimeout;
			}
		}

		/// <summary>The schema of a SQL Server data source is kept by the server's own tools; the program creates none.</summary>
		protected override IEnumerable<DatabaseUpgradeAction> GetUpgradeActions()
		{
			return new DatabaseUpgradeAction[0];
		}

		/// <summary>True when a SQL login with that name and password can open the database.</summary>
		public bool AuthenticateCustom(string userName, SecureString password)
		{
			try
			{
				using (var connection = new SqlConnection(BuildConnectionString(userName ?? string.Empty, password.FromSecureString())))
				{
					connection.Open();
					return true;
				}
			}
			catch (SqlException ex)
			{
				LogManager.LogError(ex);
				return false;
			}
		}

		#endregion

		#region Sub data sources

		protected override AttachmentSubDataSource CreateAttachmentSubDataSource()
		{
			return new SQLServerAttachmentSubDataSource();
		}

		protected override HandbookSubDataSource CreateHandbookSubDataSource()
		{
			return new SQLServerHandbookSubDataSource();
		}

		protected override InformationSubDataSource CreateInformationSubDataSource()
		{
			return new SQLServerInformationSubDataSource();
		}

		protected override SecuritySubDataSource CreateSecuritySubDataSource()
		{
			return new SQLServerSecuritySubDataSource();
		}

		protected override TodoSubDataSource CreateTodoSubDataSource()
		{
			return new SQLServerTodoSubDataSource();
		}

		#endregion

		public override string GetErrorMessageInformation()
		{
			return string.Format("{0} - {1}\\{2}", TypeName, ResolvedServer, ResolvedDatabase);
		}

		public override void Assign(BaseConnectionDataSource dataSource)
		{
			base.Assign(dataSource);

			if (dataSource is SQLServerConnectionDataSource target)
			{
				target.Server = Server;
				target.Database = Database;
				target.User = User;
				target.SafePassword = SafePassword;
				target.LoginMode = LoginMode;
				target.SqlAzure = SqlAzure;
				target.UseDBLogin = UseDBLogin;
				target.IsRDMSMode = IsRDMSMode;
				target.CommandTimeout = CommandTimeout;
			}
		}

		public override void ClearCredentials()
		{
			base.ClearCredentials();
			Password = string.Empty;
			User = string.Empty;
		}
	}
}
