using System;
using System.Data;
using System.Text;
using MySql.Data.MySqlClient;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public static class MySQLHelper
	{
		/// <summary>A new, closed connection; the connection string's timeout is raised to at least the given seconds.</summary>
		public static MySqlConnection NewConnectionSafe(string connectionString, int minimumTimeout)
		{
			var builder = new MySqlConnectionStringBuilder(connectionString ?? string.Empty);
			if (builder.ConnectionTimeout < minimumTimeout)
			{
				builder.ConnectionTimeout = (uint)minimumTimeout;
			}

			return new MySqlConnection(builder.ConnectionString);
		}

		/// <summary>Opens the connection unless it is open; a failure is thrown to the caller, who shows it.</summary>
		public static bool OpenConnectionSafe(IDbConnection connection)
		{
			if (connection == null)
			{
				return false;
			}

			if (connection.State != ConnectionState.Open)
			{
				connection.Open();
			}

			return connection.State == ConnectionState.Open;
		}

		/// <summary>The tables and columns of the schema, as XML.</summary>
		public static string GetDatabaseSchema(string connectionString)
		{
			using (var connection = NewConnectionSafe(connectionString, 3))
			{
				OpenConnectionSafe(connection);
				var schema = new DataSet("Schema");
				var columns = connection.GetSchema("Columns", new[] { null, connection.Database });
				columns.TableName = "Columns";
				schema.Tables.Add(columns);

				var sb = new StringBuilder();
				using (var writer = new System.IO.StringWriter(sb))
				{
					schema.WriteXml(writer, XmlWriteMode.WriteSchema);
				}

				return sb.ToString();
			}
		}
	}
}
