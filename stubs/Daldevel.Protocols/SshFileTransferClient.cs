// Stands in for Daldevel.Protocols' SSH file transfer clients: SftpClient and ScpClient, handing on to SSH.NET.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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

		// A listing as the file transfer tab shows it: "..", then the folders, then the files, without ".".
		private protected static FileTransferItem[] Sorted(IEnumerable<FileTransferItem> items)
		{
			return items.Where(f => f.Name != ".")
				.OrderBy(f => f.Name != "..").ThenBy(f => !f.IsDirectory).ThenBy(f => f.Name, StringComparer.Ordinal)
				.ToArray();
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
			return Sorted(m_client.ListDirectory(fullFolder)
				.Select(f => new FileTransferItem { Name = f.Name, FullPath = f.FullName, IsDirectory = f.IsDirectory, Size = f.Length, Modified = f.LastWriteTime }));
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

	// SCP itself cannot list a folder: as SCP clients do, the listing runs ls on the server, through an SSH session
	// opened beside the SCP one on the server key the user accepted for it.
	public class ScpClient : SshFileTransferClient
	{
		private static readonly Regex s_lsLine = new Regex(@"^([-dlbcps])\S*\s+\d+\s+\S+\s+\S+\s+(\d+)\s+(\S+\s+\d+\s+\S+)\s(.*)$");

		private Renci.SshNet.ScpClient m_client;
		private Renci.SshNet.SshClient m_shell;
		private string m_serverKey;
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
			m_client.HostKeyReceived += (sender, e) => m_serverKey = e.CanTrust ? e.HostKeyName + " SHA256:" + e.FingerPrintSHA256 : null;
			m_client.Connect();
			m_shell = new Renci.SshNet.SshClient(login.CreateConnectionInfo());
			m_shell.HostKeyReceived += (sender, e) => e.CanTrust = m_serverKey == e.HostKeyName + " SHA256:" + e.FingerPrintSHA256;
		}

		private static string Quote(string path)
		{
			return "'" + path.Replace("'", "'\\''") + "'";
		}

		protected override FileTransferItem[] ListFolder(string remoteFolder, out string fullFolder)
		{
			if (!m_shell.IsConnected)
				m_shell.Connect();
			var command = m_shell.RunCommand((string.IsNullOrEmpty(remoteFolder) ? string.Empty : "cd -- " + Quote(remoteFolder) + " && ") + "pwd && { LC_ALL=C ls -laL || true; }");
			if (command.ExitStatus != 0)
				throw new Renci.SshNet.Common.ScpException(command.Error.Trim());
			var lines = command.Result.Split('\n');
			var folder = fullFolder = lines[0];
			return Sorted(lines.Skip(1).Select(l => s_lsLine.Match(l)).Where(m => m.Success).Select(m => new FileTransferItem
			{
				Name = m.Groups[4].Value,
				FullPath = folder.TrimEnd('/') + "/" + m.Groups[4].Value,
				IsDirectory = m.Groups[1].Value == "d",
				Size = long.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture),
				Modified = ParseDate(Regex.Replace(m.Groups[3].Value, @"\s+", " ")),
			}));
		}

		// ls gives "Mon d HH:mm" for the last half year, "Mon d yyyy" before.
		private static DateTime ParseDate(string text)
		{
			DateTime date;
			if (DateTime.TryParseExact(text, "MMM d yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				return date;
			if (!DateTime.TryParseExact(text, "MMM d HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				return DateTime.MinValue;
			return date > DateTime.Now.AddDays(1) ? date.AddYears(-1) : date;
		}

		private void OnProgress(long done, long size)
		{
			m_cancel.ThrowIfCancellationRequested();
			m_progress?.Invoke((ulong)Math.Max(0, done), (ulong)Math.Max(0, size));
		}

		protected override void Close()
		{
			var client = m_client;
			var shell = m_shell;
			m_client = null;
			m_shell = null;
			if (shell != null)
			{
				shell.Disconnect();
				shell.Dispose();
			}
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
