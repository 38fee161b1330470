/*
 * Hosts an embedded remote desktop session view inside the app: it builds the view, wires its
 * connect, disconnect and error callbacks, and exposes ribbon actions, jump-agent messaging,
 * recording thumbnails and log-off helpers. Errors and unexpected terminations decrement a retry
 * budget that a one-minute timer refills; when the budget runs out or retrying is off, the session
 * is marked closed and a short timer may close the tab. Resizes are debounced through a 500 ms
 * timer before a smart reconnect runs on the UI thread. Setup adds the frame observer and resize
 * handler that DisposeView removes, so Setup is expected to run before Terminate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Timers;
using System.Linq;
using CoreGraphics;

using AppKit;
using ObjCRuntime;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    public class EmbeddedFreeRDPAPIViewController : BaseEmbeddedViewController, IJumpView, Client.IRecordingViewController
    {
        /// <summary>
        /// Polls every 500 ms once enabled after a disconnect; its handler either hands off to the
        /// pinned-close path or closes the connection result, and disables itself in both paths.
        /// </summary>
        private readonly System.Timers.Timer _timerCloseDisconnectedSession;

        /// <summary>
        /// Debounce timer for smart-resolution resizes: each resize restarts it, so only a pause of
        /// 500 ms without further resizes triggers a smart reconnect.
        /// </summary>
        private readonly System.Timers.Timer _timerResolutionChanged;
        /// <summary>
        /// Runs every 60 s for the life of the controller and refills _AutoReconnectionCount, so
        /// the retry budget applies per minute rather than per session.
        /// </summary>
        private readonly System.Timers.Timer _timerAutoReconnectionReset;
        private readonly IToolStripMenuItem _mnuSendCtrlAltDelete;
        private readonly IToolStripMenuItem _mnuSendRemoteSessionActionCharms;
        private readonly IToolStripMenuItem _mnuSendRemoteSessionActionStartScreen;
        private readonly IToolStripMenuItem _mnuSendRemoteSessionActionAppSwitch;
        private readonly IToolStripMenuItem _mnuSendRemoteSessionActionAppBar;
        private readonly IToolStripMenuItem _mnuViewOnly;
        /// <summary>
        /// Set when auto-reconnection gives up and cleared on a successful connect; while set,
        /// OnUnexpectedTermination does nothing.
        /// </summary>
        private bool _ConnectionClosed;
        /// <summary>
        /// Kept from Setup so Connect(true) can rerun Setup with the same mode.
        /// </summary>
        private OpenConnectionMode _openConnectionMode;
        /// <summary>
        /// Set first thing in Terminate; makes Connected report false and makes OnError and
        /// OnUnexpectedTermination ignore late callbacks.
        /// </summary>
        private bool _terminating = false;
        
        /// <summary>
        /// Mirrors the view's IsReadOnly after the view-only item is toggled; SetControlStates
        /// reads it to pick the check state and icons.
        /// </summary>
        private bool _viewOnly = false;

        /// <summary>
        /// Remaining automatic reconnection attempts; decremented with a post-decrement test, so a
        /// value of 5 allows five retries and the sixth failure gives up (the counter then sits at
        /// -1 until the reset timer fires).
        /// </summary>
        private int _AutoReconnectionCount;
        /// <summary>
        /// Guards Terminate so timer teardown and DisposeView run once even if Terminate and
        /// Dispose are both called.
        /// </summary>
        private bool _disposed = false;

        public EmbeddedFreeRDPAPIViewController(EmbeddedConnectionResult embeddedConnectionResult)
            :base(embeddedConnectionResult, null)
        {
            // Falls back to 5 attempts when no connection result or connection is supplied;
            // OnTimerAutoReconnectionReset uses the same fallback.
            _AutoReconnectionCount = embeddedConnectionResult?.Connection?.RDP.AutoReconnectionAttempts ?? 5;
           
            // Created disabled; AttemptAutoReconnection and OnDidDisconnect switch it on.
            _timerCloseDisconnectedSession = new System.Timers.Timer(500);
            _timerCloseDisconnectedSession.Enabled = false;
            _timerCloseDisconnectedSession.Elapsed += OnTimerAutoClosePinedSession;

            _timerAutoReconnectionReset = new System.Timers.Timer(60000);
            _timerAutoReconnectionReset.Elapsed += OnTimerAutoReconnectionReset;
            // Started immediately, unlike the other two timers, so the retry budget is refreshed
            // even before the first connect.
            _timerAutoReconnectionReset.Start();

            // Not started here; OnParentViewOrWindowResized starts it.
            _timerResolutionChanged = new System.Timers.Timer(500);
            _timerResolutionChanged.Elapsed += OnTimerResolutionChanged;

            // Each menu item routes through a Command whose handler is the EventHandler overload;
            // the Export-attributed overloads further down forward to the same code for
            // Objective-C actions.
            _mnuSendCtrlAltDelete = new ToolStripMenuItem()
            {
                LargeImage = Managers.ImageResources.RibbonKeyboardRedirectSmall,
                RibbonLargeImage = Managers.ImageResources.RibbonControlAltDeleteLarge,
                RibbonSmallImage = Managers.ImageResources.RibbonControlAltDeleteSmall,
                Name = "mnuSendCtrlAltDelete",
                Text = Daldevel.RemoteDesktopManager.Properties.UIResources.mnuSendCtrlAltDelete,
               
                Command = new Command()
                {
                    Target = this,
                    Handler = new EventHandler(mnuSendCtrlAltDelete_Click)
                }
            };

            _mnuSendRemoteSessionActionCharms = new ToolStripMenuItem()
            {
               
                RibbonLargeImage = Managers.ImageResources.RibbonCharmsLarge,
                RibbonSmallImage = Managers.ImageResources.RibbonCharmsSmall,
                Name = "mnuSendRemoteSessionActionCharms",
                Text = Daldevel.RemoteDesktopManager.Properties.UIResources.mnuSendRemoteSessionActionCharms,
                Command = new Command()
                {
                    Target = this,
                    Handler = new EventHandler(mnuSendRemoteSessionActionCharms_Click)
                }
            };

            _mnuSendRemoteSessionActionAppBar = new ToolStripMenuItem()
            {
              
                RibbonLargeImage = Managers.ImageResources.RibbonAppBarLarge,
                RibbonSmallImage = Managers.ImageResources.RibbonAppBarSmall,
                Name = "mnuSendRemoteSessionActionAppBar",
                Text = Daldevel.RemoteDesktopManager.Properties.UIResources.mnuSendRemoteSessionActionAppbar,
                Command = new Command()
                {
                    Target = this,
                    Handler = new EventHandler(mnuSendRemoteSessionActionAppBar_Click)
                }
            };

            _mnuSendRemoteSessionActionStartScreen = new ToolStripMenuItem()
            {
                
                RibbonLargeImage = Managers.ImageResources.RibbonStartScreenLarge,
                RibbonSmallImage = Managers.ImageResources.RibbonStartScreenSmall,
                Name = "mnuSendRemoteSessionActionStartScreen",
                Text = Daldevel.RemoteDesktopManager.Properties.UIResources.mnuSendRemoteSessionActionStartScreen,
                
                Command = new Command()
                {
                    Target = this,
                    Handler = new EventHandler(mnuSendRemoteSessionActionStartScreen_Click)
                }
            };

            _mnuSendRemoteSessionActionAppSwitch = new ToolStripMenuItem()
            {
                
                RibbonLargeImage = Managers.ImageResources.RibbonAppSwitchLarge,
                RibbonSmallImage = Managers.ImageResources.RibbonAppSwitchSmall,
                Name = "mnuSendRemoteSessionActionAppSwitch",
                Text = Daldevel.RemoteDesktopManager.Properties.UIResources.mnuSendRemoteSessionActionAppSwitch,
                Command = new Command()
                {
                    Target = this,
                    Handler = new EventHandler(mnuSendRemoteSessionActionAppSwitch_Click)
                }
            };

            _mnuViewOnly = new ToolStripMenuItem()
            {
                LargeImage = ImageResources.RibbonViewOnlyLarge,
                RibbonLargeImage = ImageResources.RibbonViewOnlyLarge,
                RibbonSmallImage = ImageResources.RibbonViewOnlySmall,
                Name = "mnuViewOnly",
                Text = Daldevel.RemoteDesktopManager.Properties.UIResources.mnuViewOnly,
               
                Command = new Command()
                {
                    Target = this,
                    Handler = new EventHandler(mnuViewOnly_Click)
                }
            };
        }

        public override bool Connected
        {
            // Reports false during termination even if the view still reports a live session, so
            // callers such as CloseSession and LogOffMacro skip session work while tearing down.
            get
            {
                if (_terminating)
                    return false;

                return View?.Connected ?? false;
            }
        }

        public override IEnumerable<IToolStripMenuItem> ContextualActions
        {
            // Builds the list fresh on each read and returns only items whose Visible flag
            // SetControlStates has set, so with no ready connection the list is empty.
            get
            {
                var result = new List<IToolStripMenuItem>();
                result.Add(_mnuSendCtrlAltDelete);
                result.Add(_mnuSendRemoteSessionActionCharms);
                result.Add(_mnuSendRemoteSessionActionAppBar);
                result.Add(_mnuSendRemoteSessionActionStartScreen);
                result.Add(_mnuSendRemoteSessionActionAppSwitch);
                result.Add(_mnuViewOnly);

                return result.Where(i => i.Visible).ToArray();
            }
        }

        public bool IsAgentLogOffAvailable
        {
            get
            {
                // Returns false outside the enterprise edition without querying JumpManager.
                if (!RegistrationManager.IsEnterpriseEdition)
                    return false;

                return JumpManager.IsChannelOpened(JumpClient);
            }
        }

        public override bool IsRDP
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The view itself acts as the jump client, so this is null whenever View is null.
        /// </summary>
        public IJumpClient JumpClient
        {
            get { return View; }
        }

        public EmbeddedFreeRDPAPIView View
        {
            // The base view can already be disposed during teardown; that case is logged silently
            // and reported as null, which is why several callers null-check View.
            get
            {
                try
                {
                    return base.View as EmbeddedFreeRDPAPIView;
                }
                catch (ObjectDisposedException ex)
                {
                   
                    Kernel.LogService.LogSilentError(ex);
                    return null;
                }
            }
            set
            {
                base.View = value; 
            }
        }

        public override bool Connect()
        {
            return View.Connect();
        }

        /// <summary>
        /// Base handling runs before the session is logged off, disconnected or closed by
        /// CloseSession.
        /// </summary>
        public override void Disconnecting()
        {
           
            base.Disconnecting();
            CloseSession();
        }

        public ThumbnailInfo GetThumbnailInfo(int recorderWidth, int recorderHeight)
        {
            // While a reconnect is in progress the frame buffer is not used; the recorder gets its
            // black-screen placeholder instead.
            if (View.SmartReconnecting || View.Reconnecting)
            {
                return new ThumbnailInfo(this, RecorderManager.InsertBlackScreen());
            }

            // Scales the session frame down (never up) to fit the recorder size and centres it.
            // Example: a 1920x1080 session in a 640x480 recorder gives ratio min(0.333, 0.444) =
            // 0.333, an image of 640x360, left 0 and top (480-360)/2 = 60, leaving letterbox bars
            // above and below.
            using (var context = GetBitmapContext())
            using (var originalImage = context.ToImage())
            {
                var recorderSize = new CGSize(recorderWidth, recorderHeight);
                var originalSize = new CGSize((float)originalImage.Width, (float)originalImage.Height);
              
                var imageSize = FindRatioTargetSize(originalSize, recorderSize);
                var left = Convert.ToInt16((double)((recorderWidth - imageSize.Width) / 2.0f));
                var top = Convert.ToInt16((double)((recorderHeight - imageSize.Height) / 2.0f));

                var destRect = new CGRect(left, top, imageSize.Width, imageSize.Height);
                // Destination context is recorderWidth x recorderHeight with 4 bytes per pixel in
                // the same 32-bit little-endian, first-byte-skipped layout as the source buffer;
                // passing IntPtr.Zero lets Core Graphics allocate its memory.
                var destContext = new CGBitmapContext(System.IntPtr.Zero, recorderWidth, recorderHeight, 8, recorderWidth * 4, context.ColorSpace, CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.NoneSkipFirst);
                destContext.DrawImage(destRect, originalImage);

                return new ThumbnailInfo(this, destContext);
            }
        }

        public bool IsChannelOpened(string channelName = "")
        {
            return JumpManager.IsChannelOpened(JumpClient, channelName);
        }

        public void Jump(Connection connection)
        {
            // A null connection is ignored rather than sent.
            if (connection == null)
                return;

            // Timeout and wait-dialog behaviour come from the hosting connection's meta
            // information, not from the target connection.
            JumpManager.SendJumpMessage(JumpClient, connection, null, base.Connection.MetaInformation.AgentConnectionTimeOut, base.Connection.MetaInformation.JumpShowWaitDialog);
        }

        public override void LoadView()
        {
            // Only the three connection-lifecycle events are subscribed here; the frame observer
            // and live-resize handler are added in Setup, and DisposeView removes all five.
            View = new EmbeddedFreeRDPAPIView(GetRenderingEngine(base.Connection));
            View.BackgroundColour = ColorConstants.DefaultBackground;
            View.Text = Extensions.ToNSString("RDM connection");
            View.PreventDrawingWithSubViews = false;

            View.OnWillConnect += OnWillConnect;
            View.OnDidConnect += OnDidConnect;
            View.OnDidDisconnect += OnDidDisconnect;
        }

        public void LogOff()
        {
            // Needs both the enterprise edition and an open jump channel; otherwise nothing is
            // sent.
            if (!RegistrationManager.IsEnterpriseEdition || !IsChannelOpened())
                return;

            LogManager.LogDebug("Logging off", DebugLevel.Diagnostic);

            var message = new JumpMessage() { Type = JumpMessageType.LogOffSession };
            JumpManager.SendJumpMessage(JumpClient, message);
        }

        public override void LogOffMacro()
        {
            // Does nothing unless Connected, which also excludes the terminating state.
            if (!Connected)
                return;

            // Flag is set on the view before any keys are sent.
            View.UserInitiatedLogOff = true;
            
            var windowsKey = 29u;
           
            // Hyper-V hosts get a single keyboard event using the value in windowsKey; other hosts
            // get two events separated by a 250 ms pause, the first one marked extended.
            if (Connection?.IsOfServerRole(ServerFeatureRole.HyperV) == true)
            {
               
                View.SendKeyboardEvent(46, windowsKey, 0x0000, 0);
            }
            else
            {
                View.SendKeyboardEvent(19, 91, 0x0000, RDPConstants.KBD_FLAGS_EXTENDED);
                Kernel.UIService.Sleep(250);
                View.SendKeyboardEvent(30, windowsKey, 0x0000, 0);
            }

            // Text typed next depends on the global log-off macro option; any value not matched
            // explicitly, including PowerShell, types the same text.
            switch (OptionManager.Options.RDPLogOffMacroType)
            {
                case RDPLogOffMacroType.Default:
                    View.SendText("L");
                    break;
                case RDPLogOffMacroType.Alternative1:
                    View.SendText("C");
                    break;
                case RDPLogOffMacroType.PowerShell:
                default:
                    View.SendText("logoff");
                    break;
            }
            // Short pause after the text before the final key is sent.
            Kernel.UIService.Sleep(100);
            View.SendKey(28, 0);
        }

        public override void NotifyPinnedClose()
        {
            // Stops the auto-close timer first so it cannot fire again while the pinned-close
            // handling is still running.
            _timerCloseDisconnectedSession.Enabled = false;

            // Base handling is marshalled through ThreadManager because this is reached from the
            // timer's Elapsed handler, which runs off the UI thread.
            ThreadManager.Invoke(new Action(() => { base.NotifyPinnedClose(); }), false);
        }

        public override void ObserveValue(NSString keyPath, NSObject observed, NSDictionary change, nint context)
        {
            // Only frame changes of this controller's own view are handled here; any other key
            // path or object falls through to the base implementation.
            if ((string)keyPath == "frame")
            {
                if (observed == View)
                {
                    // Frame changes during a live resize are skipped; OnDidEndLiveResize applies
                    // the same logic once the user finishes dragging.
                    if (!View.InLiveResize)
                    {
                        if (View.SmartResolution)
                        {
                            // Smart resolution takes priority over smart sizing; only one of the
                            // two runs per change.
                            OnParentViewOrWindowResized();
                        }
                        else if (View.SmartSizing)
                        {
                            View.SmartResize();
                        }
                        View.UpdateTrackingArea();
                    }
                    return;
                }
               
            }

            base.ObserveValue(keyPath, observed, change, context);
        }

        public override void Reconnect()
        {
            // Connect(false) asks the view to reconnect instead of rerunning Setup.
            base.Reconnect();

            Connect(false);
        }

        public CGSize RecordingSize(CGSize recorderSize)
        {
            // Same fit rule as the thumbnail: the session size scaled to fit the recorder without
            // upscaling.
            CGSize sessionSize = View.GetSessionSize();

            return FindRatioTargetSize(sessionSize, recorderSize);
        }

        public void SendMessage(Connection connection)
        {
            // Each overload returns silently when there is no jump client.
            if (JumpClient == null)
                return;

            // Unlike Jump, this always shows the wait dialog regardless of the connection's meta
            // information.
            JumpManager.SendJumpMessage(JumpClient, connection, null, base.Connection.MetaInformation.AgentConnectionTimeOut, true);
        }

        public void SendMessage(JumpMessage message)
        {
            if (JumpClient == null)
                return;

            JumpManager.SendJumpMessage(JumpClient, message);
        }

        public void SendMessage(string channelName, Guid jumpID, JumpMessageType messageType)
        {
            if (JumpClient == null)
                return;

            // Sends only when the named channel is open; otherwise the message is dropped.
            if (IsChannelOpened(channelName))
            {
                var message = new JumpMessage() { Type = messageType, JumpID = jumpID };
                JumpManager.SendJumpMessage(JumpClient, message);
            }
        }

        public override void SetControlStates(Connection currentConnection)
        {
            // All six items are visible and enabled exactly when the connection manager is ready
            // and a connection is given; otherwise ContextualActions returns none of them.
            _mnuSendCtrlAltDelete.Visible = ConnectionManager.IsReady && currentConnection != null;
            _mnuSendCtrlAltDelete.Enabled = ConnectionManager.IsReady && currentConnection != null;

            _mnuSendRemoteSessionActionCharms.Visible = ConnectionManager.IsReady && currentConnection != null;
            _mnuSendRemoteSessionActionCharms.Enabled = ConnectionManager.IsReady && currentConnection != null;

            _mnuSendRemoteSessionActionAppBar.Visible = ConnectionManager.IsReady && currentConnection != null;
            _mnuSendRemoteSessionActionAppBar.Enabled = ConnectionManager.IsReady && currentConnection != null;

            _mnuSendRemoteSessionActionStartScreen.Visible = ConnectionManager.IsReady && currentConnection != null;
            _mnuSendRemoteSessionActionStartScreen.Enabled = ConnectionManager.IsReady && currentConnection != null;

            _mnuSendRemoteSessionActionAppSwitch.Visible = ConnectionManager.IsReady && currentConnection != null;
            _mnuSendRemoteSessionActionAppSwitch.Enabled = ConnectionManager.IsReady && currentConnection != null;

            _mnuViewOnly.Visible = ConnectionManager.IsReady && currentConnection != null;
            _mnuViewOnly.Enabled = ConnectionManager.IsReady && currentConnection != null;
            // The view-only item's check mark and ribbon icons follow _viewOnly, which
            // mnuViewOnly_Click keeps in step with the view.
            _mnuViewOnly.Checked = _viewOnly;
            if (_viewOnly)
            {
                _mnuViewOnly.RibbonSmallImage = ImageResources.RibbonViewOnlyDisableSmall;
                _mnuViewOnly.RibbonLargeImage = ImageResources.RibbonViewOnlyDisableLarge;
            }
            else
            {
                _mnuViewOnly.RibbonSmallImage = ImageResources.RibbonViewOnlySmall;
                _mnuViewOnly.RibbonLargeImage = ImageResources.RibbonViewOnlyLarge;
            }
        }

        public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
        {
            // Stored before the view is set up so a later Connect(true) reuses the same mode.
            _openConnectionMode = openConnectionMode;

            // Setup passes OnUnexpectedTermination and OnError as the view's callbacks; both drive
            // the auto-reconnection logic below.
            var setupResult = View.Setup(connection, openConnectionMode, OnUnexpectedTermination, OnError);

            // Observer and resize handler are added on every Setup call, including re-setups from
            // Connect(true); DisposeView removes them once.
            View.AddObserver(this, (NSString)"frame", NSKeyValueObservingOptions.New, IntPtr.Zero);
            View.DidEndLiveResize += OnDidEndLiveResize;

            // Full screen is used for full-screen sized connections and for any connection opened
            // in a new window, whatever its size.
            View.FullScreen = connection.ScreenSize == ScreenSize.FullScreen || openConnectionMode == OpenConnectionMode.NewWindow;

            return setupResult;
        }

        public override void Terminate()
        {
            // Second and later calls skip straight to base.Terminate.
            if (!_disposed)
            {
                // Set before anything is torn down so callbacks arriving during teardown are
                // ignored.
                _terminating = true;

                if (_timerCloseDisconnectedSession != null)
                {
                    _timerCloseDisconnectedSession.Stop();
                    _timerCloseDisconnectedSession.Elapsed -= OnTimerAutoClosePinedSession;
                }

                if (_timerResolutionChanged != null)
                {
                    _timerResolutionChanged.Stop();
                    _timerResolutionChanged.Elapsed -= OnTimerResolutionChanged;
                }

                if (_timerAutoReconnectionReset != null)
                {
                    _timerAutoReconnectionReset.Stop();
                    _timerAutoReconnectionReset.Elapsed -= OnTimerAutoReconnectionReset;
                }

                // Unsubscribes the view's events and observer before disposing it.
                DisposeView();
                _disposed = true;
            }
            base.Terminate();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposal goes through Terminate so timers and the view are released even if
            // Terminate was never called directly.
            Terminate();
            base.Dispose(disposing);
        }

        protected override void DoFocusContent()
        {
            base.DoFocusContent();
            // Focus is handed to the view on the UI thread, and only when the view is still
            // attached to a window.
            Kernel.UIService.Invoke(new Action(() =>
            {
                if (View != null && View.Window != null)
                {
                    View.Window.MakeFirstResponder(View);
                }
            }));
        }

        private static RenderingEngine GetRenderingEngine(Connection c)
        {
            // A per-connection Mac rendering engine wins; only Default falls back to the global
            // option.
            if (c.RDP.RenderingEngineMac == RenderingEngine.Default)
            {
                return OptionManager.Options.RDPRenderingEngine;
            }

            return c.RDP.RenderingEngineMac;
        }

        private void OnParentViewOrWindowResized()
        {
            if (View == null)
                return;

            // Frames under 300 points in either dimension are ignored, for example 1024x250, so
            // collapsed or tiny views never trigger a smart reconnect.
            if (View.Frame.Width < 300 || View.Frame.Height < 300)
                return;

            if (View.SmartResolution)
            {
                // Stopping then starting restarts the 500 ms interval, so a burst of resizes
                // yields one smart reconnect after the last one.
                _timerResolutionChanged.Stop();
                _timerResolutionChanged.Start();
            }
        }

        private void OnTimerResolutionChanged(object sender, ElapsedEventArgs e)
        {
            // Stopped first because the timer repeats by default; this keeps one smart reconnect
            // per burst of resizes.
            _timerResolutionChanged.Stop();

            try
            {
                SmartReconnect();
            }
            catch (Exception ex)
            {
                Kernel.LogService.LogDebug(ex);
            }
        }

        private void SmartReconnect()
        {
            try
            {
                // Elapsed runs on a thread-pool thread, so the view call is marshalled to the UI
                // thread; exceptions are logged at debug level only.
                Kernel.UIService.Invoke(new Action(() => { View.SmartReconnect(); }));
            }
            catch (Exception ex)
            {
                Kernel.UIService.Invoke(new Action(() => { Kernel.LogService.LogDebug(ex); }));
            }
        }

        private void OnDidEndLiveResize()
        {
            // Ignored when not connected; the same smart-resolution-then-smart-sizing order as
            // ObserveValue applies.
            if (View.Connected)
            {
                if (View.SmartResolution)
                {
                    OnParentViewOrWindowResized();
                }
                else if (View.SmartSizing)
                {
                    View.SmartResize();
                }

                View.UpdateTrackingArea();
            }
        }

        /// <summary>
        /// Undoes every subscription made in LoadView and Setup before disposing the view.
        /// </summary>
        private void DisposeView()
        {
            View.RemoveObserver(this, (NSString)"frame", IntPtr.Zero);
            View.DidEndLiveResize -= OnDidEndLiveResize;
            View.OnWillConnect -= OnWillConnect;
            View.OnDidConnect -= OnDidConnect;
            View.OnDidDisconnect -= OnDidDisconnect;

            View.Dispose();
        }

        /// <summary>
        /// Scales both sides by the same ratio and truncates to whole units through nint, keeping
        /// the aspect ratio. Example: 1366x768 into 800x600 gives ratio 0.5857, then 800x449.
        /// </summary>
        private CGSize FindRatioTargetSize(CGSize originalSize, CGSize targetSize)
        {
            double ratio = FindRatio(originalSize, targetSize);
            nint width = (nint)((double)originalSize.Width * ratio);
            nint height = (nint)((double)originalSize.Height * ratio);

            return new CGSize((float)width, (float)height);
        }

        private double FindRatio(CGSize originalSize, CGSize targetSize)
        {
            // The smaller of the two axis ratios makes the image fit on both axes; capping at 1
            // keeps smaller sessions at native size, for example 320x200 into 640x480 stays
            // 320x200.
            double ratio = Math.Min((double)(targetSize.Width / originalSize.Width), (double)(targetSize.Height / originalSize.Height));
            if (ratio > 1d)
            {
                ratio = 1d;
            }

            return ratio;
        }

        private void OnTimerAutoClosePinedSession(object sender, EventArgs e)
        {
            // Pinned connections are not closed here; they go through NotifyPinnedClose instead.
            if (Connection.PinEmbeddedMode == DefaultBoolean.True)
            {
                NotifyPinnedClose();
                return;
            }

            TimerCloseDisconnectedSessionTimer();
        }

        private void TimerCloseDisconnectedSessionTimer()
        {
            // Disabled first so the 500 ms timer does not queue repeated closes.
            _timerCloseDisconnectedSession.Enabled = false;

            if (ConnectionResult != null)
            {
                // Close runs on the main thread; the result is checked again there because it can
                // change between queuing and running.
                new NSObject().InvokeOnMainThread(() =>
                    {
                        if (ConnectionResult != null)
                        {
                            ConnectionResult.Close();
                        }
                    });
            }
        }

        private CGBitmapContext GetBitmapContext()
        {
            // Wraps the view's raw frame buffer without copying: session width x height, 8 bits
            // per component and width*4 bytes per row, for example 7680 bytes per row at 1920
            // wide.
            var buffer = View.GetBuffer();
            var SessionSize = View.GetSessionSize();

            CGBitmapContext context;
            // The colour space is released at the end of the using block, after the context has
            // been created with it; the caller owns and disposes the returned context.
            using (CGColorSpace colorSpace = CGColorSpace.CreateDeviceRGB())
            {
                context = new CGBitmapContext(buffer.Handle, (nint)SessionSize.Width, (nint)SessionSize.Height, 8, (nint)SessionSize.Width * 4, colorSpace, CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.NoneSkipFirst);
            }

            return context;
        }

        /// <summary>
        /// Objective-C action entry point; forwards to the EventHandler overload that the menu
        /// Command uses, so both routes share one implementation.
        /// </summary>
        [Export("mnuSendCtrlAltDelete_Click:")]
        private void mnuSendCtrlAltDelete_Click(NSObject sender)
        {
            mnuSendCtrlAltDelete_Click(sender, EventArgs.Empty);
        }

        private void mnuSendCtrlAltDelete_Click(object sender, EventArgs e)
        {
            View.SendCtrlAltDelete();
        }

        [Export("mnuSendRemoteSessionActionAppBar_Click:")]
        private void mnuSendRemoteSessionActionAppBar_Click(NSObject sender)
        {
            mnuSendRemoteSessionActionAppBar_Click(sender, EventArgs.Empty);
        }

        private void mnuSendRemoteSessionActionAppBar_Click(object sender, EventArgs e)
        {
            View.SendRemoteSessionActionAppBar();
        }

        [Export("mnuSendRemoteSessionActionAppSwitch_Click:")]
        private void mnuSendRemoteSessionActionAppSwitch_Click(NSObject sender)
        {
            mnuSendRemoteSessionActionAppSwitch_Click(sender, EventArgs.Empty);
        }

        private void mnuSendRemoteSessionActionAppSwitch_Click(object sender, EventArgs e)
        {
            View.SendRemoteSessionActionAppSwitch();
        }

        [Export("mnuSendRemoteSessionActionCharms_Click:")]
        private void mnuSendRemoteSessionActionCharms_Click(NSObject sender)
        {
            mnuSendRemoteSessionActionCharms_Click(sender, EventArgs.Empty);
        }

        private void mnuSendRemoteSessionActionCharms_Click(object sender, EventArgs e)
        {
            View.SendRemoteSessionActionCharms();
        }

        [Export("mnuSendRemoteSessionActionStartScreen_Click:")]
        private void mnuSendRemoteSessionActionStartScreen_Click(NSObject sender)
        {
            mnuSendRemoteSessionActionStartScreen_Click(sender, EventArgs.Empty);
        }

        private void mnuSendRemoteSessionActionStartScreen_Click(object sender, EventArgs e)
        {
            View.SendRemoteSessionActionStartScreen();
        }

        [Export("mnuViewOnly_Click:")]
        private void mnuViewOnly_Click(NSObject sender)
        {
            mnuViewOnly_Click(sender, EventArgs.Empty);
        }

        private void mnuViewOnly_Click(object sender, EventArgs e)
        {
            // The new state comes from the view's current read-only flag rather than from
            // _viewOnly, so the field is resynchronised with the view on each click before the
            // control states are refreshed.
            _viewOnly = !View.IsReadOnly;
            View.IsReadOnly = _viewOnly;
            SetControlStates();
        }

        private void OnError(int errorType)
        {
            // Errors after termination starts or after disposal are dropped.
            if (_terminating || _disposed)
                return;

            Kernel.UIService.Invoke(new Action(() =>
            {
                // The retry budget is consumed on the UI thread for every error, even when the
                // case below then turns retrying off.
                var continueAutoReconnection = _AutoReconnectionCount-- > 0;

                if (View != null)
                {
                    switch (errorType)
                    {
                        // This code shows a fixed message and keeps the decision from the retry
                        // budget.
                        case 464367618:
                            View.Text = Extensions.ToNSString("BIO Error");
                            break;

                        // These codes show the plain disconnected message and never
                        // auto-reconnect.
                        case 1:
                        case 2:
                        case 11:
                        case 12:
                            View.Text = Extensions.ToNSString(RemoteDesktopManager.Properties.MsgResources.Disconnected);
                            continueAutoReconnection = false;
                            break;

                        // Shows and logs the view's description for this code and never
                        // auto-reconnects.
                        case 5:
                            {
                                var errorDesc = View.GetErrorDescription(errorType);

                                View.Text = Extensions.ToNSString(errorDesc);
                                Kernel.LogService.LogSilentError(errorDesc);
                                continueAutoReconnection = false;
                            }
                            break;

                        // Any other code shows and logs its description and retries while the
                        // budget lasts.
                        default:
                            {
                                var errorDesc = View.GetErrorDescription(errorType);

                                View.Text = Extensions.ToNSString(errorDesc);
                                Kernel.LogService.LogSilentError(errorDesc);
                            }
                            break;
                    }
                }

                // Runs even when View is null, so the close path can still start.
                AttemptAutoReconnection(continueAutoReconnection);
            }));
        }

        private void OnUnexpectedTermination()
        {
            if (_terminating || _disposed)
                return;

            // Once auto-reconnection has given up, further terminations are ignored until
            // OnDidConnect clears the flag.
            if (_ConnectionClosed)
                return;

            Kernel.UIService.Invoke(new Action(() =>
            {
                // Same budget test as OnError: with a count of 1, this call retries and leaves 0;
                // the next one gives up.
                var continueAutoReconnection = _AutoReconnectionCount-- > 0;
                AttemptAutoReconnection(continueAutoReconnection);
            }));
        }

        private void Connect(bool resetup)
        {
            // The controller is made visible before either connection path runs.
            Visible = true;

            // Without resetup the view reconnects with its existing setup; with resetup, Setup
            // must succeed before Connect is called.
            if (!resetup)
            {
                View.Reconnect();
                return;
            }

            if (Setup(Connection, _openConnectionMode))
            {
                Connect();
            }
        }

        private void AttemptAutoReconnection(bool continueAutoReconnection)
        {
            // A retry needs both budget left and auto-reconnection enabled on the connection;
            // anything else falls through to the close path.
            if (continueAutoReconnection)
            {
                if (Connection.AutoReconnection)
                {
                    // The logged number is the remaining count after the decrement, for example 4
                    // on the first of five attempts.
                    Kernel.LogService.LogInfo("Attempt to auto-reconnect, attempt " + _AutoReconnectionCount);
                    Connect(false);
                    return;
                }
            }

            // Marks the session closed so later unexpected terminations are ignored.
            _ConnectionClosed = true;

            // The close timer starts only when the global auto-close-on-disconnect option is set.
            if (OptionManager.Options.AutoCloseTabOnDisconnect)
            {
                if (_timerCloseDisconnectedSession != null)
                {
                    _timerCloseDisconnectedSession.Enabled = true;
                }
            }
        }

        private void OnTimerAutoReconnectionReset(object sender, EventArgs e)
        {
            // Restores the configured attempt count, or 5 without a connection; a budget of 5 is
            // exhausted only by six failures within one 60 s window.
            _AutoReconnectionCount = Connection?.RDP.AutoReconnectionAttempts ?? 5;
        }

        private void CloseSession()
        {
            // Connected sessions are logged off or disconnected; otherwise the view just closes
            // its session. Recording stops in every case.
            if (Connected)
            {
                 // && binds tighter than ||, so log-off happens when the global option is on and
                 // the connection defers to Default, or whenever the connection explicitly says
                 // True.
                 if (OptionManager.Options.RDPLogOffWhenDisconnecting && Connection.RDP.RDPLogOffWhenDisconnecting == DefaultBoolean.Default || Connection.RDP.RDPLogOffWhenDisconnecting == DefaultBoolean.True)
                {
                    LogOffManager.LogOffConnection(Connection, true);
                }
                else
                {
                   
                    View.Disconnecting();
                }
            }
            else
            {
                View.CloseSession();
            }

            RecorderManager.StopRecording(this);
        }

        private void OnWillConnect()
        {
            // Status text and the progress indicator are touched only when the controller is
            // hosted in an embedded container.
            if (EmbeddedContainer != null)
            {
                View.Text = Extensions.ToNSString("Connection sent");
                View.ShowProgressIndicator = true;

                EmbeddedContainer.IsProcessing = true;
            }
        }

        private void OnDidConnect()
        {
            if (EmbeddedContainer != null)
            {
                View.Text = Foundation.NSString.Empty;
                View.ShowProgressIndicator = false;

                EmbeddedContainer.IsProcessing = false;
            }

            // Recording starts only on a fresh connection, not after a smart or plain reconnect;
            // if the recorder refuses to start, the connection is closed.
            if (!View.SmartReconnecting)
            {
                if (!View.Reconnecting)
                {
                    if (!RecorderManager.StartRecording(this))
                    {
                        Close();
                    }
                }
            }

            // A successful connect re-enables handling of unexpected terminations.
            _ConnectionClosed = false;
        }

        private void OnDidDisconnect(string keyDesc, string errDesc)
        {
            // UI updates are marshalled to the UI thread; StopRecording below runs on the calling
            // thread without waiting for them.
            Kernel.UIService.Invoke(new Action(() =>
            {
                if (View != null)
                {
                    View.ShowProgressIndicator = false;

                    // With no key description the generic disconnected text is shown; otherwise
                    // both descriptions are shown and the error description is logged.
                    if (String.IsNullOrEmpty(keyDesc))
                    {
                        View.Text = Extensions.ToNSString(RemoteDesktopManager.Properties.MsgResources.Disconnected);
                    }
                    else
                    {
                        View.Text = Extensions.ToNSString(string.Format("{0} {1}", keyDesc, errDesc));
                        Kernel.LogService.LogError(errDesc);
                    }
                }

                // The auto-close timer is enabled only when hosted in an embedded container,
                // whatever the AutoCloseTabOnDisconnect option is.
                if (EmbeddedContainer != null)
                {
                    EmbeddedContainer.IsProcessing = false;
                    _timerCloseDisconnectedSession.Enabled = true;
                }
            }));

            RecorderManager.StopRecording(this);
        }

        #region IRecordingViewController implementation

        /// <summary>
        /// Write-only explicit implementation that stores the result on the base class, where the
        /// auto-close timer reads it.
        /// </summary>
        Daldevel.RemoteDesktopManager.Business.Connectors.Results.EmbeddedConnectionResult Client.IRecordingViewController.ConnectionResult
        {
            set
            {
                base.ConnectionResult = value;
            }
        }

        #endregion

    }
}
