/*
 * Hosts an embedded RDP client control inside a Cocoa view and drives its lifecycle: configuring
 * it from a connection profile, connecting, disconnecting and reconnecting. Setup copies profile
 * and global options onto the client's settings interfaces and must run before Connect, which
 * wires the client events and starts the session. Smart resolution works as a loop: view bounds
 * changes restart a 500 ms timer, and its tick reconnects on the UI thread so the remote desktop
 * takes the view's current size. Reconnect sets a flag so the disconnect handler ignores the
 * session it tears down, and Terminate unhooks observers and timers once.
 */
using AppKit;
using Core;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Foundation;
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Timers;

namespace Daldevel.RemoteDesktopManager
{
    public class EmbeddedRDPViewController : BaseEmbeddedViewController
    {
        /// <summary>
        /// Comment tag passed to the credential store when gateway credentials are written by
        /// UpdateCredentials.
        /// </summary>
        private const string GatewayCredentialComment = "GATEWAY_CREDENTIAL_COMMENT";

        /// <summary>
        /// Debounce timer for smart resolution: each qualifying resize restarts it, and only its
        /// tick triggers a reconnect.
        /// </summary>
        private readonly Timer _smartResolutionTimer;
        /// <summary>
        /// Fires every 60 seconds to reset ReconnectAttemptCount from the current connection
        /// profile.
        /// </summary>
        private readonly Timer pingTimer;

        /// <summary>
        /// Set after one automatic retry with CredSSP enabled, so the disconnect handler retries at
        /// most once per controller.
        /// </summary>
        private bool CertificateIssue;
        /// <summary>
        /// Sizing mode resolved in Setup from the connection setting, falling back to the global
        /// option when the connection says Default.
        /// </summary>
        private RDPScreenSizingMode screenSizingMode;
        /// <summary>
        /// Guards Terminate so its teardown runs a single time even though both Dispose and callers
        /// can invoke it.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Takes the retry budget from the connection's AutoReconnectionAttempts, or 5 when the
        /// result, its connection or the RDP settings chain is null.
        /// </summary>
        public EmbeddedRDPViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult)
        {
            ReconnectAttemptCount = embeddedConnectionResult?.Connection?.RDP.AutoReconnectionAttempts ?? 5;
            // The smart resolution timer is only created here; SmartResizeLiveResizeFinished
            // starts it on demand.
            _smartResolutionTimer = new Timer(500);
            _smartResolutionTimer.Elapsed += SmartResolutionTimerElapsed;
            // The ping timer starts immediately and keeps running until Terminate stops it.
            pingTimer = new Timer(60000);
            pingTimer.Elapsed += PingTimer_Elapsed;
            pingTimer.Start();
        }

        #region Virtual properties
        /// <summary>
        /// Reads the client's short Connected flag, where 1 means connected; a null client or any
        /// exception from the control reports false, with the exception logged.
        /// </summary>
        public override bool Connected
        {
            get
            {
                try
                {
                    return Client != null && Client.Connected == (short)1; 
                }
                catch (Exception e)
                {  
                    Kernel.LogService.LogDebug(e);
                    return false;
                }
            }
        }

        public override bool IsRDP => true;
        public bool SmartResolution { get; private set; }
        public bool SmartSizing { get; private set; }

        /// <summary>
        /// Null in this class; a subclass supplies the actual control, and most methods return
        /// early or fail when it is null.
        /// </summary>
        protected virtual IRDPClient Client
        {
            get { return null; }
        }

        /// <summary>
        /// Set by Setup for Default screen size; when true, Reconnect copies the control's current
        /// size into the desktop size before connecting.
        /// </summary>
        protected bool ContainerSize { get; set; }

        /// <summary>
        /// Null here; the disconnect handler enables it when tabs should close after a disconnect,
        /// so a subclass must supply it for that option.
        /// </summary>
        protected virtual System.Timers.Timer LateCloseTimer
        {
            get { return null; }
        }

        /// <summary>
        /// Reset to the profile value by the ping timer every minute.
        /// </summary>
        protected int ReconnectAttemptCount { get; set; }

        /// <summary>
        /// True only for the span of Reconnect's close and connect, so RdpClient_OnDisconnected
        /// ignores the disconnect caused by that close.
        /// </summary>
        protected bool Reconnecting { get; set; }

        #endregion

        #region virtual methods
        /// <summary>
        /// Returns false without a client; an ArgumentException from the control closes the view
        /// and warns, while other exceptions propagate to the caller, such as Reconnect's handler.
        /// </summary>
        public override bool Connect()
        {
            if (Client == null)
                return false;

            // Events are wired on every connect, since Reconnect calls Connect again after closing
            // the client.
            SetEvents();

            try
            {
                Client.Connect();
            }
            catch (ArgumentException e)
            {
                // Closes before warning, so the user sees the message after the embedded view is
                // gone.
                Close();
                Kernel.LogService.LogDebug(e);
                MsgBoxService.Warn(MsgResources.UnableToConnectToTheHost);
                return false;
            }

            // Focus goes to the control so keyboard input reaches the remote session right after
            // connecting.
            Client.Focus();

            KeepAlive();

            return true;
        }

        /// <summary>
        /// A null client means nothing was set up, so there is nothing to close.
        /// </summary>
        public override void Disconnecting()
        {
            if (Client == null)
                return;

            CloseClient();
        }

        /// <summary>
        /// Registers key-value observation of the view's bounds, which ObserveValue handles;
        /// Terminate removes the same registration.
        /// </summary>
        public override void LoadView()
        {
            // The observer is removed in Terminate with the same key and a zero context.
            View.AddObserver(this, new NSString("bounds"), NSKeyValueObservingOptions.New, IntPtr.Zero);
        }

        /// <summary>
        /// Only bounds changes on this view are handled here; every other notification goes to the
        /// base class.
        /// </summary>
        public override void ObserveValue(NSString keyPath, NSObject observed, NSDictionary change, nint context)
        {
            if ((string)keyPath == "bounds" && observed == View)
            {
                // During a live drag resize this is skipped, since View_DidEndLiveResize restarts
                // the timer once the drag ends; other bounds changes restart it directly.
                if (!View.InLiveResize && SmartResolution)
                {
                    SmartResizeLiveResizeFinished();
                }
            }
            else
                base.ObserveValue(keyPath, observed, change, context);
        }

