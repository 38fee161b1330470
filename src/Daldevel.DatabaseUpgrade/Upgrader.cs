using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.DatabaseUpgrade
{
	public class Upgrader
	{
		private readonly IDatabaseUpdater updater;
		private readonly List<DatabaseUpgradeAction> actions;

		public Upgrader(IDatabaseUpdater updater, IEnumerable<DatabaseUpgradeAction> actions)
		{
			this.updater = updater;
			this.actions = actions.OrderBy(a => a.Version).ToList();
		}

		/// <summary>Separates the statements of an upgrade script.</summary>
		public string UpgradeScriptSeparator => ";";

		/// <summary>The schema version the database records; 0 before the first upgrade.</summary>
		public int DatabaseVersion { get; private set; }

		/// <summary>How many actions the database still needs.</summary>
		public int UpgradeActionCount => actions.Count(a => a.Version > DatabaseVersion);

		public IEnumerable<string> SplitScript(string script)
		{
			return (script ?? string.Empty).Split(new[] { UpgradeScriptSeparator }, StringSplitOptions.RemoveEmptyEntries)
				.Select(s => s.Trim())
				.Where(s => s.Length > 0);
		}

		/// <summary>Reads the version, then runs what is missing; a database at a newer version than the code is left alone.</summary>
		public bool Upgrade(bool silent)
		{
			using (var connection = updater.OpenUpgradeConnection())
			{
				DatabaseVersion = ReadVersion(connection);
				var pending = actions.Where(a => a.Version > DatabaseVersion).ToList();
				if (pending.Count == 0)
				{
					return true;
				}

				if (!silent && DatabaseVersion > 0 && !updater.UpgradeConfirmationPrompt())
				{
					return false;
				}

				updater.BeforeUpgrade(silent);
				updater.ShowWaitProgress(silent);
				try
				{
					foreach (var action in pending)
					{
						var attempt = 0;
						while (true)
						{
							using (var transaction = connection.BeginTransaction())
							{
								try
								{
									updater.ExecuteScript(action.Script, transaction);
									WriteVersion(connection, transaction, action.Version);
									transaction.Commit();
									DatabaseVersion = action.Version;
									updater.LogInfo("Database upgraded to version " + action.Version);
									break;
								}
								catch (Exception ex)
								{
									try { transaction.Rollback(); } catch { }
									updater.LogSilentError(ex);
									if (++attempt >= Math.Max(1, updater.MaxUpgradeRetry))
									{
										updater.ShowUpgradeError(ex, action);
										return false;
									}
								}
							}
						}
					}
				}
				finally
				{
					updater.HideWaitProgress();
				}

				updater.AfterUpgrade(true);
				return true;
			}
		}

		private static int ReadVersion(IDbConnection connection)
		{
			try
			{
				using (var command = connection.CreateCommand())
				{
					command.CommandText = "SELECT MAX(Version) FROM DatabaseInfo";
					var value = command.ExecuteScalar();
					return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
				}
			}
			catch (Exception)
			{
				// no DatabaseInfo table yet: an empty database
				return 0;
			}
		}

		private static void WriteVersion(IDbConnection connection, IDbTransaction transaction, int version)
		{
			using (var command = connection.CreateCommand())
			{
				command.Transaction = transaction;
				command.CommandText = "DELETE FROM DatabaseInfo";
				command.ExecuteNonQuery();
				command.CommandText = "INSERT INTO DatabaseInfo (Version, UpgradeRetry) VALUES (" + version + ", 0)";
				command.ExecuteNonQuery();
			}
		}
	}
}
