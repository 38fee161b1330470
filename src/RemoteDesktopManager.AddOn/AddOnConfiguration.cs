namespace RemoteDesktopManager.AddOn
{
	using System;
	using System.IO;
	using System.Text;
	using System.Xml;
	using System.Xml.Serialization;

	[Serializable]
	public abstract class AddOnConfiguration<T> where T : AddOnConfiguration<T>, new()
	{
		// An empty or unreadable text gives the default settings.
		public static T FromXml(string xml)
		{
			if (string.IsNullOrWhiteSpace(xml))
				return new T();

			try
			{
				using (var reader = new StringReader(xml))
				{
					return (T)new XmlSerializer(typeof(T)).Deserialize(reader) ?? new T();
				}
			}
			catch (InvalidOperationException)
			{
				return new T();
			}
		}

		public string ToXml()
		{
			var builder = new StringBuilder();
			using (var writer = XmlWriter.Create(builder, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				new XmlSerializer(typeof(T)).Serialize(writer, this);
			}

			return builder.ToString();
		}
	}

	[Serializable]
	public class NoMachineConfiguration : AddOnConfiguration<NoMachineConfiguration>
	{
		public enum StartingMethodType
		{
			LocalProfile,
			EmbeddedProfile,
		}

		public string Password { get; set; }

		public string Profile { get; set; }

		public byte[] ProfileData { get; set; }

		public StartingMethodType StartingMethod { get; set; }

		public string Username { get; set; }
	}

	[Serializable]
	public class SecureCRTConfiguration : AddOnConfiguration<SecureCRTConfiguration>
	{
		public bool NewTab { get; set; }

		public string OtherParameters { get; set; }

		public string Password { get; set; }

		public string SessionName { get; set; }

		public string SharedSessionsDirectory { get; set; }

		public string UserName { get; set; }
	}

	[Serializable]
	public class CiscoAnyConnectVPNConfiguration : AddOnConfiguration<CiscoAnyConnectVPNConfiguration>
	{
		public bool ConnectAnywayConfirmation { get; set; }

		public int ConnectAnywayWindowIndex { get; set; } = 1;

		public int ConnectionTimeout { get; set; } = 30;

		public int CredentialsWindowIndex { get; set; } = 1;

		public string Domain { get; set; }

		public string Group { get; set; }

		public string Host { get; set; }

		public int HostWindowIndex { get; set; } = 1;

		public string Password { get; set; }

		public string UserName { get; set; }
	}

	/// <summary>One "remote" line of an OpenVPN configuration with its own options.</summary>
	[Serializable]
	public class OpenVPNConnection
	{
		public OpenVPNConnection()
		{
		}

		public OpenVPNConnection(string host, int port)
		{
			this.Host = host;
			this.Port = port;
		}

		public bool AllowFloat { get; set; }

		public int ConnectRetry { get; set; }

		public int ConnectRetryMax { get; set; }

		public string Host { get; set; }

		public string HttpProxyHost { get; set; }

		public int HttpProxyHostPort { get; set; }

		public bool HttpProxyRetry { get; set; }

		public int HttpProxyTimeout { get; set; }

		public int LPort { get; set; }

		public bool NoBind { get; set; }

		public int Port { get; set; }

		public string Proto { get; set; }

		public string SocksProxyHost { get; set; }

		public int SocksProxyHostPort { get; set; }

		public bool SocksProxyRetry { get; set; }
	}

	/// <summary>An OpenVPN client configuration (.ovpn) as the OpenVPN add-on keeps it.</summary>
	[Serializable]
	public class OpenVPNConfiguration : AddOnConfiguration<OpenVPNConfiguration>
	{
		public System.Collections.Generic.List<string> AdditionalParameters { get; set; } = new System.Collections.Generic.List<string>();

		public bool AllowFloat { get; set; }

		public string AuthRetry { get; set; }

		public bool AuthUserPass { get; set; }

		public byte[] CAFileData { get; set; }

		public string CAFileName { get; set; }

		public byte[] CertFileData { get; set; }

		public string CertFileName { get; set; }

		public string Cipher { get; set; }

		public bool CompLZO { get; set; }

		public string ConfigFile { get; set; }

		public int ConnectRetry { get; set; }

		public int ConnectRetryMax { get; set; }

		public string Device { get; set; }

		public string DeviceNode { get; set; }

		public bool ExplicitExitNotify { get; set; }

		public System.Collections.Generic.List<OpenVPNConnection> HostConfigurations { get; set; } = new System.Collections.Generic.List<OpenVPNConnection>();

		public string HttpProxy { get; set; }

		public string HttpProxyPort { get; set; }

		public bool HttpProxyRetry { get; set; }

		public int HttpProxyTimeout { get; set; }

		public byte[] KeyFileData { get; set; }

		public string KeyFileName { get; set; }

		public int LocalPort { get; set; }

		public int Mute { get; set; }

		public bool MuteReplayWarnings { get; set; }

		public string Name { get; set; }

		public bool NoBind { get; set; }

		public bool NSCertType { get; set; }

		public bool PersistKey { get; set; }

		public bool PersistTun { get; set; }

		public byte[] PKCS12FileData { get; set; }

		public string PKCS12FileName { get; set; }

		public string Protocol { get; set; }

		public bool RemoteRandom { get; set; }

		public string ResolveRetry { get; set; }

		public string SocksProxy { get; set; }

		public string SocksProxyPort { get; set; }

		public bool SocksProxyRetry { get; set; }

		public string TLSKey { get; set; }

		public byte[] TLSKeyFile { get; set; }

		public int TLSType { get; set; }

		public bool UsePKCS12 { get; set; }

		public int Verb { get; set; }
	}

	/// <summary>The user name and password given to OpenVPN when it asks for them.</summary>
	public class OpenVPNCredentialsParameters
	{
		public string Password { get; set; }

		public string UserName { get; set; }
	}
}
