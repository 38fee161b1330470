/*
 * Runs a TFTP file-transfer session inside an embedded macOS view. Setup builds a TftpClient from
 * the connection's FTP settings and subscribes to its events. Initialize starts a 100 ms timer,
 * and Connect opens the session. Client log callbacks push text onto m_logQueue under a lock, and
 * the timer drains that queue into the log text view on the UI thread. The download and upload
 * buttons start transfers, store each returned id with its details in m_commands and add a
 * transfer row; OnCompleted later matches results back by id to finish those rows, and
 * Disconnecting stops the timer and aborts every transfer.
 */
using AppKit;
using Client;
using Core.Graphics;
using Daldevel.NativeHelper;
using Daldevel.Protocols;
using Daldevel.Utils;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Timers;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("EmbeddedNativeTftpViewController")]
	public partial class EmbeddedNativeTftpViewController : BaseEmbeddedViewController
	{
		/// <summary>
		/// Created only in Setup, so Connect, Disconnecting and the button handlers all need Setup
		/// to have run first.
		/// </summary>
		private TftpClient m_client;
		/// <summary>
		/// Newline-separated list of local paths to upload; butUploadClick splits it on '\n'.
		/// </summary>
		private string m_localFileProperty;
		private string m_localFolderProperty;
		private string m_remoteFileProperty;
		/// <summary>
		/// Set by Disconnecting so that ClientOnDisconnected stops queuing its message during a
		/// close the user started.
		/// </summary>
		private bool m_checkForLogs;
		/// <summary>
		/// Filled from client callbacks and OnCompleted, and drained by the timer thread; every
		/// access locks on the queue itself.
		/// </summary>
		private readonly Queue<string> m_logQueue = new Queue<string>();
		/// <summary>
		/// Interval of 100 ms; QueueRefreshTimer_Elapsed stops and restarts it, so drains never
		/// overlap.
		/// </summary>
		private readonly System.Timers.Timer m_queueRefreshTimer = new System.Timers.Timer(100);
		/// <summary>
		/// Transfer id returned by the client, mapped to what was requested; button handlers add
		/// entries and OnCompleted removes them.
		/// </summary>
		private readonly Dictionary<IntPtr, ProtocolsCommandDetails> m_commands = new Dictionary<IntPtr, ProtocolsCommandDetails>();

		#region Properties

		[Export ("localFile")]
		string LocalFileProperty
		{
			get => m_localFileProperty;
			set {
				// WillChangeValue and DidChangeValue bracket the assignment so key-value observers
				// of "localFile" see the change; the other two properties follow the same pattern.
				WillChangeValue ("localFile");
				m_localFileProperty = value;
				DidChangeValue ("localFile");
			}
		}

		[Export ("localFolder")]
		string LocalFolderProperty
		{
			get => m_localFolderProperty;
			set
			{
				WillChangeValue("localFolder");
				m_localFolderProperty = value;
				DidChangeValue("localFolder");
			}
		}

		[Export ("remoteFile")]
		string RemoteFileProperty
		{
			get => m_remoteFileProperty;
			set
			{
				WillChangeValue("remoteFile");
				m_remoteFileProperty = value;
				DidChangeValue("remoteFile");
			}
		}

		#endregion

		#region Constructors

		// Called when created from unmanaged code
		public EmbeddedNativeTftpViewController (IntPtr handle) : base (handle)
		{
		}
		
		public EmbeddedNativeTftpViewController (Daldevel.RemoteDesktopManager.Business.Connectors.Results.EmbeddedConnectionResult embeddedConnectionResult) : 
      base (embeddedConnectionResult, nameof (EmbeddedNativeTftpViewController))
		{
		}

		#endregion

		public new EmbeddedNativeTftpView View => (EmbeddedNativeTftpView)base.View;

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			hvHeaderView.Image = ImageResources.SessionTFTPLarge;
			hvHeaderView.Title = BusinessResources.ConnectionType_TFtp;

			// Dropping local explorer items here picks the download folder; dropping on
			// uploadDragView fills the upload file list.
			downloadDragView.ValidateDragContent += ValidateDragContent;
			downloadDragView.Drop += DragDrop;
			downloadDragView.RegisterForDraggedTypes (new string [] { feLocalFileExplorer.DragUTI });

			uploadDragView.ValidateDragContent += ValidateDragContent;
			uploadDragView.Drop += UploadDrop;
			uploadDragView.RegisterForDraggedTypes (new string[] { feLocalFileExplorer.DragUTI });

			trTransfers.OnAbort += OnAborted;

			svMain.Delegate = new CustomNSSplitViewDelegate(this);


		    // The log panel stays when Connection is null and is removed only when command/reply
		    // logging is off.
		    if (Connection != null)
		    {
                if (!Connection.Ftp.CommandReplyLogEnabled)
		        {
		            pnlLogs.RemoveFromSuperview();
		        }
		    }
		}

		public  override bool Connect()
		{
			// True only for CompletionCode.Success; every other code counts as a failed connect.
			return m_client.Connect() == CompletionCode.Success;
		}

		public override void Disconnecting()
		{
			base.Disconnecting();

			// The timer is stopped and unhooked and m_checkForLogs is raised before AbortAll, so
			// disconnect events raised while aborting are not queued; nothing drains the queue
			// after this point.
			m_queueRefreshTimer.Stop();
			m_queueRefreshTimer.Elapsed -= QueueRefreshTimer_Elapsed;
			m_checkForLogs = true;

			m_client.AbortAll();
		}

		public FileExistsResponse OnFileExists(object sender, string args)
		{
			// Cancel is the default, which becomes Ignore if the dialog leaves res unchanged.
			DialogResult res = DialogResult.Cancel;
			Kernel.UIService.Invoke(() =>
			{
				res = Kernel.UIService.ShowConfirmationMessageWithButtonYesAll(MsgResources.ThisFileAlreadyExistsDoYouWantToOverwiteIt);
			});
			// Maps the dialog result: OK gives Overwrite, Cancel gives Ignore, None gives
			// OverwriteAll, and any other value gives Ignore.
			if (res == DialogResult.OK) return FileExistsResponse.Overwrite;
			if (res == DialogResult.Cancel) return FileExistsResponse.Ignore;
			if (res == DialogResult.None) return FileExistsResponse.OverwriteAll;
			return FileExistsResponse.Ignore;
		}

		public void OnLog(object sender, LogType type, string message)
		{
			// Every entry gets a leading newline and exactly one trailing newline: "abc" becomes
			// "\nabc\n" and "abc\n" also becomes "\nabc\n". A null message throws here.
			lock (m_logQueue) m_logQueue.Enqueue("\n" + (!(message.EndsWith("\n", StringComparison.InvariantCulture)) ? message + "\n" : message));

			#region Log to file

			// Writes to the file only when a Connection exists, LogToFile is on and LogPath is
			// non-empty. Each line is stamped with local date and time, and the message is written
			// without the newline handling used for the on-screen queue.
			if (Connection != null)
			{
				if (Connection.Ftp.LogToFile)
				{
					if (!string.IsNullOrEmpty(Connection.Ftp.LogPath))
					{
						var msg = String.Format(@"[{0} {1}] {2}", DateTime.Now.ToShortDateString(),
							DateTime.Now.ToLongTimeString(), message);
						Kernel.LogService.LogToFile(Connection.Ftp.LogPath, msg);
					}
				}
			}
			#endregion
		}

		public override bool Setup(Business.Connection connection, OpenConnectionMode openConnectionMode)
		{
			m_client = new TftpClient();
			// UriBuilder keeps only the host part, dropping any scheme, port or path from the
			// configured value.
			m_client.Host = new UriBuilder(Connection.Ftp.Host).Host;
			// A port of 0 means unset and falls back to 69, the standard TFTP port.
			m_client.Port = Connection.Ftp.Port == 0? 69 : Connection.Ftp.Port;
			m_client.User= Connection.Ftp.UserName;

			// The explorer opens on the Desktop when LocalPath is empty, but LocalFolderProperty
			// takes the raw LocalPath. An empty setting therefore leaves the download folder empty
			// until the user picks one.
			feLocalFileExplorer.SetPath(string.IsNullOrEmpty(Connection.Ftp.LocalPath)
				? Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
				: Connection.Ftp.LocalPath, true);
			LocalFolderProperty = Connection.Ftp.LocalPath;
			m_client.IsCommandReplyLogEnabled = Connection.Ftp.CommandReplyLogEnabled;
		    m_client.VerboseLevel = (short)Connection.Ftp.VerboseLevel;

            // Handlers are attached before base.Setup, so events raised during setup or Connect
            // are already routed here.
            m_client.Log += OnLog;
			m_client.Disconnected += ClientOnDisconnected;
			m_client.Completed += OnCompleted;
			m_client.Progress += ClientOnProgress;
			m_client.FileExist += OnFileExists;

			// Each credential or trust callback blocks on a UI dialog and returns the user's
			// answer to the client.
			m_client.NeedPassword += ClientOnNeedPassword;
			m_client.NeedProxyPassword += ClientOnNeedProxyPassword;
			m_client.SshServerAuthentication += ClientOnSshServerAuthentication;
			m_client.SslCertificateVerify += ClientOnSslCertificateVerify;
			return base.Setup(connection, openConnectionMode);
		}

		protected override void Initialize()
		{
			base.Initialize();

			// The log drain begins here, not in Setup, so the timer runs only once the controller
			// is initialized.
			m_queueRefreshTimer.Elapsed += QueueRefreshTimer_Elapsed;
			m_queueRefreshTimer.Start();
		}

		private void QueueRefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Stopping first prevents a second Elapsed from running during a long drain; the
			// finally block restarts the timer even if the UI call throws.
			m_queueRefreshTimer.Stop();
			try
			{
				while (true)
				{
					string text;
					// The lock is held only to dequeue, never during the UI call, so callbacks
					// adding log text are not blocked by the UI.
					lock (m_logQueue)
					{
						if (m_logQueue.Count == 0) break;
						text = m_logQueue.Dequeue();
					}
					Kernel.UIService.Invoke(() =>
					{
						// The text view is made editable just for the append, then set back to
						// read-only and scrolled to the end.
						txtLogs.Editable = true;
						txtLogs.TextStorage.Append(new NSAttributedString(text,
							NSDictionary.FromObjectAndKey(NSColor.ControlText,
								AppkitConstants.NSForegroundColorAttributeName)));
						txtLogs.Editable = false;

						txtLogs.ScrollRangeToVisible(new NSRange(txtLogs.String.Length, 0));
					});
				}
			}
			finally
			{
				m_queueRefreshTimer.Start();
			}
		}

		protected void OnCompleted(object sender, EventArgs e)
		{
			// Completed results are fetched from the client in one batch and each is handled in
			// order.
			IDaldevelProtocolsResult[] transfers = m_client.GetCompletedTransfers();

		    for (int i = 0; i < transfers.Length; i++)
		    {
		        var item = transfers[i];
                // The completion code of every result is logged, whether or not the id is known.
                lock (m_logQueue) m_logQueue.Enqueue("\n" + item.Result + "\n");

		        ProtocolsCommandDetails commandDetails = null;
		        if (m_commands.ContainsKey(item.Id))
		        {
		            commandDetails = m_commands[item.Id];
		        }
		        // The entry is removed whatever the outcome, so each id is handled once and the
		        // dictionary does not grow.
		        var success = m_commands.Remove(item.Id);

                // For a failed rename, the explorer node's name is set back to
                // commandDetails.Target on the UI thread.
                if (item.Result != CompletionCode.Success && item.Id != IntPtr.Zero)
		        {
		            if (item.DaldevelProtocolsCommandType == ResultType.Rename)
		            {
                        if (commandDetails != null && commandDetails.Node != null)
                        {
                            Kernel.UIService.Invoke(() =>
                            {
                                commandDetails.Node.SetName(commandDetails.Target, false);
                            });
                        }
                    }
		        }

                // The switch runs only for a non-zero id that has recorded details; unknown ids
                // get only the log line.
                if (item.Id != IntPtr.Zero && commandDetails != null)
		        {
		            switch (item.DaldevelProtocolsCommandType)
		            {
		                case ResultType.Connect:
		                    break;
		                case ResultType.Upload:
		                    // Upload rows are completed only when NextCommand is List, which is
		                    // what butUploadClick always records.
		                    if (commandDetails.NextCommand == ProtocolsCommandDetails.CommandType.List)
		                    {
		                        var trTransfer = trTransfers.Transfers.FirstOrDefault(x => (IntPtr) x.ID == item.Id);
		                        if (trTransfer != null)
		                        {
		                            Kernel.UIService.Invoke(() =>
		                            {
		                                trTransfer.Complete(item.Result.ToCompletionStatus());
		                            });
		                        }

		                        // A trailing slash is trimmed except on a one-character path:
		                        // "/docs/" becomes "/docs" and "/" stays "/". Uploads started here
		                        // have an empty Target, which passes through unchanged.
		                        var node = feLocalFileExplorer.GetNodeFromPath(commandDetails.Target.Length > 1 ? commandDetails.Target.TrimEnd('/') : commandDetails.Target);
                                if (node != null)
		                        {
                                    Kernel.UIService.Invoke(() =>
                                    {
                                        node.RefreshChildren();
                                    });
		                        }
		                    }

		                    break;
		                case ResultType.Download:
		                    // Download rows are completed whatever NextCommand holds.
		                    var transfer = trTransfers.Transfers.FirstOrDefault(x => (IntPtr) x.ID == item.Id);
		                    if (transfer != null)
		                    {
		                        Kernel.UIService.Invoke(() =>
		                        {
		                            transfer.Complete(item.Result.ToCompletionStatus());
		                        });
		                    }

		                    break;
		                default:
		                    break;
		            }
		        }
		    }
		}

		/// <summary>
		/// Used for both directions, with Download choosing the order. Sources are joined with ';',
		/// so {"a.txt","b.txt"} becomes "a.txt;b.txt".
		/// </summary>
		private void AddDownload(IntPtr id, ProtocolsCommandDetails commandDetails)
		{
			string src, tgt;
			if (commandDetails.Download)
			{
				src = commandDetails.Target;
				tgt = string.Join(";", commandDetails.Sources);
			}
			else
			{
				src = string.Join(";", commandDetails.Sources);
				tgt = commandDetails.Target;
			}

			trTransfers.AddTransfer(id, src, tgt, commandDetails.Download);
		}

		private bool DragDrop(NSDraggingInfo info)
		{
			// The payload is a keyed archive of an NSArray of NSString paths; anything else makes
			// the drop fail.
			NSData archive = info.DraggingPasteboard.GetDataForType(feLocalFileExplorer.DragUTI);

			if (archive != null)
			{
				var urlArray = NSKeyedUnarchiver.UnarchiveObject(archive) as NSArray;

				if (urlArray == null)
				{
					return false;
				}

				string[] localFiles = urlArray.ToManagedArray<NSString>().Select(x => x.ToString()).ToArray();

				if (localFiles != null && localFiles.Length > 0)
				{
					// Only the first dropped path is used, and it is not checked here;
					// butDownloadClick checks that it is a directory.
					LocalFolderProperty = localFiles[0];
					return true;
				}
			}

			return false;
		}

		private bool UploadDrop(NSDraggingInfo info)
		{
			NSData archive = info.DraggingPasteboard.GetDataForType(feLocalFileExplorer.DragUTI);

			if (archive != null)
			{
				var urlArray = NSKeyedUnarchiver.UnarchiveObject(archive) as NSArray;

				if (urlArray == null)
				{
					return false;
				}

				string[] localFiles = urlArray.ToManagedArray<NSString>().Select(x => x.ToString()).ToArray();

				if (localFiles != null && localFiles.Length > 0)
				{
					// All dropped paths are joined with '\n' to match the split in butUploadClick.
					LocalFileProperty = string.Join("\n", localFiles);
					return true;
				}
			}

			return false;
		}

		private NSDragOperation ValidateDragContent(NSDraggingInfo info)
		{
			// The drag is accepted as a copy whenever the explorer's drag type is present, without
			// looking at the paths.
			NSData archive = info.DraggingPasteboard.GetDataForType(feLocalFileExplorer.DragUTI);

			if (archive != null)
			{
				return NSDragOperation.Copy;
			}

			return NSDragOperation.None;
		}


		private void ClientOnDisconnected(object sender, EventArgs e)
		{
			if (!m_checkForLogs)
			{
				// Logs the disconnection reason as both its number and its name.
				lock (m_logQueue) m_logQueue.Enqueue($"Disconnected {(int)m_client.DisconnectionReason}: {m_client.DisconnectionReason}");
			}
		}

		private SecretString ClientOnNeedPassword(object sender)
		{
			// An empty string is the fallback if the dialog does not set a value.
			string password = string.Empty;

			Kernel.UIService.Invoke(() =>
			{
				password = Kernel.UIService.ShowLoginPassword();
			});

			return password.ToSecretString();
		}

		private SecretString ClientOnNeedProxyPassword(object sender)
		{
			string password = string.Empty;

			Kernel.UIService.Invoke(() =>
			{
				password = Kernel.UIService.ShowLoginPassword(UIResources.FrmLoginProxyPassword_WizardTitle);
			});

			return password.ToSecretString();
		}

		private void ClientOnProgress(object sender, IntPtr id, ulong progress, ulong size)
		{
			// The transfer row is found by id, and progress and size are updated on the UI thread;
			// unknown ids are ignored.
			var trTransfer = trTransfers.Transfers.FirstOrDefault(x => (IntPtr) x.ID == id);
			if (trTransfer != null)
			{
				Kernel.UIService.Invoke(() =>
				{
					trTransfer.Progress = progress;
					trTransfer.Size = size;
				});
			}
		}

		private SshServerAuthenticationResponse ClientOnSshServerAuthentication(object sender,
			SshServerAuthenticationCode code, string text)
		{
			// Disable is the default. Cancelling the sheet keeps Disable, OK with RememberServer
			// gives Allow, and OK without it gives AllowOneTime.
			var result = SshServerAuthenticationResponse.Disable;
			Kernel.UIService.Invoke(() =>
			{
				ServerMismatchViewController smvc =
					new ServerMismatchViewController(m_client.Host, m_client.Port, text);

				if (DialogHelper.RunSheetForController(smvc) != DialogResult.OK)
				{
					result = SshServerAuthenticationResponse.Disable;
					return;
				}
				else
				{
					if (smvc.RememberServer)
					{
						result = SshServerAuthenticationResponse.Allow;
						return;
					}
					else
					{
						result = SshServerAuthenticationResponse.AllowOneTime;
						return;
					}
				}
			});
			return result;
		}

		private SslCertificateVerifyResponse ClientOnSslCertificateVerify(object sender,
			SslCertificateVerifyCode code, X509Certificate cert)
		{
			// Same mapping as the SSH case: cancel gives Disable, OK with AlwaysTrust gives Allow,
			// and OK without it gives AllowOneTime.
			var result = SslCertificateVerifyResponse.Disable;
			Kernel.UIService.Invoke(() =>
			{
				UntrustedCertificateViewController ucvc =
					new UntrustedCertificateViewController(cert);

				if (DialogHelper.RunSheetForController(ucvc) != DialogResult.OK)
				{
					result = SslCertificateVerifyResponse.Disable;
					return;
				}
				else
				{
					if (ucvc.AlwaysTrust)
					{
						result = SslCertificateVerifyResponse.Allow;
						return;
					}
					else
					{
						result = SslCertificateVerifyResponse.AllowOneTime;
						return;
					}
				}
			});
			return result;
		}

		private void OnAborted(Client.TransferView.Transfer idTransfer)
		{
			// A null transfer from the transfer list is ignored rather than passed to the client.
			if (idTransfer == null)
				return;

			m_client.Abort(idTransfer.ID);
		}

		partial void butBrowseLocalFileClick(NSObject sender)
		{
			DialogHelper.ShowOpenPanel(FilterConsts.ALL_FILES_FILTER, true, false, false, true, string.Empty
			, (result) =>
			{
				if (result != null)
				{
					if (result.Length != 0)
					{
						// Multiple selected files are stored newline-separated, ready for
						// butUploadClick to split.
						LocalFileProperty = string.Join("\n", result);
					}
				}
			});
		}

		partial void butBrowseLocalFolderClick(NSObject sender)
		{
			DialogHelper.ShowOpenPanel(FilterConsts.ALL_FILES_FILTER, false, false, true, false, string.Empty
				, (result) =>
				{
					if (result != null)
					{
						if (result.Length != 0)
						{
							// Only the first selected entry becomes the download folder.
							LocalFolderProperty = result[0];
						}
					}
				});
		}

		partial void butDownloadClick(NSObject sender)
		{
			// The folder is checked for being blank first and then for existing, with a separate
			// message for each.
			if (string.IsNullOrWhiteSpace(LocalFolderProperty))
			{
				Kernel.UIService.ShowMessage(MsgResources.TheFolderPathIsRequired);
				return;
			}

			if (!Directory.Exists(LocalFolderProperty))
			{
				Kernel.UIService.ShowMessage(string.Format(MsgResources.XIsNotAValidDirectory, LocalFolderProperty));
				return;
			}

			// A trailing "/" is ensured on the folder, and the transfer runs in binary mode.
			IntPtr id = m_client.Download(RemoteFileProperty
				, LocalFolderProperty.EnsureTraillingString ("/"), TransferMode.Binary);

			// A zero id means no transfer started, so no row is added. An id already in m_commands
			// is not recorded again.
			if (id != IntPtr.Zero)
			{
				if (!m_commands.ContainsKey(id))
				{
					var commandDetails =
						new ProtocolsCommandDetails(ProtocolsCommandDetails.CommandType.List, LocalFolderProperty
							, new string[] { RemoteFileProperty }, true);
					m_commands.Add(id, commandDetails);

					AddDownload(id, commandDetails);
				}
			}
		}

		partial void butUploadClick(NSObject sender)
		{
			// An empty or null file list does nothing, with no message shown.
			if (string.IsNullOrEmpty(LocalFileProperty))
				return;

			var files = LocalFileProperty.Split('\n');

			// The remote target is an empty string, and the recorded details use the same empty
			// Target.
			IntPtr id = m_client.Upload(files
				, string.Empty, TransferMode.Binary);

			if (id != IntPtr.Zero)
			{
				if (!m_commands.ContainsKey(id))
				{
					var commandDetails =
						new ProtocolsCommandDetails(ProtocolsCommandDetails.CommandType.List, string.Empty, files, false);
					m_commands.Add(id, commandDetails);

					AddDownload(id, commandDetails);
				}
			}
		}

		/// <summary>
		/// Keeps the bottom pane from being resized with the split view, so the other panes absorb
		/// size changes.
		/// </summary>
		private class CustomNSSplitViewDelegate : NSSplitViewDelegate
		{
			private readonly EmbeddedNativeTftpViewController m_controller;

			public CustomNSSplitViewDelegate(EmbeddedNativeTftpViewController controller)
			{
				m_controller = controller;
			}

			public override bool ShouldAdjustSize(NSSplitView splitView, NSView view)
			{
				// False for the subview that contains svBottom, so the split view leaves it alone
				// when resizing; every other subview may be adjusted.
				return !view.Subviews.Contains(m_controller.svBottom);
			}
		}
	}
}
