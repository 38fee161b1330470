using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using AppKit;
using CoreGraphics;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedFtpNativeViewController")]
	public class EmbeddedFtpNativeViewController : BaseEmbeddedViewController
	{
		private readonly FileTransferClient m_client;
		private readonly string m_localPath;
		private readonly bool m_showLogs;
		private readonly bool m_logToFile;
		private readonly string m_logPath;
		private readonly Dictionary<IntPtr, string> m_transfers = new Dictionary<IntPtr, string>();
		private FileTransferItem[] m_remoteItems = new FileTransferItem[0];
		private string m_remoteFolder = string.Empty;
		private bool m_closing;

		private NSTextField txtRemotePath;
		private NSTextField txtLocalPath;
		private NSTextView txtLogs;
		private NSTableView tvRemoteFiles;
		private NSButton butDownload;

		#region Constructors

		public EmbeddedFtpNativeViewController(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedFtpNativeViewController(EmbeddedConnectionResult embeddedConnectionResult, FileTransferClient client, string localPath, bool showLogs, bool logToFile, string logPath)
			: base(embeddedConnectionResult)
		{
			m_client = client;
			m_localPath = localPath;
			m_showLogs = showLogs;
			m_logToFile = logToFile;
			m_logPath = logPath;
		}

		#endregion

		#region Properties

		public FileTransferClient Client
		{
			get { return m_client; }
		}

		/// <summary>
		/// The local folder downloads go to (and uploads are picked from).
		/// </summary>
		public string LocalFolder
		{
			get { return txtLocalPath == null ? m_localPath : txtLocalPath.StringValue; }
			set
			{
				if (txtLocalPath != null)
				{
					txtLocalPath.StringValue = value ?? string.Empty;
				}
			}
		}

		#endregion

		#region View

		public override void LoadView()
		{
			var view = new Client.BaseView(new CGRect(0, 0, 640, 400));

			txtRemotePath = new NSTextField(new CGRect(8, 368, 440, 24)) { PlaceholderString = "Remote path" };
			butDownload = new NSButton(new CGRect(456, 368, 88, 24)) { Title = "Download" };
			var butUpload = new NSButton(new CGRect(548, 368, 88, 24)) { Title = "Upload..." };
			txtLocalPath = new NSTextField(new CGRect(8, 336, 628, 24)) { PlaceholderString = "Local folder" };
			tvRemoteFiles = new NSTableView(new CGRect(8, 176, 628, 152)) { AllowsMultipleSelection = true, DataSource = new RemoteFilesDataSource(this) };
			tvRemoteFiles.AddColumn(new NSTableColumn("name") { Title = "Name", Width = 440, Editable = false });
			tvRemoteFiles.AddColumn(new NSTableColumn("size") { Title = "Size", Width = 180, Editable = false });
			txtLogs = new NSTextView(new CGRect(8, 8, 628, 160)) { Editable = false };

			txtRemotePath.Activated += (sender, e) => ListRemoteFolder(txtRemotePath.StringValue);
			tvRemoteFiles.DoubleClick += (sender, e) => OpenRemoteItem(tvRemoteFiles.ClickedRow);
			butDownload.Activated += (sender, e) => DownloadSelection();
			butUpload.Activated += (sender, e) => ChooseAndUpload();

			view.AddSubview(txtRemotePath);
			view.AddSubview(butDownload);
			view.AddSubview(butUpload);
			view.AddSubview(txtLocalPath);
			view.AddSubview(tvRemoteFiles);
			if (m_showLogs)
			{
				view.AddSubview(txtLogs);
			}

			View = view;

			LocalFolder = string.IsNullOrEmpty(m_localPath) ? Environment.GetFolderPath(Environment.SpecialFolder.Desktop) : m_localPath;
		}

		#endregion

		#region IEmbeddedView

		public override bool Setup(Business.Connection connection, OpenConnectionMode openConnectionMode)
		{
			if (m_client == null)
			{
				return false;
			}

			m_client.Log += OnLog;
			m_client.Disconnected += OnDisconnected;
			m_client.Completed += OnCompleted;
			m_client.FileExist += OnFileExists;
			m_client.NeedPassword += OnNeedPassword;
			m_client.NeedProxyPassword += OnNeedProxyPassword;
			m_client.SshServerAuthentication += OnSshServerAuthentication;
			m_client.SslCertificateVerify += OnSslCertificateVerify;

			return base.Setup(connection, openConnectionMode);
		}

		// Connects on a worker thread: the host key, password and certificate prompts come from the client's threads
		// and are shown on the main thread, which must stay free. A failure shows why and closes the tab.
		public override bool Connect()
		{
			m_closing = false;
			SetProcessing(true);
			var thread = new System.Threading.Thread(() =>
			{
				var code = m_client.Connect();
				Kernel.UIService.Invoke(() => OnConnected(code));
			}) { IsBackground = true, Name = "File transfer connection" };
			thread.Start();
			return true;
		}

		private void OnConnected(CompletionCode code)
		{
			SetProcessing(false);
			if (m_closing)
			{
				// The tab closed while connecting.
				m_client.Disconnect();
				return;
			}

			IsConnected = code == CompletionCode.Success;
			if (!IsConnected)
			{
				Kernel.UIService.ShowErrorMessage(string.Format("Unable to connect to {0}: {1}", m_client.Host, code));
				Close();
				return;
			}

			// The server's current folder first (the user's home on SFTP).
			ListRemoteFolder(m_remoteFolder);
		}

		private void SetProcessing(bool processing)
		{
			if (EmbeddedContainer != null)
			{
				EmbeddedContainer.IsProcessing = processing;
			}
		}

		public override void Disconnecting()
		{
			m_closing = true;
			if (m_client != null)
			{
				m_client.AbortAll();
				m_client.Disconnect();
			}

			base.Disconnecting();
		}

		public override void Terminate()
		{
			if (m_client != null)
			{
				m_client.Log -= OnLog;
				m_client.Disconnected -= OnDisconnected;
				m_client.Completed -= OnCompleted;
				m_client.FileExist -= OnFileExists;
				m_client.NeedPassword -= OnNeedPassword;
				m_client.NeedProxyPassword -= OnNeedProxyPassword;
				m_client.SshServerAuthentication -= OnSshServerAuthentication;
				m_client.SslCertificateVerify -= OnSslCertificateVerify;
				m_client.Dispose();
			}

			base.Terminate();
		}

		#endregion

		#region Remote folder

		/// <summary>
		/// Lists a remote folder (empty: the server's current folder) in the list; false when it cannot be listed.
		/// </summary>
		public bool ListRemoteFolder(string remoteFolder)
		{
			var items = m_client.List((remoteFolder ?? string.Empty).Trim());
			if (items == null)
			{
				return false;
			}

			m_remoteItems = items;
			m_remoteFolder = m_client.CurrentFolder ?? string.Empty;
			if (txtRemotePath != null)
			{
				txtRemotePath.StringValue = m_remoteFolder;
				tvRemoteFiles.DeselectAll(null);
				tvRemoteFiles.ReloadData();
			}

			return true;
		}

		// A double-click: a folder opens in the list, a file downloads.
		private void OpenRemoteItem(nint row)
		{
			if (row < 0 || row >= m_remoteItems.Length)
			{
				return;
			}

			var item = m_remoteItems[(int)row];
			if (item.IsDirectory)
			{
				ListRemoteFolder(item.FullPath);
			}
			else
			{
				Download(item.FullPath, LocalFolder);
			}
		}

		// Downloads the files selected in the list, or the typed remote path when none is.
		private void DownloadSelection()
		{
			var files = tvRemoteFiles.SelectedRows.ToArray()
				.Select(i => (long)i)
				.Where(i => i < m_remoteItems.Length)
				.Select(i => m_remoteItems[i])
				.Where(x => !x.IsDirectory)
				.ToArray();
			if (files.Length == 0)
			{
				Download(txtRemotePath.StringValue, LocalFolder);
				return;
			}

			foreach (var file in files)
			{
				Download(file.FullPath, LocalFolder);
			}
		}

		private sealed class RemoteFilesDataSource : NSTableViewDataSource
		{
			private readonly EmbeddedFtpNativeViewController m_owner;

			public RemoteFilesDataSource(EmbeddedFtpNativeViewController owner)
			{
				m_owner = owner;
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return m_owner.m_remoteItems.Length;
			}

			public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var item = m_owner.m_remoteItems[(int)row];
				if (tableColumn != null && tableColumn.Identifier == "size")
				{
					return new NSString(item.IsDirectory ? string.Empty : item.Size.ToString());
				}

				return new NSString(item.IsDirectory ? item.Name + "/" : item.Name);
			}
		}

		#endregion

		#region Transfers

		/// <summary>
		/// Downloads <paramref name="remotePath"/> into <paramref name="localFolder"/>; false when nothing was started.
		/// </summary>
		public bool Download(string remotePath, string localFolder)
		{
			if (string.IsNullOrWhiteSpace(remotePath))
			{
				return false;
			}

			if (string.IsNullOrWhiteSpace(localFolder) || !Directory.Exists(localFolder))
			{
				Kernel.UIService.ShowMessage(string.Format("{0} is not a valid directory.", localFolder));
				return false;
			}

			var id = m_client.Download(remotePath.Trim(), localFolder.EndsWith("/", StringComparison.Ordinal) ? localFolder : localFolder + "/", TransferMode.Binary);
			return AddTransfer(id, remotePath + " -> " + localFolder);
		}

		/// <summary>
		/// Uploads the local files to <paramref name="remoteFolder"/> (the server's current folder when empty).
		/// </summary>
		public bool Upload(string[] localFiles, string remoteFolder)
		{
			if (localFiles == null || localFiles.Length == 0)
			{
				return false;
			}

			var id = m_client.Upload(localFiles, remoteFolder ?? string.Empty, TransferMode.Binary);
			return AddTransfer(id, string.Join(";", localFiles) + " -> " + remoteFolder);
		}

		private void ChooseAndUpload()
		{
			var panel = NSOpenPanel.OpenPanel;
			panel.CanChooseFiles = true;
			panel.CanChooseDirectories = false;
			panel.AllowsMultipleSelection = true;
			if (panel.RunModal() != (int)NSModalResponse.OK)
			{
				return;
			}

			Upload(panel.Urls.Select(x => x.Path).ToArray(), txtRemotePath.StringValue);
		}

		private bool AddTransfer(IntPtr id, string description)
		{
			if (id == IntPtr.Zero)
			{
				return false;
			}

			lock (m_transfers)
			{
				m_transfers[id] = description;
			}

			if (EmbeddedContainer != null)
			{
				EmbeddedContainer.IsProcessing = true;
			}

			return true;
		}

		#endregion

		#region Client events

		private void OnLog(object sender, LogType type, string message)
		{
			if (string.IsNullOrEmpty(message))
			{
				return;
			}

			if (m_logToFile && !string.IsNullOrEmpty(m_logPath))
			{
				Kernel.LogService.LogToFile(m_logPath, string.Format("[{0} {1}] {2}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(), message));
			}

			if (m_showLogs && txtLogs != null)
			{
				var line = message.EndsWith("\n", StringComparison.Ordinal) ? message : message + "\n";
				Kernel.UIService.Invoke(() => txtLogs.Value = (txtLogs.Value ?? string.Empty) + line);
			}
		}

		private void OnDisconnected(object sender, EventArgs e)
		{
			IsConnected = false;
			OnLog(sender, LogType.Info, string.Format("Disconnected {0}: {1}", (int)m_client.DisconnectionReason, m_client.DisconnectionReason));
		}

		private void OnCompleted(object sender, EventArgs e)
		{
			foreach (var item in m_client.GetCompletedTransfers())
			{
				string description;
				lock (m_transfers)
				{
					if (!m_transfers.TryGetValue(item.Id, out description))
					{
						continue;
					}

					m_transfers.Remove(item.Id);
				}

				OnLog(sender, item.Result == CompletionCode.Success ? LogType.Info : LogType.Error, string.Format("{0}: {1}", description, item.Result));
			}

			bool idle;
			lock (m_transfers)
			{
				idle = m_transfers.Count == 0;
			}

			if (idle && EmbeddedContainer != null)
			{
				Kernel.UIService.Invoke(() => EmbeddedContainer.IsProcessing = false);
			}
		}

		private FileExistsResponse OnFileExists(object sender, string path)
		{
			var result = DialogResult.Cancel;
			Kernel.UIService.Invoke(() =>
			{
				result = Kernel.UIService.ShowYesNoQuestionMessage(string.Format("{0} already exists. Do you want to overwrite it?", path));
			});

			return result == DialogResult.Yes ? FileExistsResponse.Overwrite : FileExistsResponse.Ignore;
		}

		private SecretString OnNeedPassword(object sender)
		{
			var password = string.Empty;
			Kernel.UIService.Invoke(() => password = Kernel.UIService.ShowLoginPassword());
			return password.ToSecretString();
		}

		private SecretString OnNeedProxyPassword(object sender)
		{
			var password = string.Empty;
			Kernel.UIService.Invoke(() => password = Kernel.UIService.ShowLoginPassword("Proxy password"));
			return password.ToSecretString();
		}

		private SshServerAuthenticationResponse OnSshServerAuthentication(object sender, SshServerAuthenticationCode code, string fingerprint)
		{
			var result = SshServerAuthenticationResponse.Disable;
			Kernel.UIService.Invoke(() =>
			{
				var controller = new ServerMismatchViewController(m_client.Host, m_client.Port, fingerprint);
				if (DialogHelper.RunSheetForController(controller) == DialogResult.OK)
				{
					result = controller.RememberServer ? SshServerAuthenticationResponse.Allow : SshServerAuthenticationResponse.AllowOneTime;
				}
			});

			return result;
		}

		private SslCertificateVerifyResponse OnSslCertificateVerify(object sender, SslCertificateVerifyCode code, X509Certificate certificate)
		{
			var result = SslCertificateVerifyResponse.Disable;
			Kernel.UIService.Invoke(() =>
			{
				var subject = certificate == null ? string.Empty : certificate.Subject;
				if (Kernel.UIService.ShowYesNoQuestionMessage(string.Format("The certificate of {0} ({1}) is not trusted: {2}. Connect anyway?", m_client.Host, subject, code)) == DialogResult.Yes)
				{
					result = SslCertificateVerifyResponse.AllowOneTime;
				}
			});

			return result;
		}

		#endregion
	}
}
