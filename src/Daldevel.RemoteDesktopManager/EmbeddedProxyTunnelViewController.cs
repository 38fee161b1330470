/*
 * Hosts a proxy tunnel inside an embedded connection view, shows its endpoints through
 * key-value-observable properties and appends its events to a read-only log. Setup copies the
 * connection's proxy settings into a ProxyTunnel and subscribes the handlers; Connect,
 * Disconnecting and Close then start or stop the tunnel before deferring to the base controller.
 * Tunnel callbacks are marshalled through ThreadManager.Invoke before they touch the text view or
 * the bound status properties.
 */
using System;
using System.Linq;
using Client;
using Foundation;
using AppKit;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EmbeddedProxyTunnelViewController")]
    public partial class EmbeddedProxyTunnelViewController : BaseEmbeddedViewController
    {
        /// <summary>
        /// Text attributes shared by every log append: an 11-point Consolas font in white.
        /// </summary>
        readonly NSDictionary _logTextAttributes;

        /// <summary>
        /// The single tunnel this controller drives; it is created in both constructors, so it is
        /// never null.
        /// </summary>
        readonly ProxyTunnel _proxyTunnel;

        /// <summary>
        /// Used when the native side instantiates the controller from a handle; it builds the same
        /// state as the other constructor.
        /// </summary>
        public EmbeddedProxyTunnelViewController(IntPtr handle) : base(handle)
        {
            _logTextAttributes = NSDictionary.FromObjectsAndKeys(new NSObject[]
            {
                FontHelper.GetFont("Consolas", 11),
                NSColor.White,
            }, new NSString[]
            {
                AppkitConstants.NSFontAttributeName,
                AppkitConstants.NSForegroundColorAttributeName,
            });

            _proxyTunnel = new ProxyTunnel();
        }

        public EmbeddedProxyTunnelViewController(Business.Connectors.Results.EmbeddedConnectionResult embeddedConnectionResult)
            : base(embeddedConnectionResult, "EmbeddedProxyTunnelViewController")
        {
            _logTextAttributes = NSDictionary.FromObjectsAndKeys(new NSObject[]
            {
                FontHelper.GetFont("Consolas", 11),
                NSColor.White,
            }, new NSString[]
            {
                AppkitConstants.NSFontAttributeName,
                AppkitConstants.NSForegroundColorAttributeName,
            });

            _proxyTunnel = new ProxyTunnel();
        }

		#region Outlets

        [Outlet]
        NSTextView txtLogs { get; set; }

        /// <summary>
        /// Disposes the log outlet and clears the reference so later code sees null instead of a
        /// released native object.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (txtLogs != null)
            {
                txtLogs.Dispose();
                txtLogs = null;
            }
        }

        /// <summary>
        /// Each exported property raises WillChangeValue and DidChangeValue around its assignment
        /// so bound views refresh; the key strings must match the Export names exactly.
        /// </summary>
        [Export("connectionStatus")]
		public string ConnectionStatus { 
            get { return _connectionStatus; } 
            set { WillChangeValue("connectionStatus"); _connectionStatus = value; DidChangeValue("connectionStatus"); } 
        }
        string _connectionStatus;

        [Export("connectionStatusColor")]
		public NSColor ConnectionStatusColor { 
            get { return _connectionStatusColor; } 
            set { WillChangeValue("connectionStatusColor"); _connectionStatusColor = value; DidChangeValue("connectionStatusColor"); } 
        }
        NSColor _connectionStatusColor;

        [Export("destination")]
		public string Destination { 
            get { return _destination; } 
            set { WillChangeValue("destination"); _destination = value; DidChangeValue("destination"); } 
        }
        string _destination;

        [Export("destinationPort")]
		public int DestinationPort { 
            get { return _destinationPort; } 
            set { WillChangeValue("destinationPort"); _destinationPort = value; DidChangeValue("destinationPort"); } 
        }
        int _destinationPort;

        [Export("source")]
		public string Source { 
            get { return _source; } 
            set { WillChangeValue("source"); _source = value; DidChangeValue("source"); } 
        }
        string _source;

        [Export("sourcePort")]
		public int SourcePort { 
            get { return _sourcePort; } 
            set { WillChangeValue("sourcePort"); _sourcePort = value; DidChangeValue("sourcePort"); } 
        }
        int _sourcePort;

		#endregion

        #region Internalization
        /// <summary>
        /// Hides the base View with a typed cast, which throws if the base view is of another type.
        /// </summary>
        public new EmbeddedProxyTunnelView View => (EmbeddedProxyTunnelView)base.View;

        #endregion

        #region IEmbeddedViewController

        /// <summary>
        /// The tunnel is stopped before the base teardown runs.
        /// </summary>
        public override void Close()
        {
            _proxyTunnel.Disconnect();
            base.Close();
        }

        /// <summary>
        /// The result is the base controller's, not the tunnel's; the tunnel's outcome arrives
        /// later through the Completed handler.
        /// </summary>
        public override bool Connect()
        {
            _proxyTunnel.Connect();
            return base.Connect();
        }

        public override void Disconnecting()
        {
            _proxyTunnel.Disconnect();
            base.Disconnecting();
        }

        /// <summary>
        /// Fails before touching the tunnel when the remote port is zero or negative, showing an
        /// error message. For proxy types outside the four mapped below it returns false before any
        /// handler is attached.
        /// </summary>
        public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
        {
            var res = base.Setup(connection, openConnectionMode);

            if (connection.ProxyTunnel.Port <= 0)
            {
                Kernel.UIService.ShowErrorMessage(MsgResources.TheRemotePortIsInvalidPleaseVerifyYourSettings, false);
                return false;
            }

            // The "localhost" fallback is for display only; the tunnel's own LocalHost gets the
            // raw, possibly empty, value.
            Source = !string.IsNullOrEmpty(connection.ProxyTunnel.LocalHost)
                ? connection.ProxyTunnel.LocalHost
                : "localhost";
            SourcePort = connection.ProxyTunnel.LocalPort;
            Destination = connection.ProxyTunnel.Host;
            DestinationPort = connection.ProxyTunnel.Port;

            // HTTP proxies use the CONNECT method; the SOCKS variants map one to one.
            switch (connection.ProxyTunnel.ProxyType)
            {
                case ProxyTunnelType.Http:
                    _proxyTunnel.ProxyType = ProxyType.Connect;
                    break;
                case ProxyTunnelType.Socks4:
                    _proxyTunnel.ProxyType = ProxyType.Socks4;
                    break;
                case ProxyTunnelType.Socks4a:
                    _proxyTunnel.ProxyType = ProxyType.Socks4a;
                    break;
                case ProxyTunnelType.Socks5:
                    _proxyTunnel.ProxyType = ProxyType.Socks5;
                    break;
                default:
                    return false;
            }

            // Only a port of exactly zero is defaulted: HTTP becomes 80 and every SOCKS type
            // becomes 1080, so Socks5 with port 0 connects to the proxy on 1080.
            var port = connection.ProxyTunnel.ProxyPort;
            if (port == 0)
            {
                port = connection.ProxyTunnel.ProxyType == ProxyTunnelType.Http
                    ? 80
                    : 1080;
            }
            _proxyTunnel.ProxyHost = connection.ProxyTunnel.ProxyHost;
            _proxyTunnel.ProxyPort = port;

            _proxyTunnel.ProxyUser = connection.ProxyTunnel.Username;
            // The stored password is converted to a SecretString before it reaches the tunnel.
            _proxyTunnel.ProxyPassword = connection.ProxyTunnel.Password.ToSecretString();

            _proxyTunnel.LocalHost = connection.ProxyTunnel.LocalHost;
            _proxyTunnel.LocalPort = connection.ProxyTunnel.LocalPort;

            _proxyTunnel.Host = connection.ProxyTunnel.Host;
            _proxyTunnel.Port = connection.ProxyTunnel.Port;

            // Handlers are attached only after all settings are in place, so no event reaches a
            // half-configured controller.
            _proxyTunnel.Completed += ProxyTunnelOnConnect;
            _proxyTunnel.Disconnected += ProxyTunnelOnDisconnect;
            _proxyTunnel.Log += ProxyTunnelOnLog;
            _proxyTunnel.NeedProxyPassword += ProxyTunnelOnNeedProxyPassword;

            return true;
        }

        /// <summary>
        /// Logs the completion code, then sets the bound status text and colour: green for Success,
        /// red for any other code.
        /// </summary>
        void ProxyTunnelOnConnect(object sender, CompletionCode e)
        {
            ThreadManager.Invoke(() => {
                NSAttributedString formattedLogString = new NSAttributedString($"Connecting status: {e}{Environment.NewLine}", _logTextAttributes);

                // Editing is enabled only around each append, so the user cannot type into the
                // log.
                txtLogs.Editable = true;
                txtLogs.TextStorage.Append(formattedLogString);
                txtLogs.Editable = false;
                // Reads back the tunnel's LocalPort so the displayed source port matches what the
                // tunnel reports once it completes.
                SourcePort = _proxyTunnel.LocalPort;

                if (e == CompletionCode.Success)
                {
                    ConnectionStatus = UIResources.lblConnectionStatusConnected;
                    ConnectionStatusColor = ColorConstants.DarkGreen;
                }
                else
                {
                    ConnectionStatus = UIResources.lblConnectionStatusNotConnected;
                    ConnectionStatusColor = NSColor.Red;
                }
            }, false);
        }

        /// <summary>
        /// Defers all UI work to ShowProxyTunnelDisconnected on the thread ThreadManager targets.
        /// </summary>
        void ProxyTunnelOnDisconnect(object sender, EventArgs e)
        {
            ThreadManager.Invoke(ShowProxyTunnelDisconnected, false);
        }

        /// <summary>
        /// The message is appended as given, with no newline added, unlike the status lines.
        /// </summary>
        void ProxyTunnelOnLog(object sender, LogType type, string message)
        {
            ThreadManager.Invoke (() => {
                NSAttributedString formattedLogString = new NSAttributedString(message, _logTextAttributes);

                txtLogs.Editable = true;
                txtLogs.TextStorage.Append(formattedLogString);
                txtLogs.Editable = false;
            }, false);
        }

        /// <summary>
        /// Asks the UI service for a password inside the invoked closure and returns it as a
        /// SecretString. An empty password from the dialog yields an empty SecretString.
        /// </summary>
        SecretString ProxyTunnelOnNeedProxyPassword(object _)
        {
            string password = string.Empty;

            ThreadManager.Invoke(() =>
            {
                password = Kernel.UIService.ShowLoginPassword(null, null);
                // When a non-empty password is entered, an "incorrect" notice is written to the
                // log.
                if (!string.IsNullOrEmpty(password))
                {
                    NSAttributedString formattedLogString = new NSAttributedString("Username or Password incorrect", _logTextAttributes);
                    txtLogs.Editable = true;
                    txtLogs.TextStorage.Append(formattedLogString);
                    txtLogs.Editable = false;
                }
            }, false);

            return password.ToSecretString();
        }
        
        void ShowProxyTunnelDisconnected()
        {
            // The tunnel's TerminationCode is read when the message is built, so the log shows the
            // code as it stands at that moment.
            NSAttributedString formattedLogString = new NSAttributedString($"Connectiong status: {_proxyTunnel.TerminationCode}{Environment.NewLine}", _logTextAttributes);

            // Any exception raised while updating the log or the status properties is swallowed,
            // so the disconnect callback never throws.
            try
            {
                txtLogs.Editable = true;
                txtLogs.TextStorage.Append(formattedLogString);
                txtLogs.Editable = false;

                ConnectionStatus = UIResources.lblConnectionStatusNotConnected;
                ConnectionStatusColor = NSColor.Red;
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
