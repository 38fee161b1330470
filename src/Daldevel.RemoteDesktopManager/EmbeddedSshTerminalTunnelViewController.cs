/*
 * Hosts an SSH terminal view and a port-forward panel inside an embedded connection container.
 * Setup configures the terminal from the connection, takes the first port forward for display and
 * prepares the session log path. AwakeFromNib places the terminal in its box and subscribes to its
 * events. Connect then starts the session. Terminal callbacks update the bound status properties
 * through Kernel.UIService.Invoke, delete the temporary private key file and close the view. A
 * static list keeps each controller referenced while events may still arrive. A disconnect during
 * connecting sets a flag, so a later callback only drops the controller from that list.
 */
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using Client.Scaffolds;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Foundation;
using AppKit;
using CoreGraphics;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedSshTerminalTunnelViewController")]
	public partial class EmbeddedSshTerminalTunnelViewController : BaseEmbeddedViewController, IDaldevelTerminalViewController
	{
		#region Variables

		#region Global

		/// <summary>
		/// Controllers are added in AwakeFromNib. They are removed in Disconnecting when no connect
		/// is in flight, or by a terminal callback that runs after _terminalDisconnected is set.
		/// </summary>
		private static readonly List<EmbeddedSshTerminalTunnelViewController> instances = new List<EmbeddedSshTerminalTunnelViewController>();

		/// <summary>
		/// Set only by Disconnecting while _connecting is true. From then on, the Connected,
		/// Disconnected and server-key handlers only remove this instance from instances and skip
		/// all UI work.
		/// </summary>
		private bool _terminalDisconnected;
		/// <summary>
		/// True from Connect until the Connected or Disconnected handler clears it on the UI
		/// thread. Disconnecting reads it to choose between deferred and immediate cleanup.
		/// </summary>
		private bool _connecting;

		#endregion

		#region UI

		private NSColor _connectionStatusColor;
		private string _connectionStatusMessage;

		#endregion

		#region SSH

		private bool _hasLog;
		private string _logPath;
		private PortForwardModel _portForward;

		private readonly SshTerminal _sshTerminal = new SshTerminal();

		#endregion

		#endregion

		#region Constructors

		public EmbeddedSshTerminalTunnelViewController(IntPtr handle) : base(handle) { }

		public EmbeddedSshTerminalTunnelViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult, "EmbeddedSshTerminalViewController") { }

		#endregion

		#region Outlets

		[Outlet]
		private NSBox gbPortForward { get; set; }

		[Outlet]
		private NSBox gbTerminal { get; set; }

		/// <summary>
		/// Each outlet is disposed and then nulled, so calling this twice does nothing the second
		/// time.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (gbPortForward != null)
			{
				gbPortForward.Dispose();
				gbPortForward = null;
			}

			if (gbTerminal != null)
			{
				gbTerminal.Dispose();
				gbTerminal = null;
			}
		}

		public new EmbeddedSshTerminalTunnelView View
		{
			get { return (EmbeddedSshTerminalTunnelView)base.View; }
		}

		#endregion

		#region Properties

		[Export("connectionStatusColor")]
		private NSColor connectionStatusColor
		{
			get { return _connectionStatusColor; }
			set
			{
				// WillChangeValue and DidChangeValue around the assignment notify key-value
				// observers, such as view bindings, of the new status color.
				this.WillChangeValue("connectionStatusColor");
				_connectionStatusColor = value;
				this.DidChangeValue("connectionStatusColor");
			}
		}

		[Export("connectionStatusMessage")]
		private string connectionStatusMessage
		{
			get { return _connectionStatusMessage; }
			set
			{
				this.WillChangeValue("connectionStatusMessage");
				_connectionStatusMessage = value;
				this.DidChangeValue("connectionStatusMessage");
			}
		}

		private TerminalConnection ConnectionTerminal
		{
			get
			{
				// The Mac terminal settings are used only when unified VPN is off and the VPN mode
				// is Default. In every other case the shared Terminal settings apply. Setup reads
				// connection.Terminal directly whatever this returns.
				if (!Connection.VPN.UseUnifiedVPN && Connection.VPN.Mode == VPNMode.Default)
				{
					return Connection.TerminalMac;
				}

				return Connection.Terminal;
			}
		}

		/// <summary>
		/// Observed under the key portForward. Stays null when the connection defines no port
		/// forwards.
		/// </summary>
		[Export("portForward")]
		private PortForwardModel PortForward
		{
			get { return _portForward; }
			set
			{
				this.WillChangeValue("portForward");
				_portForward = value;
				this.DidChangeValue("portForward");
			}
		}

		public IDaldevelTerminal Terminal
		{
			get { return _sshTerminal; }
		}

		#endregion

		#region Methods

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// The terminal fills the box's current size and then resizes along with it.
			this.gbTerminal.ContentView = _sshTerminal;
			this._sshTerminal.Frame = new CGRect(0, 0, this.gbTerminal.Frame.Width, this.gbTerminal.Frame.Height);
			_sshTerminal.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

			this.connectionStatusMessage = UIResources.lblConnectionStatusNotConnected;
			this.connectionStatusColor = NSColor.Red;

			// These handlers are unsubscribed again in Disconnecting or SshTerminalDisconnected.
			// The Log handler stays attached.
			_sshTerminal.Connected += SshTerminalConnected;
			_sshTerminal.Disconnected += SshTerminalDisconnected;
			_sshTerminal.SshServerAuthentication += SshTerminalServerMismatch;
			_sshTerminal.Log += SshTerminal_Log;

			instances.Add(this);
		}

		public override bool Connect()
		{
			// Set before the connect starts, so a Disconnecting call during the handshake takes
			// the deferred path. The results of Connect and BecomeFirstResponder are not used. The
			// return value comes from base.Connect.
			_connecting = true;
			var isConnecting = _sshTerminal.Connect();
			var focus = this._sshTerminal.BecomeFirstResponder();

			// Cleared again by the Connected or Disconnected handler.
			EmbeddedContainer.IsProcessing = true;

			return base.Connect();
		}

		public override void Disconnecting()
		{
			// A key file exists only when key data was supplied inline, and it is removed whether
			// or not the session ever connected.
			if (!String.IsNullOrEmpty(this.ConnectionTerminal.PrivateKeyData))
			{
				if (File.Exists(this.ConnectionTerminal.PrivateKeyFileName))
				{
					File.Delete(this.ConnectionTerminal.PrivateKeyFileName);
				}
			}

			_sshTerminal.Disconnect();
			base.Disconnecting();

			// While a connect is in flight, the handlers are detached and the flag is set, so any
			// handler call still delivered only removes the instance. Otherwise the instance is
			// removed at once.
			if (_connecting)
			{
				_sshTerminal.Connected -= SshTerminalConnected;
				_sshTerminal.Disconnected -= SshTerminalDisconnected;
				_sshTerminal.SshServerAuthentication -= SshTerminalServerMismatch;
				_terminalDisconnected = true;
			}
			else
			{
				var res = instances.Remove(this);
			}
		}

		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			// The base result is ignored. Setup always returns true.
			var result = base.Setup(connection, openConnectionMode);

			EmbeddedSshTerminalTunnelConnector.SetTerminal(_sshTerminal, ConnectionResult.Connection);

			// Only the first forward is shown. An empty Source is replaced with "localhost" on the
			// connection object itself before the model is built.
			if (connection.Terminal.PortForwards != null && connection.Terminal.PortForwards.Length > 0)
			{
				if (String.IsNullOrEmpty(connection.Terminal.PortForwards[0].Source))
				{
					connection.Terminal.PortForwards[0].Source = "localhost";
				}

				PortForward = new PortForwardModel(connection.Terminal.PortForwards[0]);
			}

			// The terminal box is hidden when ShowLogs is false, leaving only the port-forward
			// panel.
			if (!connection.Terminal.ShowLogs) gbTerminal.Hidden = true;

			// Any earlier log file for this connection is deleted, whether or not logging is
			// enabled now.
			SessionLogsManager.DeleteLogFile(connection);

			if (OptionManager.Options.EnableSessionLogging)
			{
				_hasLog = true;
				_logPath = SessionLogsManager.GetLogFilePath(connection);
			}

			return true;
		}

		#endregion

		#region Events

		#region Ssh Terminal

		public void SshTerminalConnected(object sender, EventArgs args)
		{
			if (_terminalDisconnected)
			{
				var res = instances.Remove(this);
			}
			else
			{
				// On success, the inline key file is deleted, the status turns green and
				// connected, and the container stops showing progress.
				Kernel.UIService.Invoke(() =>
				{
					if (!String.IsNullOrEmpty(this.ConnectionTerminal.PrivateKeyData))
					{
						if (File.Exists(this.ConnectionTerminal.PrivateKeyFileName))
						{
							File.Delete(this.ConnectionTerminal.PrivateKeyFileName);
						}
					}

					connectionStatusMessage = UIResources.lblConnectionStatusConnected;
					connectionStatusColor = ColorConstants.DarkGreen;

					if (EmbeddedContainer != null)
						EmbeddedContainer.IsProcessing = false;

					_connecting = false;
				});
			}
		}

		public void SshTerminalDisconnected(object sender, EventArgs args)
		{
			if (_terminalDisconnected)
			{
				var res = instances.Remove(this);
			}
			else
			{
				Kernel.UIService.Invoke(() =>
				{
					// Unsubscribing first means a repeated disconnect notification does not run
					// this block twice.
					_sshTerminal.Connected -= SshTerminalConnected;
					_sshTerminal.Disconnected -= SshTerminalDisconnected;
					_sshTerminal.SshServerAuthentication -= SshTerminalServerMismatch;

					if (EmbeddedContainer != null)
						EmbeddedContainer.IsProcessing = false;

					_connecting = false;

					// An error is shown only when the reason is neither Success nor
					// UserByPassDuringConnection. The message gets the reason's name and its
					// integer code. The view closes in every case.
					if (this._sshTerminal.DisconnectionReason != CompletionCode.Success)
					{
						// Ended by user
						if (this._sshTerminal.DisconnectionReason != CompletionCode.UserByPassDuringConnection)
						{
							Kernel.UIService.ShowErrorMessage(UIResources.lblDisconnected,
								String.Format(Resources.lblMSGConnectionEndedError,
									this._sshTerminal.DisconnectionReason, (int)this._sshTerminal.DisconnectionReason), false);
						}
					}

					this.Close();
				});
			}
		}

		/// <summary>
		/// Asks the user whether to accept the server key and returns the chosen response
		/// </summary>
		public SshServerAuthenticationResponse SshTerminalServerMismatch(object sender, SshServerAuthenticationCode code, string fingerprint)
		{
			// Any outcome other than OK in the dialog, including a cancel, leaves DenyOnce. The
			// lambda captures res and assigns the dialog's answer to it.
			var res = SshServerAuthenticationResponse.DenyOnce;

			if (_terminalDisconnected)
			{
				this.DangerousRelease();

				var r = instances.Remove(this);

				return SshServerAuthenticationResponse.DenyOnce;
			}

			Kernel.UIService.Invoke(() =>
			{
				var form = new ServerMismatchViewController(_sshTerminal.Host, _sshTerminal.Port, fingerprint);
				var dialogResult = DialogHelper.RunSheetForController(form);

				if (dialogResult == DialogResult.OK)
				{
					// RememberServer chooses between saving the key and allowing the connection
					// only this time.
					if (form.RememberServer) res = SshServerAuthenticationResponse.SaveKeyAllow;
					else res = SshServerAuthenticationResponse.Allow;
				}
			});

			return res;
		}

		private void SshTerminal_Log(object sender, LogType type, string message)
		{
			// Logging is skipped when the connection settings are gone, when logging was off at
			// Setup, or when the path has no directory part.
			if (this.Connection == null || this.ConnectionTerminal == null) return;

			// If connection is not connection logging then do nothing
			if (!_hasLog) return;

			// if File is empty then do nothing
			if (String.IsNullOrEmpty(_logPath)) return;

			// Try to open the directory, if not exist, we create it, it it fail, nothing we can do.
			var directory = Path.GetDirectoryName(_logPath);

			if (String.IsNullOrEmpty(directory)) return;

			// After creating the directory or the file, the code checks again that it exists. If
			// it still does not, it returns without writing.
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);

				if (!Directory.Exists(directory)) return;
			}

			// If file do not exist, create it.
			if (!File.Exists(_logPath))
			{
				using (FileStream fs = File.Create(_logPath))
				{
					fs.Close();
				}

				// Verify if the file is existing after trying his creation.  If not, nothing can be logged
				// for this connection.
				if (!File.Exists(_logPath)) return;
			}

			using (StreamWriter w = File.AppendText(_logPath))
			{
				// Each entry is the short date, the long time, a tab and the message. It is
				// written with Write rather than WriteLine, so no newline is added between
				// entries.
				string line = String.Format("{0} {1}\t {2}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(), message);

				w.Write(line);
				w.Close();
			}
		}

		#endregion

		#endregion
	}
}
