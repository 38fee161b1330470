using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Importers
{
	public static class VisionAppImporter
	{
		/// <summary>The entries of the file; none when it cannot be read.</summary>
		public static Connection[] Import(string fileName)
		{
			try
			{
				return string.Equals(Path.GetExtension(fileName), ".csv", StringComparison.OrdinalIgnoreCase)
					? ImportCsv(File.ReadAllLines(fileName))
					: ImportXml(XDocument.Load(fileName));
			}
			catch (Exception e)
			{
				LogManager.LogError(e);
				return new Connection[0];
			}
		}

		private static Connection[] ImportXml(XDocument document)
		{
			return document.Descendants()
				.Where(e => e.Name.LocalName == "Connection")
				.Select(e => Create(
					Value(e, "Name"),
					Value(e, "ServerName") ?? Value(e, "Server") ?? Value(e, "Host"),
					Value(e, "Port"),
					string.Join("\\", e.Ancestors().Where(a => a.Name.LocalName == "Folder").Select(a => Value(a, "Name")).Where(n => !string.IsNullOrEmpty(n)).Reverse()),
					Value(e, "Description") ?? Value(e, "Comment"),
					Value(e, "UserName") ?? Value(e, "Username"),
					Value(e, "Domain")))
				.Where(c => c != null)
				.ToArray();
		}

		private static Connection[] ImportCsv(string[] lines)
		{
			var nonEmpty = lines.Where(l => !string.IsNullOrWhiteSpace(l)).ToList();
			var separator = nonEmpty.Count > 0 && nonEmpty[0].Count(c => c == ';') > nonEmpty[0].Count(c => c == ',') ? ';' : ',';
			var rows = nonEmpty.Select(l => SplitCsv(l, separator)).ToList();
			if (rows.Count < 2)
			{
				return new Connection[0];
			}

			var header = rows[0].Select(h => h.Trim()).ToList();
			Func<string[], string[], string> column = (row, names) =>
			{
				var index = header.FindIndex(h => names.Any(n => string.Equals(h, n, StringComparison.OrdinalIgnoreCase)));
				return index >= 0 && index < row.Length ? row[index].Trim() : null;
			};

			return rows.Skip(1)
				.Select(r => Create(
					column(r, new[] { "Name", "ConnectionName" }),
					column(r, new[] { "Server", "ServerName", "Host" }),
					column(r, new[] { "Port" }),
					column(r, new[] { "Folder", "Group" }),
					column(r, new[] { "Description", "Comment" }),
					column(r, new[] { "UserName", "User" }),
					column(r, new[] { "Domain" })))
				.Where(c => c != null)
				.ToArray();
		}

		private static Connection Create(string name, string host, string port, string folder, string description, string userName, string domain)
		{
			if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(host))
			{
				return null;
			}

			var connection = new Connection
			{
				ID = Guid.NewGuid(),
				ConnectionType = ConnectionType.RDPConfigured,
				Name = string.IsNullOrEmpty(name) ? host : name,
				Host = host ?? string.Empty,
				Group = GroupConnectionTypeManager.SanitizeGroup(folder),
				Description = description ?? string.Empty,
			};

			int portNumber;
			if (int.TryParse(port, out portNumber) && portNumber > 0)
			{
				connection.HostPort = portNumber;
			}

			connection.SetUserName(userName);
			connection.SetDomain(domain);
			return connection;
		}

		/// <summary>The attribute, else the child element, of that name.</summary>
		private static string Value(XElement element, string name)
		{
			var attribute = element.Attributes().FirstOrDefault(a => a.Name.LocalName == name);
			if (attribute != null)
			{
				return attribute.Value;
			}

			var child = element.Elements().FirstOrDefault(c => c.Name.LocalName == name);
			return child?.Value;
		}

		/// <summary>The fields of a CSV line (commas or semicolons, double quotes around fields that hold them).</summary>
		private static string[] SplitCsv(string line, char separator)
		{
			var fields = new List<string>();
			var current = new System.Text.StringBuilder();
			var quoted = false;

			for (var i = 0; i < line.Length; i++)
			{
				var c = line[i];
				if (c == '"')
				{
					if (quoted && i + 1 < line.Length && line[i + 1] == '"')
					{
						current.Append('"');
						i++;
					}
					else
					{
						quoted = !quoted;
					}
				}
				else if (c == separator && !quoted)
				{
					fields.Add(current.ToString());
					current.Clear();
				}
				else
				{
					current.Append(c);
				}
			}

			fields.Add(current.ToString());
			return fields.ToArray();
		}
	}
}
