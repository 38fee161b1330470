using System;
using System.Linq;
using System.Xml.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Importers
{
	public static class RDCMImporter
	{
		public const string FileExtension = ".rdg";

		/// <summary>The entries of the file; none when it cannot be read.</summary>
		public static Connection[] Import(string fileName)
		{
			try
			{
				return Import(XDocument.Load(fileName));
			}
			catch (Exception e)
			{
				LogManager.LogError(e);
				return new Connection[0];
			}
		}

		public static Connection[] Import(XDocument document)
		{
			return document.Descendants()
				.Where(e => e.Name.LocalName == "server")
				.Select(CreateConnection)
				.Where(c => c != null)
				.ToArray();
		}

		private static Connection CreateConnection(XElement server)
		{
			var host = Property(server, "name");
			if (string.IsNullOrEmpty(host))
			{
				return null;
			}

			var displayName = Property(server, "displayName");
			var folders = server.Ancestors()
				.Where(a => a.Name.LocalName == "group")
				.Select(a => Property(a, "name"))
				.Where(n => !string.IsNullOrEmpty(n))
				.Reverse();

			var connection = new Connection
			{
				ID = Guid.NewGuid(),
				ConnectionType = ConnectionType.RDPConfigured,
				Name = string.IsNullOrEmpty(displayName) ? host : displayName,
				Host = host,
				Group = GroupConnectionTypeManager.SanitizeGroup(string.Join("\\", folders)),
				Description = Property(server, "comment") ?? string.Empty,
			};

			var settings = server.Elements().FirstOrDefault(e => e.Name.LocalName == "connectionSettings");
			int port;
			if (settings != null && int.TryParse(Child(settings, "port"), out port) && port > 0)
			{
				connection.HostPort = port;
			}

			var credentials = server.Elements().FirstOrDefault(e => e.Name.LocalName == "logonCredentials");
			if (credentials != null)
			{
				connection.SetUserName(Child(credentials, "userName"));
				connection.SetDomain(Child(credentials, "domain"));
			}

			return connection;
		}

		/// <summary>A value of the element's properties block (newer files), else of the element itself (older files).</summary>
		private static string Property(XElement element, string name)
		{
			var properties = element.Elements().FirstOrDefault(e => e.Name.LocalName == "properties");
			return (properties != null ? Child(properties, name) : null) ?? Child(element, name);
		}

		private static string Child(XElement element, string name)
		{
			var child = element.Elements().FirstOrDefault(e => e.Name.LocalName == name);
			return child != null ? child.Value.Trim() : null;
		}
	}
}
