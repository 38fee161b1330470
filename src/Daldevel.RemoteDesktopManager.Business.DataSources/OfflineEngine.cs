using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class BaseOfflineEngine
	{
		/// <summary>
		/// What the cache file holds.
		/// </summary>
		[Serializable]
		[XmlRoot("OfflineCache")]
		public class OfflineCache
		{
			public List<Connection> Connections { get; set; } = new List<Connection>();

			public DataSourceSettings DataSourceSettings { get; set; }

			public List<RepositoryEntity> Repositories { get; set; } = new List<RepositoryEntity>();

			public List<Guid> Edits { get; set; } = new List<Guid>();

			public string UserOverrides { get; set; }

			public string OfflineUserName { get; set; }

			public string PasswordHash { get; set; }

			/// <summary>The state of the data source the cache was taken from (its connection cache ID and version).</summary>
			public Guid CacheID { get; set; }

			public byte[] Version { get; set; }

			/// <summary>When the cache was last written (UTC).</summary>
			public DateTime SavedDate { get; set; }

			public SecurityInfo SecurityInfo { get; set; }
		}

		private readonly object sync = new object();
		private OfflineCache cache;

		public BaseOfflineEngine(BaseConnectionDataSource dataSource, string fileName)
		{
			DataSource = dataSource;
			FileName = fileName;
		}

		public BaseConnectionDataSource DataSource { get; private set; }

		public string FileName { get; private set; }

		/// <summary>
		/// The password of the enhanced offline security; the data source's key encrypts the file when it is empty.
		/// </summary>
		public string Password { get; set; }

		public OfflineSecurity OfflineSecurity { get; set; }

		public string OfflineUserName
		{
			get { return Cache.OfflineUserName; }
			set { Cache.OfflineUserName = value; }
		}

		/// <summary>The hash of the password of the last online login, to check the password offline.</summary>
		public string OfflineHash
		{
			get { return Cache.PasswordHash; }
			set { Cache.PasswordHash = value; }
		}

		public Guid CacheID
		{
			get { return Cache.CacheID; }
			set { Cache.CacheID = value; }
		}

		public byte[] Version
		{
			get { return Cache.Version; }
			set { Cache.Version = value; }
		}

		public SecurityInfo SecurityInfoObject
		{
			get { return Cache.SecurityInfo; }
			set { Cache.SecurityInfo = value; }
		}

		/// <summary>The record of the user the cache was taken for; null when the cache holds none.</summary>
		public UserEntity User
		{
			get { return Cache.SecurityInfo != null ? Cache.SecurityInfo.OfflineUserEntity : null; }
		}

		/// <summary>True when the data source's settings limit offline use and the cache is older than that (in days).</summary>
		public bool IsExpired
		{
			get
			{
				var expiration = Cache.DataSourceSettings != null ? Cache.DataSourceSettings.OfflineModeExpiration : 0;
				return expiration > 0 && Cache.SavedDate.AddDays(expiration) < DateTime.UtcNow;
			}
		}

		public bool Exists
		{
			get { return File.Exists(FileName); }
		}

		public OfflineCache Cache
		{
			get
			{
				lock (sync)
				{
					return cache ?? (cache = Load() ?? new OfflineCache());
				}
			}
		}

		public bool HasEdits
		{
			get { return Cache.Edits.Count > 0; }
		}

		private string Key
		{
			get { return string.IsNullOrEmpty(Password) ? "RDM-Offline-" + (DataSource != null ? DataSource.ID.ToString() : string.Empty) : Password; }
		}

		/// <summary>
		/// Reads the cache file; null when it is missing or cannot be read with the current key.
		/// </summary>
		public OfflineCache Load()
		{
			if (!File.Exists(FileName))
			{
				return null;
			}

			try
			{
				var xml = EncryptionManager.DecryptBasic(File.ReadAllText(FileName), Key);
				return SerializationManager.LoadObjectFromString<OfflineCache>(xml, false);
			}
			catch (Exception ex)
			{
				LogManager.LogDebug(ex);
				return null;
			}
		}

		public void Save()
		{
			lock (sync)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(FileName));
				Cache.SavedDate = DateTime.UtcNow;
				var xml = SerializationManager.SaveObjectToString(Cache);
				File.WriteAllText(FileName, EncryptionManager.EncryptBasic(xml, Key));
			}
		}

		/// <summary>
		/// Puts an entry in the cache in place of the one with its ID; an entry changed while offline is an edit.
		/// </summary>
		public void AddOrUpdate(Connection connection, bool isEdit)
		{
			if (connection == null)
			{
				return;
			}

			lock (sync)
			{
				Cache.Connections.RemoveAll(c => c.ID == connection.ID);
				Cache.Connections.Add(connection);

				if (isEdit && !Cache.Edits.Contains(connection.ID))
				{
					Cache.Edits.Add(connection.ID);
				}
			}
		}

		public Connection[] GetEdits()
		{
			lock (sync)
			{
				return Cache.Connections.Where(c => Cache.Edits.Contains(c.ID)).ToArray();
			}
		}

		public void ClearEdits()
		{
			lock (sync)
			{
				Cache.Edits.Clear();
			}
		}

		/// <summary>The path of the cache file.</summary>
		public string OfflineFileName
		{
			get { return FileName; }
		}

		/// <summary>
		/// Reads the cache file and reports, a line at a time, what it finds: the file, its size, whether it opens with the
		/// current key, when it was written, and how many entries, edits and repositories it holds.
		/// </summary>
		public void PerformCacheAnalysis(Action<string> output)
		{
			if (output == null)
			{
				return;
			}

			output("Cache file: " + FileName);
			if (!File.Exists(FileName))
			{
				output("The cache file does not exist.");
				return;
			}

			output("Size: " + new FileInfo(FileName).Length + " bytes");

			var loaded = Load();
			if (loaded == null)
			{
				output("The cache file cannot be read with the current key.");
				return;
			}

			output("Saved: " + loaded.SavedDate.ToLocalTime());
			output("Entries: " + loaded.Connections.Count);
			output("Entries changed offline: " + loaded.Edits.Count);
			output("Repositories: " + loaded.Repositories.Count);
			output("User: " + (loaded.OfflineUserName ?? string.Empty));
			output("Data source settings: " + (loaded.DataSourceSettings != null ? "present" : "none"));

			var missing = loaded.Edits.Count(id => loaded.Connections.All(c => c.ID != id));
			if (missing > 0)
			{
				output("Edits without their entry: " + missing);
			}

			output("Analysis completed.");
		}

		public void Delete()
		{
			lock (sync)
			{
				cache = null;

				if (File.Exists(FileName))
				{
					File.Delete(FileName);
				}
			}
		}
	}
}