        /// <summary>
        /// Any exception from the base reconnect, closing or resizing is logged, the user is
        /// warned, and the view is closed.
        /// </summary>
        public override void Reconnect()
        {
            try
            {
                base.Reconnect();
                // Set before CloseClient so the disconnect event raised by the close does not show
                // errors or start the late close timer.
                Reconnecting = true;
                try
                {
                    // CloseClient blocks until the control reports it is no longer connected, so
                    // the new connection starts from a closed state.
                    CloseClient();

                    // For example, if the control is now 1280 by 720 points, the next session asks
                    // for a 1280x720 desktop; this is how smart resolution applies a resize.
                    if (ContainerSize)
                    {
                        Client.DesktopWidth = (int)Client.Size.Width;
                        Client.DesktopHeight = (int)Client.Size.Height;
                    }

                    // Connect handles its own ArgumentException; its result is not checked, and
                    // the finally block still clears the flag.
                    var completed = Connect();
                }
                finally
                {
                    // Cleared even when Connect throws, so later real disconnects are handled
                    // normally.
                    Reconnecting = false;
                }
            }
            catch (Exception e)
            {
                // The logged error's return value is not used; the warning and close follow
                // regardless.
                var log = Kernel.LogService.LogError(e);

                MsgBoxService.Warn(MsgResources.UnableToReconnect);
                Close();
            }
        }
        #endregion

        #region Setup

        /// <summary>
        /// Applies a connection profile to the client; it must run before Connect. Returns false
        /// and closes the view when the client or profile is missing or the host is rejected.
        /// </summary>
        public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
        {
            // Without RDP settings nothing can be configured, so the view is closed rather than
            // left empty.
            if (Client == null || connection == null || connection.RDP == null)
            {
                Close();
                return false;
            }

            //define behavior on live resize

            View.DidEndLiveResize += View_DidEndLiveResize;

            var tscAdvancedSettings = Client.AdvancedSettings;
            var rdpClientAdvancedSettings = Client.AdvancedSettings2;
            var rdpClientAdvancedSettings2 = Client.AdvancedSettings3;
            var rdpClientAdvancedSettings4 = Client.AdvancedSettings5;
            var rdpClientAdvancedSettings5 = Client.AdvancedSettings6;
            var rdpClientAdvancedSettings6 = Client.AdvancedSettings7;
            var rdpClientAdvancedSettings7 = Client.AdvancedSettings8;
            var rdpClientAdvancedSettings8 = Client.AdvancedSettings9;
            var tscSecuredSettings = Client.SecuredSettings;
            var rdpClientSecuredSettings = Client.SecuredSettings2;
            var rdpClientTransportSettings2 = Client.TransportSettings2;

            // The port is taken from the URL here and the URL trimmed of it further down; a port
            // of zero or less leaves the control's default in place.
            var port = BusinessHelper.ExtractPort(connection.Url);

            // Full screen applies when either the profile asks for it or the caller opened the
            // connection in full-screen mode.
            Client.FullScreen = connection.ScreenSize == ScreenSize.FullScreen ||
                                openConnectionMode == OpenConnectionMode.FullScreen;
            
            Client.ColorDepth = Kernel.RDPService.GetColorIntValue(connection.ScreenColor);

            Client.FullScreenTitle = connection.Name;

            Client.DesktopScaleFactor = connection.RDP.DesktopScalingLevel;
            Client.DeviceScaleFactor = connection.RDP.DeviceScalingLevel;
            
            //smart resolution subscriptions                      
            screenSizingMode = connection.RDP.ScreenSizingMode;
            // Per-connection mode wins unless it is Default, in which case the global option
            // decides. Example: connection Default with global SmartSizing gives SmartSizing true
            // and SmartResolution false; when no branch matches, both flags stay false.
            if (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.SmartResolution ||
                        (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.Default &&
                        OptionManager.Options.RDPScreenSizingMode == RDPScreenSizingMode.SmartResolution))
            {
                screenSizingMode = RDPScreenSizingMode.SmartResolution;
                // Smart resolution is enabled only for the Default screen size, because only then
                // does the remote desktop follow the view size.
                SmartResolution = connection.ScreenSize == ScreenSize.Default;
                SmartSizing = false;
            }
            else if (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.SmartSizing ||
                (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.Default &&
                OptionManager.Options.RDPScreenSizingMode == RDPScreenSizingMode.SmartSizing))
            {
                screenSizingMode = RDPScreenSizingMode.SmartSizing;
                SmartResolution = false;
                SmartSizing = true;
            }
            else if (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.SzingScreen ||
                (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.Default &&
                OptionManager.Options.RDPScreenSizingMode == RDPScreenSizingMode.SzingScreen))
            {
                screenSizingMode = RDPScreenSizingMode.SzingScreen;
                SmartResolution = false;
                SmartSizing = false;
            }

            // An empty profile user name clears the client's user name, so no earlier value
            // remains on the control.
            if (!string.IsNullOrEmpty(connection.RDP.UserName))
            {
                Client.UserName = BusinessHelper.ExpandVariables(connection.RDP.UserName);
            }
            else
            {
                Client.UserName = string.Empty;
            }

            // Unlike the user name, an empty domain leaves the client's domain unchanged.
            if (!string.IsNullOrEmpty(connection.RDP.Domain))
            {
                Client.Domain = BusinessHelper.ExpandVariables(connection.RDP.Domain);
            }

            var server = BusinessHelper.TrimPort(connection.Url);

            // Resolve FQDN
            if (connection.RDP.PreResolveHostname == DefaultBoolean.True ||
                (connection.RDP.PreResolveHostname == DefaultBoolean.Default &&
                 OptionManager.Options.PreResolveHostname))
            {
                // Pre-resolution only runs for host names; if lookup returns null the original
                // name is kept.
                if (!PingManager.IsValidIP(server))
                {
                    IPAddress ip = PingManager.ResolveHostIP(server, true);

                    if (ip != null)
                        server = ip.ToString();
                }
            }

            // The host, possibly an IPv6 address, is put into the form the client expects before
            // being assigned.
            var securedServer = BusinessHelper.FormatIPv6(server);

            // The control can reject the server value; any exception here becomes an invalid host
            // name warning and a closed view.
            try
            {
                Client.Server = securedServer;
            }
            catch
            {
                MsgBoxService.Warn(string.Format(MsgResources.InvalidHostNameX, securedServer));
                Close();
                return false;
            }
            

            // Runs after the server is known, because credential lookup is keyed on the formatted
            // server name; it may fill the profile password from a login prompt.
            var outputOkPressed = PrepareCredentials(connection, securedServer);

            // The screen size cases are tried in order and only one applies; full screen uses the
            // main destination screen's whole bounds when a screen is found.
            if (connection.ScreenSize == ScreenSize.FullScreen || openConnectionMode == OpenConnectionMode.FullScreen)
            {
                var screen = Kernel.ScreenHelperService.GetMainDestinationScreen();

                if (screen != null)
                {
                    Client.DesktopWidth = screen.Bounds.Width;
                    Client.DesktopHeight = screen.Bounds.Height;
                }

                if (screenSizingMode == RDPScreenSizingMode.SmartSizing)
                {
                    rdpClientAdvancedSettings.SmartSizing = true;
                }
            }
            else if (connection.ScreenSize == ScreenSize.Custom)
            {
                // Custom sizes come straight from the profile's width and height.
                Client.DesktopWidth = connection.RDP.CustomWidth;
                Client.DesktopHeight = connection.RDP.CustomHeight;

                if (screenSizingMode == RDPScreenSizingMode.SmartSizing)
                {
                    rdpClientAdvancedSettings.SmartSizing = true;
                }
            }
            else if (connection.ScreenSize == ScreenSize.ContainerFullScreen)
            {
                // ContainerFullScreen uses the working area, reduced for window chrome when
                // configured.
                ContainerWorkingAreaSetup(connection, rdpClientAdvancedSettings);
            }
            else if (connection.ScreenSize == ScreenSize.WorkingArea)
            {
                // WorkingArea uses the full bounds of the main destination screen.
                ContainerFullScreenSetup(connection, rdpClientAdvancedSettings);
            }
            else if (connection.ScreenSize != ScreenSize.Default)
            {
                // Any other preset size uses the profile's RDP screen width and height.
                Client.DesktopWidth = connection.RdpScreenWidth;
                Client.DesktopHeight = connection.RdpScreenHeight;

                if (screenSizingMode == RDPScreenSizingMode.SmartSizing)
                {
                    rdpClientAdvancedSettings.SmartSizing = true;
                }
            }
            else if (rdpClientAdvancedSettings != null) // Container Modes 
            {
                if (connection.ScreenSize != ScreenSize.Default && screenSizingMode != RDPScreenSizingMode.SmartResolution && screenSizingMode != RDPScreenSizingMode.SmartSizing && screenSizingMode != RDPScreenSizingMode.SzingScreen)
                {
                    var screen = Kernel.ScreenHelperService.GetMainDestinationScreen();

                    if (screen != null)
                    {
                        Client.DesktopWidth = screen.WorkingArea.Width;
                        Client.DesktopHeight = screen.WorkingArea.Height;
                    }
                }
                else
                {
                    // With Default screen size this branch sets ContainerSize, so later reconnects
                    // size the desktop from the control.
                    ContainerSize = true;
                }

                if (screenSizingMode == RDPScreenSizingMode.SmartSizing)
                {
                    rdpClientAdvancedSettings.SmartSizing = true;
                }
            }

            // Each settings helper returns early when its interface is null, so a control exposing
            // fewer interfaces still gets the settings it supports.
            SetTscAdvancedSettings(connection, tscAdvancedSettings);

            SetRdpClientAdvancedSettings(connection, openConnectionMode, securedServer, rdpClientAdvancedSettings, port);

            SetRdpClientAdvancedSettings2(connection, openConnectionMode, rdpClientAdvancedSettings2);

            SetRdpClientAdvancedSettings4(connection, rdpClientAdvancedSettings4);

            SetRdpClientAdvancedSettings5(connection, openConnectionMode, rdpClientAdvancedSettings5);

            SetRdpClientAdvancedSettings6(connection, openConnectionMode, rdpClientAdvancedSettings6);

            SetRdpClientAdvancedSettings7(connection, rdpClientAdvancedSettings7);

            SetRdpClientAdvancedSettings8(connection, rdpClientAdvancedSettings8);

            SetTscSecureSettings(connection, tscSecuredSettings);
            
            SetRdpClientSecuredSettings(connection, rdpClientSecuredSettings);

            SetRdpClientTransportSettings2(connection, rdpClientTransportSettings2);

            SetFullScreenTitle(connection);

            // Runs after the other settings calls, so for a Hyper-V instance its port,
            // credential-support and security-layer values are written last.
            SetRdpHyperV(connection, rdpClientAdvancedSettings7, port);

            // Called with false on every successful setup.
            ViewOnly(false);

            return true;
        }
        #endregion

