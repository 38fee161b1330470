using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static class RDPFileHandler
	{
		/// <summary>Writes the .rdp file of the entry at the path given.</summary>
		public static void Write(string fileName, Connection connection)
		{
			if (string.IsNullOrEmpty(fileName) || connection == null)
			{
				return;
			}

			var written = Kernel.ImportExportService.WriteToRDP(connection, OpenConnectionMode.Default);
			if (string.IsNullOrEmpty(written) || !File.Exists(written))
			{
				return;
			}

			File.Copy(written, fileName, true);
			if (!string.Equals(Path.GetFullPath(written), Path.GetFullPath(fileName), StringComparison.Ordinal))
			{
				File.Delete(written);
			}
		}

		/// <summary>The RDP entry an .rdp file describes; named after the file (or its "cord label" when it has one).</summary>
		public static Connection Read(string fileName)
		{
			var connection = new Connection
			{
				ID = Guid.NewGuid(),
				ConnectionType = ConnectionType.RDPConfigured,
				Name = Path.GetFileNameWithoutExtension(fileName),
			};

			foreach (var line in File.ReadAllLines(fileName))
			{
				var parts = line.Split(new[] { ':' }, 3);
				if (parts.Length < 3)
				{
					continue;
				}

				var value = parts[2].Trim();
				switch (parts[0].Trim().ToLowerInvariant())
				{
					case "full address":
						SetAddress(connection, value);
						break;
					case "username":
						connection.SetUserName(value);
						break;
					case "domain":
						connection.SetDomain(value);
						break;
					case "cord label":
						if (value.Length > 0)
						{
							connection.Name = value;
						}

						break;
				}
			}

			return connection;
		}

		private static void SetAddress(Connection connection, string address)
		{
			var index = address.LastIndexOf(':');
			int port;
			if (index > 0 && address.IndexOf(']') < index && int.TryParse(address.Substring(index + 1), out port))
			{
				connection.Host = address.Substring(0, index);
				connection.HostPort = port;
			}
			else
			{
				connection.Host = address;
			}
		}
	}
}
