/*
 * Hosts a VNC or Apple Remote Desktop session inside an AppKit view. Setup stores connection
 * settings and credentials, and Connect runs the native handshake on a BackgroundWorker, guarded
 * by a 15-second watchdog when the handshake can be cancelled. On success SetUpConnectedView
 * places a renderer view either scaled inside this view or inside a scroll view, and a dedicated
 * thread loops in RdpLoop, pumping the native session under the framebuffer lock and asking AppKit
 * to redraw. Native callbacks find their view through a static map keyed by session pointer, and
 * local keyboard, mouse, modifier and clipboard events are translated and sent to the server
 * through the interop layer.
 */
using AppKit;
using CoreGraphics;
using Core;
using Foundation;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using Client;
using Client.Controls;
using Daldevel.RemoteConnections;
using Daldevel.RemoteDesktopManager.Business;
using Microsoft.Win32;
using Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;

namespace Daldevel.RemoteDesktopManager
{
    public class EmbeddedARDView : RDMBaseView
    {
        /// <summary>
        /// Logical buttons that MouseButtonOf turns into RFB button-mask bits, after applying the
        /// inversion and middle-button emulation settings.
        /// </summary>
        enum MouseButton
        {
            Left,
            Middle,
            Right,
            Up,
            Down,
        }

        #region declaration and constructors

        #region public event

        /// <summary>
        /// Raised on the main thread from TryConnectOnRunWorkerCompleted once the native connect
        /// returned a non-negative session id.
        /// </summary>
        public event EventHandler OnConnected;
        /// <summary>
        /// Raised from the RdpLoop thread, not the main thread, when VNCRunLoop reports a negative
        /// result.
        /// </summary>
        public event EventHandler OnConnectionLost;
        /// <summary>
        /// Raised when the connect attempt ends with a negative session id, whether because it
        /// failed or because it was cancelled.
        /// </summary>
        public event EventHandler OnDisconnect;

        #endregion

        #region private constants

        /// <summary>
        /// RFB pointer events carry a button mask, so these values are single bits that can be
        /// combined; 0 means no button is down.
        /// </summary>
        private const byte RFB_MOUSE_BUTTON_LEFT = 1;
        private const byte RFB_MOUSE_BUTTON_MIDDLE = 2;
        private const byte RFB_MOUSE_BUTTON_RIGHT = 4;
        private const byte RFB_MOUSE_BUTTON_UP = 8;
        private const byte RFB_MOUSE_BUTTON_DOWN = 16;

        private const uint RDM_VNC_ENCODING_ZLIB = 6;
        private const uint RDM_VNC_ENCODING_ZRLE = 16;
        private const uint RDM_VNC_ENCODING_RAW = 0;
        private const uint RDM_VNC_ENCODING_TIGHT = 7;
        private const uint RDM_VNC_ENCODING_HEXTILE = 5;

        private const uint RDM_VNC_AUTH_TYPE_NONE = 30;
        private const uint RDM_VNC_AUTH_TYPE_VNC = 31;
        private const uint RDM_VNC_AUTH_TYPE_ULTRA = 32;
        private const uint RDM_VNC_AUTH_TYPE_TIGHT = 113;
        private const uint RDM_VNC_AUTH_TYPE_MSLOGON2 = 17;

        private const uint RDM_APPLE_AUTH_TYPE_VNC = 2;
        private const byte VNC_SECURITYTYPE_ARD = 2;
        private const byte VNC_SECURITYTYPE_VNC = 1;

        private const uint RDM_VNC_COLOUR_DEPTH_32BITS = 4;
        private const uint RDM_VNC_COLOUR_DEPTH_24BITS = 3;
        private const uint RDM_VNC_COLOUR_DEPTH_8BITS = 1;
        private const uint RDM_VNC_COLOUR_DEPTH_16BITS = 2;

        #endregion
        #region private fields

        /// <summary>
        /// Runs TryConnectOnDoWork off the main thread. Disconnecting and the watchdog both check
        /// its IsBusy and cancellation state.
        /// </summary>
        private BackgroundWorker _connectingTask;

        /// <summary>
        /// Stays true unless Disconnecting cancels a connect that is still running.
        /// TryConnectOnRunWorkerCompleted shows the "unable to connect" message only while it is
        /// true, so a cancel initiated by the user fails silently.
        /// </summary>
        private bool _disconnected = true;
        private bool _isVirtualChannelEnabled = true;
        private bool _fullScreenEnabled;
        /// <summary>
        /// Created only for cancellable connects. It fires once after 15 seconds and cancels a
        /// handshake that is still busy.
        /// </summary>
        private System.Timers.Timer _timerWatchDog;

        private string _host = string.Empty;
        private string _userName = string.Empty;
        private string _password = string.Empty;
        private int _port;
        private string _proxyhost;

        /// <summary>
        /// Last display layout reported by the server. _sessionSelection indexes its displays
        /// array.
        /// </summary>
        private DisplayInfo2 _vDisplayInfo;
        private DisplayInfo2Callback _vDisplayInfoCallback;

        private string _logPath;
        private string _logName;
        /// <summary>
        /// True from a successful connect until disconnect or loss of connection. RdpLoop keeps
        /// running only while it is set, and most input paths ignore events when it is false.
        /// </summary>
        private bool _connectedEvent;

        /// <summary>
        /// Echo guard shared by both clipboard directions: whichever side writes the clipboard sets
        /// it, so the next notification from the other side is swallowed instead of bouncing the
        /// text back.
        /// </summary>
        private bool _isOnClipboardRecvFromDistant;
        /// <summary>
        /// Pending high surrogates: slot 1 for key-down and slot 0 for key-up, so a pair is
        /// assembled separately for each direction.
        /// </summary>
        readonly ushort[] _utf16pair = new ushort[2];
        /// <summary>
        /// Held/released state indexed by the low byte of a key code. KeyDown reads it to detect
        /// its three-key combination.
        /// </summary>
        readonly bool[] _keyboardHeldState = new bool[256];

        /// <summary>
        /// Native session handle returned by VNCInitialize. It stays IntPtr.Zero until the worker
        /// thread runs, and the mouse handlers check for that.
        /// </summary>
        private IntPtr _sessionPtr;
        private NSObject _noticeOfCloseObserver;

        private UInt32 _authenticationMethod;
        private UInt32 _colourDepth;

        private UInt32 _encoding = RDM_VNC_ENCODING_HEXTILE;
        private RegionUpdatedCallback _regionUpdatedDelegate;
        /// <summary>
        /// Indexes 0, 1 and 2 track left, middle and right buttons. MouseButtonOf reads them to
        /// emulate a middle click when left and right are held together.
        /// </summary>
        private readonly bool[] _holdsMouseDown = new bool[5];

        /// <summary>
        /// Index into _vDisplayInfo.displays of the display the server is showing. -1 means no
        /// display has been chosen.
        /// </summary>
        private int _sessionSelection = -1;
        /// <summary>
        /// Size of the renderer view in local points. SendMousePress and
        /// ConvertPointFromRemoteToLocal use it to scale clicks to remote pixels.
        /// </summary>
        private CGSize _containerSize;
        private IRendererView _framebufferView;

        /// <summary>
        /// 500 ms timer, restarted on each resize of an Apple Remote Desktop session. When it
        /// fires, the remote desktop size is set to match this view.
        /// </summary>
        private System.Timers.Timer _resizeTimer;
        /// <summary>
        /// Set by UI_GetDisplayInfo when the chosen display changes size. RdpLoop consumes it by
        /// reallocating the framebuffer.
        /// </summary>
        private bool _resized;
        /// <summary>
        /// True while a Super (Command-mapped) key is held. Keys pressed meanwhile are wrapped in
        /// their own Super down/up pair.
        /// </summary>
        private bool _controlRightClick;
        /// <summary>
        /// Set when a key was sent during a held Super key, so releasing Super does not also send a
        /// lone Super tap.
        /// </summary>
        private bool _pasteboardSuspentionFlag;
        /// <summary>
        /// Non-null only in unscaled mode. Its presence switches ResizeControl, SendMousePress and
        /// the coordinate conversion between scroll and scaled behaviour.
        /// </summary>
        private DaldevelScrollView _scrollView;

        /// <summary>
        /// The native callback delegates are kept in fields so the garbage collector does not
        /// reclaim them while native code still holds function pointers to them.
        /// </summary>
        private ServerClipboardCallback _serverClipboardDelegate;

        private int _sessionId;

