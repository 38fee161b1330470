namespace Daldevel.RemoteDesktopManager.Business
{
	using System;

	public partial class Connection
	{
		public AwsConnection Aws { get; set; } = new AwsConnection();

		public string CreationSource { get; set; } = string.Empty;

		public DropBoxConnection DropBox { get; set; } = new DropBoxConnection();

		public IntelAMTConnection Intel { get; set; } = new IntelAMTConnection();

		public ScpConnection Scp { get; set; } = new ScpConnection();
	}

	[Serializable]
	public partial class AwsConnection
	{
		public string AccessKeyId { get; set; } = string.Empty;

		public AmazonRegionEndpoint DefaultRegionEndpoint { get; set; }

		public string SecretAccessKey { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class DropBoxConnection
	{
		public string DefaultDirectory { get; set; } = string.Empty;

		public string LocalPath { get; set; } = string.Empty;

		public string UserToken { get; set; } = string.Empty;
	}

	public partial class FtpConnection
	{
		public bool AlwaysAskForPassword { get; set; }

		public bool ClearCommandChannel { get; set; }

		public bool CommandReplyLogEnabled { get; set; }

		public string FtpSshHost { get; set; } = string.Empty;

		public string FtpSshPassword { get; set; } = string.Empty;

		public int FtpSshPort { get; set; } = 22;

		public string FtpSshUserName { get; set; } = string.Empty;

		public string LocalPath { get; set; } = string.Empty;

		public string LogPath { get; set; } = string.Empty;

		public bool LogToFile { get; set; }

		public int Port { get; set; } = 21;

		public string PrivateKeyPassPhrase { get; set; } = string.Empty;

		public bool PrivateKeyPromptForPassPhrase { get; set; }

		public string ProxyPassword { get; set; } = string.Empty;

		public int ProxyPort { get; set; }

		public FtpProxyType ProxyType { get; set; }

		public string ProxyUrl { get; set; } = string.Empty;

		public string ProxyUserName { get; set; } = string.Empty;

		public bool SecureTransfers { get; set; }

		public FtpSecurityType SecurityType { get; set; }

		public string ServerCommand { get; set; } = string.Empty;

		public bool SSL { get; set; }

		public bool TLS { get; set; }

		public bool UseFtpOverSsh { get; set; }

		public bool UseProxy { get; set; }

		public int VerboseLevel { get; set; }
	}

	[Serializable]
	public partial class IntelAMTConnection
	{
		public string Password { get; set; } = string.Empty;

		public string Username { get; set; } = string.Empty;
	}

	public partial class InventoryReportConnection
	{
		public string Domain { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public bool PromptForOptions { get; set; }

		public bool ShowPrinters { get; set; }

		public bool ShowShares { get; set; }

		public bool ShowStartUp { get; set; }

		public string UserName { get; set; } = string.Empty;
	}

	public partial class PuttyConnection
	{
		public bool FullScreen { get; set; }
	}

	public partial class RDPConnection
	{
		public int AutoReconnectionAttempts { get; set; } = 5;

		public DefaultBoolean RDPLogOffWhenDisconnecting { get; set; }
	}

	[Serializable]
	public partial class ScpConnection
	{
		public bool AlwaysAskForPassword { get; set; }

		public string Host { get; set; } = string.Empty;

		public string LocalPath { get; set; } = string.Empty;

		public string LogPath { get; set; } = string.Empty;

		public bool LogToFile { get; set; }

		public string Password { get; set; } = string.Empty;

		public int Port { get; set; } = 22;

		public string PrivateKeyData { get; set; } = string.Empty;

		public string PrivateKeyFileName { get; set; } = string.Empty;

		public string PrivateKeyPassPhrase { get; set; } = string.Empty;

		public bool PrivateKeyPromptForPassPhrase { get; set; }

		public PrivateKeyType PrivateKeyType { get; set; }

		public string ProxyHost { get; set; } = string.Empty;

		public string ProxyPassword { get; set; } = string.Empty;

		public int ProxyPort { get; set; }

		public ProxyTunnelType ProxyType { get; set; }

		public string ProxyUserName { get; set; } = string.Empty;

		public bool ShowLogs { get; set; }

		public bool UseProxy { get; set; }

		public string UserName { get; set; } = string.Empty;

		public int VerboseLevel { get; set; }

		public DataPrivateKey ToPrivateKey()
		{
			return new DataPrivateKey
			{
				PrivateKeyData = this.PrivateKeyData,
				PrivateKeyFileName = this.PrivateKeyFileName,
				PrivateKeyPassPhrase = this.PrivateKeyPassPhrase,
				PrivateKeyPromptForPassPhrase = this.PrivateKeyPromptForPassPhrase,
				PrivateKeyType = this.PrivateKeyType,
			};
		}
	}

	public partial class SkyDriveConnection
	{
		public string DefaultDirectory { get; set; } = string.Empty;
	}

	public partial class TerminalConnection
	{
		public int AfterConnectMacroDelay { get; set; }

		public bool AfterConnectMacroEnterAfterCommand { get; set; }

		public string[] AfterConnectMacros { get; set; } = new string[0];

		public bool CloseOnDisconnect { get; set; }
	}
}
