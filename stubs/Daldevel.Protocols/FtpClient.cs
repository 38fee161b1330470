// Stands in for Daldevel.Protocols' FtpClient: FTP and FTPS (explicit TLS), handing on to FluentFTP.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading;
using Fluent = FluentFTP;

namespace Daldevel.Protocols
{
	public class FtpClient : FileTransferClient
	{
		public enum SecurityType
		{
			None = 0,
			// TLS when the server offers it, plain FTP otherwise.
			ExplicitWithFallback = 1,
			Explicit = 2,
			Implicit = 3,
		}

		private Fluent.FtpClient m_client;

		public bool IsPassive { get; set; } = true;
		public SecurityType Security { get; set; }
		public bool IsTlsEnabled { get; set; } = true;
		public bool IsSslEnabled { get; set; }
		// Clear the command channel after login (CCC); FluentFTP keeps it encrypted, so this is only logged.
		public bool IsControlChannelClear { get; set; }
		public bool IsDataChannelSecure { get; set; } = true;

		// For FTP through an SSH server (ProxyType.SSH): the key of the SSH account.
		public string SshKeyPath { get; set; }
		public string SshKeyData { get; set; }
		public SecretString SshKeyPassword { get; set; }

		protected override string ProtocolName
		{
			get { return Security == SecurityType.None ? "ftp" : "ftps"; }
		}

		protected override int DefaultPort
		{
			get { return Security == SecurityType.Implicit ? 990 : 21; }
		}

		protected override void Open()
		{
			if (ProxyType == ProxyType.SSH)
				throw new NotSupportedException("FTP through an SSH server is not supported; use SFTP.");

			var config = new Fluent.FtpConfig
			{
				DataConnectionType = IsPassive ? Fluent.FtpDataConnectionType.AutoPassive : Fluent.FtpDataConnectionType.AutoActive,
				EncryptionMode = ToEncryptionMode(Security),
				DataConnectionEncryption = IsDataChannelSecure,
			};
			var protocols = SslProtocols.None;
			if (IsTlsEnabled)
				protocols |= SslProtocols.Tls12 | (SslProtocols)12288; // Tls13
			if (IsSslEnabled)
				protocols |= SslProtocols.Tls | SslProtocols.Tls11;
			if (protocols != SslProtocols.None)
				config.SslProtocols = protocols;
			if (IsControlChannelClear && Security != SecurityType.None)
				WriteLog(LogType.Warning, LogLevel.Normal, "The command channel stays encrypted.");

			var credentials = new NetworkCredential(string.IsNullOrEmpty(User) ? "anonymous" : User, Password.ToPlain());
			m_client = CreateClient(credentials, config);
			m_client.ValidateCertificate += OnValidateCertificate;
			m_client.LegacyLogger = OnFluentLog;
			m_client.Connect();
		}

		private Fluent.FtpClient CreateClient(NetworkCredential credentials, Fluent.FtpConfig config)
		{
			if (ProxyType == ProxyType.None || string.IsNullOrEmpty(ProxyHost))
				return new Fluent.FtpClient(Host, credentials, Port, config);

			var profile = new Fluent.FtpProxyProfile
			{
				ProxyHost = ProxyHost,
				ProxyPort = ProxyPort,
				ProxyCredentials = string.IsNullOrEmpty(ProxyUser) ? null : new NetworkCredential(ProxyUser, ProxyPassword.ToPlain()),
				FtpHost = Host,
				FtpPort = Port,
				FtpCredentials = credentials,
			};
			Fluent.FtpClient client;
			switch (ProxyType)
			{
				case ProxyType.Socks4:
					client = new Fluent.Proxy.SyncProxy.FtpClientSocks4Proxy(profile);
					break;
				case ProxyType.Socks4a:
					client = new Fluent.Proxy.SyncProxy.FtpClientSocks4aProxy(profile);
					break;
				case ProxyType.Socks5:
					client = new Fluent.Proxy.SyncProxy.FtpClientSocks5Proxy(profile);
					break;
				default:
					client = new Fluent.Proxy.SyncProxy.FtpClientHttp11Proxy(profile);
					break;
			}
			client.Config = config;
			return client;
		}

		private static Fluent.FtpEncryptionMode ToEncryptionMode(SecurityType security)
		{
			switch (security)
			{
				case SecurityType.ExplicitWithFallback: return Fluent.FtpEncryptionMode.Auto;
				case SecurityType.Explicit: return Fluent.FtpEncryptionMode.Explicit;
				case SecurityType.Implicit: return Fluent.FtpEncryptionMode.Implicit;
				default: return Fluent.FtpEncryptionMode.None;
			}
		}

		private void OnValidateCertificate(Fluent.Client.BaseClient.BaseFtpClient control, Fluent.FtpSslValidationEventArgs e)
		{
			if (e.PolicyErrors == System.Net.Security.SslPolicyErrors.None)
			{
				e.Accept = true;
				return;
			}
			var code = (e.PolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch) != 0
				? SslCertificateVerifyCode.NameMismatch
				: SslCertificateVerifyCode.Untrusted;
			e.Accept = AskCertificate(code, e.Certificate) != SslCertificateVerifyResponse.Disable;
		}

