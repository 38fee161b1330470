// Stands in for Daldevel.Protocols' SSH file transfer clients: SftpClient and ScpClient, handing on to SSH.NET.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Renci.SshNet;

namespace Daldevel.Protocols
{
	public abstract class SshFileTransferClient : FileTransferClient
	{
		private SshLogin m_login;

		public string SshKeyPath { get; set; }
		public string SshKeyData { get; set; }
		public SecretString SshKeyPassword { get; set; }

		protected override int DefaultPort
		{
			get { return 22; }
		}

		private protected SshLogin CreateLogin()
		{
			m_login = new SshLogin
			{
				Host = Host,
				Port = Port,
				User = User,
				Password = Password.ToPlain(),
				KeyPath = SshKeyPath,
				KeyData = SshKeyData,
				KeyPassword = SshKeyPassword.ToPlain(),
				ProxyType = ProxyType,
				ProxyHost = ProxyHost,
				ProxyPort = ProxyPort,
				ProxyUser = ProxyUser,
				ProxyPassword = ProxyPassword.ToPlain(),
				CheckServer = AskServerKey,
				Log = (type, message) => WriteLog(type, type == LogType.Error ? LogLevel.Error : LogLevel.Verbose, message),
			};
			return m_login;
		}

		protected override CompletionCode ToCompletionCode(Exception ex)
		{
			return (m_login ?? new SshLogin()).ToCompletionCode(ex);
		}
	}

	public class SftpClient : SshFileTransferClient
	{
		private Renci.SshNet.SftpClient m_client;

		// A server command to start instead of the sftp subsystem; SSH.NET always asks for the subsystem, so it is only logged.
		public string ServerCommand { get; set; }

		protected override string ProtocolName
		{
			get { return "sftp"; }
		}

		protected override void Open()
		{
			var login = CreateLogin();
			m_client = new Renci.SshNet.SftpClient(login.CreateConnectionInfo());
			if (TransferBufferSize > 0)
				m_client.BufferSize = (uint)TransferBufferSize;
			login.Attach(m_client);
			if (!string.IsNullOrEmpty(ServerCommand))
				WriteLog(LogType.Warning, LogLevel.Normal, "The sftp subsystem is used instead of the server command " + ServerCommand);
			m_client.Connect();
		}

		protected override void Close()
		{
			var client = m_client;
			m_client = null;
			if (client != null)
			{
				client.Disconnect();
				client.Dispose();
			}
		}

		protected override bool RemoteFileExists(string remotePath)
		{
			return m_client.Exists(remotePath);
		}

		protected override FileTransferItem[] ListFolder(string remoteFolder, out string fullFolder)
		{
			// Get gives the canonical path (a "..", a relative path or the empty one for the current folder resolved).
			fullFolder = m_client.Get(string.IsNullOrEmpty(remoteFolder) ? m_client.WorkingDirectory : remoteFolder).FullName;
			return m_client.ListDirectory(fullFolder)
				.Where(f => f.Name != ".")
				.Select(f => new FileTransferItem { Name = f.Name, FullPath = f.FullName, IsDirectory = f.IsDirectory, Size = f.Length, Modified = f.LastWriteTime })
				.OrderBy(f => f.Name != "..").ThenBy(f => !f.IsDirectory).ThenBy(f => f.Name, StringComparer.Ordinal)
				.ToArray();
		}

		protected override void DownloadFile(string remotePath, string localPath, TransferMode mode, Action<ulong, ulong> progress, CancellationToken cancel)
		{
			var size = (ulong)Math.Max(0, m_client.GetAttributes(remotePath).Size);
			using (var file = File.Create(localPath))
			{
				m_client.DownloadFile(remotePath, file, done =>
				{
					cancel.ThrowIfCancellationRequested();
					progress(done, size);
				});
			}
			cancel.ThrowIfCancellationRequested();
		}

		protected override void UploadFile(string localPath, string remotePath, TransferMode mode, Action<ulong, ulong> progress, CancellationToken cancel)
		{
			var size = (ulong)new FileInfo(localPath).Length;
			using (var file = File.OpenRead(localPath))
			{
				m_client.UploadFile(file, remotePath, true, done =>
				{
					cancel.ThrowIfCancellationRequested();
					progress(done, size);
				});
			}
			cancel.ThrowIfCancellationRequested();
		}
	}

	public class ScpClient : SshFileTransferClient
	{
		private Renci.SshNet.ScpClient m_client;
		private Action<ulong, ulong> m_progress;
		private CancellationToken m_cancel;

		protected override string ProtocolName
		{
			get { return "scp"; }
		}

		protected override void Open()
		{
			var login = CreateLogin();
			m_client = new Renci.SshNet.ScpClient(login.CreateConnectionInfo());
			if (TransferBufferSize > 0)
				m_client.BufferSize = (uint)TransferBufferSize;
			m_client.Downloading += (sender, e) => OnProgress(e.Downloaded, e.Size);
			m_client.Uploading += (sender, e) => OnProgress(e.Uploaded, e.Size);
			login.Attach(m_client);
			m_client.Connect();
		}

		private void OnProgress(long done, long size)
		{
			m_cancel.ThrowIfCancellationRequested();
			m_progress?.Invoke((ulong)Math.Max(0, done), (ulong)Math.Max(0, size));
		}

		protected override void Close()
		{
			var client = m_client;
			m_client = null;
			if (client != null)
			{
				client.Disconnect();
				client.Dispose();
			}
		}

		protected override void DownloadFile(string remotePath, string localPath, TransferMode mode, Action<ulong, ulong> progress, CancellationToken cancel)
		{
			m_progress = progress;
			m_cancel = cancel;
			m_client.Download(remotePath, new FileInfo(localPath));
		}

		protected override void UploadFile(string localPath, string remotePath, TransferMode mode, Action<ulong, ulong> progress, CancellationToken cancel)
		{
			m_progress = progress;
			m_cancel = cancel;
			m_client.Upload(new FileInfo(localPath), remotePath);
		}
	}
}
