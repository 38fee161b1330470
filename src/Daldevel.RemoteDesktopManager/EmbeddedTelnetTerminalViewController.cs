/*
 * Embeds a telnet terminal view in a connection tab, relays the terminal's connect, disconnect and
 * log events, and keeps every loaded controller in a shared static list. The order of calls is
 * LoadView, then Setup, then Connect. LoadView builds the view, subscribes to the terminal's
 * events and registers the controller in the list. Setup configures the terminal and prepares
 * session log and recording paths, and Connect starts the session. The _eventInExecution flag
 * decides whether Disconnecting removes the controller from the list itself or leaves that to a
 * later Connected or Disconnected handler, which then sees _disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using AppKit;
using CoreGraphics;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Client;
using Kernel = Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
    public class EmbeddedTelnetTerminalViewController : BaseEmbeddedViewController, IDaldevelTerminalViewController
    {
        /// <summary>
        /// Set by Disconnecting while an event was still pending; the handlers then only drop this
        /// controller from _openedTerminals and do nothing else.
        /// </summary>
        bool _disposed;

        bool _logEnabled;

        /// <summary>
        /// True from Connect until a Connected or Disconnected handler finishes its UI-thread
        /// block.
        /// </summary>
        bool _eventInExecution;
        string _logFileName;

        /// <summary>
        /// Shared by all instances: LoadView adds to it; Disconnecting or a handler seeing
        /// _disposed removes from it.
        /// </summary>
        private static readonly List<EmbeddedTelnetTerminalViewController>
            _openedTerminals = new List<EmbeddedTelnetTerminalViewController>();

        public EmbeddedTelnetTerminalViewController(IntPtr handle) : base(handle)
        {

        }

        public EmbeddedTelnetTerminalViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult, "terminal")
        {
        }

        /// <summary>
        /// Created with the controller, so it exists before LoadView adds it as a subview and
        /// before Setup configures it.
        /// </summary>
        private readonly TelnetTerminal _telnet = new TelnetTerminal();
        public IDaldevelTerminal Terminal => _telnet;

        public override bool Connect()
        {
            // Raised before connecting, so a disconnect before any event arrives takes the
            // deferred removal path in Disconnecting.
            _eventInExecution = true;

            bool result =_telnet.Connect();
            // Makes the terminal view the first responder so keyboard input goes to it.
            _telnet.BecomeFirstResponder();

            return base.Connect();
        }

        public override void Disconnecting()
        {
            _telnet.Disconnect();
            base.Disconnecting();

            // With no pending event, the controller leaves the list here; otherwise it
            // unsubscribes and marks itself disposed so the event that arrives later removes it.
            if (!_eventInExecution)
            {
                _openedTerminals.Remove(this);
                return;
            }

            _telnet.Connected -= TelnetConnected;
            _telnet.Disconnected -= TelnetDisconnected;
            _disposed = true;
        }

        // Needed for synchrone calls like preview
        public override void LoadView()
        {
            // Starts at 300x200 and resizes with its container; the terminal subview is given the
            // same frame and stretches to fill it.
            View = new BaseView();
            View.Frame = new CGRect(0, 0, 300, 200);
            View.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin |
                                    NSViewResizingMask.MinYMargin | NSViewResizingMask.HeightSizable | NSViewResizingMask.MaxYMargin;

            View.AddSubview(_telnet);

            _telnet.Frame = new CGRect(0, 0, 300, 200);
            _telnet.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            // Events are wired only when the view loads, so a controller whose view never loads
            // receives no terminal events.
            _telnet.Connected += TelnetConnected;
            _telnet.Disconnected += TelnetDisconnected;
            _telnet.Log += _puttyTerminal_Log;

            View.TranslatesAutoresizingMaskIntoConstraints = true;

            _openedTerminals.Add(this);
        }

        public override bool Setup(
            Connection connection, 
            OpenConnectionMode openConnectionMode)
        {
            base.Setup(connection, openConnectionMode);
            // The terminal is configured from ConnectionResult.Connection set up by base.Setup,
            // not directly from the connection argument.
            EmbeddedTelnetTerminalConnector.SetTerminal(_telnet, ConnectionResult.Connection);

            // The previous log file is deleted on every setup; a path is stored only when logging
            // is enabled, and _puttyTerminal_Log writes only when that path is set.
            SessionLogsManager.DeleteLogFile(connection);
            if (OptionManager.Options.EnableSessionLogging)
            {
                _logEnabled = true;
                _logFileName = SessionLogsManager.GetLogFilePath(connection);
            }

            // For recording only the target directory is prepared; a failure is logged and Setup
            // still returns true.
            SessionLogsManager.DeleteRecordingFile(connection);
            if (OptionManager.Options.EnableSessionRecording)
            {
                string path = SessionLogsManager.GetRecordingFilePath(connection);
                try
                {
                    string directoryPath = Path.GetDirectoryName(path);
                    if (!string.IsNullOrEmpty(directoryPath))
                    {
                        if (!Directory.Exists(directoryPath))
                        {
                            Directory.CreateDirectory(directoryPath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    bool exceptionCopied = LogManager.LogDebug(ex);
                }
            }

            return true;
        }

        /// <summary>
        /// When disposed, only removes this controller from the list; otherwise, on the UI thread,
        /// sends startup commands for Putty connections in Session sub-mode and clears the pending
        /// flag.
        /// </summary>
        public void TelnetConnected(object sender, EventArgs args)
        {
            if (_disposed)
            {
                _openedTerminals.Remove(this);
                return;
            }
            Kernel.UIService.Invoke(() =>
            {
                if (Connection.ConnectionType == ConnectionType.Putty &&
                    Connection.SubMode == PuttySessionBases.Session)
                {
                    PuttyConnectionTypeDescriptor.SendCommands(Connection);
                }
                _eventInExecution = false;
            });
        }

        /// <summary>
        /// On the UI thread, unsubscribes, reports any completion code other than Ok with its name
        /// and numeric value, then closes the view.
        /// </summary>
        public void TelnetDisconnected(object sender, EventArgs args)
        {
            if (_disposed)
            {
                _openedTerminals.Remove(this);
                return;
            }
            Kernel.UIService.Invoke(() =>
            {
                _telnet.Connected -= TelnetConnected;
                _telnet.Disconnected -= TelnetDisconnected;
                _eventInExecution = false;
                if (_telnet.DisconnectionReason != CompletionCode.Ok)
                {
                    Kernel.UIService.ShowErrorMessage(UIResources.lblDisconnected,
                        $"The connection was closed with the code {_telnet.DisconnectionReason} ({(int)_telnet.DisconnectionReason})");
                }

                this.Close();
            });
        }

        /// <summary>
        /// Appends each terminal log message to the session log file, creating the directory and
        /// the file on demand and returning silently at each step that fails.
        /// </summary>
        private void _puttyTerminal_Log(object sender, LogType type, string message)
        {
            if (Connection == null || Connection.Terminal == null)
                return;

            if (!_logEnabled)
                return;

            if (string.IsNullOrEmpty(_logFileName))
                return;

            string directoryPath = Path.GetDirectoryName(_logFileName);
            if (string.IsNullOrEmpty(directoryPath))
                return;

            if (!Directory.Exists(directoryPath))
            {
                DirectoryInfo info = Directory.CreateDirectory(directoryPath);
                if (!Directory.Exists(directoryPath))
                    return;
            }

            if (!File.Exists(_logFileName))
            {
                using (FileStream fs = File.Create(_logFileName))
                {
                    fs.Close();
                }

                if (!File.Exists(_logFileName))
                    return;
            }

            using (StreamWriter sw = File.AppendText(_logFileName))
            {
                // The entry is a header with the local short date and long time followed by the
                // message; no line break is added, so entries run together unless the message ends
                // with one.
                string logEntryString = string.Format("|-- Log From Putty @ {0} {1}--|{2}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(), message);

                sw.Write(logEntryString);
                sw.Close();
            }
        }
    }
}
