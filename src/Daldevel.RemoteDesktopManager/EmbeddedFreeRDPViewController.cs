/*
 * Embeds a FreeRDP remote desktop session in a macOS view controller and routes the client's
 * events to the view, the ribbon and the connection tab. The constructor builds the client from
 * the connection. Setup copies connection and option settings into it, and Connect starts it. From
 * then on, client events drive the UI: credential and certificate prompts run on the main thread,
 * OnConnected embeds the remote view, and disconnects or IPC errors either retry through
 * Reconnect(false) while attempts remain or fall into SetDisconnectState. Reconnect disposes and
 * replaces _freeRemoteDesktopClient, so handlers are removed and attached again around every
 * replacement. A 500 ms timer closes the tab after a disconnect when auto-close is on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using AppKit;
using CoreGraphics;
using Daldevel.FreeRDP;
using Daldevel.NativeHelper;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;
using Core;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Properties;
using C = Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
    // ReSharper disable once InconsistentNaming
    public class EmbeddedFreeRDPViewController : EmbeddedRDPViewController
    {
        /// <summary>
        /// Ribbon and context items built in the constructor. SetControlStates sets their Visible
        /// and Enabled flags, and ContextualActions returns only the visible ones.
        /// </summary>
        private readonly IToolStripMenuItem _contextMenuItemCtrlAltDel;
        private readonly IToolStripMenuItem _contextMenuItemSendRemoteSessionActionCharms;
        private readonly IToolStripMenuItem _contextMenuItemSendRemoteSessionActionAppBar;
        private readonly IToolStripMenuItem _contextMenuItemSendRemoteSessionActionAppSwitch;
        private readonly IToolStripMenuItem _contextMenuItemSendRemoteSessionActionStartScreen;
        private readonly IToolStripMenuItem _contextMenuItemViewOnly;
        /// <summary>
        /// Starts disabled and is only enabled by SetDisconnectState or a failed OnConnected when
        /// AutoCloseTabOnDisconnect is set. System.Timers.Timer raises Elapsed on a thread-pool
        /// thread, which is why LateClose and NotifyPinnedClose marshal their work.
        /// </summary>
        private readonly Timer _timerLateClose;
        /// <summary>
        /// Session hosts the user accepted in the X509 trust panel. A later validation for the same
        /// host is accepted without showing the panel again, for the life of this controller.
        /// </summary>
        private readonly List<string> _acceptedCertificates = new List<string>();
        /// <summary>
        /// Set by SetDisconnectState and cleared only after Reconnect has started the new client.
        /// While it is true, Connected reports false and RdpClient_OnDisconnected ignores further
        /// events.
        /// </summary>
        private bool _disconnected;
        /// <summary>
        /// Not readonly because Reconnect disposes this instance and creates a new one. Client and
        /// every handler read the current instance through this field.
        /// </summary>
        private BaseFreeRDPClient _freeRemoteDesktopClient;
        /// <summary>
        /// Becomes true after the first WaitForFullScreenReady wait, so later prompts in the same
        /// controller do not poll again.
        /// </summary>
        private bool _fullScreenFlagFirstReady;
        /// <summary>
        /// Last view-only state chosen from the menu. SetControlStates uses it to pick the enabled
        /// or disabled view-only icons.
        /// </summary>
        private bool _registerViewOnly;
        /// <summary>
        /// Open mode saved by Setup, so OnWillReconnect can run Setup again with the same mode for
        /// a new client.
        /// </summary>
        private OpenConnectionMode _screenOption;
        /// <summary>
        /// Copied from the connection in Setup and consumed once by OnConnected, which clears it
        /// after sending.
        /// </summary>
        private bool _sendNumLockAKeyAfterConnect;
        /// <summary>
        /// Makes Terminate dispose the client and the view only once. Dispose calls Terminate, and
        /// Terminate can also be called directly.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Builds the six menu items with commands targeting this controller, then creates the
        /// client. Client is therefore non-null from construction on.
        /// </summary>
        public EmbeddedFreeRDPViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult)
        {
            // 500 ms delay between the disconnect and closing the tab. With the default AutoReset,
            // the timer keeps firing until LateClose or NotifyPinnedClose disables it.
            _timerLateClose = new Timer(500) {Enabled = false};
            _timerLateClose.Elapsed += _timerLateClose_Elapsed;

            _contextMenuItemCtrlAltDel = new ToolStripMenuItem
            {
                LargeImage = ImageResources.RibbonKeyboardRedirectSmall,
                RibbonLargeImage = ImageResources.RibbonControlAltDeleteLarge,
                RibbonSmallImage = ImageResources.RibbonControlAltDeleteSmall,
                Name = @"mnuSendCtrlAltDelete",
                Text = UIResources.mnuSendCtrlAltDelete,
                Command = new Command
                {
                    Target = this,
                    Handler = mnuSendCtrlAltDelete_Click
                }
            };

            _contextMenuItemSendRemoteSessionActionCharms = new ToolStripMenuItem
            {
                RibbonLargeImage = ImageResources.RibbonCharmsLarge,
                RibbonSmallImage = ImageResources.RibbonCharmsSmall,
                Name = @"mnuSendRemoteSessionActionCharms",
                Text = UIResources.mnuSendRemoteSessionActionCharms,
                Command = new Command
                {
                    Target = this,
                    Handler = mnuSendRemoteSessionActionCharms_Click
                }
            };

            _contextMenuItemSendRemoteSessionActionAppBar = new ToolStripMenuItem
            {
                RibbonLargeImage = ImageResources.RibbonAppBarLarge,
                RibbonSmallImage = ImageResources.RibbonAppBarSmall,
                Name = @"mnuSendRemoteSessionActionAppbar",
                Text = UIResources.mnuSendRemoteSessionActionAppbar,
                Command = new Command
                {
                    Target = this,
                    Handler = mnuSendRemoteSessionActionAppBar_Click
                }
            };

            _contextMenuItemSendRemoteSessionActionStartScreen = new ToolStripMenuItem
            {
                RibbonLargeImage = ImageResources.RibbonStartScreenLarge,
                RibbonSmallImage = ImageResources.RibbonStartScreenSmall,
                Name = @"mnuSendRemoteSessionActionStartScreen",
                Text = UIResources.mnuSendRemoteSessionActionStartScreen,
                Command = new Command
                {
                    Target = this,
                    Handler = mnuSendRemoteSessionActionStartScreen_Click
                }
            };

            _contextMenuItemSendRemoteSessionActionAppSwitch = new ToolStripMenuItem
            {
                RibbonLargeImage = ImageResources.RibbonAppSwitchLarge,
                RibbonSmallImage = ImageResources.RibbonAppSwitchSmall,
                Name = @"mnuSendRemoteSessionActionAppSwitch",
                Text = UIResources.mnuSendRemoteSessionActionAppSwitch,
                Command = new Command
                {
                    Target = this,
                    Handler = mnuSendRemoteSessionActionAppSwitch_Click
                }
            };

            _contextMenuItemViewOnly = new ToolStripMenuItem
            {
                LargeImage = ImageResources.RibbonViewOnlyLarge,
                RibbonLargeImage = ImageResources.RibbonViewOnlyLarge,
                RibbonSmallImage = ImageResources.RibbonViewOnlySmall,
                Name = @"mnuViewOnly",
                Text = UIResources.mnuViewOnly,
                Command = new Command
                {
                    Target = this,
                    Handler = mnuViewOnly_Click
                }
            };

            // Removes the connection's existing session log file before the client for this
            // session is created.
            SessionLogsManager.DeleteLogFile(Connection);

            // Reconnect repeats this same factory call for each replacement client.
            _freeRemoteDesktopClient = FreeRDPClientFactory.Create(Connection);
        }

        /// <summary>
        /// True while a client exists and no disconnect has been recorded. Any exception while
        /// reading it is logged and treated as not connected.
        /// </summary>
        public override bool Connected
        {
            get
            {
                try
                {
                    return Client != null && !_disconnected;
                }
                catch (System.Exception e)
                {
                    Kernel.LogService.LogDebug(e);
                    return false;
                }
            }
        }

        /// <summary>
        /// Builds the list in a fixed order on every access. With no current connection,
        /// SetControlStates hides every item and this returns an empty array.
        /// </summary>
        public override IEnumerable<IToolStripMenuItem> ContextualActions
        {
            get
            {
                var items = new List<IToolStripMenuItem>();
                items.Add(_contextMenuItemCtrlAltDel);
                items.Add(_contextMenuItemSendRemoteSessionActionCharms);
                items.Add(_contextMenuItemSendRemoteSessionActionAppBar);
                items.Add(_contextMenuItemSendRemoteSessionActionStartScreen);
                items.Add(_contextMenuItemSendRemoteSessionActionAppSwitch);
                items.Add(_contextMenuItemViewOnly);

                return items.Where(menu => menu.Visible).ToArray();
            }
        }

        /// <summary>
        /// Narrows the base view to RDMBaseView, which LoadView always creates. Once the view has
        /// been disposed, the ObjectDisposedException is logged and null is returned, so several
        /// callers check for null.
        /// </summary>
        public new RDMBaseView View
        {
            get
            {
                try
                {
                    return (RDMBaseView)base.View;
                }
                catch (ObjectDisposedException e)
                {
                    Kernel.LogService.LogError(e.ToString());
                    return null;
                }
            }
            set => base.View = value;
        }

        /// <summary>
        /// Exposes the current client to the base class, so base logic always acts on the latest
        /// instance after a reconnect.
        /// </summary>
        protected override IRDPClient Client => _freeRemoteDesktopClient;

        protected override Timer LateCloseTimer => _timerLateClose;

        /// <summary>
        /// Rounds the view height down to a multiple of four. For example, 803.6 truncates to 803,
        /// and the loop steps down to 800. The loop runs at most three times, and a height of 0
        /// stays 0.
        /// </summary>
        private int CustomDesktopHeight
        {
            get
            {
                var desktopHeight = (int)View.Frame.Size.Height;

                while (desktopHeight % 4 != 0)
                    desktopHeight--;

                return desktopHeight;
            }
        }

        /// <summary>
        /// Same rounding for the width. For example, 1366 becomes 1364 after two decrements.
        /// </summary>
        private int CustomDesktopWidth
        {
            get
            {
                var desktopWidth = (int)View.Frame.Size.Width;

                while (desktopWidth % 4 != 0)
                    desktopWidth--;

                return desktopWidth;
            }
        }

        /// <summary>
        /// Attaches handlers before connecting so no early event is missed. Returning true only
        /// means the connect call did not throw; OnConnected reports the actual result. On an
        /// exception, the view shows the failure, the tab closes and false is returned.
        /// </summary>
        public override bool Connect()
        {
            SetEvents();

            try
            {
                View.Text = $"Connecting to {Client.Server}".ToNSString();
                View.ShowProgressIndicator = true;
                EmbeddedContainer.IsProcessing = true;

                _freeRemoteDesktopClient.Connect();
            }
            catch (System.Exception ex)
            {
                View.Text = MsgResources.UnableToConnectToTheHost.ToNSString();
                View.ShowProgressIndicator = false;
                EmbeddedContainer.IsProcessing = false;

                LogConnectionError();

                Close();

                Kernel.LogService.LogDebug(ex);

                return false;
            }

            // Focus and keep-alive run only when the connect call returned normally.
            Client.Focus();
            KeepAlive();

            return true;
        }

        /// <summary>
        /// Placeholder view showing the progress text. Setup later reads this view's frame through
        /// CustomDesktopWidth and CustomDesktopHeight to size the remote desktop.
        /// </summary>
        public override void LoadView()
        {
            View = new RDMBaseView(new CGRect(0, 0, 400, 400))
            {
                BackgroundColour = ColorConstants.DefaultBackground,
                Text = "Connection in progress...".ToNSString(),
                ShowProgressIndicator = false,
                PreventDrawingWithSubViews = false
            };

            base.LoadView();
        }

        /// <summary>
        /// Types a log-off command into the remote session. It returns without sending anything
        /// unless both the controller and the client report a live connection; the client's
        /// Connected value is numeric, and anything below 1 counts as not connected.
        /// </summary>
        public override void LogOffMacro()
        {
            try
            {
                if (!Connected || Client == null || Client.Connected < 1 || _freeRemoteDesktopClient == null || _freeRemoteDesktopClient.Connected < 1)
                    return;

                // Connections with the video-server role get a single key combination before the
                // typed command, instead of the two-combination sequence with the 250 ms pause.
                if (Connection?.IsOfServerRole(ServerFeatureRole.VideoServer) == true)
                {
                    _freeRemoteDesktopClient.SendKey(0x2e, 0x1D); //ctrl + C
                }
                else
                {
                    _freeRemoteDesktopClient.SendKey(0x13, 0x5B); //Win + R
                    Kernel.UIService.Sleep(250);
                    _freeRemoteDesktopClient.SendKey(0x1E, 0x1D); //ctrl + A
                }

                // The global option picks the typed command. Any value not listed falls through to
                // the default "logoff" text.
                switch (OptionManager.Options.RDPLogOffMacroType)
                {
                    case RDPLogOffMacroType.Disconnect:
                        _freeRemoteDesktopClient.SendKeystrokes("tsdiscon");
                        break;
                    case RDPLogOffMacroType.NoPassword:
                        _freeRemoteDesktopClient.SendKeystrokes("shutdown /l /f");
                        break;
                    case RDPLogOffMacroType.Default:
                    default:
                        _freeRemoteDesktopClient.SendKeystrokes("logoff");
                        break;
                }

                // After typing, waits 100 ms before sending the final key of the macro.
                Kernel.UIService.Sleep(100);
                _freeRemoteDesktopClient.SendKey(0x1C);
            }
            catch (RdpIpcException ipcEx)
            {
                DisconnectOnIpcException(ipcEx);
            }
        }

        /// <summary>
        /// Disables the timer first so it stops repeating. The base call is dispatched through
        /// ThreadManager because this method is reached from the timer's worker thread.
        /// </summary>
        public override void NotifyPinnedClose()
        {
            _timerLateClose.Enabled = false;
            Managers.ThreadManager.Invoke(() => base.NotifyPinnedClose(), false);
        }

        /// <summary>
        /// A user-requested reconnect also disconnects the current session first.
        /// </summary>
        public override void Reconnect()
        {
            Reconnect(true);
        }

        /// <summary>
        /// Pass false when the session has already dropped, as TryReconnect does. The order
        /// matters: detach handlers, optionally disconnect, remove the embedded view, dispose the
        /// old client, create the new one, run OnWillReconnect to reapply Setup, attach handlers,
        /// then connect. Returns silently when there is no container or client.
        /// </summary>
        public void Reconnect(bool disconnect)
        {
            if (EmbeddedContainer == null || Client == null)
                return;

            // While Reconnecting is true, OnConnected and RdpClient_OnDisconnected ignore events
            // raised during teardown.
            Reconnecting = true;

            try
            {
                EmbeddedContainer.IsProcessing = true;

                RemoveEvents();

                if (disconnect)
                {
                    _freeRemoteDesktopClient.Disconnect();
                }

                DestroyRDPControl();

                _freeRemoteDesktopClient.Dispose();
                _freeRemoteDesktopClient = FreeRDPClientFactory.Create(Connection);

                // Called directly rather than as a client event, because handlers are attached
                // only on the next line. It runs Setup on the new client before Connect.
                OnWillReconnect(this, EventArgs.Empty);
                SetEvents();

                // Cleared before Connect so the new client's OnConnected is not ignored.
                Reconnecting = false;
                Visible = true;

                _freeRemoteDesktopClient.Connect();
                // Reached only if Connect did not throw; on failure the catch block leaves the
                // flag as it was.
                _disconnected = false;
            }
            catch (System.Exception ex)
            {
                // Same failure handling as Connect, except that View can be null here and is
                // checked first.
                EmbeddedContainer.IsProcessing = false;

                if (View != null)
                {
                    View.Text = MsgResources.UnableToConnectToTheHost.ToNSString();
                    View.ShowProgressIndicator = false;
                }

                LogConnectionError();
                Close();

                Kernel.LogService.LogDebug(ex);
            }
        }

        /// <summary>
        /// Shared handler for IPC errors raised by the client and caught in menu actions. The count
        /// uses post-decrement: with 2 left, the check sees 2 and leaves 1; with 0 left, the check
        /// fails and the count drops to -1. A retry happens only if TryReconnect finds
        /// auto-reconnection enabled; otherwise the session moves to the disconnected state.
        /// </summary>
        private void AnonymousFreeRDPClient_OnIpcException(RdpIpcException ex)
        {
            LogManager.LogError(ex);
            View.Text = "Disconnected".ToNSString();

            if (ReconnectAttemptCount-- > 0)
            {
                if (TryReconnect())
                    return;
            }

            SetDisconnectState();
        }

        /// <summary>
        /// Variant used by LogOffMacro that never retries.
        /// </summary>
        private void DisconnectOnIpcException(RdpIpcException ex)
        {
            LogManager.LogError(ex);
            View.Text = "Disconnected".ToNSString();

            SetDisconnectState();
        }

        /// <summary>
        /// Sets _disconnected first, so Connected is already false when the main window refreshes
        /// its control states at the end. It stops the progress display and removes the embedded
        /// RDP view, then arms the late-close timer when auto-close is on.
        /// </summary>
        private void SetDisconnectState()
        {
            _disconnected = true;

            if (EmbeddedContainer != null)
                EmbeddedContainer.IsProcessing = false;

            if (View != null)
                View.ShowProgressIndicator = false;

            DestroyRDPControl();

            if (OptionManager.Options.AutoCloseTabOnDisconnect)
            {
                if (LateCloseTimer != null)
                    LateCloseTimer.Enabled = true;
            }

            ((IMainForm)C.WindowService.MainWindow).SetControlStates();
        }

        /// <summary>
        /// Embeds the client's RDPView into View. It returns false when View is gone or an IPC
        /// error occurs, and OnConnected then closes the tab.
        /// </summary>
        private bool InternalSetup()
        {
            if (View == null)
                return false;

            try
            {
                // Smart sizing centres the remote view and lets autoresizing scale it. Flexible
                // margins on every side keep it centred. For example, bounds 1200 wide with a
                // 1000-wide view gives an origin x of 100.
                if (_freeRemoteDesktopClient.SmartSizing)
                {
                    _freeRemoteDesktopClient.RDPView.SetFrameOrigin(new CGPoint((View.Bounds.Width - _freeRemoteDesktopClient.RDPView.Frame.Width) / 2, (View.Bounds.Height - _freeRemoteDesktopClient.RDPView.Frame.Height) / 2));
                    _freeRemoteDesktopClient.RDPView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin | NSViewResizingMask.MaxYMargin;
                    View.AddSubview(_freeRemoteDesktopClient.RDPView);
                    _freeRemoteDesktopClient.SmartResize();
                }
                else
                {
                    // Without smart sizing, the remote view keeps its own size inside a scroll
                    // view that fills View.
                    var scrollView = new FixedScrollView(View.Bounds)
                    {
                        AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable
                    };

                    View.AddSubview(scrollView);

                    scrollView.DocumentView = _freeRemoteDesktopClient.RDPView;

                    scrollView.ScrollerStyle = NSScrollerStyle.Legacy;
                    scrollView.BorderType = NSBorderType.NoBorder;
                    scrollView.HasHorizontalScroller = true;
                    scrollView.HasVerticalScroller = true;
                    scrollView.AutohidesScrollers = true;
                    scrollView.BackgroundColor = View.BackgroundColour;

                    // In AppKit the document view belongs to the clip view, so after the content
                    // view is replaced by a centring clip view, the same document view has to be
                    // assigned again.
                    var documentView = scrollView.DocumentView;

                    var clipView = new MRDPCenteringClipView(documentView.Frame);

                    scrollView.ContentView = clipView;
                    scrollView.DocumentView = documentView;

                    clipView.BackgroundColor = View.BackgroundColour;
                    clipView.CenterView();
                }
            }
            catch (RdpIpcException ex)
            {
                LogManager.LogError(ex);
                return false;
            }

            // Focus is given only after the view has been embedded successfully.
            _freeRemoteDesktopClient.Focus();

            return true;
        }

        /// <summary>
        /// When an after-login program is set, a timer fires once after AfterLoginDelay
        /// milliseconds and types the program through the same key sequence as LogOffMacro. A delay
        /// of zero or less makes the Timer constructor throw.
        /// </summary>
        private void LaunchScriptIfConfigured()
        {
            if (string.IsNullOrEmpty(Connection.RDP.AfterLoginProgram))
                return;

            var sendScriptTimer = new Timer(Connection.RDP.AfterLoginDelay);

            sendScriptTimer.Elapsed += (sender, e) =>
            {
                // Stops itself first so the sequence is typed only once. The Connected check skips
                // typing if the session ended during the delay.
                sendScriptTimer.Stop();

                if (!Connected)
                    return;

                try
                {
                    _freeRemoteDesktopClient.SendKey(0x13, 0x5B); //Win + R
                    Kernel.UIService.Sleep(250);
                    _freeRemoteDesktopClient.SendKey(0x1E, 0x1D); //ctrl + A
                    _freeRemoteDesktopClient.SendKeystrokes(Connection.RDP.AfterLoginProgram);
                    Kernel.UIService.Sleep(100);
                    _freeRemoteDesktopClient.SendKey(0x1C);
                }
                catch (RdpIpcException ex)
                {
                    AnonymousFreeRDPClient_OnIpcException(ex);
                }
            };

            sendScriptTimer.Start();
        }

        /// <summary>
        /// Waits for any full-screen transition, then shows the credential sheet through the
        /// synchronous InvokeOnMainThread, so e is filled in before this handler returns to the
        /// client. If building the dialog raises an IPC error, e is left unchanged.
        /// </summary>
        private void OnAuthenticate(object sender, OnAuthenticateEventArgs e)
        {
            WaitForFullScreenReady();

            InvokeOnMainThread(() =>
            {
                RDPCredentialPromptViewController dlg;

                try
                {
                    dlg = new RDPCredentialPromptViewController(_freeRemoteDesktopClient.Server)
                    {
                        Username = _freeRemoteDesktopClient.UserName ?? string.Empty,
                        Domain = e.Domain,
                        ServerExplanation = string.Format(MsgResources.PleaseEnterYourCredentialsForX, e.ServerHostname),
                        Title = e.AuthenticateGateway ? UIResources.FrmRDPGatewayCredentials_WizardTitle : null
                    };
                }
                catch (RdpIpcException ipcEx)
                {
                    LogManager.LogError(ipcEx);
                    return;
                }

                // OK copies the entered values, with null replaced by an empty string, and sets
                // Authenticate; any other result refuses authentication.
                if (DialogHelper.RunSheetForController(dlg, View.Window) == System.Windows.Forms.DialogResult.OK)
                {
                    e.Username = dlg.Username ?? string.Empty;
                    e.Password = dlg.Password ?? string.Empty;
                    e.Domain = dlg.Domain ?? string.Empty;

                    e.Authenticate = true;
                }
                else
                {
                    e.Authenticate = false;
                }
            });
        }

        /// <summary>
        /// Asks the user to confirm the certificate fingerprint on the main thread and stores the
        /// answer in e.IsValid. Unlike the X509 check, accepted answers are not remembered.
        /// </summary>
        private void OnCertificateValidate(object sender, OnCertificateValidateEventArgs e)
        {
            WaitForFullScreenReady();

            InvokeOnMainThread(() =>
            {
                e.IsValid = Kernel.UIService.ShowConfirmationMessage(MsgResources.TheTrustRelationshipCouldntBeEstablishedWithTheRemoteHost, $"The fingerprint of the certificate is :\n{e.CertificateFingerprint}\n\nDo you want to continue?", View.Window.ToIWindow(), false);
            });
        }

        /// <summary>
        /// Ignored during reconnect teardown. On success, it embeds the view, or closes the tab if
        /// embedding fails. On failure, it shows either a cancel label or the error message, and
        /// may arm the late-close timer. Both outcomes then refresh controls, schedule the
        /// after-login program and send the pending Num Lock key.
        /// </summary>
        private void OnConnected(object sender, OnConnectedEventArgs e)
        {
            if (Reconnecting)
                return;

            if (EmbeddedContainer != null)
                EmbeddedContainer.IsProcessing = false;

            // Clears any previously embedded view before InternalSetup adds a new one.
            DestroyRDPControl();

            if (OptionManager.Options != null && OptionManager.Options.DebugLevel > 0 && e != null)
            {
                Kernel.LogService.LogInfo("OnConnected - msg: " + e.Message);
            }

            if (e != null && e.Connected)
            {
                if (!InternalSetup())
                {
                    Close();
                    return;
                }

                View.Text = NSString.Empty;
                View.ShowProgressIndicator = false;
            }
            else
            {
                if (View != null && (e != null && e.Message != null))
                {
                    View.ShowProgressIndicator = false;

                    // A cancelled connection shows only the cancel label and is not logged as an
                    // error.
                    if (RDPHelper.GetConnectError(e.Result) != RDPHelper.ConnectError.Canceled)
                    {
                        View.Text = new NSString(MsgResources.ConnectionFailed + "\n" + e.Message);
                        Kernel.LogService.LogError(e.Message);
                    }
                    else
                    {
                        View.Text = UIResources.lblCanceled.ToNSString();
                    }
                }

                if (Client != null)
                    LogConnectionError();

                if (OptionManager.Options.AutoCloseTabOnDisconnect)
                {
                    if (LateCloseTimer != null)
                        LateCloseTimer.Enabled = true;
                }
            }

            ((IMainForm)C.WindowService.MainWindow).SetControlStates();

            // Runs after both branches. The Num Lock flag is cleared after one send and is set
            // again by Setup on the next reconnect.
            LaunchScriptIfConfigured();

            if (_sendNumLockAKeyAfterConnect)
            {
                SendNumLock();
                _sendNumLockAKeyAfterConnect = false;
            }
        }

        /// <summary>
        /// Runs Setup again on the new client with the saved open mode. When ContainerSize is set,
        /// it reapplies the rounded view size afterwards, overriding whatever size Setup chose.
        /// </summary>
        private void OnWillReconnect(object sender, EventArgs e)
        {
            bool startup = Setup(Connection, _screenOption);

            if(ContainerSize)
            {
                Client.DesktopWidth = CustomDesktopWidth;
                Client.DesktopHeight = CustomDesktopHeight;
            }

            Reconnecting = false;
        }

        /// <summary>
        /// Accepts hosts already trusted in this controller without asking. Otherwise the shared
        /// trust panel runs: a result of 0 rejects the certificate, and any other result accepts it
        /// and remembers the host.
        /// </summary>
        private void OnX509CertificateValidate(object sender, OnX509CertificateValidateEventArgs e)
        {
            WaitForFullScreenReady();

            if (_acceptedCertificates.Contains(e.SessionHost))
            {
                e.IsValid = true;
                return;
            }

            Managers.ThreadManager.Invoke(() =>
            {
                var certificateTrustPanel = CertificateTrustPanel.SharedCertificateTrustPanel;

                certificateTrustPanel.AlternateButtonTitle = UIResources.butCancel;

                if (certificateTrustPanel.RunModal(e.CertificateTrust.Handle, string.Format(UIResources.lblTheCertificateForXCouldntBeVerifiedDoYouWantToContinue, e.SessionHost)) == 0)
                {
                    e.IsValid = false;
                }
                else
                {
                    e.IsValid = true;
                    _acceptedCertificates.Add(e.SessionHost);
                }
            }, false);
        }

        /// <summary>
        /// Applies only to full-screen clients and only the first time. It looks up the undocked
        /// window controller on the main thread, then polls every 20 ms until that window reports
        /// full screen. The flag is set even when no such controller is found, so the lookup is
        /// never repeated.
        /// </summary>
        private void WaitForFullScreenReady()
        {
            if (Client.FullScreen)
            {
                if (!_fullScreenFlagFirstReady)
                {
                    UndockedContainerWindowController undockedWindowController = null;

                    InvokeOnMainThread(() =>
                    {
                        if (View != null && View.Window != null)
                            undockedWindowController = View.Window.WindowController as UndockedContainerWindowController;
                    });

                    if (undockedWindowController != null)
                    {
                        while (!undockedWindowController.FullScreen)
                            System.Threading.Thread.Sleep(20);
                    }

                    _fullScreenFlagFirstReady = true;
                }
            }
        }

        /// <summary>
        /// Pinned connections are notified instead of being closed.
        /// </summary>
        private void _timerLateClose_Elapsed(object sender, EventArgs e)
        {
            if (Connection.PinEmbeddedMode == DefaultBoolean.Yes)
            {
                NotifyPinnedClose();
                return;
            }

            LateClose();
        }

        /// <summary>
        /// Disables the repeating timer, then closes the connection result on the main thread.
        /// ConnectionResult is checked again inside the block before Close is called.
        /// </summary>
        private void LateClose()
        {
            _timerLateClose.Enabled = false;
            if (ConnectionResult != null)
                new NSObject().InvokeOnMainThread(() =>
                {
                    if (ConnectionResult != null)
                        ConnectionResult.Close();
                });
        }

        /// <summary>
        /// Exported Objective-C selector so AppKit can invoke the action; it forwards to the
        /// EventArgs overload. The other exported handlers below follow the same pattern.
        /// </summary>
        [Export("mnuSendCtrlAltDelete_Click:")]
        private void mnuSendCtrlAltDelete_Click(NSObject sender)
        {
            mnuSendCtrlAltDelete_Click(sender, EventArgs.Empty);
        }

        /// <summary>
        /// IPC failures go through the shared handler, so a failed action can trigger an automatic
        /// reconnect.
        /// </summary>
        private void mnuSendCtrlAltDelete_Click(object sender, EventArgs e)
        {
            try
            {
                _freeRemoteDesktopClient.SendCtrlAltDelete();
            }
            catch (RdpIpcException ex)
            {
                AnonymousFreeRDPClient_OnIpcException(ex);
            }
        }

        [Export("mnuSendRemoteSessionActionAppBar_Click:")]
        private void mnuSendRemoteSessionActionAppBar_Click(NSObject sender)
        {
            mnuSendRemoteSessionActionAppBar_Click(sender, EventArgs.Empty);
        }

        private void mnuSendRemoteSessionActionAppBar_Click(object sender, EventArgs e)
        {
            try
            {
                _freeRemoteDesktopClient.SendKey(0x2C, 0x5B); //Win + Z
            }
            catch (RdpIpcException ex)
            {
                AnonymousFreeRDPClient_OnIpcException(ex);
            }
        }

        [Export("mnuSendRemoteSessionActionAppSwitch_Click:")]
        private void mnuSendRemoteSessionActionAppSwitch_Click(NSObject sender)
        {
            mnuSendRemoteSessionActionAppSwitch_Click(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Sends the app-switch action; failures are handled like the other menu actions.
        /// </summary>
        private void mnuSendRemoteSessionActionAppSwitch_Click(object sender, EventArgs e)
        {
            try
            {
                _freeRemoteDesktopClient.SendAppSwitch();
            }
            catch (RdpIpcException ex)
            {
                AnonymousFreeRDPClient_OnIpcException(ex);
            }
        }

        [Export("mnuSendRemoteSessionActionCharms_Click:")]
        private void mnuSendRemoteSessionActionCharms_Click(NSObject sender)
        {
            mnuSendRemoteSessionActionCharms_Click(sender, EventArgs.Empty);
        }

        private void mnuSendRemoteSessionActionCharms_Click(object sender, EventArgs e)
        {
            try
            {
                _freeRemoteDesktopClient.SendKey(0x2e, 0x5B); //Win + C
            }
            catch (RdpIpcException ex)
            {
                AnonymousFreeRDPClient_OnIpcException(ex);
            }
        }

        [Export("mnuSendRemoteSessionActionStartScreen_Click:")]
        private void mnuSendRemoteSessionActionStartScreen_Click(NSObject sender)
        {
            mnuSendRemoteSessionActionStartScreen_Click(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Sends the start-screen action; failures are handled like the other menu actions.
        /// </summary>
        private void mnuSendRemoteSessionActionStartScreen_Click(object sender, EventArgs e)
        {
            try
            {
                _freeRemoteDesktopClient.SendStart();
            }
            catch (RdpIpcException ex)
            {
                AnonymousFreeRDPClient_OnIpcException(ex);
            }
        }

        [Export("mnuViewOnly_Click:")]
        private void mnuViewOnly_Click(NSObject sender)
        {
            mnuViewOnly_Click(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Reads the client's current read-only state, inverts it, and stores the result on the
        /// client, the container and _registerViewOnly. Menu state is refreshed even after an IPC
        /// failure.
        /// </summary>
        private void mnuViewOnly_Click(object sender, EventArgs e)
        {
            try
            {
                _registerViewOnly = !_freeRemoteDesktopClient.IsReadOnly;
                _freeRemoteDesktopClient.IsReadOnly = _registerViewOnly;
                EmbeddedContainer.ReadOnly = _registerViewOnly;
            }
            catch (RdpIpcException ipcEx)
            {
                AnonymousFreeRDPClient_OnIpcException(ipcEx);
            }

            SetControlStates();
        }

        /// <summary>
        /// Ignored while reconnecting or once disconnected. Every event consumes one attempt
        /// through post-decrement, even when the reason later turns auto-reconnect off. Reasons 1,
        /// 2, 11 and 12 show a plain message and never retry; 5 shows the described error and never
        /// retries; the default case shows the described error and may retry. For example, with 1
        /// attempt left and reason 3, the attempt is used, TryReconnect runs, and without
        /// AutoReconnection the session moves to the disconnected state.
        /// </summary>
        protected override void RdpClient_OnDisconnected(object sender, IMsTscAxEvents_OnDisconnectedEvent e)
        {
            if (Reconnecting || _disconnected)
                return;

            bool autoReconnect = ReconnectAttemptCount-- > 0;

            if (View != null && e != null)
            {
                switch (e.discReason)
                {
                    case 0x1BADB002:
                        View.Text = "Disconnected".ToNSString();
                        break;
                    case 1:
                    case 2:
                    case 11:
                    case 12:
                        View.Text = MsgResources.Disconnected.ToNSString();
                        autoReconnect = false;
                        break;
                    case 5:
                        // msg is declared in this section, and the default section below reuses it
                        // because C# scopes a switch's locals to the whole switch block.
                        string msg = Client.GetErrorDescription((uint)e.discReason, (uint)Client.ExtendedDisconnectReason);
                        View.Text = msg.ToNSString();
                        Kernel.LogService.LogError(msg);
                        autoReconnect = false;
                        break;
                    default:
                        msg = Client.GetErrorDescription((uint)e.discReason, (uint)Client.ExtendedDisconnectReason);
                        View.Text = msg.ToNSString();
                        Kernel.LogService.LogError(msg);
                        break;
                }
            }

            // The warning tooltip reads Client.Server, so it is shown only while a client exists.
            if (Client != null)
                SetWarningControlState();

            if (OptionManager.Options.DebugLevel > 0 && e != null)
                if (Client != null) Kernel.LogService.LogInfo("OnDisconnected - disconnectReason: " + e.discReason + ", extendedDisconnectReason: " + Client.ExtendedDisconnectReason);

            if (autoReconnect)
                if (TryReconnect())
                    return;

            SetDisconnectState();
        }

        /// <summary>
        /// Updates the UI and removes the embedded view before the base class handles the fatal
        /// error.
        /// </summary>
        protected override void RdpClient_OnFatalError(object sender, IMsTscAxEvents_OnFatalErrorEvent e)
        {
            View.Text = MsgResources.Disconnected.ToNSString();
            View.ShowProgressIndicator = false;

            SetWarningControlState();

            EmbeddedContainer.IsProcessing = false;
            DestroyRDPControl();

            base.RdpClient_OnFatalError(sender, e);
        }

        /// <summary>
        /// Removes handlers first, because Connect and Reconnect both call this and a handler
        /// attached twice would run twice per event.
        /// </summary>
        protected override void SetEvents()
        {
            RemoveEvents();

            _freeRemoteDesktopClient.OnAuthenticate += OnAuthenticate;
            _freeRemoteDesktopClient.OnConnected += OnConnected;
            _freeRemoteDesktopClient.OnCertificateValidate += OnCertificateValidate;
            _freeRemoteDesktopClient.OnX509CertificateValidate += OnX509CertificateValidate;
            _freeRemoteDesktopClient.OnWillReconnect += OnWillReconnect;
            _freeRemoteDesktopClient.OnIpcException += AnonymousFreeRDPClient_OnIpcException;

            base.SetEvents();
        }

        /// <summary>
        /// Acts on whichever client is current. Reconnect calls it before replacing the client so
        /// the old instance's events stop reaching this controller.
        /// </summary>
        private void RemoveEvents()
        {
            _freeRemoteDesktopClient.OnAuthenticate -= OnAuthenticate;
            _freeRemoteDesktopClient.OnConnected -= OnConnected;
            _freeRemoteDesktopClient.OnCertificateValidate -= OnCertificateValidate;
            _freeRemoteDesktopClient.OnX509CertificateValidate -= OnX509CertificateValidate;
            _freeRemoteDesktopClient.OnWillReconnect -= OnWillReconnect;
            _freeRemoteDesktopClient.OnIpcException -= AnonymousFreeRDPClient_OnIpcException;
        }

        /// <summary>
        /// The gateway is enabled only with explicit profile settings and a usage method other than
        /// NoneDirect. Local bypass applies only with AutoDetect plus explicit settings. The
        /// transport is a flag set, so Http and RPC can both be true; for example, Http|RPC turns
        /// on both.
        /// </summary>
        protected override void SetRdpClientTransportSettings2(Business.Connection connection, IMsRdpClientTransportSettings2 rdpClientTransportSettings2)
        {
            _freeRemoteDesktopClient.GatewayEnabled = ComputeGatewayEnabled(connection.RDP);
            _freeRemoteDesktopClient.GatewayBypassLocal = this.Connection.RDP.GatewayUsageMethod == RDPGatewayUsageMethod.AutoDetect && this.Connection.RDP.GatewayProfileUsageMethod == RDPGatewayProfileUsageMethod.ExplicitSettings;

            FreeRDPGatewayTransport transport = ComputeGatewayTransport(this.Connection.RDP);

            _freeRemoteDesktopClient.GatewayHttpTransport = (transport & FreeRDPGatewayTransport.Http) == FreeRDPGatewayTransport.Http;
            _freeRemoteDesktopClient.GatewayRPCTransport = (transport & FreeRDPGatewayTransport.RPC) == FreeRDPGatewayTransport.RPC;

            _freeRemoteDesktopClient.CredentialsFromStdin = false;

            base.SetRdpClientTransportSettings2(connection, rdpClientTransportSettings2);
        }

        private bool ComputeGatewayEnabled(RDPConnection rdp)
        {
            return rdp.GatewayProfileUsageMethod == RDPGatewayProfileUsageMethod.ExplicitSettings && rdp.GatewayUsageMethod != RDPGatewayUsageMethod.NoneDirect;
        }

        /// <summary>
        /// A connection left at Default uses the global FreeRDP gateway transport option.
        /// </summary>
        private static FreeRDPGatewayTransport ComputeGatewayTransport(RDPConnection rdp)
        {
            if (rdp.FreeRDPGatewayTransport == FreeRDPGatewayTransport.Default)
                return Kernel.OptionService.FreeRDPGatewayTransport;

            return rdp.FreeRDPGatewayTransport;
        }
        
        /// <summary>
        /// Home and all-drive redirection require UsesHardDrives, but individually listed drives
        /// are redirected whenever the list option is on. The share name is the last path segment,
        /// for example "/Users/me/Documents" becomes "Documents"; "/" or a blank path becomes
        /// "FSROOT", and a path ending in "/" yields an empty name.
        /// </summary>
        protected override void SetRedirectDrives(Business.Connection connection, IMsRdpClientAdvancedSettings5 advancedSettings6)
        {
            if (connection == null || connection.RDP == null || _freeRemoteDesktopClient == null) return;

            _freeRemoteDesktopClient.RedirectHomeDrive = connection.UsesHardDrives && connection.RDP.RedirectHomeMac;
            _freeRemoteDesktopClient.RedirectAllDrives = connection.UsesHardDrives && connection.RDP.RedirectRootMac;
            if (connection.RDP.RedirectDrivesMac && connection.RDP.RedirectedDrivesMac != null)
            {
                foreach (var drivePath in connection.RDP.RedirectedDrivesMac)
                {
                    var name = !string.IsNullOrWhiteSpace(drivePath) && drivePath != "/"
                            ? drivePath.Split('/').Last()
                            : "FSROOT";

                    _freeRemoteDesktopClient.RedirectDrive(name, drivePath);
                }
            }
        }

        /// <summary>
        /// Removes only the first subview. InternalSetup adds one view per connection: the RDP view
        /// itself or the scroll view that holds it.
        /// </summary>
        private void DestroyRDPControl()
        {
            if (View != null && View.Subviews != null && View.Subviews.Any())
                View.Subviews[0].RemoveFromSuperview();
        }

        /// <summary>
        /// IPC failures go through the shared handler and can trigger a retry.
        /// </summary>
        private void SendNumLock()
        {
            try
            {
                _freeRemoteDesktopClient.SendKey(0x45);
            }
            catch (RdpIpcException ipcEx)
            {
                AnonymousFreeRDPClient_OnIpcException(ipcEx);
            }
        }

        /// <summary>
        /// Assigns a Mac modifier mask to the client property of the RDP key chosen for it; any
        /// other key value is ignored. If two Mac modifiers are mapped to the same RDP key, the
        /// later call wins, and Setup calls Shift last.
        /// </summary>
        private void SetMacModifierKeys(NSEventModifierMask mask, RDPKeyMask key)
        {
            switch (key)
            {
                case RDPKeyMask.Shift:
                    _freeRemoteDesktopClient.ShiftKeyMask = mask;
                    break;
                case RDPKeyMask.Control:
                    _freeRemoteDesktopClient.ControlKeyMask = mask;
                    break;
                case RDPKeyMask.Alt:
                    _freeRemoteDesktopClient.AlternateKeyMask = mask;
                    break;
                case RDPKeyMask.Command:
                    _freeRemoteDesktopClient.CommandKeyMask = mask;
                    break;
            }
        }

        /// <summary>
        /// Reading Client.Server can itself raise an IPC error; in that case a generic message is
        /// shown instead of one naming the host.
        /// </summary>
        private void LogConnectionError()
        {
            try
            {
                Kernel.UserNotificationService.ShowStatusToolTip(string.Empty,
                    string.Format(MsgResources.UnableToConnectToHostX, Client.Server), null);
            }
            catch (RdpIpcException ipcEx)
            {
                LogManager.LogError(ipcEx);
                Kernel.UserNotificationService.ShowStatusToolTip(string.Empty,
                    MsgResources.UnableToConnect, null);
            }
        }

        /// <summary>
        /// Saves the open mode and Num Lock flag, then sets the rounded view size before base
        /// Setup, which may change it. After base Setup succeeds, it applies macOS keyboard,
        /// chrome, compression, shortcut and codec settings. It returns false when base Setup fails
        /// or an IPC error occurs, which shows a warning dialog.
        /// </summary>
        public override bool Setup(Business.Connection connection, OpenConnectionMode openConnectionMode)
        {
            _screenOption = openConnectionMode;

            _sendNumLockAKeyAfterConnect = connection.RDP.SendNumLockAfterConnect;

            try
            {
                Client.DesktopWidth = CustomDesktopWidth;
                Client.DesktopHeight = CustomDesktopHeight;

                _freeRemoteDesktopClient.ExternalCertificateManagement = true;

                if (base.Setup(connection, openConnectionMode))
                {

                    _freeRemoteDesktopClient.WindowsKeyPassthrough = connection.RDP.WindowsKeyPassthroughMac;
                    // Windows-key cut and paste is enabled only together with Windows-key
                    // passthrough.
                    _freeRemoteDesktopClient.WindowsKeyCutPaste =
                        connection.RDP.WindowsKeyPassthroughMac && connection.RDP.WindowsKeyCutPasteMac;

                    if (connection.RDP.RestrictedAdminMode)
                    {
                        _freeRemoteDesktopClient.ConnectToServerConsole = true;
                        _freeRemoteDesktopClient.RestrictedAdminMode = true;
                    }

                    // The preferred size is taken before the chrome adjustment below reduces the
                    // desktop height.
                    View.PreferredSize = new CGSize(_freeRemoteDesktopClient.DesktopWidth >> 0, _freeRemoteDesktopClient.DesktopHeight >> 0);

                    // The height is reduced only for fixed sizes other than the current screen
                    // size, outside full screen, in an undocked window, and when the option is
                    // set. For example, a height of 900 with a decoration height of 28 becomes
                    // 872, and with the work-area size and a chrome height of 22 it becomes 850.
                    if (connection.ScreenSize != ScreenSize.Default && openConnectionMode != OpenConnectionMode.FullScreen)
                    {
                        if (connection.ScreenSize != ScreenSize.CurrentScreenSize)
                        {
                            if (connection.Undocked)
                            {
                                if (connection.RDP.AccomodateWindowChromeMac)
                                {
                                    var baseWindowController = View.Window.WindowController as BaseWindowController;

                                    if (baseWindowController != null)
                                    {
                                        _freeRemoteDesktopClient.DesktopHeight -= (int)baseWindowController.WindowDecorationSize.Height;

                                        if (connection.ScreenSize == ScreenSize.CurrentWorkAreaSize)
                                            _freeRemoteDesktopClient.DesktopHeight -= (int)baseWindowController.WindowChromeSize.Height;
                                    }
                                }
                            }
                        }
                    }

                    // A negative compression level is skipped, leaving the client's own value.
                    if (connection.RDP.Compression)
                    {
                        if (connection.RDP.CompressionLevel >= 0)
                            _freeRemoteDesktopClient.CompressionLevel = (uint)(int)connection.RDP.CompressionLevel;
                    }

                    _freeRemoteDesktopClient.InvertHungarianCharacter = connection.RDP.InvertHungarianCharactersMac;
                    SetMacModifierKeys(NSEventModifierMask.AlternateKeyMask, connection.RDP.AlternateKeyMask);
                    SetMacModifierKeys(NSEventModifierMask.CommandKeyMask, connection.RDP.CommandKeyMask);
                    SetMacModifierKeys(NSEventModifierMask.ControlKeyMask, connection.RDP.ControlKeyMask);
                    SetMacModifierKeys(NSEventModifierMask.ShiftKeyMask, connection.RDP.ShiftKeyMask);

                    // Converts each mapped shortcut from the options into a dictionary with the
                    // same five keys.
                    _freeRemoteDesktopClient.MappedShortcuts = OptionManager.Options.RDPMappedShortcutsArray.Select(x => NSDictionary.FromObjectsAndKeys(new NSObject[] { new NSNumber(x.Enabled), new NSNumber(x.LocalKeyCode), new NSNumber(x.LocalMasks), new NSNumber(x.RemoteKeyCode), new NSNumber(x.RemoteMasks) }, new NSObject[] { new NSString("enabled"), new NSString("localkeycode"), new NSString("localmasks"), new NSString("remotekeycode"), new NSString("remotemasks") })).ToArray();

                    _freeRemoteDesktopClient.SupportMonitorLayoutPdu = false;

                    // Default falls back to the global codec level. The comparisons rely on the
                    // enum's numeric order: VisualExperiences and above enable RemoteFX, fast-path
                    // output and 32-bit colour, and Advanced and above enable the graphics
                    // pipeline for non-console sessions.
                    FreeRDPCodecLevel codecLevel = connection.RDP.FreeRDPCodecLevel;
                    if (codecLevel == FreeRDPCodecLevel.Default)
                        codecLevel = Kernel.OptionService.FreeRDPCodecLevel;

                    if (codecLevel >= FreeRDPCodecLevel.VisualExperiences)
                    {
                        _freeRemoteDesktopClient.RemoteFxCodec = true;
                        _freeRemoteDesktopClient.FastPathOutput = true;
                        _freeRemoteDesktopClient.LargePointerFlag = true;
                        _freeRemoteDesktopClient.FrameMarkerCommandEnabled = true;
                        _freeRemoteDesktopClient.ColorDepth = (Kernel.RDPService.GetColorIntValue(ScreenColor._32));
                    }

                    if (connection.RDP.RDPType != RDPType.Console && codecLevel >= FreeRDPCodecLevel.Advanced)
                    {
                        _freeRemoteDesktopClient.SupportGraphicPipeline = true;
                    }

                    return true;
                }
            }
            catch (RdpIpcException ipcEx)
            {
                DialogHelper.RunWarningDialog(UIResources.InitializationError, ipcEx.Message, View.Window);
                LogManager.LogError(ipcEx);
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the connection allows automatic reconnection, and then reconnects
        /// without disconnecting, since the session is already down. The logged count is the value
        /// after the caller's decrement.
        /// </summary>
        private bool TryReconnect()
        {
            if (Connection.AutoReconnection)
            {
                Kernel.LogService.LogInfo("Automatic reconnecting attempt #: " + ReconnectAttemptCount);
                Reconnect(false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// All six items share one condition: the connection manager is ready and a connection is
        /// current. The view-only check mark follows the client, while the icons follow
        /// _registerViewOnly.
        /// </summary>
        public override void SetControlStates(Connection currentConnection)
        {
            _contextMenuItemCtrlAltDel.Visible = ConnectionManager.IsReady && currentConnection != null;
            _contextMenuItemCtrlAltDel.Enabled = ConnectionManager.IsReady && currentConnection != null;

            _contextMenuItemSendRemoteSessionActionCharms.Visible = ConnectionManager.IsReady && currentConnection != null;
            _contextMenuItemSendRemoteSessionActionCharms.Enabled = ConnectionManager.IsReady && currentConnection != null;

            _contextMenuItemSendRemoteSessionActionAppBar.Visible = ConnectionManager.IsReady && currentConnection != null;
            _contextMenuItemSendRemoteSessionActionAppBar.Enabled = ConnectionManager.IsReady && currentConnection != null;

            _contextMenuItemSendRemoteSessionActionStartScreen.Visible = ConnectionManager.IsReady && currentConnection != null;
            _contextMenuItemSendRemoteSessionActionStartScreen.Enabled = ConnectionManager.IsReady && currentConnection != null;

            _contextMenuItemSendRemoteSessionActionAppSwitch.Visible = ConnectionManager.IsReady && currentConnection != null;
            _contextMenuItemSendRemoteSessionActionAppSwitch.Enabled = ConnectionManager.IsReady && currentConnection != null;

            _contextMenuItemViewOnly.Visible = ConnectionManager.IsReady && currentConnection != null;
            _contextMenuItemViewOnly.Enabled = ConnectionManager.IsReady && currentConnection != null;

            try { _contextMenuItemViewOnly.Checked = _freeRemoteDesktopClient.IsReadOnly; }
            catch (RdpIpcException ex) { AnonymousFreeRDPClient_OnIpcException(ex); }

            if (_registerViewOnly)
            {
                _contextMenuItemViewOnly.RibbonSmallImage = ImageResources.RibbonViewOnlyDisableSmall;
                _contextMenuItemViewOnly.RibbonLargeImage = ImageResources.RibbonViewOnlyDisableLarge;
            }
            else
            {
                _contextMenuItemViewOnly.RibbonSmallImage = ImageResources.RibbonViewOnlySmall;
                _contextMenuItemViewOnly.RibbonLargeImage = ImageResources.RibbonViewOnlyLarge;
            }
        }

        /// <summary>
        /// Disposes the client and the view only on the first call, but calls base.Terminate every
        /// time.
        /// </summary>
        public override void Terminate()
        {
            if (!_disposed)
            {
                if (_freeRemoteDesktopClient != null)
                    _freeRemoteDesktopClient.Dispose();

                View.Dispose();
                _disposed = true;
            }

            base.Terminate();
        }

        /// <summary>
        /// Does nothing when the client reports 0. &amp;&amp; binds tighter than ||, so the log-off
        /// runs when the connection says Yes, or says Default while the global option is on. A
        /// connection set to No always just disconnects.
        /// </summary>
        protected override void CloseClient()
        {
            if (Client.Connected == 0)
                return;

            if (OptionManager.Options.RDPLogOffWhenDisconnecting && Connection.RDP.RDPLogOffWhenDisconnecting == DefaultBoolean.Default || Connection.RDP.RDPLogOffWhenDisconnecting == DefaultBoolean.Yes)
            {
                LogOffManager.LogOffConnection(Connection, true);
            }
            else
            {
                Client.Disconnect();
            }
        }

        /// <summary>
        /// Terminate runs on every dispose; the _disposed flag keeps repeated calls from disposing
        /// the client and the view again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Terminate();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows a status tooltip naming the server, and falls back to a generic text when reading
        /// the server name raises an IPC error.
        /// </summary>
        private void SetWarningControlState()
        {
            try
            {
                Kernel.UserNotificationService.ShowStatusToolTip(string.Empty, $"{Client.Server} warning control state", null);
            }
            catch (RdpIpcException ipcEx)
            {
                LogManager.LogError(ipcEx);
                Kernel.UserNotificationService.ShowStatusToolTip(string.Empty, "Warning control state", null);
            }
        }
    }
}
