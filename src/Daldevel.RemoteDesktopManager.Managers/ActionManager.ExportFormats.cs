using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		#region Main window

		/// <summary>The main window: the entry tree it shows and its filter.</summary>
		private static MainForm Windows
		{
			get { return Kernel.UIService.FrmMain as MainForm; }
		}

		/// <summary>The main window (null before it is created), under the name the session actions use.</summary>
		private static MainForm MainForm
		{
			get { return Forms.MainForm.Instance; }
		}

		#endregion

		#region Open

		/// <summary>
		/// How an entry opens when no mode is asked: a folder, a data entry or a credential by its type's default action,
		/// a session by its display mode (tab, window, embedded).
		/// </summary>
		private static OpenConnectionMode GetDefaultOpenConnectionMode(Connection connection)
		{
			if (connection == null)
			{
				return OpenConnectionMode.Default;
			}

			if (ConnectionDefinitionManager.IsGroupType(connection) || ConnectionDefinitionManager.IsDataEntryType(connection) || ConnectionDefinitionManager.IsCredentialType(connection))
			{
				return GetConnectionDefaultAction(connection);
			}

			switch (connection.DisplayMode)
			{
				case ConnectionDisplayMode.Tab:
					return OpenConnectionMode.Tab;
				case ConnectionDisplayMode.Window:
					return OpenConnectionMode.Popup;
				case ConnectionDisplayMode.Embedded:
					return OpenConnectionMode.EmbeddedIntoMain;
				default:
					return OpenConnectionMode.Default;
			}
		}

		/// <summary>
		/// Opens the entry; the comment the user gave on opening (when the entry asks one) goes to the entry's log.
		/// A folder opens the sessions in it (the user is asked first when they are many).
		/// </summary>
		private static ConnectionResult OpenConnectionWithMessage(Connection connection, string message)
		{
			if (connection == null)
			{
				return null;
			}

			if (!string.IsNullOrEmpty(message))
			{
				LogManager.LogConnectionInformation(connection, message);
			}

			if (connection.ConnectionType == ConnectionType.Group)
			{
				var sessions = ConnectionManager.Sessions.Where(c => string.Equals(c.Group, connection.Group, StringComparison.OrdinalIgnoreCase)).ToArray();
				return ConnectionManager.OpenConnections(sessions, new OpenConnectionParameter { WarnOnMultipleOpen = true });
			}

			return ConnectionManager.OpenConnection(connection, OpenConnectionMode.Default);
		}

		private static ConnectionResult OpenConnection(Connection connection, string message)
		{
			return OpenConnectionWithMessage(connection, message);
		}

		/// <summary>
		/// Opens a meta entry: its sub-entries one after the other (openIndividualConnections), or the meta entry itself in the mode given.
		/// </summary>
		private static void OpenConnectionForSequential(Connection metaConnection, bool openIndividualConnections, OpenConnectionMode mode)
		{
			if (metaConnection == null)
			{
				return;
			}

			if (!openIndividualConnections)
			{
				ConnectionManager.OpenConnection(metaConnection, mode);
				return;
			}

			foreach (var child in metaConnection.Children ?? new Connection[0])
			{
				if (child != null && ConnectionTypeService.IsSupported(child))
				{
					ConnectionManager.OpenConnection(child, OpenConnectionMode.Default);
				}
			}
		}

		/// <summary>The entries to open: when asked to check, those already opened are left out (their tab is there).</summary>
		private static Connection[] FilterByOpenConnectionMode(bool checkOpenedConnection, OpenConnectionMode mode, Connection[] connections)
		{
			if (connections == null || !checkOpenedConnection)
			{
				return connections;
			}

			return connections.Where(c => c != null && !OpenedConnectionManager.IsOpened(c)).ToArray();
		}

		/// <summary>Opens the entries in the mode asked, from the window (or list) they were picked in.</summary>
		private static ConnectionResult ConnectConnections(Connection[] connections, OpenConnectionMode mode, IConnectionSource source)
		{
			return OpenConnection(connections, mode, source);
		}

		/// <summary>Shows the entry in the navigation tree of the main window.</summary>
		private static void BrowseToConnection(Connection connection)
		{
			var window = Windows;
			if (connection == null || window == null)
			{
				return;
			}

			window.SelectConnection(connection, false);
		}

		/// <summary>Tells the user the entry may not be run by them; false: the action stops.</summary>
		private static bool ShowInsufficientRights(Connection connection)
		{
			var message = connection == null ? MsgResources.AccessDenied : MsgResources.AccessDenied + ": " + connection.Name;
			Kernel.UIService.ShowErrorMessage(message);
			return false;
		}

		#endregion

		#region Offline cache

		/// <summary>Deletes the local copy of an online drive's file (its offline cache); true when it is gone.</summary>
		private static bool DeleteOnlineDriveFileByName(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return false;
			}

			return !File.Exists(fileName) || DeleteFileWithTry(fileName);
		}

		#endregion

		#region Batch

		private static bool ExecuteBatchAction(BaseBatchAction action, Connection[] connections)
		{
			return ExecuteBatchConnection(action, connections);
		}

		#endregion

		#region Export

		/// <summary>
		/// Writes the entries to an .rdm file: encrypted with the password when encryptedWith64 (and a password is given),
		/// else as plain XML; the user is told how many entries were written.
		/// </summary>
		private static void Export(string fileName, IEnumerable<Connection> connections, bool encryptedWith64, string password)
		{
			if (string.IsNullOrEmpty(fileName) || connections == null)
			{
				return;
			}

			var secure = encryptedWith64 && !string.IsNullOrEmpty(password);
			ImportExportManager.ExportToRDMFile(fileName, connections.Where(c => c != null).ToArray(), secure, false, true,
				secure ? Daldevel.Utils.StringUtils.ToSecureString(password) : null, true);
		}

		private static readonly string[] ExportColumns = { "Name", "Folder", "Type", "Host", "User name", "Domain", "Description" };

		/// <summary>The columns of an exported entry, in the order of ExportColumns.</summary>
		private static string[] GetExportRow(Connection connection)
		{
			return new[]
			{
				connection.Name ?? string.Empty,
				connection.Group ?? string.Empty,
				connection.ConnectionType.ToString(),
				ConnectionTypeManager.GetHost(connection) ?? string.Empty,
				ConnectionTypeManager.GetHostUserName(connection, false) ?? string.Empty,
				ConnectionTypeManager.GetHostDomain(connection, false) ?? string.Empty,
				connection.Description ?? string.Empty,
			};
		}

		private static string GetExportName(string exportName, Connection[] connections)
		{
			if (!string.IsNullOrEmpty(exportName))
			{
				return exportName;
			}

			return connections.Length == 1 ? connections[0].Name : "Export";
		}

		/// <summary>Writes the entries as a CSV list, in a zip archive at fileName.</summary>
		private static void ExportCsv(string fileName, Connection[] connections, string exportName)
		{
			if (string.IsNullOrEmpty(fileName) || connections == null)
			{
				return;
			}

			var csv = new StringBuilder();
			csv.AppendLine(string.Join(",", ExportColumns.Select(EscapeCsv)));
			foreach (var connection in connections.Where(c => c != null))
			{
				csv.AppendLine(string.Join(",", GetExportRow(connection).Select(EscapeCsv)));
			}

			var name = GetExportName(exportName, connections);
			WriteZip(fileName, name + ".csv", new UTF8Encoding(true).GetPreamble().Concat(Encoding.UTF8.GetBytes(csv.ToString())).ToArray());
		}

		/// <summary>Writes the entries as an HTML page at fileName.</summary>
		private static void ExportHtml(Connection[] connections, string fileName)
		{
			if (string.IsNullOrEmpty(fileName) || connections == null)
			{
				return;
			}

			var title = GetExportName(null, connections);
			var html = HtmlExportManager.Export(connections.Where(c => c != null).ToList(), title, new HtmlExportParameters());
			File.WriteAllText(fileName, html ?? string.Empty, Encoding.UTF8);
		}

		/// <summary>Writes the entries as a PDF list, in a zip archive at fileName.</summary>
		private static void ExportPdf(Connection[] connections, string fileName, string exportName)
		{
			if (string.IsNullOrEmpty(fileName) || connections == null)
			{
				return;
			}

			var name = GetExportName(exportName, connections);
			var lines = new List<string> { name, string.Empty };
			foreach (var connection in connections.Where(c => c != null))
			{
				var row = GetExportRow(connection);
				for (var i = 0; i < ExportColumns.Length; i++)
				{
					if (!string.IsNullOrEmpty(row[i]))
					{
						lines.Add(ExportColumns[i] + ": " + row[i]);
					}
				}

				lines.Add(string.Empty);
			}

			WriteZip(fileName, name + ".pdf", BuildTextPdf(lines));
		}

		private static string EscapeCsv(string value)
		{
			value = value ?? string.Empty;
			if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
			{
				return value;
			}

			return "\"" + value.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>A PDF of plain text lines (Helvetica 10 pt, 60 lines an A4 page).</summary>
		private static byte[] BuildTextPdf(IList<string> lines)
		{
			const int linesPerPage = 60;
			var latin1 = Encoding.GetEncoding("ISO-8859-1");
			var pages = new List<IList<string>>();
			for (var i = 0; i < Math.Max(lines.Count, 1); i += linesPerPage)
			{
				pages.Add(lines.Skip(i).Take(linesPerPage).ToList());
			}

			// Objects: 1 catalog, 2 page tree, 3 font, then a page and its content per page.
			var objects = new List<byte[]>();
			objects.Add(latin1.GetBytes("<< /Type /Catalog /Pages 2 0 R >>"));
			var kids = string.Join(" ", pages.Select((p, i) => (4 + i * 2) + " 0 R"));
			objects.Add(latin1.GetBytes("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>"));
			objects.Add(latin1.GetBytes("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"));

			for (var i = 0; i < pages.Count; i++)
			{
				var content = new StringBuilder("BT /F1 10 Tf 12 TL 50 800 Td\n");
				foreach (var line in pages[i])
				{
					content.Append('(').Append(EscapePdf(line)).Append(") Tj T*\n");
				}

				content.Append("ET");
				var stream = latin1.GetBytes(content.ToString());
				objects.Add(latin1.GetBytes("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + i * 2) + " 0 R >>"));
				objects.Add(latin1.GetBytes("<< /Length " + stream.Length + " >>\nstream\n").Concat(stream).Concat(latin1.GetBytes("\nendstream")).ToArray());
			}

			using (var output = new MemoryStream())
			{
				var header = latin1.GetBytes("%PDF-1.4\n");
				output.Write(header, 0, header.Length);
				var offsets = new List<long>();
				for (var i = 0; i < objects.Count; i++)
				{
					offsets.Add(output.Position);
					var start = latin1.GetBytes((i + 1) + " 0 obj\n");
					var end = latin1.GetBytes("\nendobj\n");
					output.Write(start, 0, start.Length);
					output.Write(objects[i], 0, objects[i].Length);
					output.Write(end, 0, end.Length);
				}

				var xrefPosition = output.Position;
				var xref = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
				foreach (var offset in offsets)
				{
					xref.Append(offset.ToString("0000000000")).Append(" 00000 n \n");
				}

				xref.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xrefPosition + "\n%%EOF\n");
				var tail = latin1.GetBytes(xref.ToString());
				output.Write(tail, 0, tail.Length);
				return output.ToArray();
			}
		}

		private static string EscapePdf(string text)
		{
			return (text ?? string.Empty).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\r", " ").Replace("\n", " ");
		}

		/// <summary>Writes a zip archive of one deflated file.</summary>
		private static void WriteZip(string zipFileName, string entryName, byte[] data)
		{
			byte[] compressed;
			using (var buffer = new MemoryStream())
			{
				using (var deflate = new DeflateStream(buffer, CompressionMode.Compress, true))
				{
					deflate.Write(data, 0, data.Length);
				}

				compressed = buffer.ToArray();
			}

			var name = Encoding.UTF8.GetBytes(entryName);
			var crc = Crc32(data);
			var now = DateTime.Now;
			var dosTime = (ushort)((now.Hour << 11) | (now.Minute << 5) | (now.Second / 2));
			var dosDate = (ushort)(((now.Year - 1980) << 9) | (now.Month << 5) | now.Day);

			using (var file = File.Create(zipFileName))
			using (var writer = new BinaryWriter(file))
			{
				// Local file header (UTF-8 names: flag bit 11; method 8: deflate).
				writer.Write(0x04034b50u);
				writer.Write((ushort)20);
				writer.Write((ushort)0x0800);
				writer.Write((ushort)8);
				writer.Write(dosTime);
				writer.Write(dosDate);
				writer.Write(crc);
				writer.Write((uint)compressed.Length);
				writer.Write((uint)data.Length);
				writer.Write((ushort)name.Length);
				writer.Write((ushort)0);
				writer.Write(name);
				writer.Write(compressed);

				var centralStart = (uint)file.Position;
				writer.Write(0x02014b50u);
				writer.Write((ushort)20);
				writer.Write((ushort)20);
				writer.Write((ushort)0x0800);
				writer.Write((ushort)8);
				writer.Write(dosTime);
				writer.Write(dosDate);
				writer.Write(crc);
				writer.Write((uint)compressed.Length);
				writer.Write((uint)data.Length);
				writer.Write((ushort)name.Length);
				writer.Write((ushort)0);
				writer.Write((ushort)0);
				writer.Write((ushort)0);
				writer.Write((ushort)0);
				writer.Write(0u);
				writer.Write(0u);
				writer.Write(name);
				var centralSize = (uint)file.Position - centralStart;

				writer.Write(0x06054b50u);
				writer.Write((ushort)0);
				writer.Write((ushort)0);
				writer.Write((ushort)1);
				writer.Write((ushort)1);
				writer.Write(centralSize);
				writer.Write(centralStart);
				writer.Write((ushort)0);
			}
		}

		private static uint Crc32(byte[] data)
		{
			var crc = 0xFFFFFFFFu;
			foreach (var b in data)
			{
				crc ^= b;
				for (var k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}

			return ~crc;
		}

		#endregion
	}
}
