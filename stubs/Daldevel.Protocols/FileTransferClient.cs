// Stands in for Daldevel.Protocols' file transfer client: the part shared by the FTP, SFTP, SCP and TFTP clients.
// Connect and List are synchronous; downloads and uploads are queued and run one at a time on a worker thread, each
// known by an id; Completed is raised when one ends and GetCompletedTransfers hands out the results since the last call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Daldevel.Protocols
{
	// One file or folder of a remote folder's listing.
	public sealed class FileTransferItem
	{
		public string Name { get; set; }
		public string FullPath { get; set; }
		public bool IsDirectory { get; set; }
		public long Size { get; set; }
		public DateTime Modified { get; set; }
	}

	public abstract class FileTransferClient : IDisposable
	{
		private sealed class Command : IDaldevelProtocolsResult
		{
			public IntPtr Id { get; set; }
			public CompletionCode Result { get; set; }
			public ResultType DaldevelProtocolsCommandType { get; set; }
			public Action<Command> Run;
			public CancellationTokenSource Cancel = new CancellationTokenSource();
		}

		private static long s_nextId;

		private readonly object m_lock = new object();
		private readonly Queue<Command> m_queue = new Queue<Command>();
		private readonly List<IDaldevelProtocolsResult> m_completed = new List<IDaldevelProtocolsResult>();
		private Command m_running;
		private Thread m_worker;
		private bool m_overwriteAll;

		public string Host { get; set; }
		public int Port { get; set; }
		public string User { get; set; }
		public SecretString Password { get; set; }

		public short VerboseLevel { get; set; }
		public bool IsCommandReplyLogEnabled { get; set; }
		public int TransferBufferSize { get; set; } = 32768;

		public ProxyType ProxyType { get; set; }
		public string ProxyHost { get; set; }
		public int ProxyPort { get; set; }
		public string ProxyUser { get; set; }
		public SecretString ProxyPassword { get; set; }

		public bool IsConnected { get; protected set; }
		public CompletionCode DisconnectionReason { get; protected set; }

		public event LogEventHandler Log;
		public event EventHandler Disconnected;
		public event EventHandler Completed;
		public event ProgressEventHandler Progress;
		public event FileExistsEventHandler FileExist;
		public event NeedPasswordEventHandler NeedPassword;
		public event NeedPasswordEventHandler NeedProxyPassword;
		public event SshServerAuthenticationEventHandler SshServerAuthentication;
		public event SslCertificateVerifyEventHandler SslCertificateVerify;

		protected abstract string ProtocolName { get; }

		protected abstract int DefaultPort { get; }

		// Opens the session; throws on failure.
		protected abstract void Open();

		protected abstract void Close();

		protected abstract void DownloadFile(string remotePath, string localPath, TransferMode mode, Action<ulong, ulong> progress, CancellationToken cancel);

		protected abstract void UploadFile(string localPath, string remotePath, TransferMode mode, Action<ulong, ulong> progress, CancellationToken cancel);

		// The items of a remote folder (empty: the session's current folder) and the folder's full path; null where the
		// protocol cannot list. Throws on failure.
		protected virtual FileTransferItem[] ListFolder(string remoteFolder, out string fullFolder)
		{
			fullFolder = remoteFolder;
			return null;
		}

		// Whether the remote file exists; false where the protocol cannot tell.
		protected virtual bool RemoteFileExists(string remotePath)
		{
			return false;
		}

		protected abstract CompletionCode ToCompletionCode(Exception ex);

		public CompletionCode Connect()
		{
			if (IsConnected)
				return CompletionCode.Success;

			if (Port <= 0)
				Port = DefaultPort;

			WriteLog(LogType.Info, LogLevel.Normal, string.Format("Connecting to {0}://{1}:{2}", ProtocolName, Host, Port));
			for (int attempt = 0; ; attempt++)
			{
				try
				{
					Open();
					IsConnected = true;
					DisconnectionReason = CompletionCode.Success;
					WriteLog(LogType.Info, LogLevel.Normal, "Connected to " + Host);
					return CompletionCode.Success;
				}
				catch (Exception ex)
				{
					var code = ToCompletionCode(ex);
					WriteLog(LogType.Error, LogLevel.Error, string.Format("Connection failed ({0}): {1}", code, ex.Message));
					SafeClose();

					if (attempt < 3 && code == CompletionCode.AuthenticationFailed && NeedPassword != null)
					{
						var password = NeedPassword(this);
						if (!SecretString.IsNullOrEmpty(password))
						{
							Password = password;
							continue;
						}
					}
					else if (attempt < 3 && code == CompletionCode.ProxyFailed && ex is ProxyAuthenticationException && NeedProxyPassword != null)
					{
						var password = NeedProxyPassword(this);
						if (!SecretString.IsNullOrEmpty(password))
						{
							ProxyPassword = password;
							continue;
						}
					}

					DisconnectionReason = code;
					return code;
				}
			}
		}

		public void Disconnect()
		{
			lock (m_lock)
			{
				foreach (var command in m_queue)
					command.Cancel.Cancel();
				m_running?.Cancel.Cancel();
			}

			if (!IsConnected)
				return;

			IsConnected = false;
			SafeClose();
			DisconnectionReason = CompletionCode.Success;
			WriteLog(LogType.Info, LogLevel.Normal, "Disconnected from " + Host);
			Disconnected?.Invoke(this, EventArgs.Empty);
		}

		// The folder last listed, as the server names it in full.
		public string CurrentFolder { get; private set; }

		// Lists a remote folder (empty: the session's current folder); null when it fails or the protocol cannot list.
		public FileTransferItem[] List(string remoteFolder)
		{
			if (!IsConnected && Connect() != CompletionCode.Success)
				return null;
			try
			{
				var items = ListFolder(remoteFolder ?? string.Empty, out var fullFolder);
				if (items != null)
					CurrentFolder = fullFolder;
				return items;
			}
			catch (Exception ex)
			{
				WriteLog(LogType.Error, LogLevel.Error, string.Format("List of {0} failed ({1}): {2}", remoteFolder, ToCompletionCode(ex), ex.Message));
				return null;
			}
		}

		// Downloads a remote file into the local folder; returns the transfer's id.
		public IntPtr Download(string remotePath, string localFolder, TransferMode mode)
		{
			return Enqueue(ResultType.Download, command =>
			{
				var localPath = Path.Combine(localFolder ?? string.Empty, RemoteFileName(remotePath));
				if (File.Exists(localPath) && !ConfirmOverwrite(localPath))
				{
					command.Result = CompletionCode.Ignored;
					return;
				}
				WriteLog(LogType.Info, LogLevel.Normal, string.Format("Downloading {0} to {1}", remotePath, localPath));
				DownloadFile(remotePath, localPath, mode, (done, size) => RaiseProgress(command.Id, done, size), command.Cancel.Token);
			});
		}

		// Uploads local files into the remote folder (empty: the session's current folder); returns the transfer's id.
		public IntPtr Upload(string[] localPaths, string remoteFolder, TransferMode mode)
		{
			return Enqueue(ResultType.Upload, command =>
			{
				foreach (var localPath in localPaths.Where(p => !string.IsNullOrWhiteSpace(p)))
				{
					command.Cancel.Token.ThrowIfCancellationRequested();
					var remotePath = string.IsNullOrEmpty(remoteFolder)
						? Path.GetFileName(localPath)
						: remoteFolder.TrimEnd('/') + "/" + Path.GetFileName(localPath);
					if (RemoteFileExists(remotePath) && !ConfirmOverwrite(remotePath))
						continue;
					WriteLog(LogType.Info, LogLevel.Normal, string.Format("Uploading {0} to {1}", localPath, remotePath));
					UploadFile(localPath, remotePath, mode, (done, size) => RaiseProgress(command.Id, done, size), command.Cancel.Token);
				}
			});
		}

		public void Abort(IntPtr id)
		{
			lock (m_lock)
			{
				if (m_running != null && m_running.Id == id)
				{
					m_running.Cancel.Cancel();
					return;
				}
				var queued = m_queue.FirstOrDefault(c => c.Id == id);
				if (queued != null)
					queued.Cancel.Cancel();
			}
		}

		public void Abort(long id)
		{
			Abort(new IntPtr(id));
		}

		// Stops every transfer and closes the session.
		public void AbortAll()
		{
			Disconnect();
		}

		public IDaldevelProtocolsResult[] GetCompletedTransfers()
		{
			lock (m_lock)
			{
				var results = m_completed.ToArray();
				m_completed.Clear();
				return results;
			}
		}

		public void Dispose()
		{
			Disconnect();
		}

		protected static string RemoteFileName(string remotePath)
		{
			var trimmed = (remotePath ?? string.Empty).TrimEnd('/');
			var slash = trimmed.LastIndexOf('/');
			return slash >= 0 ? trimmed.Substring(slash + 1) : trimmed;
		}

		protected SshServerAuthenticationResponse AskServerKey(SshServerAuthenticationCode code, string fingerprint)
		{
			var handler = SshServerAuthentication;
			return handler != null ? handler(this, code, fingerprint) : SshServerAuthenticationResponse.Close;
		}

		protected SslCertificateVerifyResponse AskCertificate(SslCertificateVerifyCode code, System.Security.Cryptography.X509Certificates.X509Certificate certificate)
		{
			var handler = SslCertificateVerify;
			return handler != null ? handler(this, code, certificate) : SslCertificateVerifyResponse.Disable;
		}

		protected void WriteLog(LogType type, LogLevel level, string message)
		{
			var limit = Math.Max(VerboseLevel, (short)(IsCommandReplyLogEnabled ? LogLevel.Verbose : LogLevel.Normal));
			if ((short)level > limit)
				return;
			Log?.Invoke(this, type, message);
		}

		private bool ConfirmOverwrite(string path)
		{
			if (m_overwriteAll)
				return true;
			var handler = FileExist;
			var answer = handler != null ? handler(this, path) : FileExistsResponse.Overwrite;
			if (answer == FileExistsResponse.OverwriteAll)
				m_overwriteAll = true;
			return answer != FileExistsResponse.Ignore;
		}

		private void RaiseProgress(IntPtr id, ulong done, ulong size)
		{
			Progress?.Invoke(this, id, done, size);
		}

		private IntPtr Enqueue(ResultType type, Action<Command> run)
		{
			if (!IsConnected)
			{
				var code = Connect();
				if (code != CompletionCode.Success)
					return IntPtr.Zero;
			}

			var command = new Command
			{
				Id = new IntPtr(Interlocked.Increment(ref s_nextId)),
				DaldevelProtocolsCommandType = type,
				Run = run,
			};

			lock (m_lock)
			{
				m_queue.Enqueue(command);
				if (m_worker == null)
				{
					m_worker = new Thread(WorkLoop) { IsBackground = true, Name = ProtocolName + " transfers" };
					m_worker.Start();
				}
			}
			return command.Id;
		}

		private void WorkLoop()
		{
			while (true)
			{
				Command command;
				lock (m_lock)
				{
					if (m_queue.Count == 0)
					{
						m_worker = null;
						return;
					}
					command = m_queue.Dequeue();
					m_running = command;
				}

				command.Result = CompletionCode.Success;
				try
				{
					command.Cancel.Token.ThrowIfCancellationRequested();
					command.Run(command);
				}
				catch (OperationCanceledException)
				{
					command.Result = CompletionCode.Aborted;
				}
				catch (Exception ex)
				{
					command.Result = command.Cancel.IsCancellationRequested ? CompletionCode.Aborted : ToCompletionCode(ex);
					WriteLog(LogType.Error, LogLevel.Error, string.Format("{0} failed ({1}): {2}", command.DaldevelProtocolsCommandType, command.Result, ex.Message));
				}

				if (command.Result == CompletionCode.Success)
					WriteLog(LogType.Info, LogLevel.Normal, command.DaldevelProtocolsCommandType + " completed");

				lock (m_lock)
				{
					m_running = null;
					m_completed.Add(command);
				}
				Completed?.Invoke(this, EventArgs.Empty);
			}
		}

		private void SafeClose()
		{
			try
			{
				Close();
			}
			catch (Exception)
			{
			}
		}
	}
}
