using System;
using System.Data.SQLite;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public static class SQLiteHelper
	{
		public static void IntegrityCheckAndReindex(string connectionString, bool cache, Action<string> output)
		{
			Run(connectionString, output, connection =>
			{
				using (var command = new SQLiteCommand("PRAGMA integrity_check;", connection))
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						output?.Invoke("Integrity: " + reader.GetString(0));
					}
				}

				using (var command = new SQLiteCommand("REINDEX;", connection))
				{
					command.ExecuteNonQuery();
					output?.Invoke("Reindex: ok");
				}
			});
		}

		public static void Vacuum(string connectionString, Action<string> output)
		{
			Run(connectionString, output, connection =>
			{
				using (var command = new SQLiteCommand("VACUUM;", connection))
				{
					command.ExecuteNonQuery();
					output?.Invoke("Vacuum: ok");
				}
			});
		}

		/// <summary>Lists each table with its number of rows.</summary>
		public static void PerformCacheAnalysis(string connectionString, bool cache, Action<string> output)
		{
			Run(connectionString, output, connection =>
			{
				using (var tables = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name;", connection))
				using (var reader = tables.ExecuteReader())
				{
					while (reader.Read())
					{
						var table = reader.GetString(0);
						using (var count = new SQLiteCommand("SELECT COUNT(*) FROM \"" + table.Replace("\"", "\"\"") + "\";", connection))
						{
							output?.Invoke(table + ": " + Convert.ToInt64(count.ExecuteScalar()) + " rows");
						}
					}
				}
			});
		}

		private static void Run(string connectionString, Action<string> output, Action<SQLiteConnection> work)
		{
			try
			{
				using (var connection = new SQLiteConnection(connectionString))
				{
					connection.Open();
					work(connection);
				}
			}
			catch (Exception ex)
			{
				output?.Invoke(ex.Message);
			}
		}
	}
}