        /// <summary>
        /// Does nothing without a client; otherwise flips the control's own full-screen flag.
        /// </summary>
        public void ToggleFullscreen()
        {
            if (Client == null)
                return;

            Client.FullScreen = !Client.FullScreen;
        }

        public void ViewOnly(bool value)
        {
        }

        #region RdpSetup

        /// <summary>
        /// True when the profile asks for the console session or the open mode is Console or
        /// ConsoleQuickConnect.
        /// </summary>
        protected static bool ConnectToAdministerServer(Connection connection, OpenConnectionMode openConnectionMode)
        {
            return connection.Console || openConnectionMode == OpenConnectionMode.Console ||
                   openConnectionMode == OpenConnectionMode.ConsoleQuickConnect;
        }

        /// <summary>
        /// Each disabled or enabled visual feature adds its own distinct bit, so the sum equals a
        /// bitwise OR. Example: DisableWallpaper and DisableThemes give 0x1 + 0x8 = 9.
        /// </summary>
        protected static int GetPerformanceFlags(Connection connection)
        {
            int perf = 0;
            if (connection.DisableCursorSetting)
            {
                perf += 0x40;
            }

            if (connection.DisableFullWindowDrag)
            {
                perf += 0x2;
            }

            if (connection.DisableMenuAnims)
            {
                perf += 0x4;
            }

            if (connection.DisableThemes)
            {
                perf += 0x8;
            }

            if (connection.DisableWallpaper)
            {
                perf += 0x1;
            }

            if (connection.DesktopComposition)
            {
                perf += 0x100; 
            }

            if (connection.FontSmoothing)
            {
                perf += 0x80;
            }

            return perf;
        }

