using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class FileService : IFileService
	{
		public string ServiceName => "File Service";

		/// <summary>
		/// Where the session recordings of the current data source are kept.
		/// </summary>
		public List<string> RecordingDataDirectories
		{
			get { return new List<string> { FileManager.CurrentDataSourceSessionLogsDirectory }; }
		}

		public string TempDirectory => FileManager.TempDirectory;

		public string GetDirectoryName(string path)
		{
			return FileManager.GetDirectoryName(path);
		}

		public string GetFileName(string path)
		{
			return FileManager.GetFileName(path);
		}
	}

	public class ImageService : IImageService
	{
		private ImageList smallImageList;

		public string ServiceName => "Image Service";

		/// <summary>
		/// The small images of the session types, in the order of their descriptors.
		/// </summary>
		public ImageList SmallImageList
		{
			get
			{
				if (smallImageList == null)
				{
					var list = new ImageList();
					list.Images.AddRange(ConnectionTypeManager.Descriptors.Select(d => d.DefaultSmallImage).ToArray(), null);
					smallImageList = list;
				}

				return smallImageList;
			}
		}

		public int GetImageIndex(Connection connection)
		{
			var descriptor = ConnectionTypeManager.Find(connection);
			return descriptor == null ? -1 : Array.IndexOf(ConnectionTypeManager.Descriptors, descriptor);
		}

		public IImage GetDefaultLargeImage(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = ConnectionTypeManager.Find(connectionType, connectionSubType);
			return descriptor != null ? descriptor.GetLargeImage(connectionSubType) : ImageResources.DashboardSessionLarge;
		}

		public IImage GetDefaultLargeImage(DocumentConnectionType connectionType, string connectionSubType)
		{
			var descriptor = DocumentTypeManager.Find(connectionType, connectionSubType);
			return descriptor != null ? descriptor.GetLargeImage(connectionSubType) : ImageResources.DashboardSessionLarge;
		}

		public IImage GetDefaultLargeImage(GroupConnectionType connectionType, string connectionSubType)
		{
			var service = Kernel.GroupConnectionTypeService;
			var descriptor = service != null ? service.Find(connectionType, connectionSubType) : null;
			return descriptor != null ? descriptor.GetLargeImage(connectionSubType) : ImageResources.DashboardSessionLarge;
		}

		public IImage GetDefaultLargeImage(VPNApplication connectionType, string connectionSubType)
		{
			var service = Kernel.VPNService;
			var descriptor = service != null ? service.Find(connectionType, connectionSubType) : null;
			return descriptor != null ? descriptor.GetLargeImage(connectionSubType) : ImageResources.DashboardSessionLarge;
		}

		public IImage GetDefaultLargeImage(ContactConnectionType connectionType, string connectionSubType)
		{
			var descriptor = ContactTypeManager.Find(connectionType, connectionSubType);
			return descriptor != null ? descriptor.GetLargeImage(connectionSubType) : ImageResources.DashboardSessionLarge;
		}

		public IImage GetFavicon(string website, IImage defaultImage, int timeout)
		{
			return ImageManager.GetFavicon(website, defaultImage, timeout);
		}

		/// <summary>
		/// The large image of an entry: that of its type (group, document, data entry or session).
		/// </summary>
		public IImage GetLargeImage(Connection connection)
		{
			if (connection == null)
			{
				return ImageResources.DashboardSessionLarge;
			}

			switch (connection.ConnectionType)
			{
				case ConnectionType.Group:
					return GetDefaultLargeImage(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType);
				case ConnectionType.Document:
					return GetDefaultLargeImage(connection.Document.DocumentType, connection.Document.ConnectionSubType);
				case ConnectionType.DataEntry:
					var dataEntryType = connection.DataEntry.ConnectionTypes.Select(t => (DataEntryConnectionType?)t.DataEntryConnectionType).FirstOrDefault();
					var service = Kernel.DataEntryConnectionTypeService;
					var descriptor = service != null && dataEntryType.HasValue ? service.Find(dataEntryType.Value, connection.ConnectionSubType) : null;
					return descriptor != null ? descriptor.DefaultLargeImage : ImageResources.DashboardSessionLarge;
				default:
					return GetDefaultLargeImage(connection.ConnectionType, connection.ConnectionSubType);
			}
		}
	}

	public class ImportExportService : IImportExportService
	{
		public string ServiceName => "Import Export Service";

		/// <summary>
		/// Writes the entries to an .rdm file (the XML of the entry list).
		/// </summary>
		public void ExportToRDMFile(string fileName, Connection[] connections)
		{
			SerializationManager.SaveObjectToFile(fileName, (connections ?? new Connection[0]).ToList());
		}

		/// <summary>
		/// Imports the entries of the files into the current data source, under the folder selected in the source: new
		/// entries are added (Merge), entries already there (same name and folder) are updated (Overwrite).
		/// </summary>
		public void Import(IConnectionSource source, ConnectionImportOperation operation, string[] files, ImportMode mode)
		{
			var dataSource = ConnectionManager.DataSource;
			if (files == null || dataSource == null)
			{
				return;
			}

			var folder = source != null ? source.CurrentGroup : null;

			foreach (var file in files.Where(f => !string.IsNullOrEmpty(f) && File.Exists(f)))
			{
				Connection[] imported;
				switch (mode)
				{
					case ImportMode.Vision:
						imported = Business.Importers.VisionAppImporter.Import(file);
						break;
					default:
						imported = new Connection[0];
						break;
				}

				foreach (var connection in imported)
				{
					if (!string.IsNullOrEmpty(folder))
					{
						connection.Group = string.IsNullOrEmpty(connection.Group) ? folder : folder + "\\" + connection.Group;
					}

					var existing = ConnectionManager.Connections.FirstOrDefault(c => c.ConnectionType == connection.ConnectionType
						&& string.Equals(c.Name, connection.Name, StringComparison.OrdinalIgnoreCase)
						&& string.Equals(c.Group ?? string.Empty, connection.Group ?? string.Empty, StringComparison.OrdinalIgnoreCase));

					if (existing == null)
					{
						if ((operation & ConnectionImportOperation.Merge) == ConnectionImportOperation.Merge || operation == ConnectionImportOperation.None)
						{
							Kernel.ConnectionService.AddConnection(dataSource, connection);
						}
					}
					else if ((operation & ConnectionImportOperation.Overwrite) == ConnectionImportOperation.Overwrite)
					{
						var original = existing.Clone(true, true);
						existing.Host = connection.Host;
						existing.HostPort = connection.HostPort;
						existing.Description = connection.Description;
						existing.SetUserName(connection.HostUserName);
						existing.SetDomain(connection.HostDomain);
						Kernel.ConnectionService.SaveConnection(dataSource, existing, original);
					}
				}
			}
		}

		public Connection[] ReadConnectionsFromRDMFile(string fileName)
		{
			var connections = SerializationManager.LoadObjectFromFile<List<Connection>>(fileName, false);
			return connections != null ? connections.ToArray() : new Connection[0];
		}

		/// <summary>
		/// Adds dropped files to the current data source in the folder: the entries of .rdm files and an RDP entry for
		/// each .rdp file when importing, else a document entry for each file (a link to it, or its content when importing).
		/// </summary>
		public void ImportOrLinkFiles(string[] files, bool import, string folder)
		{
			var dataSource = ConnectionManager.DataSource;

			if (files == null || dataSource == null)
			{
				return;
			}

			foreach (var file in files.Where(File.Exists))
			{
				if (import && string.Equals(Path.GetExtension(file), FileManager.ConnectionFileExtension, StringComparison.OrdinalIgnoreCase))
				{
					foreach (var connection in ImportExportManager.ReadRDMFile(file))
					{
						var imported = connection.Clone(false, true);
						imported.Group = string.IsNullOrEmpty(folder) ? imported.Group : folder;
						Kernel.ConnectionService.AddConnection(dataSource, imported);
					}

					continue;
				}

				if (import && string.Equals(Path.GetExtension(file), ".rdp", StringComparison.OrdinalIgnoreCase))
				{
					var rdp = RDPFileHandler.Read(file);
					rdp.Group = folder ?? string.Empty;
					Kernel.ConnectionService.AddConnection(dataSource, rdp);
					continue;
				}

				var document = new Connection
				{
					ID = Guid.NewGuid(),
					ConnectionType = ConnectionType.Document,
					Name = Path.GetFileNameWithoutExtension(file),
					Group = folder ?? string.Empty,
				};

				document.Document.Filename = file;

				if (import)
				{
					document.Document.Data = File.ReadAllBytes(file);
				}

				Kernel.ConnectionService.AddConnection(dataSource, document);
			}
		}

		/// <summary>
		/// Writes an .rdp file for an RDP entry in the temporary directory and returns its path.
		/// </summary>
		public string WriteToRDP(Connection connection, OpenConnectionMode openConnectionMode)
		{
			if (connection == null)
			{
				return null;
			}

			var rdp = Kernel.RDPService;
			var port = ConnectionTypeManager.GetHostPort(connection);
			var host = ConnectionTypeManager.GetHost(connection) + (port > 0 && port != 3389 ? ":" + port : string.Empty);
			var fullScreen = openConnectionMode == OpenConnectionMode.FullScreen || openConnectionMode == OpenConnectionMode.ForceFullScreen;

			var text = new StringBuilder();
			text.AppendLine("full address:s:" + host);
			text.AppendLine("username:s:" + ConnectionTypeManager.GetHostUserName(connection, true));
			text.AppendLine("domain:s:" + ConnectionTypeManager.GetHostDomain(connection, true));
			text.AppendLine("screen mode id:i:" + (fullScreen ? 2 : 1));
			text.AppendLine("session bpp:i:" + rdp.GetColorIntValue(connection.ScreenColor));
			text.AppendLine("authentication level:i:" + rdp.GetAuthentificationLevelIntValue(connection.AuthentificationLevel));
			text.AppendLine("audiomode:i:" + rdp.GetSoundHookIntValue(connection.SoundHook));
			text.AppendLine("keyboardhook:i:" + rdp.GetKeyboardHookIntValue(connection.KeyboardHook));

			var fileName = Path.Combine(FileManager.TempDirectory, FileManager.ReplaceInvalidChars(connection.Name ?? connection.ID.ToString()) + ".rdp");
			File.WriteAllText(fileName, text.ToString());
			return fileName;
		}
	}

	public class PrivateKeyService : IPrivateKeyService
	{
		public string ServiceName => "Private Key Service";

		/// <summary>
		/// Puts into the SSH settings of the entry the private key it uses (from a key entry or its own settings).
		/// </summary>
		public void ApplyPrivateKey(Connection connection)
		{
			if (connection == null || connection.Putty == null)
			{
				return;
			}

			var key = PrivateKeyManager.ResolvePrivateKey(connection);

			if (key == null)
			{
				return;
			}

			connection.Putty.PrivateKeyType = key.PrivateKeyType;
			connection.Putty.PrivateKeyFileName = key.PrivateKeyFileName ?? string.Empty;
			connection.Putty.PrivateKeyData = key.PrivateKeyData ?? string.Empty;
			connection.Putty.PrivateKeyPassPhrase = key.PrivateKeyPassPhrase ?? string.Empty;
		}
	}

	public class RDPService : IRDPService
	{
		public string ServiceName => "RDP Service";

		/// <summary>
		/// The name under which the credentials of an RDP host are stored ("TERMSRV/host").
		/// </summary>
		public string BuildCredentialTarget(string host)
		{
			return "TERMSRV/" + (host ?? string.Empty);
		}

		/// <summary>
		/// 0 connects without warning, 1 does not connect, 2 warns, 3 asks nothing.
		/// </summary>
		public int GetAuthentificationLevelIntValue(AuthentificationLevel authentificationLevel)
		{
			switch (authentificationLevel)
			{
				case AuthentificationLevel.AllowIfCannotVerifyCredentials:
					return 0;
				case AuthentificationLevel.Require:
					return 1;
				case AuthentificationLevel.Attempt:
					return 2;
				default:
					return 3;
			}
		}

		public int GetColorIntValue(ScreenColor screenColor)
		{
			return RDPUtility.ScreenColorToInt(screenColor);
		}

		/// <summary>
		/// 0 on this computer, 1 on the remote computer, 2 only in full screen.
		/// </summary>
		public int GetKeyboardHookIntValue(KeyboardHook keyboardHook)
		{
			switch (keyboardHook)
			{
				case KeyboardHook.OnLocalComputer:
					return 0;
				case KeyboardHook.OnRemoteComputer:
				case KeyboardHook.Remote:
					return 1;
				default:
					return 2;
			}
		}

		/// <summary>
		/// The keyboard layout id of a layout given as a number ("0x00000409", "1033") or a culture name ("en-US").
		/// </summary>
		public int GetKeyboardLayoutId(string keyboardLayout)
		{
			if (string.IsNullOrWhiteSpace(keyboardLayout))
			{
				return 0;
			}

			var value = keyboardLayout.Trim();
			int id;

			if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && int.TryParse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out id))
			{
				return id;
			}

			if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
			{
				return id;
			}

			try
			{
				return new CultureInfo(value).KeyboardLayoutId;
			}
			catch (CultureNotFoundException)
			{
				return 0;
			}
		}

		/// <summary>
		/// The RDP client of this program loads no plugin DLL.
		/// </summary>
		public string GetRdpPluginDlls()
		{
			return string.Empty;
		}

		/// <summary>
		/// 0 brings the sound here, 1 leaves it on the remote computer, 2 plays none.
		/// </summary>
		public int GetSoundHookIntValue(SoundHook soundHook)
		{
			switch (soundHook)
			{
				case SoundHook.ToLocalComputer:
					return 0;
				case SoundHook.ToRemoteComputer:
					return 1;
				default:
					return 2;
			}
		}

		/// <summary>
		/// 0 full mode, 1 thin client mode, 2 small cache mode.
		/// </summary>
		/// <summary>
		/// The protocol mode for the client specification of an entry (all of them run the full mode).
		/// </summary>
		public int ToClientProtocolSpec(RDPClientSpec clientSpec)
		{
			return ToClientProtocolSpec(clientSpec.ToString());
		}

		public int ToClientProtocolSpec(string clientSpec)
		{
			int value;
			if (int.TryParse(clientSpec, out value))
			{
				return value;
			}

			switch ((clientSpec ?? string.Empty).Trim().ToUpperInvariant())
			{
				case "THINCLIENTMODE":
					return 1;
				case "SMALLCACHEMODE":
					return 2;
				default:
					return 0;
			}
		}
	}

	public class RemoteCommandService : IRemoteCommandService
	{
		public string ServiceName => "Remote Command Service";

		/// <summary>
		/// Commands are sent to a host over an SSH or a Windows session entry.
		/// </summary>
		public bool SupportsRemoteCommands(Connection connection)
		{
			if (connection == null || string.IsNullOrEmpty(connection.Host))
			{
				return false;
			}

			switch (connection.ConnectionType)
			{
				case ConnectionType.SSHShell:
				case ConnectionType.Putty:
				case ConnectionType.RDPConfigured:
				case ConnectionType.RDPConfigured2012:
				case ConnectionType.RDPFilename:
				case ConnectionType.PowerShell:
					return true;
				default:
					return false;
			}
		}
	}

	public class RootConnectionService : IRootConnectionService
	{
		public string ServiceName => "Root Connection Service";

		/// <summary>
		/// An administrator, or anyone on a data source without security, adds at the root.
		/// </summary>
		public bool CanAddInRoot
		{
			get { return SecurityManager.IsAdministrator || !SecurityManager.HasSecurityManagement(); }
		}

		public bool CanEditRoot
		{
			get { return SecurityManager.IsAdministrator; }
		}

		public Connection RootConnection => RootConnectionManager.RootConnection;

		public void Save(Connection connection)
		{
			RootConnectionManager.Save(connection);
		}
	}
}