        /// <summary>
        /// Maps each native session pointer to its view, so that callbacks arriving with only a
        /// client pointer can reach the right instance. Entries are added just before connecting
        /// and removed on failure or disconnect.
        /// </summary>
        static readonly Dictionary<IntPtr, EmbeddedARDView> RDMNativeInstanceReference = new Dictionary<IntPtr, EmbeddedARDView>();

        private VncDisplayChangeCallback _vncDisplayChangeDelegate;

        /// <summary>
        /// Settings passed to Setup, read throughout for view-only mode, key mappings, mouse
        /// options and display selection.
        /// </summary>
        private VNCConnectionInformation _vncInfo2;

        private VncVerifyCertificateCallback _vncVerifyCertificateDelegate;

        #endregion
        #region public constructors
        public EmbeddedARDView()
        {
            Init();
        }

        public EmbeddedARDView(IntPtr handle) : base(handle)
        {
            Init();
        }

        public EmbeddedARDView(CGRect frameRect) : base(frameRect)
        {
            Init();
        }

        public EmbeddedARDView(NSCoder coder) : base(coder)
        {
            Init();
        }
        #endregion
        #endregion

        #region properties

        /// <summary>
        /// When false and Setup finds no stored credentials, Setup continues with empty credentials
        /// instead of showing the login dialog.
        /// </summary>
        public bool PromptForCredentialsEnabled { get; set; } = true;

        /// <summary>
        /// Horizontal scroll position of the visible document area. It is 0 in scaled mode, so
        /// SendMousePress needs no special case.
        /// </summary>
        private nfloat horizontalOffset
        {
            get
            {
                if (_scrollView == null)
                    return 0;
                return _scrollView.DocumentVisibleRect.X;
            }
        }


        private nfloat verticalOffset
        {
            get
            {
                if (_scrollView == null)
                    return 0;
                return _scrollView.DocumentVisibleRect.Y;
            }
        }

        #endregion

        #region methods

        #region public methods
        public override bool AcceptsFirstResponder() { return true; }

        /// <summary>
        /// Starts the connect asynchronously and returns true immediately; the outcome arrives
        /// through OnConnected or OnDisconnect. Apple Remote Desktop and VNC authentication
        /// connects are not cancellable and get no watchdog, while every other type can be
        /// cancelled and is cancelled after 15 s (1000 * 15 ms) if still running.
        /// </summary>
        public bool Connect()
        {
            var canCancel = _vncInfo2.AuthentificationType != VNCAuthentificationType.AppleRemoteDesktop && _vncInfo2.AuthentificationType != VNCAuthentificationType.VNC;

            _connectingTask = new BackgroundWorker
            {
                WorkerSupportsCancellation = canCancel
            };

            _connectingTask.DoWork += TryConnectOnDoWork;
            _connectingTask.RunWorkerCompleted += TryConnectOnRunWorkerCompleted;
            _connectingTask.RunWorkerAsync();

            if (canCancel)
            {
                _timerWatchDog = new System.Timers.Timer(1000 * 15);
                _timerWatchDog.Elapsed += _timerWatchDogElapsed;
                _timerWatchDog.Start();
            }
            return true;
        }

        /// <summary>
        /// Tears down the session: stops observing app deactivation, removes the renderer view, and
        /// sends a disconnect if connected. Clearing _connectedEvent also ends the RdpLoop thread
        /// on its next check. If the handshake is still running and cancellable, _disconnected is
        /// cleared first so the failed connect shows no error message.
        /// </summary>
        public void Disconnecting()
        {
            NSNotificationCenter.DefaultCenter.RemoveObserver(_noticeOfCloseObserver);
            UnloadControl();

            if (_connectedEvent)
            {
                _connectedEvent = false;
                Interop.RemoteDesktopNative.VNCDisconnectFromServer(_sessionPtr, false);
            }

            RDMNativeInstanceReference.Remove(_sessionPtr);

            if (_connectingTask != null)
            {
                if (_connectingTask.WorkerSupportsCancellation)
                {
                    if (_connectingTask.IsBusy)
                    {
                        _disconnected = false;

                        _connectingTask.CancelAsync();
                        var watchdogResult = Interop.RemoteDesktopNative.VNCConnectFromServer(_sessionPtr);
                    }
                }
            }

            if (_timerWatchDog != null)
                _timerWatchDog.Stop();
        }

        public override void FlagsChanged(NSEvent theEvent)
        {
            // Turns the change in Mac modifier flags into key-down and key-up events for the
            // remote Alt, Ctrl, Shift and Command mappings.
            this._modifyView(theEvent.ModifierFlags);
            base.FlagsChanged(theEvent);
        }

        public IMemoryBuffer GetBuffer()
        {
            return _framebufferView.MemoryBuffer;
        }

        /// <summary>
        /// Remote framebuffer size in pixels as reported by the native session.
        /// </summary>
        public CGSize GetSessionSize()
        {
            return new CGSize(Interop.RemoteDesktopNative.VNCGetWidth(_sessionPtr), Interop.RemoteDesktopNative.VNCGetHeight(_sessionPtr));
        }

        /*return this when the view is clicked, allowing it to be the first responder*/
        public override NSView HitTest(CGPoint origin)
        {
            if (Window != null)
                Window.MakeFirstResponder(this);
            return base.HitTest(origin);
        }

