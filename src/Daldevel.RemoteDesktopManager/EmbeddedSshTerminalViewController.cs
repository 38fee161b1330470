/*
 * Hosts an SSH terminal view inside an embedded connection container and reacts to its connect,
 * disconnect, server-key and log events. Setup configures the terminal, logging and recording
 * paths, and LoadView attaches the terminal view and subscribes to its events. Connect starts the
 * session and recording, and the Connected handler then runs after-connect macros on a background
 * worker. The Disconnected handler stops recording, reports errors, and then reconnects or closes.
 * A static list holds live controllers, and the m_bConnecting and m_bAborting flags let a
 * disconnect during connection silence the terminal callbacks that follow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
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
using Daldevel.Utils;
using Foundation;
using Client;
using ObjCRuntime;

// ReSharper disable InconsistentNaming
namespace Daldevel.RemoteDesktopManager
{
    public partial class EmbeddedSshTerminalViewController : BaseEmbeddedViewController, IDaldevelTerminalViewController, IManagedBroadcastableTerminal
    {
        public EmbeddedSshTerminalViewController(IntPtr handle) : base (handle)
        {
        }

        public EmbeddedSshTerminalViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult, UIResources.SSHTerminal)
        {
        }

        /// <summary>
        /// Terminal view owned by this controller; it is created with the controller and added as
        /// the subview in LoadView.
        /// </summary>
        private readonly SshTerminal m_sshTerminal = new SshTerminal();

        /// <summary>
        /// Set by Disconnecting while a connection is still in progress; later terminal callbacks
        /// then only remove this controller from m_current and return.
        /// </summary>
        private bool m_bAborting;
        /// <summary>
        /// True from Connect until the macros worker completes or the session disconnects;
        /// Disconnecting uses it to choose between a plain removal and an abort.
        /// </summary>
        private bool m_bConnecting;

        private BackgroundWorker m_macrosWorker;
        /// <summary>
        /// Set by Reconnect; Connect then records to a numbered file, and the Disconnected handler
        /// calls Connect again instead of closing.
        /// </summary>
        private bool m_reconnecting;

        /// <summary>
        /// Suffix for reconnect recording files, starting at 1 and rising once per reconnect.
        /// </summary>
        private int m_sessionLogsId = 1;
        /// <summary>
        /// Shared by all instances: LoadView adds each controller, and the disconnect and abort
        /// paths remove it.
        /// </summary>
        private static readonly List<EmbeddedSshTerminalViewController> m_current = new List<EmbeddedSshTerminalViewController>();

        private bool m_bLogging;
        /// <summary>
        /// True when the per-connection log holds formatted output (Data entries) rather than
        /// non-Data events.
        /// </summary>
        private bool m_bLogFormat;
        private string m_sLogPath;

        private bool m_bSessionLogging;
        private string m_sSessionLogPath;

        /// <summary>
        /// Recording file path; when empty, Connect starts no recording and the Disconnected
        /// handler stops none.
        /// </summary>
        private string m_sessionPath;

        private bool m_alwaysAcceptFingerprint;

        public IDaldevelTerminal Terminal
        {
            get { return m_sshTerminal; }
        }

        private bool AlwaysAcceptFingerprint
        {
            get { return m_alwaysAcceptFingerprint; }
            set { m_alwaysAcceptFingerprint = value; }
        }

        #region BaseEmbeddedViewController overrides

        public override bool IsSSHTerminal
        {
            get { return true; }
        }

        /// <summary>
        /// Marks the container busy, connects and focuses the terminal, and starts recording if a
        /// path is set; the value returned is that of base.Connect.
        /// </summary>
        public override bool Connect()
        {
            EmbeddedContainer.IsProcessing = true;
            m_bConnecting = true;

            var bRes = m_sshTerminal.Connect();
            var bFocus = m_sshTerminal.BecomeFirstResponder();

            if (!string.IsNullOrEmpty(m_sessionPath))
            {
                var recordingPath = m_sessionPath;
                if (m_reconnecting)
                {
                    // On reconnect the id goes between name and extension, e.g. "/r/s.txt" with id
                    // 1 gives "/r/s_1.txt", then "/r/s_2.txt", so each reconnect records to its
                    // own file.
                    recordingPath = string.Empty;

                    var directoryName = Path.GetDirectoryName(m_sessionPath);
                    var fileName = (Path.GetFileNameWithoutExtension(m_sessionPath) + "_" + m_sessionLogsId + Path.GetExtension(m_sessionPath));
                    recordingPath = Path.Combine(directoryName, fileName);

                    m_sessionLogsId++;
                }

                m_sshTerminal.TerminalControl.RecordStart(recordingPath);
            }

            return base.Connect();
        }

        /// <summary>
        /// Cancels any running macros, deletes the key file, disconnects the terminal and
        /// unregisters from broadcasting. If still connecting, it detaches the connect, disconnect
        /// and authentication handlers and sets m_bAborting; the Log handler stays attached.
        /// </summary>
        public override void Disconnecting()
        {
            if (m_macrosWorker != null)
            {
                if(m_macrosWorker.IsBusy)
                    m_macrosWorker.CancelAsync();
            }

            // When the key is given as inline data, the file at PrivateKeyFileName is deleted
            // here; the Connected handler does the same.
            if (!string.IsNullOrEmpty(Connection.Terminal.PrivateKeyData))
            {
                if (File.Exists(Connection.Terminal.PrivateKeyFileName))
                    File.Delete(Connection.Terminal.PrivateKeyFileName);
            }

            m_sshTerminal.Disconnect();

            base.Disconnecting();

            TerminalBroadcastManager.UnregisterTerminal(this);

            // Not connecting means no pending callbacks to silence, so the controller is just
            // dropped from the shared list.
            if (!m_bConnecting)
            {
                m_current.Remove(this);
                return;
            }

            m_sshTerminal.Connected -= SshTerminalConnected;
            m_sshTerminal.Disconnected -= SshTerminalDisconnected;
            m_sshTerminal.SshServerAuthentication -= SshTerminalServerMismatch;

            m_bAborting = true;
        }

        /// <summary>
        /// Builds a 300x200 root view that resizes with its container, with the terminal filling
        /// it, then subscribes to the terminal events and registers in m_current.
        /// </summary>
        public override void LoadView()
        {
            View = new BaseView();

            View.Frame = new CGRect(0.0f, 0.0f, 300.0f, 200.0f);
            View.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin | NSViewResizingMask.HeightSizable | NSViewResizingMask.MaxYMargin;

            View.AddSubview(m_sshTerminal);
            m_sshTerminal.Frame = new CGRect(0.0f, 0.0f, 300.0f, 200.0f);
            m_sshTerminal.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            m_sshTerminal.Connected += SshTerminalConnected;
            m_sshTerminal.Disconnected += SshTerminalDisconnected;
            m_sshTerminal.SshServerAuthentication += SshTerminalServerMismatch;
            m_sshTerminal.Log += sshTerminal_Log;

            View.TranslatesAutoresizingMaskIntoConstraints = true;

            m_current.Add(this);
        }

        /// <summary>
        /// The flag is set before the terminal disconnects so that the Disconnected handler calls
        /// Connect again; the visible text is cleared first.
        /// </summary>
        public override void Reconnect()
        {
            m_reconnecting = true;
            base.Reconnect();

            ((NSTextView)m_sshTerminal.TerminalControl).TextStorage.SetString(new NSAttributedString());

            m_sshTerminal.Disconnect();
        }

        public void Send(IntPtr text, int textSize, byte isNumPad, byte isCtrl, int keyCode)
        {
            m_sshTerminal.Send(text, textSize, isNumPad, isCtrl, keyCode);
        }

        /// <summary>
        /// Returns false only when the connection requires session recording and RecorderManager
        /// yields no path; otherwise true.
        /// </summary>
        public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
        {
            base.Setup(connection, openConnectionMode);

            EmbeddedSshTerminalConnector.SetTerminal(m_sshTerminal, ConnectionResult.Connection);
            TerminalBroadcastManager.RegisterTerminal(EmbeddedContainer as IEmbeddedContainerView);

            m_sshTerminal.TerminalControl.OnSend += terminalControl_OnSend;

            AlwaysAcceptFingerprint = connection.Terminal.AlwaysAcceptFingerprint;

            SessionLogsManager.DeleteLogFile(connection);
            if (connection.Terminal.EnableLogging)
            {
                m_bLogging = true;
                m_bLogFormat = false;
                m_sLogPath = connection.Terminal.LogPath;

                // Overwrite is the default, and only formatted-output mode consults the overwrite
                // mode. Default falls back to the global option, Prompt overwrites only on Yes, so
                // Cancel appends, and Append keeps the file. Raw mode always deletes an existing
                // log.
                bool bLogOverwrite = true;
                if (connection.Terminal.LogMode == TerminalLogMode.Formattedoutput)
                {
                    m_bLogFormat = true;
                    m_sshTerminal.TerminalControl.PrintOutput = true;

                    TerminalLogOverwriteMode overwriteMode = connection.Terminal.LogOverwriteMode;
                    if (overwriteMode == TerminalLogOverwriteMode.Default)
                        overwriteMode = OptionManager.Options.Terminal.LogOverwriteMode;

                    if (overwriteMode == TerminalLogOverwriteMode.Prompt)
                        bLogOverwrite = Kernel.UIService.ShowYesNoCancelMessage(null, MsgResources.TheLogFileAlreadyExistsWhatDoYouWantToDo, MsgResources.OverwriteTheExistingFile, MsgResources.AppendToTheExistingFile, MsgResources.Cancel, null) == DialogResult.Yes;
                    else if (overwriteMode == TerminalLogOverwriteMode.Append)
                        bLogOverwrite = false;
                }

                if (bLogOverwrite)
                {
                    if (File.Exists(connection.Terminal.LogPath))
                        File.Delete(connection.Terminal.LogPath);
                }
            }

            if (OptionManager.Options.EnableSessionLogging)
            {
                m_bSessionLogging = true;
                m_sSessionLogPath = SessionLogsManager.GetLogFilePath(connection);
            }

            SessionLogsManager.DeleteRecordingFile(connection);
            if (OptionManager.Options.EnableSessionRecording)
            {
                m_sessionPath = SessionLogsManager.GetRecordingFilePath(connection);

                // A failure to create the recording directory is only logged; setup continues.
                try
                {
                    var directoryName = Path.GetDirectoryName(m_sessionPath);
                    if (!string.IsNullOrEmpty(directoryName))
                    {
                        if (!Directory.Exists(directoryName))
                        {
                            var directoryInfo = Directory.CreateDirectory(directoryName);
                        }
                    }
                }
                catch (Exception exc)
                {
                    LogManager.LogDebug(exc, false);
                }
            }

            // A recorder-supplied path replaces the one taken from the options.
            if (ConnectionResult.HasSessionRecording)
            {
                m_sessionPath = RecorderManager.SetTerminalRecordingPath(this);
                if (string.IsNullOrWhiteSpace(m_sessionPath))
                {
                    return false;
                }

                EmbeddedContainer.IsRecording = true;
            }

            return true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Clears the busy state. Unless aborting, it deletes the key file on the UI thread and
        /// starts the cancellable macros worker.
        /// </summary>
        public void SshTerminalConnected(object sender, EventArgs args)
        {
            EmbeddedContainer.IsProcessing = false;
            if (m_bAborting)
            {
                m_current.Remove(this);
                return;
            }

            Kernel.UIService.Invoke(() =>
            {
                if (!string.IsNullOrEmpty(Connection.Terminal.PrivateKeyData))
                {
                    if (File.Exists(Connection.Terminal.PrivateKeyFileName))
                        File.Delete(Connection.Terminal.PrivateKeyFileName);
                }

                m_macrosWorker = new BackgroundWorker();
                m_macrosWorker.WorkerSupportsCancellation = true;

                m_macrosWorker.DoWork += MacrosWorker_DoWork;
                m_macrosWorker.RunWorkerCompleted += worker_RunWorkerCompleted;
                m_macrosWorker.RunWorkerAsync();
            });
        }

        /// <summary>
        /// Runs on the worker thread and checks for cancellation before each step. Putty
        /// connections with SubMode 0 send their own commands. Others send each after-connect
        /// macro, appending a carriage return if enabled and waiting the macro delay after each.
        /// Any command line is sent last with a carriage return.
        /// </summary>
        void MacrosWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (Connection == null || m_macrosWorker.CancellationPending) { e.Cancel = true; return; }

            if (Connection.ConnectionType == ConnectionType.Putty && Connection.SubMode == 0)
            {
                PuttyConnectionTypeDescriptor.SendCommands(Connection);
            }
            else
            {
                if (Connection == null || m_macrosWorker.CancellationPending) { e.Cancel = true; return; }

                if (Connection.Terminal != null)
                {
                    if (!ArrayUtils.IsNullOrEmpty(Connection.Terminal.AfterConnectMacros))
                    {
                        foreach (var command in Connection.Terminal.AfterConnectMacros)
                        {
                            if (Connection == null || m_macrosWorker.CancellationPending) { e.Cancel = true; return; }

                            var strCommand = command;
                            if (Connection.Terminal.AfterConnectMacroEnterAfterCommand)
                                strCommand += "\r";

                            if (Connection == null || m_macrosWorker.CancellationPending) { e.Cancel = true; return; }

                            Kernel.SendKeyService.Send(strCommand, 200, Connection.Terminal.AfterConnectMacroDelay, Connection, Connection.AllowPasswordVariable);

                            if (Connection == null || m_macrosWorker.CancellationPending) { e.Cancel = true; return; }

                            Kernel.UIService.Sleep(Connection.Terminal.AfterConnectMacroDelay);
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(Connection.CommandLine))
            {
                if (Connection == null || m_macrosWorker.CancellationPending) { e.Cancel = true; return; }

                Kernel.SendKeyService.Send(Connection.CommandLine + "\r", 200, 200, Connection, Connection.AllowPasswordVariable);
            }
        }

        /// <summary>
        /// Clearing m_bConnecting here means a later Disconnecting is treated as a plain removal,
        /// not an abort; worker errors are logged without a prompt.
        /// </summary>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Kernel.LogService.LogSilentError(e.Error);
            }
            m_bConnecting = false;
            m_macrosWorker = null;
        }

        /// <summary>
        /// The session log gets every non-Data entry. The per-connection log gets Data entries only
        /// in formatted mode and non-Data entries only otherwise, so in formatted mode a Data entry
        /// reaches only the per-connection log.
        /// </summary>
        private void sshTerminal_Log(object sender, LogType logType, string message)
        {
            if (Connection == null || Connection.Terminal == null)
                return;

            if (m_bSessionLogging)
            {
                if (logType != LogType.Data)
                {
                    logIn(m_sSessionLogPath, message, logType);
                }
            }

            if (m_bLogging)
            {
                if (m_bLogFormat && logType == LogType.Data || !m_bLogFormat && logType != LogType.Data)
                {
                    logIn(m_sLogPath, message, logType);
                }
            }
        }

        /// <summary>
        /// Returns silently on an empty path or directory. It creates the directory and file if
        /// missing, then appends one entry built from date, time and message, with a separate
        /// template for Data. IO errors are logged, not thrown.
        /// </summary>
        private void logIn(string sPath, string message, LogType logType)
        {
            if (string.IsNullOrEmpty(sPath))
                return;

            var dir = Path.GetDirectoryName(sPath);
            if (string.IsNullOrEmpty(dir))
                return;

            try
            {
                if (!Directory.Exists(dir))
                {
                    var di = Directory.CreateDirectory(dir);
                    if (!Directory.Exists(dir))
                        return;
                }

                if (!File.Exists(sPath))
                {
                    using (var fs = File.Create(sPath)) { fs.Close(); }
                    if (!File.Exists(sPath))
                        return;
                }

                if (logType == LogType.Data)
                {
                    using (StreamWriter textWriter = File.AppendText(sPath))
                    {
                        var logMessage = string.Format(Resources.SSHTerminalSendInputLogEntry, DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(), message);
                        textWriter.Write(logMessage);
                        textWriter.Close();
                    }
                }
                else
                {
                    using (StreamWriter textWriter = File.AppendText(sPath))
                    {
                        var logMessage = string.Format(Resources.SSHTerminalLogEntry, DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(), message);
                        textWriter.Write(logMessage);
                        textWriter.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
            }
        }

        /// <summary>
        /// Forwards each keystroke to the broadcast manager, passing this controller as the source.
        /// </summary>
        void terminalControl_OnSend(IntPtr txt, int textSize, byte isNumPad, byte isCtrl, int keyCode)
        {
            TerminalBroadcastManager.Broadcast(txt, textSize, isNumPad, isCtrl, keyCode, this);
        }

        /// <summary>
        /// Unless aborting, runs on the UI thread: it stops recording, reports abnormal endings,
        /// then reconnects or optionally closes.
        /// </summary>
        public void SshTerminalDisconnected(object sender, EventArgs args)
        {
            if (m_bAborting)
            {
                m_current.Remove(this);
                return;
            }

            Kernel.UIService.Invoke(() =>
            {
                // On a plain disconnect the handlers are detached; during a reconnect they stay so
                // that the new session still raises them.
                if (!m_reconnecting)
                {
                    m_sshTerminal.Connected -= SshTerminalConnected;
                    m_sshTerminal.Disconnected -= SshTerminalDisconnected;
                    m_sshTerminal.SshServerAuthentication -= SshTerminalServerMismatch;
                }

                m_bConnecting = false;

                if (!string.IsNullOrEmpty(m_sessionPath))
                {
                    m_sshTerminal.TerminalControl.RecordStop();
                    if (OptionManager.Options.AutomaticallyOpenFileLocationAfterSessionRecording)
                    {
                        var dir = Path.GetDirectoryName(m_sessionPath);
                        if (dir != null) Process.Start(dir);
                    }
                }

                // An error is shown for every code except Success and Aborted.
                if (m_sshTerminal.DisconnectionReason != CompletionCode.Success)
                {
                    if (m_sshTerminal.DisconnectionReason != CompletionCode.Aborted)
                    {
                        Kernel.UIService.ShowErrorMessage(UIResources.lblDisconnected,
                            String.Format(Resources.TerminalSessionDisconnectedReasonCode,
                                m_sshTerminal.DisconnectionReason, (int)m_sshTerminal.DisconnectionReason), false);
                    }
                }

                if (m_reconnecting)
                {
                    var bRes = Connect();
                }
                else
                {
                    if (Connection.Terminal.CloseOnDisconnect)
                        Close();
                }

                // Reset only after Connect has read the flag to pick the numbered recording file.
                m_reconnecting = false;
            });
        }

        /// <summary>
        /// Returns Close when aborting and Accept when fingerprints are always accepted. Otherwise
        /// it shows a sheet on the UI thread, where OK gives AcceptAndSave if the server is to be
        /// remembered and Accept if not. authResponse stays Close unless the sheet returns OK.
        /// </summary>
        public SshServerAuthenticationResponse SshTerminalServerMismatch(object sender, SshServerAuthenticationCode code, string fingerprint)
        {
            if (m_bAborting)
            {
                m_current.Remove(this);
                return SshServerAuthenticationResponse.Close;
            }

            if (AlwaysAcceptFingerprint)
                return SshServerAuthenticationResponse.Accept;

            SshServerAuthenticationResponse authResponse = SshServerAuthenticationResponse.Close;

            Kernel.UIService.Invoke(() =>
            {
                var controller = new ServerMismatchViewController(m_sshTerminal.Host, m_sshTerminal.Port, fingerprint);

                if (DialogHelper.RunSheetForController(controller) == DialogResult.OK)
                {
                    if (controller.RememberServer)
                        authResponse = SshServerAuthenticationResponse.AcceptAndSave;
                    else
                        authResponse = SshServerAuthenticationResponse.Accept;
                }
            });

            return authResponse;

        }

        #endregion
    }
}