		private void OnFluentLog(Fluent.FtpTraceLevel level, string message)
		{
			switch (level)
			{
				case Fluent.FtpTraceLevel.Error:
					WriteLog(LogType.Error, LogLevel.Error, message);
					break;
				case Fluent.FtpTraceLevel.Verbose:
					WriteLog(LogType.Verbose, LogLevel.Verbose, message);
					break;
				default:
					WriteLog(LogType.Info, LogLevel.Verbose, message);
					break;
			}
		}

		protected override void Close()
		{
			var client = m_client;
			m_client = null;
			if (client != null)
			{
				if (client.IsConnected)
					client.Disconnect();
				client.Dispose();
			}
		}

		protected override FileTransferItem[] ListFolder(string remoteFolder, out string fullFolder)
		{
			// The server resolves the folder (a "..", a relative path or the empty one for the current folder); the session's
			// current folder is left as it was.
			fullFolder = m_client.GetWorkingDirectory();
			if (!string.IsNullOrEmpty(remoteFolder))
			{
				var previous = fullFolder;
				m_client.SetWorkingDirectory(remoteFolder);
				fullFolder = m_client.GetWorkingDirectory();
				m_client.SetWorkingDirectory(previous);
			}
			var folder = fullFolder;
			var items = m_client.GetListing(folder)
				.Where(f => f.Name != "." && f.Name != "..")
				.Select(f => new FileTransferItem { Name = f.Name, FullPath = f.FullName, IsDirectory = f.Type == Fluent.FtpObjectType.Directory, Size = f.Size, Modified = f.Modified });
			// As the SFTP listing does, a ".." item leads to the parent folder.
			if (folder != "/")
				items = items.Concat(new[] { new FileTransferItem { Name = "..", FullPath = ParentFolder(folder), IsDirectory = true } });
			return items.OrderBy(f => f.Name != "..").ThenBy(f => !f.IsDirectory).ThenBy(f => f.Name, StringComparer.Ordinal).ToArray();
		}

		private static string ParentFolder(string folder)
		{
			var trimmed = folder.TrimEnd('/');
			var slash = trimmed.LastIndexOf('/');
			return slash <= 0 ? "/" : trimmed.Substring(0, slash);
		}

		protected override bool RemoteFileExists(string remotePath)
		{
			return m_client.FileExists(remotePath);
		}

		protected override void DownloadFile(string remotePath, string localPath, TransferMode mode, Action<ulong, ulong> progress, CancellationToken cancel)
		{
			m_client.Config.DownloadDataType = mode == TransferMode.Ascii ? Fluent.FtpDataType.ASCII : Fluent.FtpDataType.Binary;
			long size = m_client.GetFileSize(remotePath);
			var status = m_client.DownloadFile(localPath, remotePath, Fluent.FtpLocalExists.Overwrite, Fluent.FtpVerify.None, p =>
			{
				cancel.ThrowIfCancellationRequested();
				progress((ulong)Math.Max(0, p.TransferredBytes), (ulong)Math.Max(0, size));
			});
			cancel.ThrowIfCancellationRequested();
			if (status != Fluent.FtpStatus.Success)
				throw new IOException("The download of " + remotePath + " failed.");
		}

		protected override void UploadFile(string localPath, string remotePath, TransferMode mode, Action<ulong, ulong> progress, CancellationToken cancel)
		{
			m_client.Config.UploadDataType = mode == TransferMode.Ascii ? Fluent.FtpDataType.ASCII : Fluent.FtpDataType.Binary;
			var size = (ulong)new FileInfo(localPath).Length;
			var status = m_client.UploadFile(localPath, remotePath, Fluent.FtpRemoteExists.Overwrite, false, Fluent.FtpVerify.None, p =>
			{
				cancel.ThrowIfCancellationRequested();
				progress((ulong)Math.Max(0, p.TransferredBytes), size);
			});
			cancel.ThrowIfCancellationRequested();
			if (status != Fluent.FtpStatus.Success)
				throw new IOException("The upload of " + localPath + " failed.");
		}

		protected override CompletionCode ToCompletionCode(Exception ex)
		{
			if (ex is Fluent.Exceptions.FtpAuthenticationException)
				return CompletionCode.AuthenticationFailed;
			if (ex is Fluent.Exceptions.FtpProxyException)
				return CompletionCode.ProxyFailed;
			if (ex is AuthenticationException)
				return CompletionCode.CertificateRejected;
			if (ex is NotSupportedException)
				return CompletionCode.NotSupported;
			if (ex is TimeoutException)
				return CompletionCode.Timeout;
			var command = ex as Fluent.Exceptions.FtpCommandException;
			if (command != null && command.CompletionCode == "550")
				return CompletionCode.FileNotFound;
			var socket = ex as SocketException ?? ex.InnerException as SocketException;
			if (socket != null)
				return socket.SocketErrorCode == SocketError.HostNotFound ? CompletionCode.HostNotFound : CompletionCode.ConnectionFailed;
			if (ex is IOException)
				return CompletionCode.ConnectionLost;
			return CompletionCode.Failed;
		}
	}
}