        /// <summary>
        /// Ignored unless connected and not view-only. For Apple Remote Desktop servers a key with
        /// no ASCII code (c == 0) is dropped; other servers send every key through the character
        /// path.
        /// </summary>
        public override void KeyDown(NSEvent theEvent)
        {
            if (!_connectedEvent || _vncInfo2.ViewOnly)
                return;

            if (Interop.RemoteDesktopNative.VNCIsARD(_sessionPtr))
            {
                var c = KeyConversionHelper.GetAsciiKey(theEvent);
                if (c != 0)
                {
                    // When held-state slots 227 and 225 are set and the key code is 108, the key
                    // toggles the local cursor setting and is not forwarded.
                    if (_keyboardHeldState[227] && _keyboardHeldState[225] && c == 108)
                    {
                        _isVirtualChannelEnabled = !_isVirtualChannelEnabled;
                        Interop.RemoteDesktopNative.VNCARDSetLocalCursorHidden(_sessionPtr, _isVirtualChannelEnabled, RDMTypeMapping.ARD_Flavor_MacOSX);

                        return;
                    }

                    // While Super is held, each non-Tab key is sent between its own Super press
                    // and release, and the pasteboard flag records that Super was used in a
                    // combination. Tab instead ends the held-Super mode.
                    if (_controlRightClick)
                    {
                        if ((VNCKeySymbol)c == VNCKeySymbol.Tab)
                        {
                            _controlRightClick = false;
                        }
                        else
                        {
                            _pasteboardSuspentionFlag = true;
                            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, (uint)VNCKeySymbol.XK_Super_L, true);
                        }
                    }


                    // The state is recorded before sending, so a combination check on the next key
                    // sees this key as held.
                    _keyboardHeldState[c & 0x00ff] = true;  //raw data (without high bit)
                    _sendKeyEvent(theEvent, true);


                    if (_controlRightClick)
                    {
                        Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, (uint)VNCKeySymbol.XK_Super_L, false);
                    }


                }
            }
            else
            {
                _sendKeyEvent(theEvent, true);
            }
        }

        /// <summary>
        /// Mirrors KeyDown: clears the held state and sends the release, again dropping ASCII code
        /// 0 on Apple Remote Desktop servers.
        /// </summary>
        public override void KeyUp(NSEvent theEvent)
        {

            if (!_connectedEvent || _vncInfo2.ViewOnly)
            {
                return;
            }
            if (Interop.RemoteDesktopNative.VNCIsARD(_sessionPtr))
            {
                var c = KeyConversionHelper.GetAsciiKey(theEvent);
                if (c != 0)
                {
                    _keyboardHeldState[c & 0x00ff] = false;  //raw data (without high bit)
                    _sendKeyEvent(theEvent, false);
                }
            }
            else
            {
                _sendKeyEvent(theEvent, false);
            }
        }

        /// <summary>
        /// Each button handler records the held state in _holdsMouseDown before sending, because
        /// MouseButtonOf reads the other button's state for middle-click emulation.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            if (_vncInfo2.ViewOnly || _sessionPtr == IntPtr.Zero)
                return;

            _holdsMouseDown[0] = true;
            SendMousePress(MouseButtonOf(MouseButton.Left), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
            base.MouseDown(theEvent);
        }

        /// <summary>
        /// Drags resend the button mask with the new position; RFB has no separate drag message.
        /// </summary>
        public override void MouseDragged(NSEvent theEvent)
        {
            if (_vncInfo2.ViewOnly || _sessionPtr == IntPtr.Zero)
                return;

            SendMousePress(MouseButtonOf(MouseButton.Left), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
            base.MouseDragged(theEvent);
        }

        public override void MouseMoved(NSEvent theEvent)
        {
            if (_vncInfo2.ViewOnly || _sessionPtr == IntPtr.Zero)
            {
                return;
            }

            // Mask 0 reports a pointer move with no button pressed.
            SendMousePress(0, (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
            base.MouseMoved(theEvent);
        }

        public override void MouseUp(NSEvent theEvent)
        {
            if (_vncInfo2.ViewOnly || _sessionPtr == IntPtr.Zero)
                return;

            _holdsMouseDown[0] = false;
            // Release is sent as a position update with an empty mask, which clears every button
            // on the server side.
            SendMousePress(0, (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);

            base.MouseUp(theEvent);
        }

        public override void OtherMouseDown(NSEvent theEvent)
        {

            if (_vncInfo2.ViewOnly || _sessionPtr == IntPtr.Zero)
                return;

            _holdsMouseDown[1] = true;
            SendMousePress(MouseButtonOf(MouseButton.Middle), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
            base.OtherMouseDown(theEvent);
        }

        public override void OtherMouseDragged(NSEvent theEvent)
        {

            if (_vncInfo2.ViewOnly || _sessionPtr == IntPtr.Zero)
                return;

            SendMousePress(MouseButtonOf(MouseButton.Middle), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
            base.OtherMouseDragged(theEvent);
        }

        public override void OtherMouseUp(NSEvent theEvent)
        {

            if (_vncInfo2.ViewOnly || _sessionPtr == IntPtr.Zero)
                return;

            _holdsMouseDown[1] = false;
            SendMousePress(0, (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
            base.OtherMouseUp(theEvent);
        }

        /// <summary>
        /// Sends the current local pasteboard text to the server. The length passed is the UTF-8
        /// byte count, so "é" counts as 2, not 1.
        /// </summary>
        public void PasteToDistantClipboard()
        {
            if (!_connectedEvent)
                return;

            var value = PasteboardHelper.PasteboardContent;
            value = Utils.StringUtils.NullToEmpty(value);

            Interop.RemoteDesktopNative.VNCServerCutChange(_sessionPtr, value, Encoding.UTF8.GetByteCount(value));
        }

        /// <summary>
        /// Key equivalents (mostly Command shortcuts) go to the remote session while this view has
        /// focus, and returning true keeps the local menus from acting on them. Only filtered
        /// tab-navigation shortcuts, and only with the override option on, reach the base handler.
        /// </summary>
        public override bool PerformKeyEquivalent(NSEvent theEvent)
        {
            if (Managers.OptionManager.Options.TabNavigationShortcutRemoteOverride)
                if (Services.ShortcutManager.IsFilteredEvent(theEvent))
                    return base.PerformKeyEquivalent(theEvent);
            if (this.IsFirstResponder())
            {
                KeyDown(theEvent);
                return true;
            }
            return false;
        }

        public void RequestDistantClipboard()
        {
            Interop.RemoteDesktopNative.VNCRequestServerCut(_sessionPtr);
        }

        /// <summary>
        /// Releases the remote Alt, Control and Shift keys when focus leaves, so they do not stay
        /// pressed on the server.
        /// </summary>
        public override bool ResignFirstResponder()
        {
            UnmodifyView();
            return base.ResignFirstResponder();
        }

        /// <summary>
        /// Fits the renderer into this view while keeping the remote aspect ratio, letterboxing the
        /// shorter side. Example: a 1000x500 frame and a 1600x1000 remote give ratios 2.0 &gt; 1.6,
        /// so scale = 500/1000 = 0.5, size 800x500 and x = (1000-800)/2 = 100, y = 0. Apple Remote
        /// Desktop sessions also restart the 500 ms resize timer.
        /// </summary>
        public void ResizeControl()
        {
            var subview = _framebufferView as NSView;

            //in scrollview mode, don't do anything
            if (_scrollView != null || subview == null || !_connectedEvent || _sessionPtr == IntPtr.Zero) return;

            var w = (int)Interop.RemoteDesktopNative.VNCGetWidth(_sessionPtr);
            var h = (int)Interop.RemoteDesktopNative.VNCGetHeight(_sessionPtr);

            if (Interop.RemoteDesktopNative.VNCIsAppleRemoteDesktop(_sessionPtr))
            {
                _resizeTimer.Stop();
                _resizeTimer.Start();
            }

            //center the shorter dimension of the view
            var parentAspectRatio = (Frame.Width) / Frame.Height;
            var selfAspectRatio = (nfloat)((float)w / h);
            var scale = parentAspectRatio > selfAspectRatio ? (float)Frame.Height / h : (float)Frame.Width / w;
            var width = (int)(w * scale);
            var height = (int)(h * scale);
            var x = ((int)Frame.Width - width) / 2;
            var y = ((int)Frame.Height - height) / 2;
            subview.Frame = new CGRect(x, y, width, height);
            // Stored so mouse coordinates can be scaled back to remote pixels.
            _containerSize = subview.Frame.Size;

        }

        public override void RightMouseDown(NSEvent theEvent)
        {
            if (_vncInfo2.ViewOnly || _sessionPtr == IntPtr.Zero)
                return;

            _holdsMouseDown[2] = true;
            SendMousePress(MouseButtonOf(MouseButton.Right), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
            base.RightMouseDown(theEvent);
        }

        public override void RightMouseDragged(NSEvent theEvent)
        {

            if (_vncInfo2.ViewOnly || _sessionPtr == IntPtr.Zero)
                return;

            SendMousePress(MouseButtonOf(MouseButton.Right), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
            base.RightMouseDragged(theEvent);
        }

        public override void RightMouseUp(NSEvent theEvent)
        {

            if (_vncInfo2.ViewOnly || _sessionPtr == IntPtr.Zero)
                return;

            _holdsMouseDown[2] = false;
            SendMousePress(0, (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
            base.RightMouseUp(theEvent);
        }

        /// <summary>
        /// Each wheel event becomes one click of button 4 or 5 (up for positive DeltyY, down
        /// otherwise) followed by a release, whatever the size of the delta. Events with no
        /// vertical delta are ignored.
        /// </summary>
        public override void ScrollWheel(NSEvent theEvent)
        {
            if (theEvent.DeltaY == 0 || _vncInfo2.ViewOnly || _sessionPtr == IntPtr.Zero)
                return;

            var direction = theEvent.DeltaY > 0 ? MouseButton.Up : MouseButton.Down;


            SendMousePress(MouseButtonOf(direction), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
            SendMousePress(0, (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);


        }

        /// <summary>
        /// Keys go down in order and come up in reverse order, so the server sees a chord; the same
        /// pattern is used by the other shortcut senders.
        /// </summary>
        public void SendAltF4()
        {
            const uint RFB_KEY_F4 = 0xffc1;
            const uint RFB_KEY_LALT = 0xffe9;

            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_LALT, true);
            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_F4, true);

            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_F4, false);
            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_LALT, false);
        }

        public void SendCtrlAltDelete()
        {
            const uint RFB_KEY_CTRL = 0xffe3;
            const uint RFB_KEY_DELETE = 0xffff;
            const uint RFB_KEY_ALT = 0xffe9;

            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_CTRL, true);
            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_ALT, true);

            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_DELETE, true);
            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_DELETE, false);

            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_ALT, false);
            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_CTRL, false);
        }

        public void SendCtrlEscape()
        {
            const uint RFB_KEY_CTRL = 0xffe3;
            const uint RFB_KEY_ESCAPE = 0xff1b;

            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_CTRL, true);
            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_ESCAPE, true);

            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_ESCAPE, false);
            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, RFB_KEY_CTRL, false);
        }

        public void SetRendererView(RenderingEngine engine)
        {
            _framebufferView = RendererHelper.GetRendererView(engine);
        }

        /// <summary>
        /// Copies connection settings and maps them to native constants. Returns false only when
        /// the login dialog is cancelled. Credentials come from username plus MsPassword when both
        /// are set, otherwise from Password alone, otherwise from the prompt. The port defaults to
        /// 5900 when it is zero or negative.
        /// </summary>
        public bool Setup(VNCConnectionInformation vncInfo)
        {


            _logPath = vncInfo.LogPath;
            _logName = vncInfo.LogName;

            _host = vncInfo.Host;
            _port = vncInfo.Port <= 0 ? 5900 : vncInfo.Port;
            _proxyhost = vncInfo.ProxyHost;

            _vDisplayInfoCallback = UI_GetDisplayInfo;
            _vncDisplayChangeDelegate = VNC_DisplayChange;
            _vncVerifyCertificateDelegate = VerifyCertificate;

            _regionUpdatedDelegate = UI_UpdateFBRegion;
            _serverClipboardDelegate = RDM_ServerClipboardUpdate;

            if (!String.IsNullOrWhiteSpace(vncInfo.Username) && !String.IsNullOrWhiteSpace(vncInfo.MsPassword))
            {
                _userName = vncInfo.Username ?? String.Empty;
                _password = vncInfo.MsPassword ?? string.Empty;
            }
            else if (!String.IsNullOrWhiteSpace(vncInfo.Password))
            {
                _password = vncInfo.Password ?? String.Empty;
            }
            else
            {
                if (PromptForCredentialsEnabled)
                {
                    // The dialog offers password saving only for Apple Remote Desktop connections.
                    bool canSavePassword = vncInfo.ConnectionType == ConnectionType.AppleRemoteDesktop;
                    var showVNCLogin = Kernel.UIService.ShowVNCLogin(_host, true, null, canSavePassword);
                    if (!showVNCLogin.Cancel)
                    {
                        _userName = Kernel.DomainService.GetUserFullName(showVNCLogin.Domain, showVNCLogin.UserName) ?? String.Empty;
                        _password = showVNCLogin.Password ?? String.Empty;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // Unscaled sessions show the remote desktop at full pixel size inside a scroll view
            // whose clip view centres it; scaled sessions leave _scrollView null.
            if (!vncInfo.Scaled)
            {
                _scrollView = new DaldevelScrollView()
                {
                    AutohidesScrollers = true,
                    HasHorizontalScroller = true,
                    HasVerticalScroller = true,
                    ScrollerStyle = NSScrollerStyle.Legacy,
                    DisableScrollWheel = true
                };

                _scrollView.ContentView = new CenteredClipView(_scrollView.Frame) { BackgroundColor = BackgroundColour };
            }

            // Unlisted authentication types leave _authenticationMethod as it was.
            switch (vncInfo.AuthentificationType)
            {
                case VNCAuthentificationType.None:
                    _authenticationMethod = RDM_VNC_AUTH_TYPE_NONE;
                    break;
                case VNCAuthentificationType.VNC:
                    _authenticationMethod = RDM_VNC_AUTH_TYPE_VNC;
                    break;
                case VNCAuthentificationType.AppleRemoteDesktop:
                    _authenticationMethod = RDM_VNC_AUTH_TYPE_ULTRA;
                    break;
                case VNCAuthentificationType.VeNCrypt:
                    _authenticationMethod = RDM_VNC_AUTH_TYPE_TIGHT;
                    break;
                case VNCAuthentificationType.MSLogon2:
                    _authenticationMethod = RDM_VNC_AUTH_TYPE_MSLOGON2;
                    break;
                case VNCAuthentificationType.AppleRemoteAuth1:
                    _authenticationMethod = RDM_APPLE_AUTH_TYPE_VNC;
                    break;
                default:
                    break;
            }

            // Some cases set only the colour depth and others only the encoding; the other field
            // keeps its previous value, which on the first call is hextile encoding and a depth of
            // 0. Unlisted values fall back to hextile with 24-bit colour.
            switch (vncInfo.Encoding)
            {
                case VNCEncoding.Zlib:
                    _encoding = RDM_VNC_ENCODING_ZLIB;
                    _colourDepth = RDM_VNC_COLOUR_DEPTH_32BITS;
                    break;
                case VNCEncoding.MediumColors:
                    _colourDepth = RDM_VNC_COLOUR_DEPTH_16BITS;
                    break;
                case VNCEncoding.LowColors:
                    _colourDepth = RDM_VNC_COLOUR_DEPTH_8BITS;
                    break;
                case VNCEncoding.Hextile:
                    _encoding = RDM_VNC_ENCODING_HEXTILE;
                    break;
                case VNCEncoding.Zrle:
                    _encoding = RDM_VNC_ENCODING_ZRLE;
                    break;
                case VNCEncoding.Raw:
                    _encoding = RDM_VNC_ENCODING_RAW;
                    break;
                case VNCEncoding.Tight:
                    _encoding = RDM_VNC_ENCODING_TIGHT;
                    break;
                default:
                    _encoding = RDM_VNC_ENCODING_HEXTILE;
                    _colourDepth = RDM_VNC_COLOUR_DEPTH_24BITS;
                    break;
            }
            _vncInfo2 = vncInfo;
            return true;
        }

        /// <summary>
        /// Anything other than the two share requests is mapped to Virtual.
        /// </summary>
        private static SessionSelectRequestType ToSessionSelectRequestType(ARDSessionSelectRequestType type)
        {
            switch (type)
            {
                case ARDSessionSelectRequestType.SessionAskForShare:
                    return SessionSelectRequestType.AskToShare;
                case ARDSessionSelectRequestType.SessionShare:
                    return SessionSelectRequestType.Share;
                default:
                    return SessionSelectRequestType.Virtual;
            }

        }


        #endregion

        #region private methods

        /// <summary>
        /// Builds the display picker table from the first numberOfDisplays entries, so displays
        /// must hold at least that many. Display numbers are shown 1-based (index 0 shows "1"), and
        /// each row's values follow the column order: number, primary, height, width.
        /// </summary>
        private static Core.DataTable CreateDataTable(ushort numberOfDisplays, Display2[] displays)
        {
            var dataTable = new Core.DataTable();
            dataTable.Columns.Add(new DataColumn("Display number"));
            dataTable.Columns.Add(new DataColumn("Primary"));
            dataTable.Columns.Add(new DataColumn("Height"));
            dataTable.Columns.Add(new DataColumn("Width"));

            for (int i = 0; i < numberOfDisplays; i++)
            {
                int displayNumber = (i + 1);
                bool primary = displays[i].IsPrimary;
                int width = displays[i].Width;
                int height = displays[i].Height;

                dataTable.Rows.Add(new object[] { displayNumber.ToString(), primary.ToString(), height.ToString(), width.ToString() });
            }
            return dataTable;
        }


        /// <summary>
        /// Runs on the BackgroundWorker thread and blocks in VNCConnectFromClient until the
        /// handshake ends. The session is configured completely before connecting, and the view is
        /// registered in the instance map first so that callbacks fired during the handshake
        /// (display info, certificate) can find it.
        /// </summary>
        private void TryConnectOnDoWork(object sender, DoWorkEventArgs e)
        {
            _sessionPtr = Interop.RemoteDesktopNative.VNCInitialize(_host, _port, _userName, _password, false);

            if (Managers.OptionManager.Options.EnableSessionLogging)
            {
                if (!String.IsNullOrWhiteSpace(_logPath) && !String.IsNullOrWhiteSpace(_logName))
                {
                    Interop.RemoteDesktopNative.VNCInitSessionLogging(_logPath, _logName);
                }
            }


            if (!String.IsNullOrEmpty(_proxyhost))
            {
                Interop.RemoteDesktopNative.VNCSetProxy(_sessionPtr, _proxyhost);
            }

            Interop.RemoteDesktopNative.VNCSetAuthenticationMethod(_sessionPtr, _authenticationMethod);
            Interop.RemoteDesktopNative.VNCSetColourDepth(_sessionPtr, _colourDepth);
            Interop.RemoteDesktopNative.VNCSetPreferredEncoding(_sessionPtr, _encoding);

            Interop.RemoteDesktopNative.VNCSetDisplayInfoCallback(_sessionPtr, _vDisplayInfoCallback);
            Interop.RemoteDesktopNative.VNCSetServerCutCallback(_sessionPtr, _serverClipboardDelegate);
            Interop.RemoteDesktopNative.DisableServerCutCallback(_sessionPtr, _serverClipboardDelegate);
            Interop.RemoteDesktopNative.VNCSetRegionUpdate(_sessionPtr, _regionUpdatedDelegate);
            Interop.RemoteDesktopNative.VNCSetDisplayChangeCallback(_sessionPtr, _vncDisplayChangeDelegate);
            Interop.RemoteDesktopNative.VNCSetVerifyCertificateCallback(_sessionPtr, _vncVerifyCertificateDelegate);

            Interop.RemoteDesktopNative.VNCSetARDFlavor(_sessionPtr, _vncInfo2.IsAppleRemoteDesktop ? VNC_SECURITYTYPE_ARD : VNC_SECURITYTYPE_VNC);
            Interop.RemoteDesktopNative.VNCSetSessionSelectType(_sessionPtr, (uint)ToSessionSelectRequestType(_vncInfo2.SessionSelectRequestType));

            RDMNativeInstanceReference.Add(_sessionPtr, this);
            // A negative return value is an error. TryConnectOnRunWorkerCompleted uses this field
            // to choose between success and failure.
            _sessionId = Interop.RemoteDesktopNative.VNCConnectFromClient(_sessionPtr);


            // If a cancel arrived during the handshake, a connection that did succeed is torn down
            // and _sessionId is forced to -1, so the completion handler reports failure.
            if (_connectingTask.WorkerSupportsCancellation)
            {
                if (_connectingTask.CancellationPending)
                {
                    if (_timerWatchDog != null)
                        _timerWatchDog.Stop();

                    if (_sessionId >= 0)
                    {
                        _sessionId = -1;
                        var watchdogResult = Interop.RemoteDesktopNative.VNCDisconnectFromClient(_sessionPtr);
                    }
                }
            }

        }

        /// <summary>
        /// Runs on the thread that started the worker. On success it raises OnConnected only after
        /// the view is built, then starts the RdpLoop thread that pumps the session until
        /// disconnect.
        /// </summary>
        private void TryConnectOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_timerWatchDog != null)
                _timerWatchDog.Stop();

            if (_sessionId < 0)// Negative number is a server generated error code
            {
                RDMNativeInstanceReference.Remove(_sessionPtr);
                if (_disconnected)
                {
                    Kernel.UIService.ShowValidationMessage(String.Format(Properties.MsgResources.UnableToConnectToHostX, _host));
                }

                OnDisconnect?.Invoke(this, EventArgs.Empty);
            }
            else// we are connected
            {
                _connectedEvent = true;

                SetUpConnectedView();

                OnConnected?.Invoke(this, EventArgs.Empty);

                new Thread(RdpLoop).Start();

                if (Window != null)
                    Window.MakeFirstResponder(this);
            }
        }

        /// <summary>
        /// Scales a point in the scaled renderer to remote pixels; in scroll mode the point is
        /// already in remote pixels. Example: a container of 800x500 and a remote display of
        /// 1600x1000 map (100, 50) to (200, 100). The width and height of the selected display are
        /// used when display info exists, otherwise the whole framebuffer size.
        /// </summary>
        private CGPoint ConvertPointFromRemoteToLocal(int localX, int localY)
        {
            if (_scrollView != null)
                return new CGPoint(localX, localY);

            var localWidth = _containerSize.Width;
            var localHeight = _containerSize.Height;

            var remoteWidth = (int)(_vDisplayInfo.numberOfDisplays > 0 ?
                (uint)_vDisplayInfo.displays[_sessionSelection].Width :
                Interop.RemoteDesktopNative.VNCGetWidth(_sessionPtr));

            var remoteHeight = (int)(_vDisplayInfo.numberOfDisplays > 0 ?
                (uint)_vDisplayInfo.displays[_sessionSelection].Height :
                Interop.RemoteDesktopNative.VNCGetHeight(_sessionPtr));

            return new CGPoint((int)((localX * remoteWidth) / localWidth), (int)((localY * remoteHeight) / localHeight));
        }

        /// <summary>
        /// Turns a logical button into an RFB mask bit. With InvertMouseButtons, left and right
        /// swap; for Apple Remote Desktop connections the right-side value is 3 instead of 4. With
        /// EmulateMiddleMouseButton, pressing one of left/right while the other is held sends the
        /// middle bit instead.
        /// </summary>
        private byte MouseButtonOf(MouseButton button)
        {
            byte swapModifier = _vncInfo2.ConnectionType == ConnectionType.AppleRemoteDesktop ? (byte)3 : RFB_MOUSE_BUTTON_RIGHT;
            byte value = 0;
            switch (button)
            {
                case MouseButton.Left:
                    value = _vncInfo2.InvertMouseButtons ? swapModifier : RFB_MOUSE_BUTTON_LEFT;
                    if (_vncInfo2.EmulateMiddleMouseButton && _holdsMouseDown[2])
                        value = RFB_MOUSE_BUTTON_MIDDLE;
                    break;
                case MouseButton.Middle:
                    value = RFB_MOUSE_BUTTON_MIDDLE;
                    break;
                case MouseButton.Right:
                    value = _vncInfo2.InvertMouseButtons ? RFB_MOUSE_BUTTON_LEFT : swapModifier;
                    if (_vncInfo2.EmulateMiddleMouseButton && _holdsMouseDown[0])
                        value = RFB_MOUSE_BUTTON_MIDDLE;
                    break;
                case MouseButton.Up:
                    value = RFB_MOUSE_BUTTON_UP;
                    break;
                case MouseButton.Down:
                    value = RFB_MOUSE_BUTTON_DOWN;
                    break;
                default:
                    break;
            }

            return value;
        }

        /// <summary>
        /// Intercepts the Super keys: a press only enters held-Super mode and sends nothing. On
        /// release, if no key was combined with it, a complete Super press/release is sent as a
        /// tap. Returns true for Super keys so the caller skips its normal send.
        /// </summary>
        private bool ModifierHotKey(VNCKeySymbol modifier, bool modifier1IsDown)
        {
            var targetSwitch = false;
            if (modifier == VNCKeySymbol.XK_Super_L || modifier == VNCKeySymbol.XK_Super_R)
            {
                if (modifier1IsDown)
                {
                    _controlRightClick = true;
                }
                else
                {
                    //detect a key pressed during the modifier
                    if (_controlRightClick && !_pasteboardSuspentionFlag)
                    {
                        Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, (uint)modifier, true);
                        Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, (uint)modifier, false);
                    }
                    _controlRightClick = false;
                    _pasteboardSuspentionFlag = false;//flag reset
                }
                targetSwitch = true;
            }
            return targetSwitch;
        }

        /// <summary>
        /// Shared by every constructor. When the application deactivates, held modifiers are
        /// released on the remote side, and the resize timer is created but not started.
        /// </summary>
        private void Init()
        {
            _noticeOfCloseObserver = NSNotificationCenter.DefaultCenter.AddObserver(NSApplication.DidResignActiveNotification, notification =>
            {
                UnmodifyView();
            });

            _resizeTimer = new System.Timers.Timer(500);
            _resizeTimer.Elapsed += _resizeTimerElapsed;
        }

        private void HandleConnectionLost()
        {
            UnloadControl();
            OnConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        #region callbacks VNC methods

        /// <summary>
        /// Native callback that picks which remote display to show and returns its displayId, or 0
        /// when there are no displays or none was chosen. Preselect uses the configured index if it
        /// is in range. Previous reuses the last choice, takes display 0 when only one exists, or
        /// asks the user. If nothing was chosen, the first display flagged primary is used.
        /// </summary>
        private uint UI_GetDisplayInfo(IntPtr clientPtr, IntPtr clientData, IntPtr displayInfoPtr)
        {
            var displayNumber = -1;//default value

            if (!RDMNativeInstanceReference.ContainsKey(clientPtr))
                return 0;

            EmbeddedARDView view = RDMNativeInstanceReference[clientPtr];
            // The native pointer is copied into a managed DisplayInfo2 so the layout can be kept
            // after the callback returns.
            DisplayInfo2 displayInfo = (DisplayInfo2)Marshal.PtrToStructure(displayInfoPtr, typeof(DisplayInfo2));
            var vDisplayNumber = displayInfo.numberOfDisplays;

            if (vDisplayNumber == 0)
                return 0;

            var selectionMode = view._vncInfo2.SelectDisplay;

            if (selectionMode == VNCSelectDisplayMode.Default)
            {
                selectionMode = Kernel.OptionService.DefaultVNCSelectDisplayMode;
            }

            Core.DataTable dataTable = null;
            switch (selectionMode)
            {
                case VNCSelectDisplayMode.Preselect:
                    if (view._vncInfo2.SelectDisplayIndex < vDisplayNumber)
                    {
                        displayNumber = view._vncInfo2.SelectDisplayIndex;
                    }
                    break;
                case VNCSelectDisplayMode.Previous:
                    if (view._sessionSelection != -1 && view._sessionSelection < vDisplayNumber)
                    {
                        displayNumber = view._sessionSelection;
                    }
                    else
                    if (vDisplayNumber == 1)//first display always fullscreen
                    {
                        displayNumber = 0;
                    }
                    else
                    {
                        dataTable = CreateDataTable(vDisplayNumber, displayInfo.displays);

                        // InvokeOnMainThread blocks until the dialog returns, so displayNumber is
                        // set before the code below reads it.
                        view.InvokeOnMainThread(() =>
                        {
                            displayNumber = Kernel.UIService.ShowSelectScreenDisplay(dataTable);
                        });
                    }
                    break;
                default:
                    break;
            }

            if (displayNumber == -1)
            {
                for (int i = 0; i < (int)vDisplayNumber; i++)
                {
                    if (displayInfo.displays[i].IsPrimary)
                    {
                        displayNumber = i;
                        break;
                    }
                }
            }

            if (displayNumber > -1)
            {

                // On the first report no layout is stored, so the old size counts as 0x0 and any
                // real display marks the framebuffer for resizing.
                int oldWidth = (view._vDisplayInfo.numberOfDisplays == 0) ? 0 : view._vDisplayInfo.displays[view._sessionSelection].Width;
                int oldHeight = (view._vDisplayInfo.numberOfDisplays == 0) ? 0 : view._vDisplayInfo.displays[view._sessionSelection].Height;

                Display2 newDisplay = displayInfo.displays[displayNumber];

                if (oldWidth != newDisplay.Width || oldHeight != newDisplay.Height)
                {
                    _resized = true;
                }
            }

            view._vDisplayInfo = displayInfo;
            view._sessionSelection = displayNumber;

            if (displayNumber > -1)
            {
                return displayInfo.displays[displayNumber].displayId;
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Sends release events for left Alt, Control and Shift, and clears the held-Super state.
        /// It sends nothing when not connected or when there is no session.
        /// </summary>
        private void UnmodifyView()
        {
            _controlRightClick = false;
            _pasteboardSuspentionFlag = false;

            if (_connectedEvent)
            {
                if (_sessionPtr != IntPtr.Zero)
                {
                    Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, (uint)VNCKeySymbol.XK_Alt_L, false);//always false
                    Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, (uint)VNCKeySymbol.XK_Control_L, false);
                    Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, (uint)VNCKeySymbol.XK_Shift_L, false);
                }
            }
        }

        /// <summary>
        /// Native callback for a changed rectangle in remote pixels, forwarded to the renderer of
        /// the view registered for that session.
        /// </summary>
        private void UI_UpdateFBRegion(IntPtr clientPtr, int x, int y, int w, int h)
        {
            if (RDMNativeInstanceReference.ContainsKey(clientPtr))
                RDMNativeInstanceReference[clientPtr]._framebufferView.RegionUpdated(new CGRect(x, y, w, h));
        }

        /// <summary>
        /// Allocates a fresh unmanaged buffer at 4 bytes per pixel; 1920x1080 needs 1920*1080*4 =
        /// 8,294,400 bytes. In scroll mode the renderer frame is set to the remote pixel size so
        /// the scrollers cover the whole desktop; in scaled mode the frame is left to
        /// ResizeControl.
        /// </summary>
        private void InitializeFrameBuffer(IntPtr clientPtr, int width, int height)
        {
            if (RDMNativeInstanceReference.ContainsKey(clientPtr))
            {
                var view = RDMNativeInstanceReference[clientPtr];
                var subview = view._framebufferView as NSView;
                if (subview != null)
                {
                    if (_scrollView != null)
                    {
                        subview.Frame = new CGRect(0, 0, width, height);
                    }

                    view._framebufferView.Initialize(UnmanagedMemoryBuffer.NewInstance(width * height * 4), width, height);
                }
            }
        }

        /// <summary>
        /// Native callback carrying server clipboard text. The string is cut to textLen characters
        /// before use. Nothing is written when the instance has the clipboard disabled, or when the
        /// update is the echo of text this view just sent.
        /// </summary>
        private void RDM_ServerClipboardUpdate(IntPtr clientPtr, IntPtr text, int textLen)
        {
            if (clientPtr == IntPtr.Zero)
                return;
            if (text == IntPtr.Zero)
                return;
            var str = Marshal.PtrToStringAuto(text, textLen);
            if (str == null)
                return;

            if (_isOnClipboardRecvFromDistant)//flag cleared after Update
            {
                _isOnClipboardRecvFromDistant = false;
                return;
            }

            if (RDMNativeInstanceReference.ContainsKey(clientPtr))
            {
                if (!RDMNativeInstanceReference[clientPtr]._vncInfo2.DisableClipboard)
                {
                    var clipboardContent = str.Substring(0, str.Length > textLen ? textLen : str.Length);

                    InvokeOnMainThread(() =>
                    {
                        // The flag is set before the write so the local pasteboard notification
                        // caused by this write is not sent back to the server.
                        _isOnClipboardRecvFromDistant = true;

                        var pasteboard = NSPasteboard.GeneralPasteboard;
                        var ct = pasteboard.ClearContents();
                        var result = pasteboard.SetStringForType(clipboardContent, NSPasteboard.NSStringType);
                    });
                }
            }
        }

        /// <summary>
        /// Native callback for a change in remote desktop size. On the main thread it first
        /// reallocates the renderer buffer, then passes the buffer's handle to the native session;
        /// the order matters because SetFrameBuffer reads the newly created buffer.
        /// </summary>
        private void VNC_DisplayChange(IntPtr clientPtr, IntPtr clientData)
        {
            if (RDMNativeInstanceReference.ContainsKey(clientPtr))
            {
                var view = RDMNativeInstanceReference[clientPtr];

                view.BeginInvokeOnMainThread(() =>
                {
                    view.InitializeFrameBuffer(_sessionPtr, (int)Interop.RemoteDesktopNative.VNCGetWidth(_sessionPtr), (int)Interop.RemoteDesktopNative.VNCGetHeight(_sessionPtr));
                    view.SetFrameBuffer();
                });
            }
        }

        /// <summary>
        /// Native callback that validates a server certificate against an SSL policy for _host.
        /// Returns 0 when the system trust result is Proceed or Unspecified. Otherwise it returns
        /// the trust panel result minus 1, or -1 when the session is not registered.
        /// </summary>
        private int VerifyCertificate(IntPtr clientPtr, IntPtr data, int datalength)
        {
            if (RDMNativeInstanceReference.ContainsKey(clientPtr))
            {
                var view = RDMNativeInstanceReference[clientPtr];
                //avoid stop when showing certificate option
                if (view._timerWatchDog != null)
                    view._timerWatchDog.Stop();

                byte[] certificateData = new byte[datalength];
                Marshal.Copy(data, certificateData, 0, datalength);
                X509Certificate x509Certificate = new X509Certificate(certificateData);
                var policy = SecPolicy.CreateSslPolicy(true, _host);
                var trust = new SecTrust(x509Certificate, policy);
                var trustResult = trust.Evaluate();

                if (trustResult == SecTrustResult.Proceed || trustResult == SecTrustResult.Unspecified)
                {
                    return 0;
                }

                // A full-screen start is allowed to complete before the modal panel appears.
                CheckFullScreen();

                //call on the main thread
                var userResult = -1;

                Managers.ThreadManager.Invoke(() =>
                {
                    var certPanel = CertificateTrustPanel.SharedCertificateTrustPanel;

                    certPanel.AlternateButtonTitle = Properties.UIResources.butCancel;
                    userResult = certPanel.RunModal(trust.Handle, String.Format(Properties.UIResources.lblTheCertificateForXCouldntBeVerifiedDoYouWantToContinue, _host)) - 1;

                }, false);

                return userResult;
            }
            return -1;
        }

        #endregion



        #region custom methods

        /// <summary>
        /// Removes the renderer view on the main thread, because this can be called from the
        /// RdpLoop thread on connection loss.
        /// </summary>
        private void UnloadControl()
        {
            var view = _framebufferView as NSView;
            if (view != null)
            {
                view.InvokeOnMainThread(() => { view.RemoveFromSuperview(); });
            }

        }

        /// <summary>
        /// One-shot: the timer stops itself, so only the last of a burst of resizes takes effect.
        /// If the view size differs from the remote size, the renderer fills the view and the
        /// server is asked for a desktop of exactly the view's size.
        /// </summary>
        private void _resizeTimerElapsed(object sender, ElapsedEventArgs e)
        {
            _resizeTimer.Stop();

            if (_sessionPtr == IntPtr.Zero) return;

            var w = Interop.RemoteDesktopNative.VNCGetWidth(_sessionPtr);
            var h = Interop.RemoteDesktopNative.VNCGetHeight(_sessionPtr);

            InvokeOnMainThread((() =>
            {
                if (Frame.Width != (nfloat)w || Frame.Height != (nfloat)h)
                {
                    var subview = _framebufferView as NSView;
                    if (subview == null)
                        return;

                    subview.Frame = new CGRect(0, 0, Frame.Width, Frame.Height);
                    _containerSize = subview.Frame.Size;
                    Interop.RemoteDesktopNative.VNCSetDesktopSize(_sessionPtr, (ushort)Frame.Width, (ushort)Frame.Height);
                }
            }));
        }

        /// <summary>
        /// Chooses which string to send for a key event. For control characters below 32 the
        /// unmodified characters are used, so Ctrl+C sends "c" rather than 0x03. Other ASCII text
        /// that differs from the unmodified form, without Command, is sent as typed. Otherwise the
        /// typed characters are used, uppercased when Shift or Caps Lock is combined with Command.
        /// </summary>
        private void _sendKeyEvent(NSEvent theEvent, bool keyDown)
        {
            var eventCharacter = theEvent.CharactersIgnoringModifiers;// event.characters;
            var characters = theEvent.Characters;
            var modifierFlag = theEvent.ModifierFlags;

            if ((modifierFlag & NSEventModifierMask.AlphaShiftKeyMask) != 0)//only caps lock, not shift
            {
                eventCharacter = eventCharacter.ToUpper();
            }

            string computedString;

            if (characters.Length > 0 && characters[0] < 32)
            {
                computedString = eventCharacter;
            }
            else if (characters.Length > 0 && characters[0] < 128 && (modifierFlag & NSEventModifierMask.CommandKeyMask) == 0 && !(characters.Equals(eventCharacter)))
            {
                computedString = characters;
            }
            else
            {
                computedString = characters;
                var secondCondition = (modifierFlag & (NSEventModifierMask.AlphaShiftKeyMask | NSEventModifierMask.ShiftKeyMask)) != 0;

                if (secondCondition && (modifierFlag & NSEventModifierMask.CommandKeyMask) != 0)
                {
                    computedString = computedString.ToUpper();
                }
            }

            foreach (var c in computedString)
            {
                ushort char16 = c;

                // Keypad characters below 64 are moved to 0xF600..0xF63F, so they hit the 0xF600
                // page table below instead of the ordinary ASCII table.
                if ((modifierFlag & NSEventModifierMask.NumericPadKeyMask) != 0 && c < 64)
                {
                    char16 = (ushort)(char16 + 62976);
                }

                _sendKeyEvent(char16, keyDown);
            }
        }

        /// <summary>
        /// Converts one UTF-16 unit to a key symbol and sends it. Surrogate halves are joined
        /// first: for U+1F600, the high unit 0xD83D is stored, then the low unit 0xDE00 gives
        /// 0x10000 + (0x3D &lt;&lt; 10) + 0x200 = 0x1F600, sent as 0x0101F600. A low half with no
        /// stored high half is dropped.
        /// </summary>
        private void _sendKeyEvent(ushort inputChar16, bool keyDown)
        {
            var sigIndex = keyDown ? 1 : 0;
            uint keyToSend = 0;

            if ((inputChar16 & 0xF800) == 0xD800)//The first code point in this range indicates a high surrogate and the second a low surrogate.
            {
                if ((inputChar16 & 0x0400) != 0)//that means the current word is the lower half of the surrogate pair!
                {
                    if (_utf16pair[sigIndex] != 0)
                    {
                        //received the low-order of a utf16 surrogate pair...
                        //see: http://unicode.org/faq/utf_bom.html#utf16-2

                        uint codePoint =
                            0x010000 + (uint)(((_utf16pair[sigIndex] - 0xD800) << 10)
                            + (inputChar16 - 0xDC00));

                        keyToSend = codePoint + 0x01000000;

                        _utf16pair[sigIndex] = 0;
                    }
                    else
                    {
                        /*out of order surrogate pair*/
                        return;
                    }
                }
                else
                {
                    //received the high-order of a utf16 surrogate pair...
                    //see: http://unicode.org/faq/utf_bom.html#utf16-2
                    _utf16pair[sigIndex] = inputChar16;
                    return;
                }
            }
            else
            {//not surrogate pair

                // Any non-surrogate unit discards a half-received pair in this direction.
                _utf16pair[sigIndex] = 0;//reset!
                //Printable ASCII characters U+0020 to U+007E are exact match to unicode.
                //LatinOne Supplement do not match exactly, but the eq formula is simple.
                switch (inputChar16 & 0xFF80)
                {
                    case 0x0000://0000000000000000
                    case 0x0080://0000000010000000
                        // The first table is indexed by the full code, covering 0x00-0xFF, and
                        // characters with no entry are not sent at all.
                        if (Client.KeyConversionHelper.GetPage0()[inputChar16] != 0)
                        {
                            keyToSend = Client.KeyConversionHelper.GetPage0()[inputChar16];
                        }
                        else
                        {
                            return;
                        }
                        break;
                    case 0x0100://0000000100000000
                        keyToSend = Client.KeyConversionHelper.GetPage1()[inputChar16 & 0x007f];
                        break;
                    case 0x0380://0000001110000000
                        keyToSend = Client.KeyConversionHelper.GetPage3()[inputChar16 & 0x007f];
                        break;
                    case 0x0400://0000010000000000
                        keyToSend = Client.KeyConversionHelper.GetPage4()[inputChar16 & 0x007f];
                        break;
                    case 0x0580://0000010110000000
                        // Only the upper half of this block, 0x05C0-0x05FF, uses the table; the
                        // lower half falls back to the Unicode keysym.
                        if ((inputChar16 & 0x0040) != 0)
                        {
                            keyToSend = Client.KeyConversionHelper.GetPage5()[inputChar16 & 0x0003f];
                        }
                        break;
                    case 0x0600://0000011000000000
                        keyToSend = Client.KeyConversionHelper.GetPage6()[inputChar16 & 0x007f];
                        break;
                    case 0x0E00://0000111000000000
                        keyToSend = Client.KeyConversionHelper.GetPagee()[inputChar16 & 0x007f];
                        break;
                    case 0x3080://0011000010000000
                        keyToSend = Client.KeyConversionHelper.GetPage30()[inputChar16 & 0x007f];
                        break;
                    case 0xF600://1111011000000000
                        if (inputChar16 < 0xF640)
                        {
                            keyToSend = Client.KeyConversionHelper.GetPagef6()[inputChar16 & 0x003f];
                            if (keyToSend == 0)
                            {
                                return;
                            }
                        }
                        break;
                    case 0xF700://1111011100000000
                        keyToSend = Client.KeyConversionHelper.GetPagef7()[inputChar16 & 0x007f];
                        if (keyToSend == 0)
                        {
                            return; //out of range
                        }
                        break;
                    default:
                        break;
                }

                if (keyToSend == 0)
                {
                    keyToSend = (uint)(inputChar16 + 0x01000000);
                }
            }

            // Key-down uses the same held-Super wrapping as KeyDown, so a combination reaches the
            // server as Super down, key, Super up.
            if (keyDown)
            {
                if (_controlRightClick)
                {
                    if (keyToSend == (uint)VNCKeySymbol.Tab)
                    {
                        _controlRightClick = false;
                    }
                    else
                    {
                        _pasteboardSuspentionFlag = true;
                        Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, (uint)VNCKeySymbol.XK_Super_L, true);
                    }
                }
            }

            Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, keyToSend, keyDown);

            if (keyDown)
            {
                if (_controlRightClick)
                {
                    Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, (uint)VNCKeySymbol.XK_Super_L, false);
                }
            }
        }

        /// <summary>
        /// Converts a window-space click into remote pixels. The visible rect origin is removed,
        /// the scroll offset added, and in scaled mode the letterbox margin removed. Y is flipped
        /// because AppKit's origin is bottom-left and the remote origin is top-left. Example in
        /// scaled mode with no margins: a container 500 high and y = 100 gives localY = 400.
        /// </summary>
        private void SendMousePress(byte mouse, int x, int y)
        {
            if (!_connectedEvent)
            {
                return;
            }

            var view = _framebufferView as NSView;
            if (view != null)
            {
                CGRect visibleRect;
                if (_scrollView != null)
                {
                    var clipView = _scrollView.ContentView;
                    visibleRect = clipView.ConvertRectToView(clipView.Bounds, null);
                }
                else
                {
                    visibleRect = ConvertRectToView(view.Bounds, null);
                }

                nfloat systemOffsetX = 0;
                nfloat systemOffsetY = 0;

                if (_scrollView == null)
                {
                    systemOffsetX = ((int)Frame.Width - _containerSize.Width) / 2;
                    systemOffsetY = ((int)Frame.Height - _containerSize.Height) / 2;
                }

                var localX = x - visibleRect.X + horizontalOffset - systemOffsetX;
                //the vertical axis is reversed, including the scroll offset
                var localY = (_containerSize.Height) + systemOffsetY - (y - visibleRect.Y + verticalOffset);

                var remotePoint = ConvertPointFromRemoteToLocal((int)localX, (int)localY);

                // Coordinates are truncated to ushort, as the RFB pointer event uses 16-bit
                // positions.
                Interop.RemoteDesktopNative.VNCSendButtonEvent(_sessionPtr, mouse, (ushort)remotePoint.X, (ushort)remotePoint.Y);
            }
        }

        /// <summary>
        /// Builds the connected view from the remote size. In scroll mode the scroll view fills
        /// this view and holds the renderer at full pixel size; otherwise the renderer is fitted by
        /// ResizeControl. The tracking area is needed for AppKit to deliver MouseMoved, and the
        /// pasteboard callback starts sending local copies to the server.
        /// </summary>
        private void SetUpConnectedView()
        {
            var view = _framebufferView as NSView;
            var width = (int)Interop.RemoteDesktopNative.VNCGetWidth(_sessionPtr);
            var height = (int)Interop.RemoteDesktopNative.VNCGetHeight(_sessionPtr);

            if (_scrollView != null)
            {
                _scrollView.Frame = new CGRect(0, 0, Frame.Width, Frame.Height);
                _scrollView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
                _scrollView.BorderType = NSBorderType.NoBorder;
                AddSubview(_scrollView);
                _containerSize = new CGSize(width, height);
                _scrollView.ContentView.DocumentView = view;
            }
            else if (view != null)
            {
                ResizeControl();
                view.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
                AddSubview(view);
            }

            var trackingAreaOptions = NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect;
            AddTrackingArea(new NSTrackingArea(Bounds, trackingAreaOptions, this, null));
            InitializeFrameBuffer(_sessionPtr, width, height);

            PasteboardHelper.RegisterCallback(PasteboardHelperCallback);
        }

        /// <summary>
        /// Sends local clipboard changes to the server. It skips the notification caused by writing
        /// server text locally, and sets the flag so the server's echo of this text is ignored in
        /// RDM_ServerClipboardUpdate.
        /// </summary>
        private void PasteboardHelperCallback(string pasteboardContent)
        {
            if (!_connectedEvent)
                return;

            if (_isOnClipboardRecvFromDistant)
            {
                _isOnClipboardRecvFromDistant = false;
                return;
            }

            pasteboardContent = Utils.StringUtils.NullToEmpty(pasteboardContent);
            var utf8Count = Encoding.UTF8.GetByteCount(pasteboardContent);

            _isOnClipboardRecvFromDistant = true;

            Interop.RemoteDesktopNative.VNCServerCutChange(_sessionPtr, pasteboardContent, utf8Count); //send mac contents to remote server
        }

        private void SetFrameBuffer()
        {
            Interop.RemoteDesktopNative.VNCSetFrameBuffer(_sessionPtr, _framebufferView.MemoryBuffer.Handle);
        }

        /// <summary>
        /// Body of the session thread. Each pass waits for server traffic, then runs the native
        /// loop under the framebuffer lock so the renderer never reads a buffer being written. A
        /// negative result ends the loop as a lost connection. After the loop the timer, pasteboard
        /// callback and native client are released, and the renderer reference is dropped.
        /// </summary>
        private void RdpLoop()
        {
            while (_connectedEvent)
            {
                Interop.RemoteDesktopNative.VNCWaitForMessageFromClient(_sessionPtr);
                int vncLoopResult = -1;

                //critical area!
                lock (_framebufferView.MemoryBuffer.Lock)
                {
                    SetFrameBuffer();
                    vncLoopResult = Interop.RemoteDesktopNative.VNCRunLoop(_sessionPtr);
                }

                if (vncLoopResult < 0)
                {
                    _connectedEvent = false;
                    HandleConnectionLost();
                    break;
                }

                var view = _framebufferView as NSView;
                if (view != null)
                {
                    // A size change reported by UI_GetDisplayInfo is applied by reallocating the
                    // buffer on the main thread before the redraw is requested.
                    if (_resized)
                    {
                        _resized = false;
                        var localWidth = (int)Interop.RemoteDesktopNative.VNCGetWidth(_sessionPtr);
                        var localHeight = (int)Interop.RemoteDesktopNative.VNCGetHeight(_sessionPtr);

                        InvokeOnMainThread(() =>
                        {
                            InitializeFrameBuffer(_sessionPtr, localWidth, localHeight);
                        });
                    }

                    InvokeOnMainThread(() =>
                    {
                        view.NeedsDisplay = true;
                    });

                }
            }

            _resizeTimer.Stop();
            _resizeTimer.Elapsed -= _resizeTimerElapsed;
            PasteboardHelper.UnregisterCallback(PasteboardHelperCallback);

            Interop.RemoteDesktopNative.VNCDisconnectFromClient(_sessionPtr);
            _framebufferView = null;
        }

        /// <summary>
        /// Compares one Mac modifier bit with the mask and sends the matching remote key's new
        /// state, unless ModifierHotKey consumed a Super key.
        /// </summary>
        private void UpdateRemoteModifierState(VNCKeySymbol key, NSEventModifierMask modifier, NSEventModifierMask mask)
        {
            var targetDownState = (modifier & mask) == mask;

            if (!ModifierHotKey(key, targetDownState))
            {
                Interop.RemoteDesktopNative.VNCSendKeyEvent(_sessionPtr, 0, (uint)key,
                    targetDownState);
                _keyboardHeldState[(uint)key & 0x00ff] =
                    (modifier & mask) == mask;//same as targetDownState
            }
        }

        /// <summary>
        /// Each Mac modifier is sent as the key symbol configured for it in the connection
        /// settings.
        /// </summary>
        private void _modifyView(NSEventModifierMask modifier)
        {
            if (!_connectedEvent)
                return;

            UpdateRemoteModifierState(_vncInfo2.AltKeySymbol, modifier, NSEventModifierMask.AlternateKeyMask);
            UpdateRemoteModifierState(_vncInfo2.CtrlKeySymbol, modifier, NSEventModifierMask.ControlKeyMask);
            UpdateRemoteModifierState(_vncInfo2.ShiftKeySymbol, modifier, NSEventModifierMask.ShiftKeyMask);
            UpdateRemoteModifierState(_vncInfo2.CommandKeySymbol, modifier, NSEventModifierMask.CommandKeyMask);
        }

        /// <summary>
        /// Fires 15 s after a cancellable connect starts. If the handshake is still busy it
        /// requests cancellation and calls into the native layer to end the attempt;
        /// TryConnectOnDoWork then sees the pending cancel.
        /// </summary>
        private void _timerWatchDogElapsed(object sender, ElapsedEventArgs e)
        {
            _timerWatchDog.Stop();

            if (_connectingTask.IsBusy)
            {
                _connectingTask.CancelAsync();

                //cancel the vnc connection
                var watchdogResult = Interop.RemoteDesktopNative.VNCConnectFromServer(_sessionPtr);
            }

        }

        /// <summary>
        /// Runs on a background thread and blocks, polling every 20 ms, until the undocked window
        /// reports full screen. It runs at most once per view, and only when StartFullscreen is set
        /// and the window is undocked.
        /// </summary>
        private void CheckFullScreen()
        {
            if (_vncInfo2.StartFullscreen && !_fullScreenEnabled)
            {
                UndockedContainerWindowController undockedContainerWindowController = null;
                InvokeOnMainThread(() =>
                {
                    if (Window != null)
                        undockedContainerWindowController = Window.WindowController as UndockedContainerWindowController;
                });

                if (undockedContainerWindowController != null)
                {
                    while (!undockedContainerWindowController.FullScreen)
                    {
                        Thread.Sleep(20);
                    }
                }
                _fullScreenEnabled = true;
            }
        }
        #endregion
        #endregion
        #endregion

        #region custom local classes

        /// <summary>
        /// Clip view that centres a document smaller than the visible area instead of pinning it to
        /// the corner.
        /// </summary>
        class CenteredClipView : NSClipView
        {
            public CenteredClipView(CGRect frameRect) : base(frameRect)
            {
            }

            public CenteredClipView()
            {
            }

            public override CGRect ConstrainBoundsRect(CGRect proposedBounds)
            {
                var rect = base.ConstrainBoundsRect(proposedBounds);

                if (DocumentView == null)
                {
                    return rect;
                }

                var frameRect = DocumentView.Frame;

                // A negative origin shifts the document into the middle: a 1000-wide area with an
                // 800-wide document gives X = (1000-800) / -2 = -100.
                if (proposedBounds.Width >= frameRect.Width)
                {
                    rect.X = (proposedBounds.Width - frameRect.Width) / (-2);
                }

                if (proposedBounds.Height >= frameRect.Height)
                {
                    rect.Y = (proposedBounds.Height - frameRect.Height) / (-2);
                }

                return rect;
            }
        }
        #endregion
    }
}
