using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class FavoriteManager
	{
		private const char PathSeparator = '\\';

		private static readonly object sync = new object();

		private static List<FavoriteFolder> folders;

		private static string loadedDataSourceID;

		/// <summary>The navigation shows the favorites.</summary>
		public static bool IsCurrent { get; set; }

		/// <summary>Local favorites are kept once a data source is open.</summary>
		public static bool AllowLocalFavorites
		{
			get { return ConnectionManager.DataSource != null; }
		}

		/// <summary>The folders, the root one first.</summary>
		public static ICustomConnectionFolder[] Folders
		{
			get
			{
				lock (sync)
				{
					return CurrentFolders.OrderBy(f => f.Name, StringComparer.CurrentCultureIgnoreCase).ToArray();
				}
			}
		}

		private static List<FavoriteFolder> CurrentFolders
		{
			get
			{
				var dataSource = ConnectionManager.DataSource;
				var id = dataSource != null ? dataSource.ID.ToString() : string.Empty;
				if (folders == null || loadedDataSourceID != id)
				{
					Load(id);
				}

				return folders;
			}
		}

		public static void AddFolder(string currentGroup, string name)
		{
			if (string.IsNullOrWhiteSpace(name))
			{
				return;
			}

			var path = string.IsNullOrEmpty(currentGroup) ? name.Trim() : currentGroup.TrimEnd(PathSeparator) + PathSeparator + name.Trim();
			lock (sync)
			{
				FindOrCreate(path);
			}
		}

		public static void AddToFavorite(Connection connection, string folderName)
		{
			if (connection == null)
			{
				return;
			}

			var id = connection.ID.ToString();
			lock (sync)
			{
				foreach (var folder in CurrentFolders)
				{
					folder.IDs.RemoveAll(i => string.Equals(i, id, StringComparison.OrdinalIgnoreCase));
				}

				FindOrCreate(folderName ?? string.Empty).IDs.Add(id);
			}

			SaveFavoriteFolders();
		}

		/// <summary>Removes the folder and its sub-folders.</summary>
		public static void DeleteFolder(string customFolderName)
		{
			if (string.IsNullOrEmpty(customFolderName))
			{
				return;
			}

			lock (sync)
			{
				CurrentFolders.RemoveAll(f => string.Equals(f.Name, customFolderName, StringComparison.CurrentCultureIgnoreCase)
					|| f.Name.StartsWith(customFolderName + PathSeparator, StringComparison.CurrentCultureIgnoreCase));
			}
		}

		/// <summary>The loaded entries that are favorites, by name; every view shows the same favorites.</summary>
		public static Connection[] GetFavorites(FavoriteView view)
		{
			var ids = FavoriteIDs();
			return ConnectionManager.Connections
				.Where(c => ids.Contains(c.ID.ToString()))
				.OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase)
				.ToArray();
		}

		public static bool IsFavorite(Connection connection, FavoriteView view)
		{
			return IsLocalFavorite(connection);
		}

		public static bool IsLocalFavorite(Connection connection)
		{
			return connection != null && FavoriteIDs().Contains(connection.ID.ToString());
		}

		/// <summary>Reads the favorites of the data source that was just opened.</summary>
		public static void LoadFolders(BaseConnectionDataSource dataSource)
		{
			lock (sync)
			{
				Load(dataSource != null ? dataSource.ID.ToString() : string.Empty);
			}
		}

		public static void RemoveFromFavorite(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			var id = connection.ID.ToString();
			lock (sync)
			{
				foreach (var folder in CurrentFolders)
				{
					folder.IDs.RemoveAll(i => string.Equals(i, id, StringComparison.OrdinalIgnoreCase));
				}
			}

			SaveFavoriteFolders();
		}

		public static void SaveFavoriteFolders()
		{
			lock (sync)
			{
				if (folders == null || string.IsNullOrEmpty(loadedDataSourceID))
				{
					return;
				}

				try
				{
					SerializationManager.SaveObjectToFile(GetFileName(loadedDataSourceID), folders.ToArray());
				}
				catch (Exception ex)
				{
					LogManager.LogSilentError(ex);
				}
			}
		}

		private static HashSet<string> FavoriteIDs()
		{
			lock (sync)
			{
				return new HashSet<string>(CurrentFolders.SelectMany(f => f.IDs), StringComparer.OrdinalIgnoreCase);
			}
		}

		private static FavoriteFolder FindOrCreate(string path)
		{
			var list = CurrentFolders;
			var folder = list.FirstOrDefault(f => string.Equals(f.Name, path, StringComparison.CurrentCultureIgnoreCase));
			if (folder == null)
			{
				folder = new FavoriteFolder(path);
				list.Add(folder);
			}

			return folder;
		}

		private static string GetFileName(string dataSourceID)
		{
			var directory = Path.Combine(FileManager.LocalApplicationDirectory, "Favorites");
			Directory.CreateDirectory(directory);
			return Path.Combine(directory, dataSourceID + ".xml");
		}

		private static void Load(string dataSourceID)
		{
			loadedDataSourceID = dataSourceID;
			FavoriteFolder[] loaded = null;

			if (!string.IsNullOrEmpty(dataSourceID))
			{
				var fileName = GetFileName(dataSourceID);
				if (File.Exists(fileName))
				{
					loaded = SerializationManager.LoadObjectFromFile<FavoriteFolder[]>(fileName, false);
				}
			}

			folders = (loaded ?? new FavoriteFolder[0]).Where(f => f != null).ToList();
			if (!folders.Any(f => f.IsRoot))
			{
				folders.Insert(0, new FavoriteFolder(string.Empty));
			}
		}
	}
}
