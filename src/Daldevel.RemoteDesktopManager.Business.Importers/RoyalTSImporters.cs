using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Importers
{
	public abstract class BaseRoyalTsImporter
	{
		public const string RoyalDocumentExtension = ".rtsz";

		private static readonly Dictionary<string, ConnectionType> Types = new Dictionary<string, ConnectionType>(StringComparer.OrdinalIgnoreCase)
		{
			{ "RoyalRDSConnection", ConnectionType.RDPConfigured },
			{ "RoyalSSHConnection", ConnectionType.SSHShell },
			{ "RoyalTerminalConnection", ConnectionType.SSHShell },
			{ "RoyalTelnetConnection", ConnectionType.Telnet },
			{ "RoyalVNCConnection", ConnectionType.VNC },
			{ "RoyalWebConnection", ConnectionType.WebBrowser },
			{ "RoyalTeamViewerConnection", ConnectionType.TeamViewer },
			{ "RoyalFileTransferConnection", ConnectionType.FTP },
		};

		/// <summary>The entries of the document file; none when the file cannot be read.</summary>
		protected static Connection[] ImportFile(string fileName)
		{
			try
			{
				return ImportText(ReadDocument(File.ReadAllBytes(fileName)));
			}
			catch (Exception e)
			{
				LogManager.LogError(e);
				return new Connection[0];
			}
		}

		/// <summary>The entries of a document already read as text.</summary>
		protected static Connection[] ImportContent(string content)
		{
			try
			{
				return ImportText(content);
			}
			catch (Exception e)
			{
				LogManager.LogError(e);
				return new Connection[0];
			}
		}

		/// <summary>The XML of the document: the first entry of a zip file, a gzip stream unpacked, else the bytes as text.</summary>
		private static string ReadDocument(byte[] bytes)
		{
			if (bytes.Length > 30 && bytes[0] == (byte)'P' && bytes[1] == (byte)'K' && bytes[2] == 3 && bytes[3] == 4)
			{
				return ReadFirstZipEntry(bytes);
			}

			if (bytes.Length > 2 && bytes[0] == 0x1f && bytes[1] == 0x8b)
			{
				using (var reader = new StreamReader(new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress)))
				{
					return reader.ReadToEnd();
				}
			}

			using (var reader = new StreamReader(new MemoryStream(bytes)))
			{
				return reader.ReadToEnd();
			}
		}

		/// <summary>The first entry of a zip file, read from its local header (stored or deflated).</summary>
		private static string ReadFirstZipEntry(byte[] bytes)
		{
			var method = BitConverter.ToUInt16(bytes, 8);
			var nameLength = BitConverter.ToUInt16(bytes, 26);
			var extraLength = BitConverter.ToUInt16(bytes, 28);
			var start = 30 + nameLength + extraLength;
			var size = (int)BitConverter.ToUInt32(bytes, 18);
			if (size <= 0 || start + size > bytes.Length)
			{
				size = bytes.Length - start;
			}

			var data = new MemoryStream(bytes, start, size);

			Stream content;
			switch (method)
			{
				case 0:
					content = data;
					break;
				case 8:
					content = new DeflateStream(data, CompressionMode.Decompress);
					break;
				default:
					throw new InvalidDataException("Unsupported compression in the Royal TS document.");
			}

			using (var reader = new StreamReader(content))
			{
				return reader.ReadToEnd();
			}
		}

		private static Connection[] ImportText(string xml)
		{
			if (string.IsNullOrWhiteSpace(xml))
			{
				return new Connection[0];
			}

			var document = XDocument.Parse(xml);
			var objects = document.Descendants().Where(e => e.Name.LocalName.StartsWith("Royal", StringComparison.Ordinal)).ToList();

			// Folders, by ID, to rebuild the group path of objects that name their parent by ParentID.
			var folders = objects.Where(e => e.Name.LocalName == "RoyalFolder")
				.Select(e => new { ID = Value(e, "ID"), Element = e })
				.Where(f => !string.IsNullOrEmpty(f.ID))
				.GroupBy(f => f.ID)
				.ToDictionary(g => g.Key, g => g.First().Element);

			var result = new List<Connection>();
			foreach (var element in objects)
			{
				ConnectionType type;
				if (!Types.TryGetValue(element.Name.LocalName, out type))
				{
					continue;
				}

				var connection = new Connection
				{
					ConnectionType = type,
					Name = Value(element, "Name") ?? string.Empty,
					Description = Value(element, "Description") ?? string.Empty,
					Group = GroupOf(element, folders),
					HostUserName = Value(element, "CredentialUsername") ?? string.Empty,
				};

				SetHost(connection, Value(element, "URI") ?? Value(element, "URL") ?? string.Empty, element);

				Guid id;
				if (Guid.TryParse(Value(element, "ID"), out id))
				{
					connection.ID = id;
				}

				result.Add(connection);
			}

			return result.ToArray();
		}

		private static void SetHost(Connection connection, string uri, XElement element)
		{
			if (connection.ConnectionType == ConnectionType.WebBrowser)
			{
				connection.Url = uri;
				connection.Host = uri;
				return;
			}

			var host = uri;
			var port = 0;
			var colon = uri.LastIndexOf(':');
			if (colon > 0 && uri.IndexOf(':') == colon && int.TryParse(uri.Substring(colon + 1), out port))
			{
				host = uri.Substring(0, colon);
			}

			int explicitPort;
			var portText = element.Elements().FirstOrDefault(e => e.Name.LocalName.EndsWith("Port", StringComparison.Ordinal) && int.TryParse(e.Value, out explicitPort) && explicitPort > 0);
			if (portText != null)
			{
				port = int.Parse(portText.Value);
			}

			connection.Host = host;
			connection.Url = host;
			connection.HostPort = port;
		}

		/// <summary>The group path: the names of the enclosing folders (nested elements, or the chain of ParentID).</summary>
		private static string GroupOf(XElement element, Dictionary<string, XElement> folders)
		{
			var names = new List<string>();
			var seen = new HashSet<XElement>();

			var parentId = Value(element, "ParentID");
			XElement current = !string.IsNullOrEmpty(parentId) && folders.ContainsKey(parentId) ? folders[parentId] : element.Parent;
			while (current != null && seen.Add(current))
			{
				if (current.Name.LocalName == "RoyalFolder")
				{
					var name = Value(current, "Name");
					if (!string.IsNullOrEmpty(name))
					{
						names.Insert(0, name);
					}
				}

				parentId = Value(current, "ParentID");
				current = !string.IsNullOrEmpty(parentId) && folders.ContainsKey(parentId) ? folders[parentId] : current.Parent;
			}

			return string.Join("\\", names);
		}

		private static string Value(XElement element, string name)
		{
			var child = element.Elements().FirstOrDefault(e => e.Name.LocalName == name);
			if (child != null)
			{
				return child.Value;
			}

			var attribute = element.Attributes().FirstOrDefault(a => a.Name.LocalName == name);
			return attribute?.Value;
		}
	}

	/// <summary>Royal TS documents (.rtsz).</summary>
	public class RoyalTSImporter : BaseRoyalTsImporter
	{
		public static Connection[] Import(string fileName)
		{
			return ImportFile(fileName);
		}

		public static Connection[] ImportFromFileContent(string content)
		{
			return ImportContent(content);
		}
	}

	/// <summary>Royal TS version 2 documents (.rts).</summary>
	public class RoyalTSV2Importer : BaseRoyalTsImporter
	{
		public static Connection[] Import(string fileName)
		{
			return ImportFile(fileName);
		}

		public static Connection[] ImportFromFileContent(string content)
		{
			return ImportContent(content);
		}
	}

	/// <summary>Royal TS version 3 documents (.rtsx).</summary>
	public class RoyalTSV3Importer : BaseRoyalTsImporter
	{
		public const string RoyalDocumentExtensionV3 = ".rtsx";

		public static Connection[] Import(string fileName)
		{
			return ImportFile(fileName);
		}

		public static Connection[] ImportFromFileContent(string content)
		{
			return ImportContent(content);
		}
	}
}
