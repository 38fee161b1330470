/*
 * Persists and queries remote connection entries in a SQL database for an abstract connection data
 * source. UpdateConnection encrypts a connection through the security provider and writes it back.
 * On an advanced data source it also writes descriptive columns, and optional permission and
 * repository conditions are spliced into the SQL by token replacement. The two command builders
 * turn a stored "GetConnections" command into either a permission-filtered predicate query or a
 * full repository-filtered, paged listing. The remaining helpers check and insert permission rows,
 * decrypt license lists, log skipped entries, validate root uniqueness and run multi-vault
 * searches that assemble an IN list and indexed parameters from the search items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	#region DatabaseConnectionDataSource

	public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
	{
		#region Sub-Method

		/// <summary>
		/// Stores the encrypted payload of one connection and, for advanced data sources, its
		/// searchable columns and audit fields. When the provider returns an empty payload, nothing
		/// is written. The SQL starts as a template; its {SQLTablePrefix},
		/// {VaultPermissionWhereTerm} and repository tokens are all resolved before execution.
		/// </summary>
		protected virtual void UpdateConnection(Connection connection, IDbTransaction dbTransaction, ISecurityProvider provider, Guid? repositoryID)
		{
			// Serialization mode is reset before encrypting, so the provider serializes the
			// connection with no special mode.
			connection.SerializationMode = SerializationMode.None;
			var rawData = provider.Encrypt(this, connection);
			if (string.IsNullOrEmpty(rawData))
				return;

			var update = "UPDATE {SQLTablePrefix}_connection SET data=? WHERE ID=? AND ((? IS NULL AND RepositoryID IS NULL) OR (RepositoryID=?))";
			var parameters = new List<IDbDataParameter>();
			parameters.Add(CreateParameter("data", rawData));

			// Stays true unless the repository branch has already added the id parameter, so "id"
			// is never bound twice.
			var doNotAddFieldInWhereClause = true;
			if (IsAdvancedDataSource)
			{
				update = "UPDATE {SQLTablePrefix}_connection SET data=?, securitygroup = ?, name=?, connectiontype=?, sqlconnectionsubtype=?, `group`=?, metadata=?, updatedate=?, updateuser=?, updateusername=? WHERE ID=? AND ((? IS NULL AND RepositoryID IS NULL) OR (RepositoryID=?)){VaultPermissionWhereTerm}";

				object group = connection.SecurityGroup;
				// A security group whose value converts to Guid.Empty is stored as SQL NULL rather
				// than an empty GUID.
				if (group.ToGuid() == Guid.Empty)
					group = DBNull.Value;

				parameters.Add(CreateParameter("securitygroup", group));
				parameters.Add(CreateParameter("name", connection.Name));
				parameters.Add(CreateParameter("connectiontype", connection.ConnectionType));
				parameters.Add(CreateParameter("sqlconnectionsubtype", connection.ConnectionSubType));
				parameters.Add(CreateParameter("group", connection.Group));
				parameters.Add(CreateParameter("metadata", RDMOBusinessHelper.GetMetaDataString(connection)));
				parameters.Add(CreateParameter("updatedate", DateTime.UtcNow));
				parameters.Add(CreateParameter("updateuser", ToDBString(SecurityManager.CurrentWindowsUserName)));
				parameters.Add(CreateParameter("updateusername", ToDBString(SecurityManager.CurrentLoggedUserName)));
				SetUnsafePasswordParameter(connection, parameters);

				// The permission term is added only when a security provider exists, supports
				// permission changes, and this connection's permissions changed; otherwise the
				// token is simply removed.
				if (Security == null || !Security.IsPermissionChangedSupported || !connection.PermissionChanged)
				{
					update = update.Replace("{VaultPermissionWhereTerm}", string.Empty);
				}
				else
				{
					// UpdatePermissionToken serves both as the SQL fragment and as the parameter
					// name, and is bound to a freshly generated GUID.
					update = update.Replace("{VaultPermissionWhereTerm}", string.Format(" AND ({0} IS NULL)", UpdatePermissionToken));
					parameters.Add(CreateParameter(UpdatePermissionToken, GetGuidValue(Guid.NewGuid())));
				}

				if (Security != null && Security.IsRepositorySupported)
				{
					const string RepositoryInPredicate = "{Token} {Repositories}";
					var repositoryCondition = IsOriginalRepositoryIDSupported ? "AND RepositoryID<>?" : string.Empty;
					// {Repositories} is replaced first and {Token} second, so the result is the
					// whole update statement followed by a space and, when original repository IDs
					// are supported, "AND RepositoryID<>?".
					update = RepositoryInPredicate.Replace("{Repositories}", repositoryCondition).Replace("{Token}", update);

					update = update.Replace("{PermissionScalarRepositoryIDWhereCondition}", string.Format("AND {0}", "repositoryid"));

					parameters.Add(CreateParameter("originalrepositoryid", GetRepositoryID(connection, repositoryID)));
					parameters.Add(CreateParameter("id", GetGuidValue(connection.ID)));
					doNotAddFieldInWhereClause = false; //ID and RepositoryID will not be added additionally
					parameters.Add(CreateParameter("repositoryid", GetGuidValue(ConnectionDefinitionManager.DefaultRepositoryID)));
				}
				else
				{
					update = update.Replace("{PermissionScalarRepositoryIDWhereCondition}", string.Empty);
				}
			}

			if (doNotAddFieldInWhereClause)
			{
				parameters.Add(CreateParameter("id", GetGuidValue(connection.ID)));
			}

			// Prefix substitution happens last so every template assigned above, whichever branch
			// built it, gets the table prefix.
			update = update.Replace("{SQLTablePrefix}", SQLTablePrefix);

			var updated = ExecuteNonQuery(update, dbTransaction, parameters.ToArray(), -1);
		}

		/// <summary>
		/// Returns an empty string when no unsafe connection password is configured; otherwise it
		/// encrypts the given password with that configured value.
		/// </summary>
		private static string EncryptUnsafePassword(string password)
		{
			if (string.IsNullOrEmpty(SecurityManager.ConnectionUnsafePassword))
			{
				return string.Empty;
			}

			return EncryptionUtils.Encrypt(password, SecurityManager.ConnectionUnsafePassword);
		}

		/// <summary>
		/// A null settings object is ignored. An empty license string yields an empty array rather
		/// than null, and otherwise the string is decrypted with the generic password and
		/// deserialized from a list into an array.
		/// </summary>
		private static void AssignLicenses(DataSourceSettings settings, string encryptedLicenses)
		{
			if (settings == null)
				return;

			if (string.IsNullOrEmpty(encryptedLicenses))
			{
				settings.Licenses = new DataSourceLicense[0];
			}
			else
			{
				var rawString = BusinessManager.EncryptionService.DecryptBasic(encryptedLicenses, GetGenericPassword());
				settings.Licenses = SerializationManager.LoadObjectFromString<List<DataSourceLicense>>(rawString, true).ToArray();
			}
		}

		/// <summary>
		/// Supplies the fixed key that AssignLicenses passes to DecryptBasic.
		/// </summary>
		private static string GetGenericPassword()
		{
			return "<GENERIC_PASSWORD_PLACEHOLDER>";
		}

		/// <summary>
		/// Writes a debug line only when hidden-connection debugging is on, the debug level
		/// includes InternalCriticalError, and the entry produced no Connection.
		/// </summary>
		private static void LogConnectionSkipped(DatabaseConnectionInformation databaseConnectionInformation)
		{
			if (DebugHiddenConnections)
			{
				if (OptionManager.Options.IsDebugLevel(DebugLevel.InternalCriticalError))
				{
					if (databaseConnectionInformation.Connection == null)
					{
						// The logged data falls back from Data to Value to "<<EMPTY>>". For
						// example, when Data is empty and Value is "abc", "abc" is logged with the
						// reason "Intentionally hidden by the data source or deleted"; when Data
						// is non-empty, the reason is the config version mismatch.
						var data = databaseConnectionInformation.Data;

						if (string.IsNullOrEmpty(data))
						{
							data = databaseConnectionInformation.Value;
							if (string.IsNullOrEmpty(data))
								data = "<<EMPTY>>";
						}

						LogManager.LogDebug($"{databaseConnectionInformation.ConnectionID} - Data:{data} - Reason:{(string.IsNullOrEmpty(databaseConnectionInformation.Data) ? "Intentionally hidden by the data source or deleted" : "Unmatched DB Config Version")}", DebugLevel.InternalCriticalError);
					}
				}
			}
		}

		/// <summary>
		/// Builds the "GetConnections" command with only the current permission filter applied. It
		/// returns null when no database connection is given.
		/// </summary>
		private IDbCommand GetPredicatesDBCommand(IDbConnection dbConnection, Guid currentPermissionID)
		{
			if (dbConnection == null)
				return null;

			var command = CreateDbCommand("GetConnections", dbConnection);

			var sql = "1=1";

			InitializeDbCommand(command);

			PrepareCurrentPermissionFilter(command, ref sql, currentPermissionID);

			// The other predicate tokens are blanked after the permission filter runs, leaving the
			// command text with no unresolved placeholders except those the permission filter
			// fills.
			var cleanedText = command.CommandText.Replace("{Predicates}", string.Empty);
			cleanedText = cleanedText.Replace("{ConnectionEditablePredicates}", string.Empty);
			cleanedText = cleanedText.Replace("{PredicatesApplyToSelectOnly}", string.Empty);
			cleanedText = cleanedText.Replace("{SearchPredicate}", string.Empty);
			cleanedText = cleanedText.Replace("{SQLTablePrefix}", SQLTablePrefix);

			command.CommandText = cleanedText;

			PrepareDbCommand(command);

			return command;
		}

		/// <summary>
		/// Builds the full listing command: the repository filter, paging and security provider are
		/// injected into the stored "GetConnections" text before the prefix is substituted and the
		/// command is prepared.
		/// </summary>
		private IDbCommand GetConnectionsDBCommand(IDbConnection dbConnection, bool fromBackup = false)
		{
			if (dbConnection == null)
				return null;
			
			var command = CreateDbCommand("GetConnections", dbConnection);

			var sql = "1=1";

			InitializeDbCommand(command);

			InjectRepositorySql(command, ref sql, fromBackup, "EntriesRepositoryFilter");

			InjectPaging(command, ref sql, fromBackup);

			// The repository filter is injected a second time into this conditional predicate
			// template, with the extra flag set, separately from the "1=1" base condition.
			var conditionalSql = "{Predicates} AND {SearchPredicate}{PredicatesApplyToSelectOnly}";
			InjectRepositorySql(command, ref conditionalSql, fromBackup, "EntriesRepositoryFilter", true);

			InjectSecurityProvider(command, fromBackup);

			command.CommandText = command.CommandText.Replace("{SQLTablePrefix}", SQLTablePrefix);

			PrepareDbCommand(command);

			return command;
		}

		/// <summary>
		/// Decrypts all rows in one batch first, then for each row logs it if skipped and attaches
		/// the shared security provider. Only processable rows with a non-null Connection are
		/// appended to the caller's list.
		/// </summary>
		private void GetConnectionInformationList(List<DatabaseConnectionInformation> connectionInformationFromDatabase, List<Connection> connections)
		{
			var connectionDataArray = DatabaseConnectionInformation.DecryptAndDeserializeData(this, connectionInformationFromDatabase);
			var securityProvider = SecurityProvider;

			foreach (var dbci in connectionInformationFromDatabase)
			{
				LogConnectionSkipped(dbci);

				dbci.SecurityProvider = securityProvider;

				if (IsProcessableConnection(dbci))
				{
					if (dbci.Connection != null)
						connections.Add(dbci.Connection);
				}
			}
		}

		/// <summary>
		/// Inserts one permission row (id, type) using its own database connection, which is
		/// disposed in the finally block even when the insert throws.
		/// </summary>
		private void SetPermission(Guid permissionID, UserRoamingSettingType type)
		{
			var dbConnection = CreateDbConnection();
			try
			{
				OpenConnection(dbConnection);

				const string insertSQL = @"Insert into {SQLTablePrefix}_permission(id, type) Values(?,?)";
				var parameters = new List<IDbDataParameter>();
				parameters.Add(CreateParameter("id", GetGuidValue(permissionID)));
				parameters.Add(CreateParameter("type", (int)type));

				ExecuteNonQuery(insertSQL, parameters.ToArray());
			}
			finally
			{
				dbConnection?.Dispose();
			}
		}

		private void ValidateUniquenessRoot(Connection cn, IDbTransaction dbTransaction, Guid? repositoryID, bool isImport)
		{
			if (cn == null)
			{
				return;
			}

			// we only test root node
			if (cn.ConnectionType != Connection.PredefinedConnectionType.Root)
			{
				return;
			}

			// An explicit repository ID takes precedence; without one, the data source's own
			// RepositoryID is used.
			DetectDuplicateRoots(cn, dbTransaction, repositoryID.HasValue ? repositoryID.ToString() : RepositoryID, isImport);
		}

		/// <summary>
		/// Counts permission rows matching the current user's info ID and the given type; any count
		/// above zero grants the permission. The connection is opened here and always disposed.
		/// </summary>
		private bool HasRepositoryUserPermission(UserRoamingSettingType type)
		{
			var dbConnection = CreateDbConnection();
			try
			{
				OpenConnection(dbConnection);
				var parameters = new List<IDbDataParameter>();
				parameters.Add(CreateParameter("id", GetGuidValue(SecurityManager.UserInfoID)));
				parameters.Add(CreateParameter("type", (int)type));

				const string selectSQL = @"SELECT COUNT(1) FROM {SQLTablePrefix}_permission WHERE id = ?id AND type = ?type ";

				return ExecuteScalar(selectSQL, parameters.ToArray()) > 0;
			}
			finally
			{
				dbConnection?.Dispose();
			}
		}
		#endregion

		#region Search

		/// <summary>
		/// Searches several vaults at once: securityEntryIdList supplies the vault IDs for the IN
		/// clause and match supplies the predicates. It returns an empty array when either is
		/// empty, when the query fails, or when no data comes back.
		/// </summary>
		private Connection[] SearchItemsEx(Guid[] securityEntryIdList, MultiVaultSearchItemParameters match)
		{
			var result = new List<Connection>();

			using (DebugStopwatchManager.Create("MultiVault Search", true, ProfilerLevel.Performance))
			{
				var inClause = string.Empty;

				if (securityEntryIdList != null && securityEntryIdList.Any())
				{
					// Each GUID is wrapped in CREATE_GUID_SQL and END_GUID_SQL and joined with ",
					// ". Two IDs g1 and g2 give "<start>g1<end>, <start>g2<end>".
					foreach (var guidID in securityEntryIdList)
					{
						if (string.IsNullOrWhiteSpace(inClause))
						{
							inClause = CREATE_GUID_SQL + guidID + END_GUID_SQL;
						}
						else
						{
							inClause = inClause + ", " + CREATE_GUID_SQL + guidID + END_GUID_SQL;
						}
					}
				}

				var predicates = new List<string>();
				var parameters = new List<IDbDataParameter>();

				// The index makes parameter names unique per item, such as ExpressionValue0 and
				// BeginDate1. It advances even for items that add no predicate, so names can skip
				// numbers.
				var index = 0;

				foreach (var searchItem in match.Data)
				{
					switch (searchItem.SearchItemType)
					{
						case SearchItemType.ConnectionType:
							predicates.Add($"connectiontype = ?ExpressionValue{index}");
							parameters.Add(CreateParameter("ExpressionValue" + index, (int)Enum.Parse(typeof(ConnectionType), searchItem.Value)));
							break;
						case SearchItemType.ConnectionType_Between:
							predicates.Add($"connectiontype BETWEEN ?BeginDate{index} AND ?EndDate{index}");
							parameters.Add(CreateParameter("BeginDate" + index, searchItem.BeginDate));
							parameters.Add(CreateParameter("EndDate" + index, searchItem.EndDate));
							break;
						case SearchItemType.MetaDataTag:
							if (string.IsNullOrEmpty(searchItem.Value))
								break;

							// Equal uses instr for a substring match, while the other options use
							// LIKE with the value escaped. Contains requests wildcards at both
							// ends, Begin sets only the first flag and End only the second.
							if (searchItem.ExpressionOption == SearchItemText.Equal)
							{
								predicates.Add($"(instr(metadata, ?ExpressionValue{index}) > 0)");
								parameters.Add(CreateParameter("ExpressionValue" + index, searchItem.Value));
							}
							else
							{
								var predicateBegin = searchItem.ExpressionOption == SearchItemText.Contains || searchItem.ExpressionOption == SearchItemText.Begin;
								var predicateEnd = searchItem.ExpressionOption == SearchItemText.Contains || searchItem.ExpressionOption == SearchItemText.End;

								predicates.Add($"metadata LIKE ?ExpressionValue{index}");
								parameters.Add(CreateParameter("ExpressionValue" + index, LikeEscapeString(searchItem.Value, predicateBegin, predicateEnd)));
							}

							break;
						case SearchItemType.Update:
							predicates.Add($"(updatedate BETWEEN ?BeginDate{index} AND ?EndDate{index})");
							parameters.Add(CreateParameter("BeginDate" + index, searchItem.BeginDate));
							parameters.Add(CreateParameter("EndDate" + index, searchItem.EndDate));
							break;
						case SearchItemType.Creation:
							if (!string.IsNullOrEmpty(searchItem.Value))
							{
								if (searchItem.ExpressionOption == SearchItemText.Equal)
								{
									predicates.Add($"(createddate = ?ExpressionValue{index})");
									parameters.Add(CreateParameter("ExpressionValue" + index, searchItem.Value));
								}
								else
								{
									var predicateBegin = searchItem.ExpressionOption == SearchItemText.Contains || searchItem.ExpressionOption == SearchItemText.Begin;
									var predicateEnd = searchItem.ExpressionOption == SearchItemText.Contains || searchItem.ExpressionOption == SearchItemText.End;

									predicates.Add($"createddate LIKE ?ExpressionValue{index}");
									parameters.Add(CreateParameter("ExpressionValue" + index, LikeEscapeString(searchItem.Value, predicateBegin, predicateEnd)));
								}
							}
							break;
					}

					index++;
				}

				DataTable dataTable;
				try
				{
					// The empty checks sit inside the try, so a search with no usable predicates
					// or no vault IDs returns before any SQL is built.
					if (predicates.Count < 1 || string.IsNullOrWhiteSpace(inClause))
						return new Connection[0];

					var predicateString = string.Format(SQL_SELECT_SEARCH_MULTIVAULT, SQLTablePrefix, inClause, BuildPredicates(predicates));
					dataTable = GetData(predicateString, parameters.ToArray());
				}
				catch (Exception e)
				{
					LogManager.LogSilentError(e);
					return new Connection[0];
				}

				if (dataTable == null)
					return new Connection[0];

				foreach (DataRow row in dataTable.Rows)
				{
					if (row == null)
						continue;

					var repositoryID = row.GetStringField("repositoryid");
					var connectionID = row.GetStringField("id");

					Connection cn = null;

					// Rows from the current repository resolve to the already loaded connection,
					// which may be null and is then skipped. Rows from other vaults become new,
					// lightweight instances filled only with the ID, repository, name, group and
					// description.
					if (RepositoryManager.IsCurrentRepository(DataSourceManager.DataSourceID, repositoryID))
					{
						cn = ConnectionManager.FindConnection(connectionID);
					}
					else
					{
						cn = ConnectionManager.CreateConnectionInstance((ConnectionType)row.GetIntField("connectiontype", 1), false);
						cn.ID = new Guid(connectionID);
						cn.RepositoryID = repositoryID;

						cn.Name = row.GetStringField("name");
						cn.Group = row.GetStringField("group");
						cn.Description = row.GetStringField("description");
					}

					if (cn != null)
					{
						result.Add(cn);
					}
				}
			}

			return result.ToArray();
		}

		#endregion
	}

	#endregion
}