        /// <summary>
        /// Either logs off or disconnects a live session, then waits for the control to finish; COM
        /// and access violation errors from a control that is already gone are swallowed.
        /// </summary>
        protected virtual void CloseClient()
        {
            try
            {
                // A session that is not connected skips straight to the wait loop, which then
                // exits at once.
                if (Client.Connected != 0)
                {
                    // The && binds tighter than ||: log off when the global option is on and the
                    // connection says Default, or when the connection explicitly says True.
                    if (OptionManager.Options.RDPLogOffWhenDisconnecting &&
                        Connection.RDP.RDPLogOffWhenDisconnecting == DefaultBoolean.Default ||
                        Connection.RDP.RDPLogOffWhenDisconnecting == DefaultBoolean.True)
                    {
                        LogOffManager.LogOffConnection(Connection, true);
                    }
                    else
                    {
                        Client.Disconnect();
                    }
                }

                // Polls every 100 ms until Connected is no longer positive, so callers such as
                // Reconnect continue only after the session has closed.
                short connected;
                do
                {
                    connected = Client.Connected;
                    if (connected > 0)
                        Kernel.UIService.Sleep(100);
                } while (connected > 0);

            }
            catch (AccessViolationException)
            {
            }
            catch (InvalidComObjectException)
            {
            }
            catch (COMException)
            {
            }
        }

        /// <summary>
        /// Stops both timers and detaches handlers so no tick reaches a torn-down controller; the
        /// base Terminate runs on every call.
        /// </summary>
        public override void Terminate()
        {
            // Removing a key-value observer that is not registered raises an exception in
            // Foundation, so the flag keeps removal to one pass.
            if (!_disposed)
            {
                View.RemoveObserver(this, new NSString("bounds"), IntPtr.Zero);
                View.DidEndLiveResize -= View_DidEndLiveResize;
                if (pingTimer != null)
                {
                    pingTimer.Stop();
                    pingTimer.Elapsed -= PingTimer_Elapsed;
                }
                if (_smartResolutionTimer != null)
                {
                    _smartResolutionTimer.Stop();
                    _smartResolutionTimer.Elapsed -= SmartResolutionTimerElapsed;
                };
                _disposed = true;
            }
            base.Terminate();
        }

