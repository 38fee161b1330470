using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class MRUConnectionManager
	{
		public const int MaxCount = 10;

		private const char Separator = '|';

		private static readonly object sync = new object();

		// Entry ID and when it was opened, the latest first.
		private static List<KeyValuePair<string, DateTime>> entries;

		private static string loadedDataSourceID;

		/// <summary>The navigation shows the most recently used entries.</summary>
		public static bool IsCurrent { get; set; }

		/// <summary>The recently opened entries that are still loaded, the latest first.</summary>
		public static MRUConnectionDetail[] MRUDetails
		{
			get
			{
				lock (sync)
				{
					return CurrentEntries
						.Select(e => new { Connection = ConnectionManager.FindConnection(e.Key), Date = e.Value })
						.Where(e => e.Connection != null)
						.Select(e => new MRUConnectionDetail(e.Connection, e.Date))
						.ToArray();
				}
			}
		}

		private static List<KeyValuePair<string, DateTime>> CurrentEntries
		{
			get
			{
				var dataSource = ConnectionManager.DataSource;
				var id = dataSource != null ? dataSource.ID.ToString() : string.Empty;
				if (entries == null || loadedDataSourceID != id)
				{
					Load(id);
				}

				return entries;
			}
		}

		public static void Add(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			var id = connection.ID.ToString();
			lock (sync)
			{
				var list = CurrentEntries;
				list.RemoveAll(e => string.Equals(e.Key, id, StringComparison.OrdinalIgnoreCase));
				list.Insert(0, new KeyValuePair<string, DateTime>(id, DateTime.Now));
				if (list.Count > MaxCount)
				{
					list.RemoveRange(MaxCount, list.Count - MaxCount);
				}

				Save();
			}
		}

		private static string GetFileName(string dataSourceID)
		{
			var directory = Path.Combine(FileManager.LocalApplicationDirectory, "MRU");
			Directory.CreateDirectory(directory);
			return Path.Combine(directory, dataSourceID + ".txt");
		}

		private static void Load(string dataSourceID)
		{
			loadedDataSourceID = dataSourceID;
			entries = new List<KeyValuePair<string, DateTime>>();

			if (string.IsNullOrEmpty(dataSourceID))
			{
				return;
			}

			try
			{
				var fileName = GetFileName(dataSourceID);
				if (!File.Exists(fileName))
				{
					return;
				}

				foreach (var line in File.ReadAllLines(fileName))
				{
					var parts = line.Split(Separator);
					DateTime date;
					if (parts.Length == 2 && DateTime.TryParse(parts[1], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
					{
						entries.Add(new KeyValuePair<string, DateTime>(parts[0], date));
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.LogSilentError(ex);
			}
		}

		private static void Save()
		{
			if (string.IsNullOrEmpty(loadedDataSourceID))
			{
				return;
			}

			try
			{
				File.WriteAllLines(GetFileName(loadedDataSourceID), entries.Select(e => e.Key + Separator + e.Value.ToString("o", CultureInfo.InvariantCulture)));
			}
			catch (Exception ex)
			{
				LogManager.LogSilentError(ex);
			}
		}
	}
}
