using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ImportExportManager
	{
		private const string ProtectedRootName = "RDMProtectedExport";

		private static readonly List<ISessionImportAddOn> _importAddOns = new List<ISessionImportAddOn>();

		/// <summary>
		/// Writes the entries to an .rdm file: encrypted with the master key when secure, else as plain XML. Without
		/// documents, the content of document entries is left out. Attachments live in the data source, not in the entries,
		/// so an .rdm file never carries them.
		/// </summary>
		public static void ExportToRDMFile(string fileName, Connection[] connections, bool secure, bool includeAttachments, bool includeDocuments, SecureString masterKey, bool showMessage)
		{
			var exported = (connections ?? new Connection[0]).Select(c => c.Clone()).ToArray();

			if (!includeDocuments)
			{
				foreach (var connection in exported.Where(c => c.ConnectionType == ConnectionType.Document && c.Document != null))
				{
					connection.Document.Data = null;
				}
			}

			if (secure)
			{
				var key = masterKey.FromSecureString();
				if (string.IsNullOrEmpty(key))
					throw new ArgumentException("A secure export needs a master key.", nameof(masterKey));

				var xml = SerializationManager.SaveObjectToString(exported.ToList());
				new XDocument(new XElement(ProtectedRootName, EncryptionManager.EncryptBasic(xml, key))).Save(fileName);
			}
			else
			{
				Kernel.ImportExportService.ExportToRDMFile(fileName, exported);
			}

			if (showMessage)
			{
				Kernel.UIService.ShowMessage(string.Format("{0} entries exported to {1}", exported.Length, fileName));
			}
		}

		/// <summary>
		/// The data sources saved in a data source settings file.
		/// </summary>
		public static BaseConnectionDataSource[] ImportDataSource(string fileName)
		{
			return DataSourceStore.LoadFile(fileName);
		}

		/// <summary>
		/// Adds the entries (read from the .rdm file when none are given) to the current data source, keeping their IDs.
		/// </summary>
		public static ImportResult ImportFromRDMFile(string fileName, Connection[] connections)
		{
			if (connections == null)
			{
				if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
					return null;

				if (IsProtectedFile(fileName))
				{
					Kernel.UIService.ShowErrorMessage("This file is protected by a master key.", false);
					return null;
				}

				connections = Kernel.ImportExportService.ReadConnectionsFromRDMFile(fileName);
			}

			var dataSource = ConnectionManager.DataSource;
			if (dataSource == null)
				return null;

			var added = new List<Connection>();
			var failed = new List<Connection>();

			foreach (var connection in connections)
			{
				try
				{
					ConnectionManager.AddConnection(dataSource, connection, false);
					added.Add(connection);
				}
				catch (Exception ex)
				{
					LogManager.LogError(ex);
					failed.Add(connection);
				}
			}

			return new ImportResult(added.ToArray(), failed.ToArray());
		}

		/// <summary>
		/// The entries of an .rdm file. For one exported with a password, the user is asked for it: a wrong one is refused
		/// with a message, and the file gives no entries then (nor when the user cancels).
		/// </summary>
		public static Connection[] ReadRDMFile(string fileName)
		{
			if (!IsProtectedFile(fileName))
				return Kernel.ImportExportService.ReadConnectionsFromRDMFile(fileName);

			var password = Kernel.UIService.ShowLoginPassword(Path.GetFileName(fileName));
			if (string.IsNullOrEmpty(password))
				return new Connection[0];

			try
			{
				var xml = EncryptionManager.DecryptBasic(XDocument.Load(fileName).Root.Value, password);
				return SerializationManager.LoadObjectFromString<List<Connection>>(xml).ToArray();
			}
			catch (System.Security.Cryptography.CryptographicException)
			{
				Kernel.UIService.ShowErrorMessage(Properties.MsgResources.InvalidPasswordEntered);
				return new Connection[0];
			}
		}

		public static void RegisterAddOn(ISessionImportAddOn importAddOn, bool isAddOn)
		{
			if (importAddOn == null || _importAddOns.Any(a => a.AddOnID == importAddOn.AddOnID))
				return;

			_importAddOns.Add(importAddOn);
		}

		private static bool IsProtectedFile(string fileName)
		{
			try
			{
				using (var reader = System.Xml.XmlReader.Create(fileName))
				{
					reader.MoveToContent();
					return reader.LocalName == ProtectedRootName;
				}
			}
			catch (System.Xml.XmlException)
			{
				return false;
			}
		}
	}
}