        /// <summary>
        /// Dispose routes through Terminate so disposal also removes the bounds observer and stops
        /// the timers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Terminate();
            base.Dispose(disposing);
        }

        protected void KeepAlive()
        {
        }

        /// <summary>
        /// Asks for a password only when the profile has a user name and no password, nothing is
        /// stored for the server, and credentials are not prompted for by the session; it returns
        /// true in every path.
        /// </summary>
        protected bool PrepareCredentials(Connection connection, string server)
        {
            if (!string.IsNullOrEmpty(connection.RDP.UserName))
            {
                if (string.IsNullOrEmpty(connection.RDP.Password))
                {
                    // The lookup target is built from the formatted server, the same key
                    // SetRdpClientAdvancedSettings reads when it needs a stored password.
                    var credentialTarget = new RDPService().BuildCredentialTarget(server);

                    string username = null, password = null;

                    Kernel.CredentialService.Read(credentialTarget, ref username, ref password);

                    // A stored password, or a connection that prompts itself, means no login
                    // dialog is needed here.
                    if (!string.IsNullOrEmpty(password) || connection.PromptCredentials)
                    {
                        return true;
                    }

                    // The entered password is written back onto the profile, where
                    // SetRdpClientAdvancedSettings later passes it to the client.
                    var result = Kernel.UIService.ShowUserLogin(connection.RDP.Password);

                    connection.RDP.Password = result.Password;
                }
            }

            return true;
        }

        /// <summary>
        /// Handles a session ending: ignores reconnect-driven closes, retries once with CredSSP for
        /// two reason codes, reports other errors, and may start the late close timer.
        /// </summary>
        protected virtual void RdpClient_OnDisconnected(object sender, IMsTscAxEvents_OnDisconnectedEvent e)
        {
            // Reconnect's own close must not show errors or close the tab.
            if (Reconnecting)
                return;

            // These two reason codes trigger one automatic retry with CredSSP enabled, if it was
            // off and no retry was made yet on this controller.
            if (e.discReason == 2825 || e.discReason == 1033)
            {
                // CertificateIssue is never cleared, so a second failure with these codes falls
                // through to the error report below.
                if (!CertificateIssue && !Client.AdvancedSettings7.EnableCredSspSupport)
                {
                    Client.AdvancedSettings7.EnableCredSspSupport = true;
                    CertificateIssue = true;

                    var exit = Connect();
                    return;
                }
            }

            // Reasons 1 to 3 are normal ends and produce no message; anything else is turned into
            // text by the control.
            switch (e.discReason)
            {
                case 3: // allowed to connect, remote side disconnect     LongDisconnectReasonCode=0;
                case 2: // user normal disconnect
                case 1: // remote computer close     LongDisconnectReasonCode=0
                    break;
                default:
                    // The extended reason refines the main code when the control builds the
                    // description; an empty description shows nothing.
                    var message = Client.GetErrorDescription((uint)e.discReason, (uint)Client.ExtendedDisconnectReason);
                    if (!string.IsNullOrEmpty(message))
                    {
                        if (!OptionManager.Options.DisableEmbeddedRDPErrorMessage)
                            MsgBoxService.Warn(message);
                    }
                    break;
            }

            // Any positive debug level logs both codes for every disconnect that reaches this
            // point.
            if (OptionManager.Options.DebugLevel > 0)
            {
                Kernel.LogService.LogInfo("RDP Disconnect; MSTSC Reason code : " + e.discReason +
                                             " ExtededDisconnectReason  " + Client.ExtendedDisconnectReason);
            }

            // The late close timer closes the tab after a delay rather than from inside the
            // control's event.
            if (OptionManager.Options.AutoCloseTabOnDisconnect)
            {
                LateCloseTimer.Enabled = true;
            }

            ApplicationManager.MainForm?.SetControlStates();
        }

        protected virtual void RdpClient_OnFatalError(object sender, IMsTscAxEvents_OnFatalErrorEvent e)
        {
            Kernel.LogService.LogSilentError("RDP Fatal Error; Reason code : " + e.errorCode);
        }

        protected void RdpClient_OnWarning(object sender, IMsTscAxEvents_OnWarningEvent e)
        {
            Kernel.LogService.LogInfo("RDP Warning; Warningcode : " + e.warningCode);
        }

        /// <summary>
        /// Each handler is detached before being attached, so Connect, which runs again on every
        /// reconnect, does not stack duplicate subscriptions.
        /// </summary>
        protected virtual void SetEvents()
        {
            Client.OnWarning -= RdpClient_OnWarning;
            Client.OnDisconnected -= RdpClient_OnDisconnected;
            Client.OnFatalError -= RdpClient_OnFatalError;

            Client.OnWarning += RdpClient_OnWarning;
            Client.OnDisconnected += RdpClient_OnDisconnected;
            Client.OnFatalError += RdpClient_OnFatalError;
        }

        /// <summary>
        /// Writes the main advanced settings: load balancing, input, keyboard, timeouts, console
        /// mode, performance flags, password, port, add-ons and bitmap cache.
        /// </summary>
        protected void SetRdpClientAdvancedSettings(Connection connection, OpenConnectionMode openConnectionMode, string server,
           IMsRdpClientAdvancedSettings rdpClientAdvancedSettings, int port)
        {
            if (rdpClientAdvancedSettings == null)
                return;

            // An Azure role name takes precedence over an explicit load balance string, which is
            // used only when no role name is set.
            if (!string.IsNullOrEmpty(connection.RDP.AzureRoleName))
            {
                rdpClientAdvancedSettings.LoadBalanceInfo = string.Format("tsv://MS Terminal Services Plugin.1.{0}_{1}", connection.RDP.AzureRoleName, connection.RDP.AzureInstanceID);
            }
            else if (!string.IsNullOrEmpty(connection.RDP.LoadBalanceInfo))
            {
                rdpClientAdvancedSettings.LoadBalanceInfo = connection.RDP.LoadBalanceInfo;
            }

            // The control receives 1 to allow background input and -1 otherwise.
            if (connection.RDP.AllowBackgroundInput)
            {
                rdpClientAdvancedSettings.allowBackgroundInput = 1;
            }
            else
            {
                rdpClientAdvancedSettings.allowBackgroundInput = -1;
            }

            rdpClientAdvancedSettings.DisplayConnectionBar = connection.DisplayConnectionBar;
            rdpClientAdvancedSettings.PinConnectionBar = connection.RDP.BarPinned;

            // The interval is written only when it differs from 100 and is positive; zero or
            // negative values leave the control's value alone.
            if (connection.RDP.MinInputSendInterval != 100)
            {
                if (connection.RDP.MinInputSendInterval > 0)
                {
                    rdpClientAdvancedSettings.minInputSendInterval = connection.RDP.MinInputSendInterval;
                }
            }

            // An empty per-connection layout falls back to the global option; if both are empty
            // the control keeps its own layout.
            var keyboardLayout = connection.RDP.KeyboardLayoutStr;
            if (string.IsNullOrEmpty(keyboardLayout))
            {
                keyboardLayout = OptionManager.Options.RDPKeyboardLayout;
            }

            if (!string.IsNullOrEmpty(keyboardLayout))
            {
                rdpClientAdvancedSettings.KeyBoardLayoutStr = keyboardLayout;
            }

            // The profile stores seconds and the control takes milliseconds; 30 becomes 30000.
            // Values of 10 or less are not applied.
            if (connection.RDP.KeepAliveInterval > 10)
            {
                rdpClientAdvancedSettings.keepAliveInterval = connection.RDP.KeepAliveInterval * 1000;
            }
            if (connection.RDP.MinutesToIdleTimeout > 0)
            {
                rdpClientAdvancedSettings.MinutesToIdleTimeout = connection.RDP.MinutesToIdleTimeout;
            }

            // Undefined leaves the control's console setting untouched.
            if (openConnectionMode != OpenConnectionMode.Undefined)
            {
                rdpClientAdvancedSettings.ConnectToServerConsole = ConnectToAdministerServer(connection, openConnectionMode);
            }

            rdpClientAdvancedSettings.PerformanceFlags = GetPerformanceFlags(connection);

            // A stored profile password is passed unless the open mode is GetPassword,
            // ConsoleQuickConnect or ViewPassword, or the connection prompts for credentials
            // itself.
            if (!string.IsNullOrEmpty(connection.RDP.Password) &&
                (openConnectionMode != OpenConnectionMode.GetPassword &&
                 openConnectionMode != OpenConnectionMode.ConsoleQuickConnect &&
                 openConnectionMode != OpenConnectionMode.ViewPassword))
            {
                if (!connection.PromptCredentials)
                {
                    rdpClientAdvancedSettings.ClearTextPassword = connection.RDP.Password;
                }
            }
            else
            {
                // Reached when the password is empty or the mode is one of the three special ones;
                // those modes never receive a password here.
                switch (openConnectionMode)
                {
                    case OpenConnectionMode.GetPassword:
                    case OpenConnectionMode.ConsoleQuickConnect:
                    case OpenConnectionMode.ViewPassword:
                        break;
                    default:
                        if (!connection.PromptCredentials)
                        {
                            var credentialTarget = Kernel.RDPService.BuildCredentialTarget(server);
                            string username = null;
                            string password = null;
                            Kernel.CredentialService.Read(credentialTarget, ref username, ref password);

                            // The stored password for the server is used, or an empty string when
                            // none is found.
                            rdpClientAdvancedSettings.ClearTextPassword = StringUtils.NullToEmpty(password);
                        }
                        break;
                }
            }

            // Only a port given in the URL is written; otherwise SetRdpHyperV may supply one for
            // Hyper-V.
            if (port > 0)
            {
                rdpClientAdvancedSettings.RDPPort = port;
            }

            // Add-on plugin DLLs load only when the option is explicitly True, not for Default.
            if (connection.RDP.LoadAddOnsMode == DefaultBoolean.True)
            {
                var addOnDlls = Kernel.RDPService.GetRdpPluginDlls();
                if (!string.IsNullOrEmpty(addOnDlls))
                {
                    rdpClientAdvancedSettings.PluginDlls = addOnDlls;
                }
            }

            // Disabling the bitmap cache turns persistence off with 0; otherwise it is 1.
            rdpClientAdvancedSettings.BitmapPersistence = connection.DisableBitmapCache ? 0 : 1;
        }

        /// <summary>
        /// Built-in reconnection is switched off regardless of the profile's attempt count, which
        /// only feeds ReconnectAttemptCount.
        /// </summary>
        protected void SetRdpClientAdvancedSettings2(Connection connection, OpenConnectionMode openConnectionMode,
            IMsRdpClientAdvancedSettings2 rdpClientAdvancedSettings2)
        {
            if (rdpClientAdvancedSettings2 == null)
                return;

            rdpClientAdvancedSettings2.EnableAutoReconnect = false;
        }

        /// <summary>
        /// Maps the profile's authentication level to the integer the control expects.
        /// </summary>
        protected void SetRdpClientAdvancedSettings4(Connection connection, IMsRdpClientAdvancedSettings4 rdpClientAdvancedSettings4)
        {
            if (rdpClientAdvancedSettings4 == null)
                return;

            rdpClientAdvancedSettings4.AuthenticationLevel = Kernel.RDPService.GetAuthentificationLevelIntValue(connection.AuthentificationLevel);
        }

        /// <summary>
        /// Copies the device, clipboard, smart card, port and printer redirection flags, and drive
        /// redirection through SetRedirectDrives.
        /// </summary>
        protected void SetRdpClientAdvancedSettings5(Connection connection, OpenConnectionMode openConnectionMode, IMsRdpClientAdvancedSettings5 rdpClientAdvancedSettings5)
        {
            if (rdpClientAdvancedSettings5 == null)
                return;

            rdpClientAdvancedSettings5.RedirectDevices = connection.UsesDevices;
            rdpClientAdvancedSettings5.RedirectClipboard = connection.UsesClipboard;
            rdpClientAdvancedSettings5.RedirectSmartCards = connection.UsesSmartDevices;

            // Drive handling is separate because it may pick individual drives instead of
            // redirecting all of them.
            SetRedirectDrives(connection, rdpClientAdvancedSettings5);

            rdpClientAdvancedSettings5.RedirectPorts = connection.UsesSerialPorts;
            rdpClientAdvancedSettings5.RedirectPrinters = connection.UsesPrinters;

            // The same console decision is also written through SetRdpClientAdvancedSettings and
            // SetRdpClientAdvancedSettings6.
            if (openConnectionMode != OpenConnectionMode.Undefined)
            {
                rdpClientAdvancedSettings5.ConnectToServerConsole = ConnectToAdministerServer(connection, openConnectionMode);
            }
        }

        /// <summary>
        /// Sets the console and administer-server flags for defined open modes, and NLA and TLS
        /// from the profile.
        /// </summary>
        protected void SetRdpClientAdvancedSettings6(Connection connection, OpenConnectionMode openConnectionMode,
            IMsRdpClientAdvancedSettings6 rdpClientAdvancedSettings6)
        {
            if (rdpClientAdvancedSettings6 == null)
                return;

            if (openConnectionMode != OpenConnectionMode.Undefined)
            {
                rdpClientAdvancedSettings6.ConnectToServerConsole = ConnectToAdministerServer(connection, openConnectionMode);
                rdpClientAdvancedSettings6.ConnectToAdministerServer = ConnectToAdministerServer(connection, openConnectionMode);

                Kernel.LogService.LogDebug("SetRdpClientAdvancedSettings6() - ToAdminterServerConsole Set", DebugLevel.Info);
            }

            // RdpClient_OnDisconnected may later turn CredSSP on through AdvancedSettings7 for its
            // one retry.
            rdpClientAdvancedSettings6.EnableCredSspSupport = connection.RDP.NetworkLevelAuthentication;
            rdpClientAdvancedSettings6.EnableTlsSecurity = connection.RDP.TlsSecurity;
        }

        /// <summary>
        /// Network type is written only for explicit choices; AutoDetect leaves the control's
        /// default.
        /// </summary>
        protected void SetRdpClientAdvancedSettings7(Connection connection, IMsRdpClientAdvancedSettings7 rdpClientAdvancedSettings7)
        {
            if (rdpClientAdvancedSettings7 == null)
                return;

            if (connection.RDP.ConnectionType != RDPNetworkConnectionType.AutoDetect)
            {
                rdpClientAdvancedSettings7.NetworkConnectionType = (uint)connection.RDP.ConnectionType;
            }

            rdpClientAdvancedSettings7.RedirectDirectX = connection.RDP.RedirectDirectX;
            rdpClientAdvancedSettings7.AudioCaptureRedirectionMode = connection.RDP.AudioCaptureRedirectionMode;
            rdpClientAdvancedSettings7.AudioQualityMode = (uint)connection.RDP.AudioQualityMode;
            rdpClientAdvancedSettings7.EnableSuperPan = connection.RDP.MultiMonitors;
            rdpClientAdvancedSettings7.VideoPlaybackMode = (uint)connection.RDP.VideoPlaybackMode;
        }

        /// <summary>
        /// Sets bandwidth detection and the client protocol spec, using the global default spec
        /// when the profile's is Undefined.
        /// </summary>
        protected void SetRdpClientAdvancedSettings8(Connection connection, IMsRdpClientAdvancedSettings8 rdpClientAdvancedSettings8)
        {
            if (rdpClientAdvancedSettings8 == null)
                return;

            rdpClientAdvancedSettings8.BandwidthDetection = connection.RDP.BandWidthAutoDetect;

            var rDPClientSpec = connection.RDP.ClientSpec;

            if (rDPClientSpec == RDPClientSpec.Undefined)
            {
                rDPClientSpec = OptionManager.Options.DefaultRDPClientSpec;
            }

            rdpClientAdvancedSettings8.ClientProtocolSpec = Kernel.RDPService.ToClientProtocolSpec(rDPClientSpec);
        }

        /// <summary>
        /// Maps the profile's sound and keyboard hook choices to control integers when the
        /// interface exists.
        /// </summary>
        protected void SetRdpClientSecuredSettings(Connection connection, IMsRdpClientSecuredSettings rdpClientSecuredSettings)
        {
            if (rdpClientSecuredSettings != null)
            {
                rdpClientSecuredSettings.AudioRedirectionMode = Kernel.RDPService.GetSoundHookIntValue(connection.SoundHook);
                rdpClientSecuredSettings.KeyboardHookMode = Kernel.RDPService.GetKeyboardHookIntValue(connection.KeyboardHook);
            }
        }

        /// <summary>
        /// Configures the RD gateway; a NotImplementedException from the control stops the
        /// remaining gateway settings, keeping those already written.
        /// </summary>
        protected virtual void SetRdpClientTransportSettings2(Connection connection, IMsRdpClientTransportSettings2 rdpClientTransportSettings2)
        {
            if (rdpClientTransportSettings2 != null)
            {
                try
                {
                    // Credential source and profile usage method are written even when no gateway
                    // host is set.
                    rdpClientTransportSettings2.GatewayCredsSource = (uint)connection.RDP.GatewayCredentialsSource;
                    rdpClientTransportSettings2.GatewayProfileUsageMethod = (uint)connection.RDP.GatewayProfileUsageMethod;

                    // Gateway credentials are only considered when a gateway host is configured.
                    if (!string.IsNullOrEmpty(connection.RDP.GatewayHostname))
                    {
                        rdpClientTransportSettings2.GatewayHostname = connection.RDP.GatewayHostname;

                        // With prompt-once, the session user, domain and password double as
                        // gateway credentials and are saved under the gateway host name.
                        if (connection.RDP.PromptCredentialOnce)
                        {
                            var gatewayUsername = Kernel.VariableService.ExpandVariables(connection.RDP.UserName);
                            var gatewayDomainName = Kernel.VariableService.ExpandVariables(connection.RDP.Domain);
                            var gatewayPassword = StringUtils.NullToEmpty(connection.RDP.Password);

                            rdpClientTransportSettings2.GatewayUsername = gatewayUsername;
                            rdpClientTransportSettings2.GatewayDomain = gatewayDomainName;
                            rdpClientTransportSettings2.GatewayPassword = gatewayPassword;
                            
                            // The user name is combined with the domain before being written to
                            // the credential store under the gateway host.
                            UpdateCredentials(connection.RDP.GatewayHostname, DomainManager.GetUserFullName(gatewayDomainName, gatewayUsername), gatewayPassword);
                        }
                        else
                        {
                            // The store lookup by gateway host runs only when the profile has no
                            // gateway password and the global vault option is on.
                            if (string.IsNullOrEmpty(connection.RDP.GatewayPassword) && OptionManager.Options.FindRDPGatewayInWindowsVault)
                            {
                                string username = null;
                                string password = null;

                                // Stored values are used only when the read succeeds and both user
                                // name and password are non-empty.
                                if (Kernel.CredentialService.Read(connection.RDP.GatewayHostname, ref username, ref password) && !string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                                {
                                    rdpClientTransportSettings2.GatewayUsername = username;
                                    rdpClientTransportSettings2.GatewayPassword = password;
                                }
                            }
                            else
                            {
                                // Otherwise the profile's gateway user, domain and password are
                                // used, with variables expanded in the user and domain.
                                rdpClientTransportSettings2.GatewayUsername = Kernel.VariableService.ExpandVariables(connection.RDP.GatewayUserName);
                                rdpClientTransportSettings2.GatewayDomain =  Kernel.VariableService.ExpandVariables(connection.RDP.GatewayDomain);
                                rdpClientTransportSettings2.GatewayPassword = connection.RDP.GatewayPassword;
                            }
                        }
                    }

                    // Credential sharing is 1 when prompt-once is on, so the session and gateway
                    // use the same credentials, and 0 otherwise.
                    rdpClientTransportSettings2.GatewayUsageMethod = (uint)connection.RDP.GatewayUsageMethod;

                    if (connection.RDP.PromptCredentialOnce)
                    {
                        rdpClientTransportSettings2.GatewayCredSharing = 1;
                    }
                    else
                    {
                        rdpClientTransportSettings2.GatewayCredSharing = 0;
                    }
                }
                catch (NotImplementedException)
                {
                }
            }
        }

        /// <summary>
        /// Acts only when a Hyper-V instance ID is set: VM connect mode, preconnection PDU, CredSSP
        /// on and security layer negotiation off.
        /// </summary>
        protected void SetRdpHyperV(Connection connection, IMsRdpClientAdvancedSettings7 advancedSettings8, int port)
        {
            if (advancedSettings8 == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(connection.RDP.HyperVInstanceID))
            {
                // Without a port in the URL, 2179 is used; an explicit URL port is kept.
                if (port <= 0)
                {
                    advancedSettings8.RDPPort = 2179;
                }

                // The instance ID becomes the preconnection blob; with enhanced session mode
                // "<id>" becomes "<id>,EnhancedMode=1".
                var hyperVParameters = StringUtils.NullToEmpty(connection.RDP.HyperVInstanceID);
                if (connection.RDP.UseEnhancedSessionMode)
                {
                    hyperVParameters += ",EnhancedMode=1";
                }

                // VM connect mode and the preconnection PDU are set on the client itself, not
                // through the settings interface.
                Client.VMConnectMode = true;

                //required in windows 10 
                Client.SendPreconnectionPdu = true;
                advancedSettings8.PCB = hyperVParameters;

                advancedSettings8.EnableCredSspSupport = true;
                advancedSettings8.NegotiateSecurityLayer = false;
            }
        }

        /// <summary>
        /// Redirects all drives, selected drives or none based on the profile; COM failures are
        /// logged and leave the settings as they were.
        /// </summary>
        protected virtual void SetRedirectDrives(Connection connection, IMsRdpClientAdvancedSettings5 advancedSettings6)
        {
            try
            {
                if (connection.UsesHardDrives)
                {
                    // An empty list, or a first entry equal to "True", which is bool.ToString(),
                    // redirects every drive.
                    if (ArrayUtils.IsNullOrEmpty(connection.RDP.RedirectedDrives) || connection.RDP.RedirectedDrives[0] == true.ToString())
                    {
                        advancedSettings6.RedirectDrives = true;
                    }
                    else
                    {
                        // Selecting single drives needs the non-scriptable interface; without it
                        // the code redirects all drives.
                        var service = Client.GetOcx() as IMsRdpClientNonScriptable3;
                        if (service != null)
                        {
                            for (var i = 0; i < service.DriveCollection.DriveCount; i++)
                            {
                                var drive = service.DriveCollection.DriveByIndex((uint)i);

                                foreach (string redirectedLetter in connection.RDP.RedirectedDrives)
                                {
                                    // Drives match on their drive letter, so "C:" and "C:\" in the
                                    // list both select the same client drive.
                                    if (SystemUtils.GetDriveLetter(drive.Name) == SystemUtils.GetDriveLetter(redirectedLetter))
                                    {
                                        drive.RedirectionState = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            advancedSettings6.RedirectDrives = true;
                        }
                    }
                }
                else
                {
                    advancedSettings6.RedirectDrives = false;
                }
            }
            catch (COMException ex)
            {
                Kernel.LogService.LogDebug(ex);
            }
        } 

        /// <summary>
        /// Sets compression from the profile and writes -1 for background input on the base
        /// settings interface.
        /// </summary>
        protected void SetTscAdvancedSettings(Connection connection,
                                                                                          IMsTscAdvancedSettings tscAdvancedSettings)
        {
            if (tscAdvancedSettings == null)
                return;

            tscAdvancedSettings.Compress = connection.RDP.Compression ? 1 : 0;
            // SetRdpClientAdvancedSettings runs after this and writes background input again from
            // the profile.
            tscAdvancedSettings.allowBackgroundInput = -1;
        }

        /// <summary>
        /// Sets a start program and working directory only when an alternate shell is configured; a
        /// blank shell leaves both untouched.
        /// </summary>
        protected void SetTscSecureSettings(Connection connection, IMsTscSecuredSettings tscSecuredSettings)
        {
            if (tscSecuredSettings != null)
            {
                if (string.IsNullOrWhiteSpace(connection.AlternateShell))
                    return;

                tscSecuredSettings.StartProgram = connection.AlternateShell;
                tscSecuredSettings.WorkDir = connection.ShellWorkingDirectory;
            }
        }
        #endregion

        /// <summary>
        /// Writes credentials for a target with the gateway comment tag; an empty target writes
        /// nothing and the write result is not checked.
        /// </summary>
        private static void UpdateCredentials(string target, string userName, string password)
        {
            if (string.IsNullOrEmpty(target))
                return;

            var written = Kernel.CredentialService.Write(target, userName, password, GatewayCredentialComment);
        }

        #region Screen Resize Utils

        /// <summary>
        /// Without a connection the count resets to 5, the same default as the constructor.
        /// </summary>
        private void PingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ReconnectAttemptCount = Connection == null ? 5 : Connection.RDP.AutoReconnectionAttempts;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the actual reconnect is
        /// marshalled to the UI thread further down.
        /// </summary>
        private void SmartResolutionTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first makes the tick one-shot; a new resize must restart the timer.
            _smartResolutionTimer.Stop();

            if (!Connected)
                return;

            try
            {
                // Full-screen sessions keep their size, so no reconnect is made for them.
                if (!Client.FullScreen)
                {
                    SmartResizeTimerRedraw();
                }
            }
            catch (Exception exception)
            {
                Kernel.LogService.LogDebug(exception);
            }
        }

        /// <summary>
        /// Sizes the desktop to the screen's working area and, for docked windows with chrome
        /// accommodation on, subtracts 22 and another 25 when tabs are shown.
        /// </summary>
        private void ContainerWorkingAreaSetup(Connection connection, IMsRdpClientAdvancedSettings tscAdvancedSettings)
        {
            var screen = Kernel.ScreenHelperService.GetMainDestinationScreen();
            if (screen != null)
            {
                Client.DesktopWidth = screen.WorkingArea.Width;
                var height = screen.WorkingArea.Height;

                // Example: working area height 1000 gives 978, or 953 with tabs shown.
                if (!connection.Undocked)
                {
                    if (connection.RDP.AccomodateWindowChromeMac)
                    {
                        height -= 22;

                        if (OptionManager.Options.ShowTabsOnUndockedWindows)
                            height -= 25;
                    }
                }

                Client.DesktopHeight = height;
            }

            // Smart sizing follows the profile's own mode here, not the global fallback resolved
            // in Setup.
            tscAdvancedSettings.SmartSizing = connection.RDP.ScreenSizingMode == RDPScreenSizingMode.SmartSizing;
        }

        /// <summary>
        /// Sizes the desktop to the full bounds of the main destination screen when one is found.
        /// </summary>
        private void ContainerFullScreenSetup(Connection connection, IMsRdpClientAdvancedSettings tscAdvancedSettings)
        {
            var screen = Kernel.ScreenHelperService.GetMainDestinationScreen();
            if (screen != null)
            {
                Client.DesktopWidth = screen.Bounds.Width;
                Client.DesktopHeight = screen.Bounds.Height;
            }

            tscAdvancedSettings.SmartSizing = connection.RDP.ScreenSizingMode == RDPScreenSizingMode.SmartSizing;
        }

        /// <summary>
        /// Sets the connection bar text through the non-scriptable interface when the control
        /// exposes it.
        /// </summary>
        private void SetFullScreenTitle(Connection connection)
        {
            var cliInterface = Client.GetOcx() as IMsRdpClientNonScriptable3;
            if (cliInterface != null)
            {
                cliInterface.ConnectionBarText = connection.Name;
            }
        }

        /// <summary>
        /// Reconnects on the UI thread when connected; returns false when not connected or when the
        /// invoke throws, and executeCallback is not read.
        /// </summary>
        private bool SmartResizeTimerRedraw(bool executeCallback = true)
        {
            if (!Connected)
                return false;

            try
            {
                // Reconnect touches the view and the control, so it runs through the UI service
                // rather than on the timer thread.
                Kernel.UIService.Invoke(() => Reconnect());
                return true;
            }
            catch (Exception e)
            {
                Kernel.UIService.Invoke(() => Kernel.LogService.LogDebug(e));
            }

            return false;
        }

        /// <summary>
        /// Restarts the debounce timer, so a burst of bounds changes produces one reconnect 500 ms
        /// after the last.
        /// </summary>
        private void SmartResizeLiveResizeFinished()
        {
            if (View == null)
                return;

            // Views under 300 points in either dimension do not trigger a resize; an 800 by 250
            // frame is ignored.
            if (View.Frame.Width < 300 || View.Frame.Height < 300)
                return;

            // Stop then Start resets the 500 ms countdown.
            if (SmartResolution)
            {
                _smartResolutionTimer.Stop();
                _smartResolutionTimer.Start();
            }
        }

        /// <summary>
        /// Called when a drag resize ends, covering the bounds changes ObserveValue skipped during
        /// the drag.
        /// </summary>
        private void View_DidEndLiveResize()
        {
            if (SmartResolution)
            {
                SmartResizeLiveResizeFinished();
            }
        }

        #endregion

    }
}
