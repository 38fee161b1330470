using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public abstract class BackupDescriptor
	{
		public abstract BackupConnectionType BackupConnectionType { get; }

		/// <summary>
		/// Where the backups go, as shown to the user.
		/// </summary>
		public abstract string DestinationName { get; }

		public virtual bool IsConfigured
		{
			get { return IsSupported; }
		}

		public virtual bool IsConnected
		{
			get { return IsConfigured; }
		}

		public virtual bool IsExpired
		{
			get { return false; }
		}

		public virtual bool IsSupported
		{
			get { return true; }
		}

		/// <summary>
		/// Saves the entries (serialized as XML) of the data source; true when saved.
		/// </summary>
		public abstract bool Backup(BaseConnectionDataSource dataSource, string connectionsXml, int entryCount, int itemCount, bool manualBackup);

		/// <summary>
		/// Makes the target ready for a backup (folder created, account signed in); false when it cannot be.
		/// </summary>
		public virtual bool EnsureReady()
		{
			return IsConfigured;
		}

		/// <summary>
		/// The IDs of the backups kept for the data source, newest first.
		/// </summary>
		public virtual string[] GetHistory(BaseConnectionDataSource dataSource)
		{
			return new string[0];
		}

		/// <summary>
		/// The entries of one backup of the named data source (the current one when null); null when it cannot be read.
		/// </summary>
		public virtual Connection[] Restore(string historyId, string dataSourceName)
		{
			return null;
		}
	}

	public class NoBackupDescriptor : BackupDescriptor
	{
		public override BackupConnectionType BackupConnectionType
		{
			get { return BackupConnectionType.None; }
		}

		public override string DestinationName
		{
			get { return string.Empty; }
		}

		public override bool IsSupported
		{
			get { return false; }
		}

		public override bool Backup(BaseConnectionDataSource dataSource, string connectionsXml, int entryCount, int itemCount, bool manualBackup)
		{
			return false;
		}
	}

	/// <summary>
	/// The backup in the vendor's cloud (Remote Desktop Manager Online): it needs a signed-in account on the vendor's servers,
	/// which this client cannot reach, so the target is never connected and refuses backups and restores.
	/// </summary>
	public class OnlineBackupDescriptor : BackupDescriptor
	{
		public override BackupConnectionType BackupConnectionType
		{
			get { return BackupConnectionType.RDMO; }
		}

		public override string DestinationName
		{
			get
			{
				var dataSource = DataSourceManager.DataSource;
				return dataSource != null ? dataSource.OnlineBackupDataSourceName ?? string.Empty : string.Empty;
			}
		}

		public override bool IsConfigured
		{
			get { return !string.IsNullOrEmpty(DestinationName); }
		}

		public override bool IsConnected
		{
			get { return false; }
		}

		public override bool Backup(BaseConnectionDataSource dataSource, string connectionsXml, int entryCount, int itemCount, bool manualBackup)
		{
			return false;
		}

		public override bool EnsureReady()
		{
			Kernel.UIService.ShowErrorMessage(Properties.MsgResources.OnlineBackupIsNotAvailable, false);
			return false;
		}
	}

	/// <summary>
	/// A backup written as a file per backup in a folder per data source, under the backup folder.
	/// </summary>
	public abstract class FolderBackupDescriptor : BackupDescriptor
	{
		private const string HistoryIdFormat = "yyyyMMddHHmmss";

		protected abstract string Extension { get; }

		public override string DestinationName
		{
			get { return BackupDirectory; }
		}

		public static string BackupDirectory
		{
			get { return Path.Combine(FileManager.LocalApplicationDirectory, "Backups"); }
		}

		public override bool Backup(BaseConnectionDataSource dataSource, string connectionsXml, int entryCount, int itemCount, bool manualBackup)
		{
			if (dataSource == null || string.IsNullOrEmpty(connectionsXml))
				return false;

			try
			{
				var directory = GetDirectory(dataSource.Name);
				Directory.CreateDirectory(directory);

				var fileName = Path.Combine(directory, DateTime.Now.ToString(HistoryIdFormat, CultureInfo.InvariantCulture) + Extension);
				File.WriteAllText(fileName, GetContent(dataSource, connectionsXml), Encoding.UTF8);
				LogManager.LogInfo(string.Format("Backup of {0} entries ({1} items) written to {2}", entryCount, itemCount, fileName));
				return true;
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
				return false;
			}
		}

		public override bool EnsureReady()
		{
			try
			{
				Directory.CreateDirectory(BackupDirectory);
				return true;
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
				return false;
			}
		}

		public override string[] GetHistory(BaseConnectionDataSource dataSource)
		{
			if (dataSource == null)
				return new string[0];

			var directory = GetDirectory(dataSource.Name);
			if (!Directory.Exists(directory))
				return new string[0];

			return Directory.GetFiles(directory, "*" + Extension)
				.Select(Path.GetFileNameWithoutExtension)
				.OrderByDescending(id => id, StringComparer.Ordinal)
				.ToArray();
		}

		protected abstract string GetContent(BaseConnectionDataSource dataSource, string connectionsXml);

		protected string GetFileName(string historyId, string dataSourceName)
		{
			if (string.IsNullOrEmpty(historyId))
				return null;

			if (string.IsNullOrEmpty(dataSourceName))
			{
				var current = DataSourceManager.DataSource;
				if (current == null)
					return null;

				dataSourceName = current.Name;
			}

			return Path.Combine(GetDirectory(dataSourceName), FileManager.ReplaceInvalidChars(historyId) + Extension);
		}

		private static string GetDirectory(string dataSourceName)
		{
			var name = string.IsNullOrEmpty(dataSourceName) ? "Default" : FileManager.ReplaceInvalidChars(dataSourceName);
			return Path.Combine(BackupDirectory, name);
		}
	}

	/// <summary>
	/// The entries saved as XML; a backup can be restored.
	/// </summary>
	public class FileExportBackupDescriptor : FolderBackupDescriptor
	{
		public override BackupConnectionType BackupConnectionType
		{
			get { return BackupConnectionType.FileExport; }
		}

		protected override string Extension
		{
			get { return ".xml"; }
		}

		protected override string GetContent(BaseConnectionDataSource dataSource, string connectionsXml)
		{
			return connectionsXml;
		}

		public override Connection[] Restore(string historyId, string dataSourceName)
		{
			var fileName = GetFileName(historyId, dataSourceName);
			if (fileName == null || !File.Exists(fileName))
				return null;

			try
			{
				return SerializationManager.LoadObjectFromString<Connection[]>(File.ReadAllText(fileName));
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
				return null;
			}
		}
	}

	/// <summary>
	/// An HTML page that lists the entries (passwords stay protected); a page is read by people, it is not restored.
	/// </summary>
	public class HtmlExportBackupDescriptor : FolderBackupDescriptor
	{
		public override BackupConnectionType BackupConnectionType
		{
			get { return BackupConnectionType.HtmlExport; }
		}

		protected override string Extension
		{
			get { return ".html"; }
		}

		protected override string GetContent(BaseConnectionDataSource dataSource, string connectionsXml)
		{
			var connections = SerializationManager.LoadObjectFromString<Connection[]>(connectionsXml) ?? new Connection[0];
			var parameters = new HtmlExportParameters { Mode = HtmlExportMode.List };

			return HtmlExportManager.Export(new List<Connection>(connections), dataSource.Name, parameters);
		}
	}
}
