namespace Daldevel.RemoteDesktopManager.Business
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Xml.Serialization;
	using Core.Graphics;

	public partial class Connection : IDisposable
	{
		public static class PredefinedConnectionType
		{
			public const ConnectionType Root = ConnectionType.Root;
		}

		// Values of MetaInformation.SSHShellVersionSelected: how the SSH shell is opened.
		public static class GlobalType
		{
			public const int InheritFromParent = 0;
			public const int Force = 1;
			public const int ForceBypass = 2;
		}

		// Names of the values a protocol handler link carries (rdmhandler://open?DataSourceID=...&ConnectionID=...&Host=...).
		public sealed class LinkValue
		{
			public LinkValue(string name) { this.Name = name; }

			public string Name { get; }
		}

		public static readonly LinkValue PropertyConnectionID = new LinkValue("ConnectionID");
		public static readonly LinkValue PropertyDataSource = new LinkValue("DataSourceID");
		public static readonly LinkValue PropertyDepartment = new LinkValue("Department");
		public static readonly LinkValue PropertyDomain = new LinkValue("Domain");
		public static readonly LinkValue PropertyHost = new LinkValue("Host");
		public static readonly LinkValue PropertyPassword = new LinkValue("Password");
		public static readonly LinkValue PropertyPort = new LinkValue("Port");
		public static readonly LinkValue PropertyTabPageText = new LinkValue("TabPage");
		public static readonly LinkValue PropertyTabTitle = new LinkValue("TabTitle");
		public static readonly LinkValue PropertyTemplateID = new LinkValue("TemplateID");
		public static readonly LinkValue PropertyUserName = new LinkValue("UserName");

		public Connection()
		{
			this.ID = System.Guid.NewGuid();
		}

		// Whether the group is shown expanded in the navigation tree.
		[XmlIgnore]
		public bool Expanded { get; set; }

		// The small image of the entry's type.
		[XmlIgnore]
		public IImage SmallImage
		{
			get
			{
				var descriptor = Kernel.ConnectionTypeService?.Find(this.ConnectionType, this.ConnectionSubType);
				return descriptor?.GetSmallImage(this.ConnectionSubType);
			}
		}

		public string TabPage { get; set; } = string.Empty;

		public VirtualConnectionType VirtualConnectionType { get; set; }

		public string TemplateID { get; set; } = string.Empty;

		// Stored twice by older files under other names: the same settings objects.
		[XmlIgnore]
		public FtpConnection Ftp
		{
			get { return this.FTP; }
			set { this.FTP = value; }
		}

		[XmlIgnore]
		public TerminalConnection TerminalMac
		{
			get { return this.Terminal; }
			set { this.Terminal = value; }
		}

		// "host:port" as typed (quick connect): the host and port of the entry's type, which its connector reads.
		[XmlIgnore]
		public string HostWithPort
		{
			get
			{
				switch (this.ConnectionType)
				{
					case ConnectionType.SSHShell:
					case ConnectionType.SSHTunnel:
					case ConnectionType.SSHPortForward:
					case ConnectionType.Telnet:
					case ConnectionType.TelnetConfigured:
					case ConnectionType.Terminal:
						return BusinessHelper.AddPortToHost(this.Terminal.Host, this.Terminal.HostPort);
					case ConnectionType.VNC:
					case ConnectionType.AppleRemoteDesktop:
						return BusinessHelper.AddPortToHost(this.VNC.Host, this.VNC.Port);
					case ConnectionType.FTP:
						return BusinessHelper.AddPortToHost(this.FTP.Host, this.FTP.Port);
					case ConnectionType.WebBrowser:
					case ConnectionType.Web:
						return this.WebBrowserUrl;
					default:
						return BusinessHelper.AddPortToHost(this.Host, this.HostPort);
				}
			}
			set
			{
				string host = BusinessHelper.TrimPort(value);
				int port = BusinessHelper.ExtractPort(value, 0);
				switch (this.ConnectionType)
				{
					case ConnectionType.SSHShell:
					case ConnectionType.SSHTunnel:
					case ConnectionType.SSHPortForward:
					case ConnectionType.Telnet:
					case ConnectionType.TelnetConfigured:
					case ConnectionType.Terminal:
						this.Terminal.Host = host;
						this.Terminal.HostPort = port > 0 ? port : this.Terminal.HostPort;
						break;
					case ConnectionType.VNC:
					case ConnectionType.AppleRemoteDesktop:
						this.VNC.Host = host;
						this.VNC.Port = port > 0 ? port : this.VNC.Port;
						break;
					case ConnectionType.FTP:
						this.FTP.Host = host;
						this.FTP.Port = port > 0 ? port : this.FTP.Port;
						break;
					case ConnectionType.WebBrowser:
					case ConnectionType.Web:
						this.WebBrowserUrl = value;
						break;
					default:
						this.Host = host;
						this.HostPort = port > 0 ? port : this.HostPort;
						break;
				}
			}
		}

		// The settings of the entry's type that keep its host, user name and password; null when the entry keeps them.
		private object OwnSettings
		{
			get
			{
				switch (this.ConnectionType)
				{
					case ConnectionType.SSHShell:
					case ConnectionType.SSHTunnel:
					case ConnectionType.SSHPortForward:
					case ConnectionType.Telnet:
					case ConnectionType.TelnetConfigured:
					case ConnectionType.Terminal:
						return this.Terminal;
					case ConnectionType.VNC:
					case ConnectionType.AppleRemoteDesktop:
						return this.VNC;
					case ConnectionType.FTP:
						return this.FTP;
					default:
						return null;
				}
			}
		}

		public void Initialize()
		{
			if (this.ID == System.Guid.Empty)
				this.ID = System.Guid.NewGuid();
			if (this.CreationDateTime == null)
				this.CreationDateTime = DateTime.Now;
		}

		public Connection Clone()
		{
			return this.CloneCore(false, true);
		}

		// The copy an editor or an open works on: the same ID when cloneId is set (a new one for a duplicate), its
		// sub-entries too when withChildren is set.
		public Connection Clone(bool cloneId, bool withChildren)
		{
			return this.CloneCore(!cloneId, withChildren);
		}

		// A deep copy through the XML form (the same form the data sources store); children are copied too when asked.
		private Connection CloneCore(bool newID, bool withChildren)
		{
			var serializer = new XmlSerializer(typeof(Connection));
			Connection copy;
			using (var stream = new MemoryStream())
			{
				serializer.Serialize(stream, this);
				stream.Position = 0;
				copy = (Connection)serializer.Deserialize(stream);
			}

			copy.Parent = this.Parent;
			copy.Children = withChildren && this.Children != null
				? this.Children.Select(x => { var c = x.CloneCore(newID, true); c.Parent = copy; return c; }).ToArray()
				: null;
			if (newID)
				copy.ID = System.Guid.NewGuid();
			return copy;
		}

		// A copy with a new identity, placed in the given group (or the same group when null).
		public Connection Copy(string group = null)
		{
			var copy = this.CloneCore(true, true);
			if (group != null)
				copy.Group = group;
			return copy;
		}

		public void AddChild(Connection child)
		{
			if (child == null)
				return;
			var list = (this.Children ?? new Connection[0]).ToList();
			list.Add(child);
			child.Parent = this;
			this.Children = list.ToArray();
		}

		public void RemoveChild(Connection child)
		{
			if (this.Children == null || child == null)
				return;
			this.Children = this.Children.Where(x => x != child && x.ID != child.ID).ToArray();
			if (child.Parent == this)
				child.Parent = null;
		}

		public bool ReplaceGroup(string oldValue, string newValue)
		{
			if (string.IsNullOrEmpty(this.Group) || string.IsNullOrEmpty(oldValue))
				return false;
			if (string.Equals(this.Group, oldValue, StringComparison.OrdinalIgnoreCase))
			{
				this.Group = newValue;
				return true;
			}

			string prefix = oldValue.TrimEnd('\\') + "\\";
			if (this.Group.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			{
				this.Group = newValue.TrimEnd('\\') + "\\" + this.Group.Substring(prefix.Length);
				return true;
			}

			return false;
		}

		public bool IsOfServerRole(ServerFeatureRole role)
		{
			return this.MetaInformation != null && (this.MetaInformation.ServerRoles & role) == role;
		}

		public bool IsRootConnection()
		{
			return this.ConnectionType == ConnectionType.Root;
		}

		public void RemoveFromRootGroup()
		{
			if (this.Parent != null && this.Parent.IsRootConnection())
				this.Parent = null;
		}

		public void ClearCredential()
		{
			this.ClearPassword();
			this.HostUserName = string.Empty;
			this.HostDomain = string.Empty;
			this.Credentials = new CredentialsConnection();
		}

		public void ClearPassword()
		{
			this.HostPassword = string.Empty;
			this.ClearTextPassword = string.Empty;
		}

		public void ClearPasswordHistory()
		{
			if (this.MetaInformation != null)
				this.MetaInformation.PasswordHistory = new PasswordHistory[0];
		}

		public void SetUserName(string userName)
		{
			this.HostUserName = userName ?? string.Empty;
		}

		public string SetDomain(string domain)
		{
			this.HostDomain = domain ?? string.Empty;
			return this.HostDomain;
		}

		public void SetPassword(string password)
		{
			this.HostPassword = password ?? string.Empty;
		}

		public Connection[] ToSingleArray()
		{
			return new[] { this };
		}

		public void Dispose()
		{
			this.Children = null;
			this.Parent = null;
		}
	}

	public static class ConnectionExtensions
	{
		public static bool IsNull(this Connection connection)
		{
			return connection == null;
		}
	}
}
