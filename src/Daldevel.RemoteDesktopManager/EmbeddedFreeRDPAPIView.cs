/*
 * Embeds a remote desktop session in an AppKit view. Setup turns a Connection into an RDPSettings
 * snapshot. Connect then runs ConnectToSession and the session's Connect on a BackgroundWorker,
 * and bw_RunWorkerCompleted either reports the failure through the disconnect handler or builds
 * the on-screen view and starts screen updates. Session callbacks wired in ConnectToSession feed
 * changed regions to the renderer view, resize it, swap cursors, copy server clipboard text to the
 * pasteboard, and check certificates and credentials. AppKit keyboard, modifier and mouse events
 * become scan codes and pointer flags, with modifier edges tracked in _previousModifierFlags and
 * _modifierState; Reconnect and SmartReconnect rerun the connect path after a disconnect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using AppKit;
using CoreFoundation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Security;

using Daldevel.NativeHelper;
using Daldevel.RemoteConnections;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;

using Daldevel.Utils;


using Client;
using Client.Controls;

using Core;

namespace Daldevel.RemoteDesktopManager
{
    public partial class EmbeddedFreeRDPAPIView : RDMBaseView, IJumpClient
    {
        /// <summary>
        /// Raised from bw_RunWorkerCompleted after a successful connect, once the session's update
        /// process has started and the view has been made first responder.
        /// </summary>
        public delegate void DidConnectHandler();

        /// <summary>
        /// Receives the message and detail text from ShowDisconnectMessage; both are null for a
        /// plain disconnect, and the message is an empty string when an IPC error comes without a
        /// title.
        /// </summary>
        public delegate void DidDisconnectHandler(string message, string info);

        /// <summary>
        /// Invoked by RunConnectAfterDelay just before each background connect starts, including
        /// the automatic retry with NLA flipped.
        /// </summary>
        public delegate void WillConnectHandler();

        /// <summary>
        /// Clip view used for the non-smart-sizing scroll view. When the visible area is larger
        /// than the remote image along an axis, it shifts the bounds origin so the image sits
        /// centered instead of pinned to the corner.
        /// </summary>
        private class CenteringClipView : NSClipView
        {
            public CenteringClipView(CGRect frameRect) : base(frameRect)
            {
            }

            public override CGRect ConstrainBoundsRect(CGRect proposedBounds)
            {
                // Starts from AppKit's own constraint so scrolling stays clamped when the image is
                // larger, then overrides only the axes where the clip is at least as large.
                // Example: clip width 1000 and image width 800 give X = round(200 / -2) = -100, so
                // the image is drawn 100 points in from the left edge.
                CGRect rect = base.ConstrainBoundsRect(proposedBounds);
                if (this.DocumentView == null)
                {
                    return rect;
                }
                CGRect frame = this.DocumentView.Frame;
                if (proposedBounds.Width >= frame.Width)
                {
                    rect.X = (nfloat)Math.Round((proposedBounds.Width - frame.Width) / -2.0);
                }
                if (proposedBounds.Height >= frame.Height)
                {
                    rect.Y = (nfloat)Math.Round((proposedBounds.Height - frame.Height) / -2.0);
                }
                return rect;
            }
        }

        /// <summary>
        /// Engine passed to SetRendererView on every Connect; only the RenderingEngine constructor
        /// assigns it.
        /// </summary>
        private readonly RenderingEngine _renderingEngine;
        /// <summary>
        /// Decides in VerifyX509ServerCertificate whether certificates are accepted without checks,
        /// accepted after a user prompt, or accepted only when system trust succeeds.
        /// </summary>
        private AuthentificationLevel _authLevel;
        /// <summary>
        /// Recreated by every Connect; its IsBusy state is what makes Reconnect do nothing while a
        /// connect is still running.
        /// </summary>
        private BackgroundWorker _bw;
        /// <summary>
        /// Set by CloseSession and on a user cancel. ConnectToSession closes a freshly created
        /// session when it is set, Dispose skips a second CloseSession, and Reconnect and
        /// SmartReconnect clear it before connecting again.
        /// </summary>
        private bool _closeAttempt;
        /// <summary>
        /// Becomes true once another key was pressed while Command was held, so releasing Command
        /// does not also send a lone Windows key tap.
        /// </summary>
        private bool _commandKeyMappingEnabled;
        /// <summary>
        /// Tracks a held Command key between FlagsChanged and KeyDown while Windows key passthrough
        /// is on.
        /// </summary>
        private bool _commandIsPressed;
        /// <summary>
        /// Set true only when bw_RunWorkerCompleted sees a successful connect, and cleared by
        /// OnDisconnectionCompleted and the reconnect paths. Unlike the Connected property it does
        /// not query the session; it decides the path in Disconnecting and whether LogIpcError
        /// reports termination.
        /// </summary>
        private bool _connected;
        /// <summary>
        /// Set by the session's connection-lost callback so the next disconnection completion
        /// reports unexpected termination instead of closing the session.
        /// </summary>
        private bool _connectionLost;
        /// <summary>
        /// Remote cursor chosen by OnSetCursor; null makes ResetCursorRects fall back to the arrow
        /// cursor.
        /// </summary>
        private NSCursor _ns_cursor;
        private bool _disposed;
        /// <summary>
        /// Allows one retry with NLA toggled when the first connect fails with an untrusted
        /// certificate. Connect sets it again, so each Connect call gets one retry.
        /// </summary>
        private bool _firstConnectionAttempt;
        /// <summary>
        /// Set when server clipboard text is written to the pasteboard, so OnPasteboardChanged
        /// drops the resulting change instead of sending it back to the server.
        /// </summary>
        private bool _receivingClipboard;
        private ApplicationIntegrationMode application_integration_mode;
        /// <summary>
        /// Upper 16 modifier bits from the previous FlagsChanged call; a modifier is sent as
        /// pressed or released only when it differs from this value.
        /// </summary>
        private NSEventModifierMask _previousModifierFlags;
        private int _keyboardType;
        /// <summary>
        /// Remote modifiers currently held, stored as the Shift, Control, Alternate and Command
        /// bits even when a remapped Mac key produced them. MapShortcut matches shortcuts against
        /// this exact value.
        /// </summary>
        private NSEventModifierMask _modifierState;
        /// <summary>
        /// Records a SmartReconnect request that arrived while one was already running;
        /// bw_RunWorkerCompleted replays it after the current connect succeeds.
        /// </summary>
        private bool _readyToReconnectAfter;
        /// <summary>
        /// Observer for the application losing focus, which releases remote modifiers. Removed in
        /// Disconnecting and Dispose, and replaced on each ConnectToSession.
        /// </summary>
        private NSObject _didResignActiveObserver;
        private IRendererView _imageView;
        /// <summary>
        /// Created only when the session does not use smart sizing. While it is null, ScrollX and
        /// ScrollY are zero and mouse coordinates may be scaled instead.
        /// </summary>
        private DaldevelScrollView _scrollView;
        private IRDPSession _session;
        private bool _sendNumLockAfterConnect;
        private int _connectError;
        /// <summary>
        /// The view actually added as a subview after connecting: the scroll view, or the renderer
        /// view itself under smart sizing. Mouse input is ignored while it is null.
        /// </summary>
        private NSView _showingConnectingView;
        /// <summary>
        /// Kept so UpdateTrackingArea can remove the previous area before adding a new one.
        /// </summary>
        private NSTrackingArea _trackingArea;
        private DidConnectHandler _didConnect;
        private DidDisconnectHandler _didDisconnect;
        private WillConnectHandler _willConnect;
        private bool _enableWindowsKey;
        /// <summary>
        /// Remote cursors created by OnNewCursor, keyed by the session's cursor id until
        /// OnFreeCursor removes them.
        /// </summary>
        private readonly Dictionary<uint, RDPCursor> _cursors = new Dictionary<uint, RDPCursor>();
        /// <summary>
        /// Characters that keep going through scan codes even when SendInputAsUnicode is on; filled
        /// by SetApplicationShortcutSupportCharacterKeyboard.
        /// </summary>
        private readonly HashSet<char> _sessionSendUnicodeKeys = new HashSet<char>();
        /// <summary>
        /// Hosts whose unverifiable certificate the user accepted in the trust panel. It lives as
        /// long as this view, so later reconnects to the same host are not prompted again.
        /// </summary>
        private readonly List<string> _acceptedCertificateHosts = new List<string>();
        /// <summary>
        /// Snapshot built by Setup and copied into each new session by ConnectToSession. The
        /// credential prompts and SmartReconnect write back into it, so later reconnects reuse
        /// those values.
        /// </summary>
        private readonly RDPSettings _settings = new RDPSettings();
        /// <summary>
        /// Mac modifier that drives each remote modifier. SetCommandKeyMask may reassign them; for
        /// example, the Command flag can be made to drive the remote Control code.
        /// </summary>
        private NSEventModifierMask _alternateKeyMask = NSEventModifierMask.AlternateKeyMask;
        private NSEventModifierMask _commandKeyMask = NSEventModifierMask.CommandKeyMask;
        private NSEventModifierMask _controlKeyMask = NSEventModifierMask.ControlKeyMask;
        private NSEventModifierMask _shiftKeyMask = NSEventModifierMask.ShiftKeyMask;

        public EmbeddedFreeRDPAPIView(RenderingEngine renderingEngine)
        {
            _renderingEngine = renderingEngine;
        }

        public EmbeddedFreeRDPAPIView(NSCoder coder) : base(coder)
        {
        }

        public EmbeddedFreeRDPAPIView(IntPtr handle) : base(handle)
        {
        }

        public EmbeddedFreeRDPAPIView(CGRect frameRect) : base(frameRect)
        {
        }

        /// <summary>
        /// Remote Mac key codes from mapped shortcuts that SendMappedShortcut sends with the
        /// extended flag.
        /// </summary>
        private static readonly int[] _extendedKeyCodes = new int[]
        {
            76, 105, 115, 116, 117, 119, 121, 123, 124, 125, 126
        };

        private static readonly int[] _mMacCmdKeys = new int[]
        {
            1,
            2,
            11,
            12
        };

        /// <summary>
        /// Lock-free add and remove. The delegate is combined with or removed from a snapshot and
        /// swapped in with CompareExchange, so subscriptions made at the same time from other
        /// threads are not lost.
        /// </summary>
        public event DidConnectHandler OnDidConnect
        {
            add
            {
                DidConnectHandler expected;
                DidConnectHandler handler = this._didConnect;
                // CompareExchange returns the value it found. A mismatch with expected means
                // another thread changed the field first, so the loop retries from that newer
                // delegate.
                do
                {
                    expected = handler;
                    DidConnectHandler updated = (DidConnectHandler)Delegate.Combine(expected, value);
                    handler = Interlocked.CompareExchange<DidConnectHandler>(ref this._didConnect, updated, expected);
                }
                while (handler != expected);
            }
            remove
            {
                DidConnectHandler expected;
                DidConnectHandler handler = this._didConnect;
                do
                {
                    expected = handler;
                    DidConnectHandler updated = (DidConnectHandler)Delegate.Remove(expected, value);
                    handler = Interlocked.CompareExchange<DidConnectHandler>(ref this._didConnect, updated, expected);
                }
                while (handler != expected);
            }
        }

        /// <summary>
        /// Same compare-and-swap subscription pattern as OnDidConnect.
        /// </summary>
        public event DidDisconnectHandler OnDidDisconnect
        {
            add
            {
                DidDisconnectHandler expected;
                DidDisconnectHandler handler = this._didDisconnect;
                do
                {
                    expected = handler;
                    DidDisconnectHandler updated = (DidDisconnectHandler)Delegate.Combine(expected, value);
                    handler = Interlocked.CompareExchange<DidDisconnectHandler>(ref this._didDisconnect, updated, expected);
                }
                while (handler != expected);
            }
            remove
            {
                DidDisconnectHandler expected;
                DidDisconnectHandler handler = this._didDisconnect;
                do
                {
                    expected = handler;
                    DidDisconnectHandler updated = (DidDisconnectHandler)Delegate.Remove(expected, value);
                    handler = Interlocked.CompareExchange<DidDisconnectHandler>(ref this._didDisconnect, updated, expected);
                }
                while (handler != expected);
            }
        }

        /// <summary>
        /// Same compare-and-swap subscription pattern as OnDidConnect.
        /// </summary>
        public event WillConnectHandler OnWillConnect
        {
            add
            {
                WillConnectHandler expected;
                WillConnectHandler handler = this._willConnect;
                do
                {
                    expected = handler;
                    WillConnectHandler updated = (WillConnectHandler)Delegate.Combine(expected, value);
                    handler = Interlocked.CompareExchange<WillConnectHandler>(ref this._willConnect, updated, expected);
                }
                while (handler != expected);
            }
            remove
            {
                WillConnectHandler expected;
                WillConnectHandler handler = this._willConnect;
                do
                {
                    expected = handler;
                    WillConnectHandler updated = (WillConnectHandler)Delegate.Remove(expected, value);
                    handler = Interlocked.CompareExchange<WillConnectHandler>(ref this._willConnect, updated, expected);
                }
                while (handler != expected);
            }
        }

        public double AfterLoginDelay { get; private set; }

        public string AfterLoginProgram { get; private set; }
   
        /// <summary>
        /// Asks the session itself instead of trusting _connected. A missing session or an IPC
        /// failure reads as false, and the failure goes through LogIpcError, which may fire the
        /// unexpected-termination callback.
        /// </summary>
        public bool Connected
        {
            get
            {
                try
                {
                    if (_session != null)
                    {
                        return _session.Connected;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (RdpIpcException ex)
                {
                    LogIpcError(ex);
                    return false;
                }    
            }
        }

        /// <summary>
        /// Cleared by ExitFullScreen before the certificate trust panel is shown.
        /// </summary>
        public bool FullScreen { get; set; }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// True from Reconnect until the next successful connect in bw_RunWorkerCompleted.
        /// </summary>
        public bool Reconnecting { get; private set; }

        /// <summary>
        /// True while a SmartReconnect runs; a second SmartReconnect during that time is deferred
        /// through _readyToReconnectAfter.
        /// </summary>
        public bool SmartReconnecting { get; private set; }

        /// <summary>
        /// Set by Setup: true only when a resolved smart-sizing mode comes with a SmartSizing
        /// screen size.
        /// </summary>
        public bool SmartResolution { get; private set; }

        /// <summary>
        /// Mirrors _settings.SmartSizing, which Setup turns on only for the manual-resizing mode.
        /// </summary>
        public bool SmartSizing
        {
            get
            {
                if (_settings != null)
                {
                    return _settings.SmartSizing;
                }
                return false;
            }
        }

        public bool UserInitiatedLogOff { get; set; }

        /// <summary>
        /// When on, a press and release of the Mac modifier mapped to Command with no key in
        /// between is sent as a Windows key tap.
        /// </summary>
        bool EnableWindowsKey
        {
            get { return _enableWindowsKey; }
            set { _enableWindowsKey = value; }
        }

        /// <summary>
        /// When on, Command plus one of the keys listed in KeyDown's switch is sent as a chord with
        /// code 0x1D instead.
        /// </summary>
        bool EnableWinKeyCutPaste { get; set; }

        /// <summary>
        /// Switches ConvertQwertyCharacter to its character-based swap of the Section and Grave key
        /// codes.
        /// </summary>
        bool InvertHungarianCharacter { get; set; }

        bool RedirectClipboard { get; set; }

        /// <summary>
        /// Sends typed characters as Unicode input; KeyDown and KeyUp decide which keys are exempt.
        /// </summary>
        bool SendInputAsUnicode { get; set; }

        /// <summary>
        /// Horizontal scroll offset added to mouse coordinates; it is zero under smart sizing
        /// because there is no scroll view.
        /// </summary>
        nfloat ScrollX
        {
            get
            {
                if (this._scrollView == null)
                {
                    return (nfloat)0;
                }
                return this._scrollView.DocumentVisibleRect.X;
            }
        }

        nfloat ScrollY
        {
            get
            {
                if (this._scrollView == null)
                {
                    return (nfloat)0;
                }
                return this._scrollView.DocumentVisibleRect.Y;
            }
        }  
   
        /// <summary>
        /// Accepting first responder status lets key and modifier events reach this view.
        /// </summary>
        public override bool AcceptsFirstResponder()
        {
            return true;
        }
        
        public override bool BecomeFirstResponder()
        {
            return true;
        }

        /// <summary>
        /// Marks the view as closing, then detaches every session callback after Close so late
        /// events from the session no longer reach this view. The _session reference itself is
        /// kept.
        /// </summary>
        public void CloseSession()
        {
            this._closeAttempt = true;

            if (this._session != null)
            {
                this._session.Close();
                this._session.OnDisconnectionCompleted = null;
                this._session.OnError = null;
                this._session.OnNewCursor = null;
                this._session.OnSetCursor = null;
                this._session.OnFreeCursor = null;
                this._session.OnRegionUpdated = null;
                this._session.OnDefaultCursor = null;
                this._session.OnAuthentication = null;
                this._session.OnConnectionLost = null;
                this._session.OnJumpMessageReceived = null;
                this._session.OnUnexpectedTermination = null;
                this._session.OnDesktopSizeChanged = null;
                this._session.OnServerClipboard = null;
                this._session.OnVerifyCertificate = null;
                this._session.OnGatewayAuthentication = null;
                this._session.OnVerifyX509Certificate = null;
            }
        }

        /// <summary>
        /// Starts an asynchronous connect and returns at once; the outcome arrives later through
        /// OnDidConnect or OnDidDisconnect. Setup must have filled _settings first, because
        /// ConnectToSession copies from it.
        /// </summary>
        public bool Connect()
        {
            // Replaces _imageView with the view RendererHelper returns for the engine before each
            // attempt.
            this.SetRendererView(this._renderingEngine);
            this._firstConnectionAttempt = true;
            this._bw = new BackgroundWorker
            {
                WorkerSupportsCancellation = false
            };
            this._bw.DoWork += new DoWorkEventHandler(this.bw_DoWork);
            this._bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bw_RunWorkerCompleted);
            this.RunConnectAfterDelay();
            return true;
        }
        
        /// <summary>
        /// Tears down without waiting. A connected session is asked to disconnect, and its
        /// completion callback closes it later; a session that never connected is closed at once.
        /// Both paths unregister the pasteboard callback.
        /// </summary>
        public void Disconnecting()
        {
            if (this._didResignActiveObserver != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(this._didResignActiveObserver);
                this._didResignActiveObserver = null;
            }

            this.StopShowingConnecting();
            // The _connected field decides the path here, not a query to the session.
            if (this._connected)
            {
                try
                {
                    this._session.Disconnect();
                }
                catch (RdpIpcException ex)
                {
                    this.ShowUnhandledIpcError(ex, Daldevel.RemoteDesktopManager.Properties.MsgResources.Disconnecting);
                }
            }
            else
            {
                this.CloseSession();
            }
         
            PasteboardHelper.UnregisterCallback(new PasteboardHelper.PasteboardDelegate(this.OnPasteboardChanged));
        }
        
        /// <summary>
        /// Turns AppKit modifier-flag changes into remote key presses and releases by comparing the
        /// new flags with _previousModifierFlags, so only edges are sent. Each remote modifier
        /// follows the Mac mask SetCommandKeyMask assigned to it, and _modifierState records the
        /// remote modifiers held for MapShortcut and KeyDown.
        /// </summary>
        public override void FlagsChanged(NSEvent theEvent)
        {
            if (!Connected || this.IsReadOnly)
            {
                return;
            }
            try
            {
                int masks;
                uint virtualKeycode;
                NSEventModifierMask eventFlags;
                // The caps lock key is handled on its own. A matching mapped shortcut wins;
                // otherwise a full press and release of code 58 is sent. This path returns before
                // _previousModifierFlags is updated.
                if (theEvent.KeyCode == RDPConstants.APPLE_VK_CapsLock)
                {
                    MappedShortcut shortcut = MapShortcut(theEvent.KeyCode, this._modifierState);
                    if (shortcut != null)
                    {
                        SendMappedShortcut(shortcut);
                    }
                    else
                    {
                        this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN, 58u);
                        this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 58u);
                    }
                    return;
                }
                masks = 0;
                // The Mac key code is offset by 8 before lookup, the same offset used in KeyDown,
                // KeyUp and SendMappedShortcut.
                uint macKeycode = (uint)theEvent.KeyCode + 8u;
                // Keeps only the upper 16 bits of the flags, which are the device-independent
                // modifier bits.
                eventFlags = (theEvent.ModifierFlags & (NSEventModifierMask)0xFFFF0000);
                virtualKeycode = NativeRDP.GetScanCodeFromVK(NativeRDP.GetVKFromKeyCode(macKeycode, RDPConstants.KEYCODE_TYPE_APPLE), 4u);
                // The extended bit travels in the returned scan code. It is moved into the flags
                // and the code is trimmed to its low byte; for example, KBDEXT | 0x48 sends 0x48
                // with KBDEXT in the flags.
                masks |= (((virtualKeycode & RDPConstants.KBDEXT) != 0) ? ((int)RDPConstants.KBDEXT) : 0);
                virtualKeycode &= 0xFF;
                // Edges of the AlphaShift flag send code 54 down or up, separately from the caps
                // lock key branch above.
                if ((eventFlags & NSEventModifierMask.AlphaShiftKeyMask) != 0 && (this._previousModifierFlags & NSEventModifierMask.AlphaShiftKeyMask) == 0)
                {
                    this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_DOWN, 54u);
                }
                else if ((eventFlags & NSEventModifierMask.AlphaShiftKeyMask) == 0 && (this._previousModifierFlags & NSEventModifierMask.AlphaShiftKeyMask) != 0)
                {
                    this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_RELEASE, 54u);
                }
                // Tests _shiftKeyMask, which may be another Mac modifier after remapping, while
                // _modifierState records the remote Shift bit regardless.
                if ((eventFlags & this._shiftKeyMask) != 0 && (this._previousModifierFlags & this._shiftKeyMask) == 0)
                {
                    this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_DOWN, 42u);
                    this._modifierState |= NSEventModifierMask.ShiftKeyMask;
                }
                else if ((eventFlags & this._shiftKeyMask) == 0 && (this._previousModifierFlags & this._shiftKeyMask) != 0)
                {
                    this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_RELEASE, 42u);
                    this._modifierState &= ~NSEventModifierMask.ShiftKeyMask;
                }
                if ((eventFlags & this._controlKeyMask) != 0 && (this._previousModifierFlags & this._controlKeyMask) == 0)
                {
                    this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_DOWN, 29u);
                    this._modifierState |= NSEventModifierMask.ControlKeyMask;
                }
                else if ((eventFlags & this._controlKeyMask) == 0 && (this._previousModifierFlags & this._controlKeyMask) != 0)
                {
                    this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_RELEASE, 29u);
                    this._modifierState &= ~NSEventModifierMask.ControlKeyMask;
                }
                if ((eventFlags & this._alternateKeyMask) != 0 && (this._previousModifierFlags & this._alternateKeyMask) == 0)
                {
                    this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_DOWN, 56u);
                    this._modifierState |= NSEventModifierMask.AlternateKeyMask;
                }
                else if ((eventFlags & this._alternateKeyMask) == 0 && (this._previousModifierFlags & this._alternateKeyMask) != 0)
                {
                    this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_RELEASE, 56u);
                    this._modifierState &= ~NSEventModifierMask.AlternateKeyMask;
                }
                // With passthrough on, the Command edge itself sends nothing. On release, a tap is
                // sent only if no other key was pressed in between, since KeyDown otherwise sets
                // _commandKeyMappingEnabled. The default Command mask sends code 91 without the
                // extended flag; a remapped one goes through SendWindowsKey.
                if (this.EnableWindowsKey)
                {
                    if ((eventFlags & this._commandKeyMask) != 0 && (this._previousModifierFlags & this._commandKeyMask) == 0)
                    {
                        this._commandIsPressed = true;
                    }
                    else if ((eventFlags & this._commandKeyMask) == 0 && (this._previousModifierFlags & this._commandKeyMask) != 0)
                    {
                        if (this._commandIsPressed && !this._commandKeyMappingEnabled)
                        {
                            if (this._commandKeyMask == NSEventModifierMask.CommandKeyMask)
                            {
                                this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_DOWN, 91u);
                                this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_RELEASE, 91u);
                            }
                            else
                            {
                                this.SendWindowsKey();
                            }
                        }
                        this._commandIsPressed = false;
                        this._commandKeyMappingEnabled = false;
                    }
                }
                // Edges of the numeric-pad and Help flags send the scan code of the key that
                // raised this event.
                if ((eventFlags & NSEventModifierMask.NumericPadKeyMask) != 0 && (this._previousModifierFlags & NSEventModifierMask.NumericPadKeyMask) == 0)
                {
                    this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_DOWN, virtualKeycode);
                }
                else if ((eventFlags & NSEventModifierMask.NumericPadKeyMask) == 0 && (this._previousModifierFlags & NSEventModifierMask.NumericPadKeyMask) != 0)
                {
                    this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_RELEASE, virtualKeycode);
                }
                if ((eventFlags & NSEventModifierMask.HelpKeyMask) != 0 && (this._previousModifierFlags & NSEventModifierMask.HelpKeyMask) == 0)
                {
                    this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_DOWN, virtualKeycode);
                }
                else if ((eventFlags & NSEventModifierMask.HelpKeyMask) == 0 && (this._previousModifierFlags & NSEventModifierMask.HelpKeyMask) != 0)
                {
                    this._session.SendKeyboardInput(masks | RDPConstants.KBD_FLAGS_RELEASE, virtualKeycode);
                }
                // Saved only on the non-caps-lock path, after every edge has been compared.
                this._previousModifierFlags = eventFlags;
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }
        
        /// <summary>
        /// Needs an existing session; _session is null until ConnectToSession has run.
        /// </summary>
        public IMemoryBuffer GetBuffer()
        {
            return this._session.MemoryBuffer;
        }

        /// <summary>
        /// Returns an empty string when there is no session or the IPC call fails.
        /// </summary>
        public string GetErrorDescription(int code)
        {
            if (this._session == null)
            {
                return String.Empty;
            }

            try
            {
                return this._session.GetErrorInfoString(code);
            }
            catch (RdpIpcException)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Reads the size the session reports, which can differ from _settings after a server-side
        /// resize; needs an existing session.
        /// </summary>
        public CGSize GetSessionSize()
        {
            return new CGSize(this._session.Width, this._session.Height);
        }

        /// <summary>
        /// Every hit test makes this view first responder, so keyboard input follows the mouse into
        /// the session.
        /// </summary>
        public override NSView HitTest(CGPoint point)
        {
            if (this.Window != null)
            {
                this.Window.MakeFirstResponder(this);
            }
            return base.HitTest(point);
        }
        
        /// <summary>
        /// Sends a key press. The key code is adjusted by ConvertQwertyCharacter and converted to a
        /// scan code. Then the optional Command handling runs, and a mapped shortcut replaces the
        /// key if one matches _modifierState. Otherwise the key goes either as a Unicode character
        /// or as a scan code. PerformKeyEquivalent also calls this.
        /// </summary>
        public override void KeyDown(NSEvent theEvent)
        {
            bool systemKeyWasSent = false;

            if (!Connected || IsReadOnly)
            {
                return;
            }

            int masks = RDPConstants.KBD_FLAGS_DOWN;
            uint keycode = theEvent.KeyCode;
            NSEventModifierMask flags = theEvent.ModifierFlags;
            string charactersIgnoringModifiers = theEvent.CharactersIgnoringModifiers;

            // Only the first character of CharactersIgnoringModifiers steers the Section and Grave
            // swap.
            if (charactersIgnoringModifiers.Length > 0)
            {
                char c = charactersIgnoringModifiers[0];
                keycode = this.ConvertQwertyCharacter(keycode, c, this._keyboardType, this.InvertHungarianCharacter);
            }

            uint virtualKeycode = NativeRDP.GetVKFromKeyCode(keycode + 8, RDPConstants.KEYCODE_TYPE_APPLE);
            uint scancode = NativeRDP.GetScanCodeFromVK(virtualKeycode, 4u);
            masks |= ((((scancode & RDPConstants.KBDEXT) != 0u) ? ((int)RDPConstants.KBDEXT) : 0));
            scancode &= 0xFF;
            virtualKeycode &= 0xFF;            

            try
            {
                // With EnableWinKeyCutPaste on and the Command mask held, these five keys become
                // chords. Codes 0x5B and 0x5C are released, 0x1D (the code FlagsChanged sends for
                // Control) is pressed here and released after the key, and Command tracking is
                // dropped so no Windows key follows.
                switch (virtualKeycode)
                {
                    case 0x58:
                    case 0x43:
                    case 0x56:
                    case 0x5A:
                    case 0x41:
                        if ((flags & this._commandKeyMask) != 0 && this.EnableWinKeyCutPaste)
                        {
                            systemKeyWasSent = true;
                            this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 0x5Bu);
                            this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 0x5Cu);
                            this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN, 0x1Du);

                            this._commandIsPressed = false;
                        }
                        break;
                }

                // While Command is held with passthrough on, every key except code 0x30 is wrapped
                // in a press and release of code 91 with flag value 256. _commandKeyMappingEnabled
                // then stops FlagsChanged from sending an extra tap. Code 0x30 only ends Command
                // tracking.
                if (this._commandIsPressed)
                {
                    if (virtualKeycode == 0x30)
                    {
                        this._commandIsPressed = false;
                    }
                    else
                    {
                        this._commandKeyMappingEnabled = true;
                        this._session.SendKeyboardInput(256 | RDPConstants.KBD_FLAGS_DOWN, 0x5Bu);
                        this._modifierState |= NSEventModifierMask.CommandKeyMask;
                    }
                }

                var mapKeys = this.MapShortcut(keycode, this._modifierState);
                if (mapKeys != null)
                {
                    this.SendMappedShortcut(mapKeys);
                }
                else
                {
                    bool sentAsUnicode = false;
                    // Unicode is used only when no remote modifier other than Shift or Alternate
                    // is held, the character is not in _sessionSendUnicodeKeys, and no chord was
                    // sent above. An event with no characters counts as sent and produces nothing.
                    if (SendInputAsUnicode && (this._modifierState & (~(NSEventModifierMask.ShiftKeyMask | NSEventModifierMask.AlternateKeyMask))) == 0)
                    {
                        if (string.IsNullOrEmpty(theEvent.Characters) || !this._sessionSendUnicodeKeys.Contains(theEvent.Characters[0]))
                        {
                            if (!systemKeyWasSent)
                            {
                                if (!String.IsNullOrEmpty(theEvent.Characters))
                                {
                                    this._session.SendUnicodeKeyboardInput(theEvent.Characters[0]);
                                }
                                sentAsUnicode = true;
                            }
                        }
                    }

                    if (!sentAsUnicode)
                    {
                        this._session.SendKeyboardInput(masks, scancode);
                    }
                }

                if (systemKeyWasSent)
                {
                    this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 0x1D);
                }

                // Releases the wrapping code 91 from above. The flag is read again here, so
                // nothing is sent when the chord branch or code 0x30 cleared it.
                if (this._commandIsPressed)
                {
                    this._session.SendKeyboardInput(256 | RDPConstants.KBD_FLAGS_RELEASE, 0x5Bu);
                    this._modifierState &= ~NSEventModifierMask.CommandKeyMask;
                }
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }
        
        /// <summary>
        /// Sends the release for a key. In Unicode mode, with no remote modifier or only Shift
        /// held, the release is skipped for events without characters and for characters outside
        /// _sessionSendUnicodeKeys; exempt characters still get a scan-code release.
        /// </summary>
        public override void KeyUp(NSEvent theEvent)
        {
            if (!Connected || IsReadOnly)
            {
                return;
            }

            if (this.SendInputAsUnicode)
            {
                if (this._modifierState == 0 || this._modifierState == NSEventModifierMask.ShiftKeyMask)
                {
                    if (theEvent.Characters.Length < 1 ||
                        !_sessionSendUnicodeKeys.Contains(theEvent.Characters[0]))
                    {
                        return;
                    }
                }
            }

            int masks = RDPConstants.KBD_FLAGS_RELEASE;
            uint keycode = theEvent.KeyCode;
            string charactersIgnoringModifiers = theEvent.CharactersIgnoringModifiers;
            if (charactersIgnoringModifiers.Length > 0)
            {
                char c = charactersIgnoringModifiers[0];
                keycode = this.ConvertQwertyCharacter(keycode, c, this._keyboardType, this.InvertHungarianCharacter);
            }
            // Uses the same conversion as KeyDown, including the Section and Grave swap, so the
            // release matches the press.
            uint virtualKeycode = NativeRDP.GetScanCodeFromVK(NativeRDP.GetVKFromKeyCode(keycode + 8u, RDPConstants.KEYCODE_TYPE_APPLE), 4u);
            masks |= ((((virtualKeycode & RDPConstants.KBDEXT) != 0u) ? ((int)RDPConstants.KBDEXT) : 0));
            virtualKeycode &= 0xFF;
            try
            {
                this._session.SendKeyboardInput(masks, virtualKeycode);
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }
        
        /// <summary>
        /// Mouse handlers pass window coordinates and button flags to xfl_mouse_event; a button
        /// release is the button flag without PTRFLAGS_DOWN.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            this.xfl_mouse_event((RDPConstants.PTRFLAGS_LBUTTON | RDPConstants.PTRFLAGS_DOWN), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
        }
        
        public override void MouseDragged(NSEvent theEvent)
        {
            base.MouseDragged(theEvent);
            this.xfl_mouse_event(RDPConstants.PTRFLAGS_MOVE, (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
        }
        
        public override void MouseMoved(NSEvent theEvent)
        {
            base.MouseMoved(theEvent);
            this.xfl_mouse_event(RDPConstants.PTRFLAGS_MOVE, (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
        }
        
        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);
            this.xfl_mouse_event(RDPConstants.PTRFLAGS_LBUTTON, (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
        }
        
        /// <summary>
        /// Reached through the wrapper Setup installs in _settings.OnError, before the caller's own
        /// handler. It stops clipboard syncing, removes the session view and asks the session to
        /// disconnect.
        /// </summary>
        public void OnError()
        {
            PasteboardHelper.UnregisterCallback(new PasteboardHelper.PasteboardDelegate(this.OnPasteboardChanged));
            this.StopShowingConnecting();
            try
            {
                this._session.Disconnect();
            }
            catch (RdpIpcException ex)
            {
                LogManager.LogError(ex);
            }
        }

        public override void OtherMouseDown(NSEvent theEvent)
        {
            this.xfl_mouse_event((RDPConstants.PTRFLAGS_MBUTTON | RDPConstants.PTRFLAGS_DOWN), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
        }
        
        public override void OtherMouseDragged(NSEvent theEvent)
        {
            base.OtherMouseDragged(theEvent);
            this.xfl_mouse_event((RDPConstants.PTRFLAGS_MOVE | RDPConstants.PTRFLAGS_MBUTTON), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
        }
        
        public override void OtherMouseUp(NSEvent theEvent)
        {
            this.xfl_mouse_event(RDPConstants.PTRFLAGS_MBUTTON, (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
        }
        
        /// <summary>
        /// While this view is first responder, key equivalents such as Command shortcuts are fed to
        /// KeyDown and claimed, so menus do not handle them. When the tab navigation override
        /// option is on, events ShortcutManager filters go to the default handling instead.
        /// </summary>
        public override bool PerformKeyEquivalent(NSEvent theEvent)
        {
            if (OptionManager.Options.TabNavigationShortcutRemoteOverride)
            {
                if (ShortcutManager.IsFilteredEvent(theEvent))
                {
                    return base.PerformKeyEquivalent(theEvent);
                }
            }

            if (this.IsFirstResponder())
            {
                this.KeyDown(theEvent);
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Ignored while a connect is still running in the worker. Otherwise it disconnects, waits
        /// half a second on the calling thread, clears the close and connected flags that would
        /// block a new attempt, and runs Connect with the existing _settings.
        /// </summary>
        public void Reconnect()
        {
            if (this._bw != null && this._bw.IsBusy)
            {
                return;
            }
            this.Reconnecting = true;
            this.Disconnecting();
            Thread.Sleep(500);
            this._closeAttempt = false;
            this._connected = false;
            this.Connect();
        }

        /// <summary>
        /// Applies the current remote cursor to the visible rect; OnSetCursor and OnDefaultCursor
        /// invalidate the cursor rects so this runs again.
        /// </summary>
        public override void ResetCursorRects()
        {
            NSCursor cursor = (this._ns_cursor == null) ? NSCursor.ArrowCursor : this._ns_cursor;
            this.AddCursorRect(this.VisibleRect(), cursor);
        }
        
        /// <summary>
        /// Releases remote modifiers when focus leaves, so they do not stay held in the session.
        /// </summary>
        public override bool ResignFirstResponder()
        {
            this.ResetModifierKeyState();
            
            return base.ResignFirstResponder();
        }
        
        public override void RightMouseDown(NSEvent theEvent)
        {
            this.xfl_mouse_event((RDPConstants.PTRFLAGS_RBUTTON | RDPConstants.PTRFLAGS_DOWN), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
        }
        
        public override void RightMouseDragged(NSEvent theEvent)
        {
            base.RightMouseDragged(theEvent);
            this.xfl_mouse_event((RDPConstants.PTRFLAGS_MOVE | RDPConstants.PTRFLAGS_RBUTTON), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
        }

        public override void RightMouseUp(NSEvent theEvent)
        {
            this.xfl_mouse_event(RDPConstants.PTRFLAGS_RBUTTON, (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
        }

        /// <summary>
        /// Sends one fixed wheel step per event whatever the delta's size: negative DeltaY uses the
        /// negative flag with 0x88, positive uses 0x78. A zero delta, such as a purely horizontal
        /// scroll, sends nothing.
        /// </summary>
        public override void ScrollWheel(NSEvent theEvent)
        {
            if (theEvent.DeltaY < 0)
            {
                this.xfl_mouse_event((RDPConstants.PTRFLAGS_WHEEL | RDPConstants.PTRFLAGS_WHEEL_NEGATIVE | 0x88), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
            }
            else if (theEvent.DeltaY > 0)
            {
                this.xfl_mouse_event((RDPConstants.PTRFLAGS_WHEEL | 0x78), (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y);
            }
        }

        /// <summary>
        /// Presses codes 29 and 56, taps 83 with the extended flag, then releases the first two in
        /// reverse order.
        /// </summary>
        public void SendCtrlAltDelete()
        {
            try
            {
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN, 29u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN, 56u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN | RDPConstants.KBD_FLAGS_EXTENDED, 83u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE | RDPConstants.KBD_FLAGS_EXTENDED, 83u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 56u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 29u);
            }
            catch (RdpIpcException ex)
            {
                LogIpcError(ex);
            }
        }
        
        public void SendOnVirtualChannel(string channelName, string data)
        {
            if (this._session != null)
            {
                this._session.SendOnVirtualChannel(channelName, data);
            }
        }

        public void SetRendererView(RenderingEngine engine)
        {
            this._imageView = RendererHelper.GetRendererView(engine);
        }

        /// <summary>
        /// Copies a Connection into _settings and the view's input options without touching any
        /// session; Connect later pushes _settings into a new session. Defaults are resolved
        /// against global options, and credentials, screen size, redirection, gateway and keyboard
        /// settings are chosen here. It returns true on every path.
        /// </summary>
        public bool Setup(Connection connection, OpenConnectionMode openConnectionMode, OnUnexpectedTermination unexpectedTermination, OnError onError)
        {
            this._sendNumLockAfterConnect = connection.RDP.SendNumLockAfterConnect;
            this.application_integration_mode = connection.ApplicationIntegrationMode;
            if (this.application_integration_mode == ApplicationIntegrationMode.Default)
            {
                this.application_integration_mode = OptionManager.Options.RDPApplicationIntegrationMode;
            }
            this._authLevel = connection.AuthentificationLevel;
            this._settings.OnUnexpectedTermination = unexpectedTermination;
            // Wraps the caller's handler so the view disconnects and cleans up before onError
            // runs.
            this._settings.OnError = delegate (int errorCode)
            {
                this.OnError();
                if (onError != null)
                {
                    onError(errorCode);
                }
            };
            this._settings.Host = connection.Host;
            // Port 3389 is used when the URL has no positive port; a Hyper-V instance changes that
            // fallback further down.
            var port = BusinessHelper.ExtractPort(connection.Url, -1);
            this._settings.Port = (uint)(port <= 0 ? 3389 : port);
            if (!string.IsNullOrEmpty(connection.RDP.UserName))
            {
                string text = BusinessHelper.ExpandVariables(connection.RDP.UserName);
                // A user name carrying a domain is split unless the format is UserNameOnly. A
                // non-empty RDP.Domain set afterwards overrides the split domain.
                if (DomainManager.ContainsDomain(text) && connection.UserNameFormat != ConnectionUserNameFormat.UserNameOnly)
                {
                    this._settings.Username = DomainManager.TrimDomain(text);
                    this._settings.Domain = DomainManager.GetDomain(text);
                }
                else
                {
                    this._settings.Username = text;
                }
            }
            else
            {
                this._settings.Username = string.Empty;
            }
            if (!string.IsNullOrEmpty(connection.RDP.Domain))
            {
                this._settings.Domain = BusinessHelper.ExpandVariables(connection.RDP.Domain);
            }
            // The stored password is used only in the normal open modes and when no prompt is
            // requested. With an empty password, a normal mode and no prompt, the credential store
            // entry for the host is used, or an empty string if none is read. The three
            // command-line modes and prompting leave Password as it already was.
            if (!string.IsNullOrEmpty(connection.RDP.Password) && openConnectionMode != OpenConnectionMode.UseCommandLineSwitch && openConnectionMode != OpenConnectionMode.UseExtended && openConnectionMode != OpenConnectionMode.UseActiveWithMultimonCommandLineSwitch && !connection.PromptCredentials)
            {
                this._settings.Password = connection.RDP.Password;
            }
            else
            {
                switch (openConnectionMode)
                {
                    case OpenConnectionMode.UseCommandLineSwitch:
                    case OpenConnectionMode.UseExtended:
                    case OpenConnectionMode.UseActiveWithMultimonCommandLineSwitch:
                        break;
                    default:
                        if (!connection.PromptCredentials)
                        {
                            string target = Kernel.RDPService.BuildCredentialTarget(connection.Host);
                            string userName = null;
                            string encryptedText = null;
                            bool succeed = Kernel.CredentialService.Read(target, ref userName, ref encryptedText);
                            this._settings.Password = StringUtils.NullToEmpty(encryptedText);
                        }
                        break;
                }
            }

            this._settings.IsJumpHost = true;
            this._settings.DesktopScaleFactor = connection.RDP.DesktopScalingLevel;
            this._settings.DeviceScaleFactor = connection.RDP.DeviceScalingLevel;
            // The frame size is only the starting default; the screen-size cases below usually
            // replace it.
            this._settings.Width = (int)this.Frame.Width;
            this._settings.Height = (int)this.Frame.Height;
            var sizingMode = connection.RDP.ScreenSizingMode;
            // UseRemoteConfiguration defers to the global option. If that option matches none of
            // the three modes, sizingMode keeps the connection's value and SmartSizing is not
            // turned on.
            if (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.UseSmartSizing || (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.UseRemoteConfiguration && OptionManager.Options.RDPScreenSizingMode == RDPScreenSizingMode.UseSmartSizing))
            {
                sizingMode = RDPScreenSizingMode.UseSmartSizing;
                SmartResolution = connection.ScreenSize == ScreenSize.SmartSizing;
            }
            else if (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.UseManualResizing || (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.UseRemoteConfiguration && OptionManager.Options.RDPScreenSizingMode == RDPScreenSizingMode.UseManualResizing))
            {
                sizingMode = RDPScreenSizingMode.UseManualResizing;
                SmartResolution = false;
            }
            else if (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.UseFitToTab || (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.UseRemoteConfiguration && OptionManager.Options.RDPScreenSizingMode == RDPScreenSizingMode.UseFitToTab))
            {
                sizingMode = RDPScreenSizingMode.UseFitToTab;
                SmartResolution = false;
            }

            // Current resolution and primary monitor both take the full bounds of the destination
            // screen; a missing screen leaves the frame size in place.
            if (connection.ScreenSize == ScreenSize.CurrentResolution || openConnectionMode == OpenConnectionMode.UseCurrentResolution)
            {
                var screen = Kernel.ScreenHelperService.GetMainDestinationScreen();
                if (screen != null)
                {
                    this._settings.Width = screen.Bounds.Width;
                    this._settings.Height = screen.Bounds.Height;
                }
            }
            else if (connection.ScreenSize == ScreenSize.CustomResolution)
            {
                this._settings.Width = connection.RDP.CustomWidth;
                this._settings.Height = connection.RDP.CustomHeight;
            }
            else if (connection.ScreenSize == ScreenSize.Maximized)
            {
                // Uses the working area and, for a docked tab with chrome accommodation, subtracts
                // the window chrome. Example: a working area height of 1000 with tabs shown gives
                // 1000 - 22 - 25 - 1 = 952.
                var screen = Kernel.ScreenHelperService.GetMainDestinationScreen();
                if (screen != null)
                {
                    this._settings.Width = screen.WorkingArea.Width;
                    var height = screen.WorkingArea.Height;
                    if (!connection.Undocked)
                    {
                        if (connection.RDP.AccomodateWindowChromeMac)
                        {
                            height -= 22; //mac taskbar for the raw mac object
                            if (OptionManager.Options.ShowTabsOnUndockedWindows)
                            {
                                height -= 25; //tab height
                            }
                            height -= 1; //border between tabs and the session area
                        }
                    }
                    this._settings.Height = height;
                }
            }
            else if (connection.ScreenSize == ScreenSize.PrimaryMonitor)
            {
                var screen = Kernel.ScreenHelperService.GetMainDestinationScreen();
                if (screen != null)
                {
                    this._settings.Width = screen.Bounds.Width;
                    this._settings.Height = screen.Bounds.Height;
                }
            }
            else if (connection.ScreenSize != ScreenSize.SmartSizing)
            {
                // Any other fixed size uses the connection's stored width and height; only
                // SmartSizing keeps the frame size.
                this._settings.Width = connection.RdpScreenWidth;
                this._settings.Height = connection.RdpScreenHeight;
            }
            else
            {
                this._settings.Width = (int)this.Frame.Width;
                this._settings.Height = (int)this.Frame.Height;
            }
            // Manual resizing is the one mode that turns on session smart sizing, which makes
            // OnSessionConnected skip the scroll view.
            if (sizingMode == RDPScreenSizingMode.UseManualResizing)
            {
                this._settings.SmartSizing = true;
            }

            this.PreferredSize = new CGSize(this._settings.Width, this._settings.Height);
            this._settings.ColorDepth = Kernel.RDPService.GetColorIntValue(connection.ScreenColor);
            this._settings.RestrictedAdminMode = connection.RDP.RestrictedAdminMode;
            this._settings.ConsoleMode = connection.Console;
            this._settings.LoadBalanceInfo = GetLoadBalanceInfo(connection);
            this._settings.CodecLevel = ConvertCodecLevelMode(connection.RDP.FreeRDPCodecLevel);
            this.EnableWindowsKey = connection.RDP.WindowsKeyPassthroughMac;
            this.EnableWinKeyCutPaste = connection.RDP.WindowsKeyCutPasteMac;
            this.RedirectClipboard = connection.UsesClipboard;
            this._settings.RedirectClipboard = this.RedirectClipboard;
            this.InvertHungarianCharacter = connection.RDP.InvertHungarianCharactersMac;
            // Default on the connection defers to the global option; only an explicit True turns
            // Unicode input on.
            this.SendInputAsUnicode = (connection.RDP.SendInputAsUnicode == DefaultBoolean.Default ? OptionManager.Options.RDPSendInputAsUnicode : connection.RDP.SendInputAsUnicode) == DefaultBoolean.True;
            this.SetApplicationShortcutSupportCharacterKeyboard();
            // Each call assigns one Mac modifier to the remote modifier the connection names. A
            // later call naming the same remote modifier overwrites an earlier one, and remote
            // modifiers that no call names keep their default Mac mask.
            this.SetCommandKeyMask(NSEventModifierMask.AlternateKeyMask, connection.RDP.AlternateKeyMask);
            this.SetCommandKeyMask(NSEventModifierMask.CommandKeyMask, connection.RDP.CommandKeyMask);
            this.SetCommandKeyMask(NSEventModifierMask.ControlKeyMask, connection.RDP.ControlKeyMask);
            this.SetCommandKeyMask(NSEventModifierMask.ShiftKeyMask, connection.RDP.ShiftKeyMask);
            this._settings.RedirectAllDrives = (connection.UsesHardDrives && connection.RDP.RedirectRootMac);
            this._settings.RedirectHomeDrive = (connection.UsesHardDrives && connection.RDP.RedirectHomeMac);
            this._settings.RedirectPrinters = connection.UsesPrinters;
            this._settings.RedirectSmartcards = connection.UsesSmartDevices;
            this._settings.AlternateShell = (connection.AlternateShell);
            this._settings.ShellWorkingDirectory = connection.ShellWorkingDirectory;
            // Specific drives are passed only when drive redirection and the per-drive option are
            // both on.
            if (connection.UsesHardDrives && connection.RDP.RedirectDrivesMac && connection.RDP.RedirectedDrivesMac != null)
            {
                this._settings.RedirectedDrivesMac = connection.RDP.RedirectedDrivesMac;
            }
            this._settings.RedirectAudio = (int)connection.SoundHook;
            this._settings.RedirectCapture = connection.RDP.AudioCaptureRedirectionMode;
            // A Hyper-V instance switches the fallback port to 2179 and sends the instance ID as
            // the pre-connection blob, with the enhanced-session macro tag appended when
            // requested.
            if (!string.IsNullOrEmpty(connection.RDP.HyperVInstanceID))
            {
                this._settings.Port = (uint)(port <= 0 ? 2179 : port);
                string preConnectionBlob = connection.RDP.HyperVInstanceID ?? string.Empty;
                if (connection.RDP.UseEnhancedSessionMode)
                {
                    preConnectionBlob += MacroDataFetcher.ConvertToMacroTag(MacroValue.EnhancedSession);
                }
                this._settings.PreConnectionBlob = preConnectionBlob;
            }

            // Gateway values are filled only when both the profile usage and the usage method
            // enable a gateway. The port comes from the host name or defaults to 443, and local
            // addresses bypass the gateway unless it is used for all servers.
            if (connection.RDP.GatewayProfileUsageMethod != RDPGatewayProfileUsageMethod.None && connection.RDP.GatewayUsageMethod != RDPGatewayUsageMethod.DontUseGateway)
            {
                this._settings.GatewayHostname = BusinessHelper.TrimPort(connection.RDP.GatewayHostname);
                this._settings.GatewayPort = (uint)BusinessHelper.ExtractPort(connection.RDP.GatewayHostname, 443);
                // Reuses the session credentials resolved above, so this must stay after the
                // password selection.
                if (connection.RDP.PromptCredentialOnce)
                {
                    this._settings.GatewayUsername = this._settings.Username;
                    this._settings.GatewayPassword = this._settings.Password;
                    this._settings.GatewayDomain = this._settings.Domain;
                }
                else
                {
                    this._settings.GatewayUsername = connection.RDP.GatewayUserName;
                    this._settings.GatewayPassword = connection.RDP.GatewayPassword;
                    this._settings.GatewayDomain = connection.RDP.GatewayDomain;
                }
                this._settings.GatewayBypassLocal = (connection.RDP.GatewayUsageMethod != RDPGatewayUsageMethod.UseGatewayAllServers);
            }

            this._settings.UseNLA = connection.RDP.NetworkLevelAuthentication;
            this._settings.UseTLS = connection.RDP.TlsSecurity;
            this.AfterLoginProgram = connection.RDP.AfterLoginProgram;
            this.AfterLoginDelay = connection.RDP.AfterLoginDelay;

            // The connection's layout falls back to the global option; an empty result leaves
            // KeyboardLayout as it was.
            string keyboardLayout = connection.RDP.KeyboardLayoutStr;

            if (String.IsNullOrEmpty(keyboardLayout))
            {
                keyboardLayout = OptionManager.Options.RDPKeyboardLayout;
            }

            if (!String.IsNullOrEmpty(keyboardLayout))
            {
                this._settings.KeyboardLayout = Kernel.RDPService.GetKeyboardLayoutId(keyboardLayout);
            }

            this._keyboardType = GetKeyboardType(); //load before mapping shortcut party

            // The previous log file for this connection is deleted on each Setup; logging is
            // configured only when both the directory and the file name are non-blank.
            SessionLogsManager.DeleteLogFile(connection);
            if (OptionManager.Options.EnableSessionLogging)
            {
                var logPath = FileManager.CurrentDataSourceSessionLogsDirectory;
                var logFile = SessionLogsManager.GetLogFileName(connection);
                if (!string.IsNullOrWhiteSpace(logPath) && !string.IsNullOrWhiteSpace(logFile))
                {
                    this._settings.LogFilePath = logPath;
                    this._settings.LogFileName = logFile;
                }
            }

            _settings.DisableWallpaper = connection.DisableWallpaper;
            _settings.FontSmoothing = connection.FontSmoothing;
            _settings.DesktopComposition = connection.DesktopComposition;
            _settings.DisableBitmapCache = connection.DisableBitmapCache;
            _settings.DisableFullWindowDrag = connection.DisableFullWindowDrag;
            _settings.DisableMenuAnims = connection.DisableMenuAnims;
            _settings.DisableThemes = connection.DisableThemes;

            return true;
        }

        /// <summary>
        /// Reconnects at the view's current size when it no longer matches the settings size.
        /// Example: _settings at 1280x800 with the frame resized to 1300x800 disconnects and
        /// reconnects at 1300x800. A call made during a running smart reconnect is only remembered,
        /// then replayed after that connect succeeds.
        /// </summary>
        public void SmartReconnect()
        {
            if (this._settings.Width == (int)this.Frame.Width && this._settings.Height == (int)this.Frame.Height)
            {
                return;
            }
            
            if (this.SmartReconnecting)
            {
                this._readyToReconnectAfter = true;
                return;
            }
            this.SmartReconnecting = true;
            this.Disconnecting();
            this._settings.Width = (int)this.Frame.Width;
            this._settings.Height = (int)this.Frame.Height;
            Thread.Sleep(500);
            this._closeAttempt = false;
            this._connected = false;
            this.Connect();
        }

        /// <summary>
        /// Under smart sizing, keeps the session view no larger than the settings size, shrinking
        /// and autoresizing an axis only where this view is smaller, and centers it. Example:
        /// settings 1280x800 in a 1000x900 frame give a 1000x800 view at origin (0, 50).
        /// </summary>
        public void SmartResize()
        {
            if (!this._settings.SmartSizing || this._showingConnectingView == null)
            {
                return;
            }
            double width = (double)this._settings.Width;
            this._showingConnectingView.AutoresizingMask &= ~NSViewResizingMask.WidthSizable;
            if (this.Frame.Width < width)
            {
                width = this.Frame.Width;
                this._showingConnectingView.AutoresizingMask |= NSViewResizingMask.WidthSizable;
            }
            double height = (double)this._settings.Height;
            this._showingConnectingView.AutoresizingMask &= ~NSViewResizingMask.HeightSizable;
            if (this.Frame.Height < height)
            {
                this._showingConnectingView.AutoresizingMask |= NSViewResizingMask.HeightSizable;
                height = this.Frame.Height;
            }
            this._showingConnectingView.SetFrameSize(new CGSize(width, height));
            this._showingConnectingView.SetFrameOrigin(new CGPoint(Math.Round((this.Frame.Width - width) / 2.0), Math.Round((this.Frame.Height - height) / 2.0)));
        }

        /// <summary>
        /// Replaces the tracking area with one over Frame, so mouse-moved and cursor-update events
        /// arrive while this view is first responder, including during drags.
        /// </summary>
        public void UpdateTrackingArea()
        {
            if (this._trackingArea != null)
            {
                this.RemoveTrackingArea(this._trackingArea);
            }
            this._trackingArea = new NSTrackingArea(this.Frame, NSTrackingAreaOptions.EnabledDuringMouseDrag | NSTrackingAreaOptions.ActiveWhenFirstResponder | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.MouseEnteredAndExited, this, null);
            this.AddTrackingArea(this._trackingArea);
        }

        /// <summary>
        /// The Win chord helpers share one shape: code 91 with the extended flag is pressed around
        /// a tap of one key, and IPC failures are logged.
        /// </summary>
        internal void SendWinZ()
        {
            try
            {
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN | RDPConstants.KBD_FLAGS_EXTENDED, 91u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN, 44u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 44u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE | RDPConstants.KBD_FLAGS_EXTENDED, 91u);
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }

        internal void SendWinTab()
        {
            try
            {
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN | RDPConstants.KBD_FLAGS_EXTENDED, 91u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN, 15u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 15u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE | RDPConstants.KBD_FLAGS_EXTENDED, 91u);
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }

        internal void SendWinC()
        {
            try
            {
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN | RDPConstants.KBD_FLAGS_EXTENDED, 91u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN, 46u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 46u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE | RDPConstants.KBD_FLAGS_EXTENDED, 91u);
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }

        internal void SendWindowsKey()
        {
            try
            {
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN | RDPConstants.KBD_FLAGS_EXTENDED, 91u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE | RDPConstants.KBD_FLAGS_EXTENDED, 91u);
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }

        /// <summary>
        /// Taps one scan code; flags are OR-ed into both the press and the release.
        /// </summary>
        internal void SendKey(uint scanCode, int flags = 0)
        {
            try
            {
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN | flags, scanCode);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE | flags, scanCode);
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }

        /// <summary>
        /// Types each UTF-16 code unit as Unicode input; a failure stops the rest of the string.
        /// </summary>
        internal void SendUnicodeString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            try
            {
                foreach (char c in text)
                {
                    this._session.SendUnicodeKeyboardInput(c);
                }
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }

        /// <summary>
        /// The modifier is pressed first and released last, with the key tapped in between.
        /// </summary>
        internal void SendKeyWithModifier(uint scanCode, uint modifierScanCode, int flags = 0, int modifierFlags = 0)
        {
            try
            {
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN | modifierFlags, modifierScanCode);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN | flags, scanCode);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE | flags, scanCode);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE | modifierFlags, modifierScanCode);
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }

        /// <summary>
        /// Taps code 69; OnSessionConnected calls this after connect when the connection asks for
        /// it.
        /// </summary>
        internal void SendNumLock()
        {
            try
            {
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN, 69u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 69u);
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }

        /// <summary>
        /// Runs once. It closes the session unless CloseSession already ran, detaches the
        /// resign-active observer, disposes the renderer view, drops the callbacks that close over
        /// the caller's handlers, and unregisters the pasteboard callback before the base dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }
            this._disposed = true;
            if (!this._closeAttempt)
            {
                this.CloseSession();
            }
            if (this._didResignActiveObserver != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(this._didResignActiveObserver);
                this._didResignActiveObserver = null;
            }
            if (this._imageView != null)
            {
                this._imageView.Dispose();
                this._imageView = null;
            }
            if (this._settings != null)
            {
                this._settings.OnError = null;
                this._settings.OnUnexpectedTermination = null;
            }
            PasteboardHelper.UnregisterCallback(new PasteboardHelper.PasteboardDelegate(this.OnPasteboardChanged));
            base.Dispose(disposing);
        }

        /// <summary>
        /// Int32.MaxValue on the connection means use the global codec level; any level other than
        /// lowest or highest becomes high quality.
        /// </summary>
        private static int ConvertCodecLevelMode(FreeRDPCodecLevel codecModeLevel)
        {
            if ((int)codecModeLevel == Int32.MaxValue)
            {
                codecModeLevel = Kernel.OptionService.FreeRDPCodecLevel;
            }
            switch (codecModeLevel)
            {
                case FreeRDPCodecLevel.LowestQuality:
                    return (int)FreeRDPCodecLevel.LowestQuality;
                case FreeRDPCodecLevel.HighestQuality:
                    return (int)FreeRDPCodecLevel.HighestQuality;
                default:
                    return (int)FreeRDPCodecLevel.HighQuality;
            }
        }

        /// <summary>
        /// Runs on the worker thread. It builds and configures the session, then blocks on the
        /// session's Connect and stores the result code for bw_RunWorkerCompleted. Setting e.Cancel
        /// makes the completion handler return early, so each failure here reports itself before
        /// returning.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            RdpIpcException exp;
            if (!this.ConnectToSession(out exp))
            {
                e.Cancel = true;
                // A false result without an exception covers a pending close and a session process
                // that did not launch; both are shown as a plain disconnect.
                if (exp != null)
                {
                    this.ShowUnhandledIpcError(exp, Daldevel.RemoteDesktopManager.Properties.MsgResources.ConnectionFailed);
                    return;
                }
                this.ShowDisconnectMessage();
                return;
            }
            else
            {
                try
                {
                    this._connectError = this._session.Connect();
                }
                catch (RdpIpcException ex)
                {
                    e.Cancel = true;
                    this.ShowUnhandledIpcError(ex, Daldevel.RemoteDesktopManager.Properties.MsgResources.ConnectionFailed);
                }   
            }
        }
        
        /// <summary>
        /// Runs after the worker finishes and decides the outcome; a nonzero _connectError means
        /// the connect failed.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                return;
            }
            if (e.Error != null)
            {
                Kernel.UIService.Invoke(() =>
                {
                    bool logged = Kernel.LogService.LogError(e.Error);
                });
                this.ShowDisconnectMessage(Daldevel.RemoteDesktopManager.Properties.MsgResources.ConnectionFailed, e.Error.Message);
                return;
            }
            if (this._connectError != 0)
            {
                // One automatic retry: an untrusted certificate on the first attempt flips UseNLA
                // and reconnects, and clearing _firstConnectionAttempt keeps a second failure from
                // looping.
                if (this._firstConnectionAttempt && RDPHelper.GetConnectError(this._connectError) == RDPHelper.ConnectError.SSL_CERT_NOT_TRUSTED)
                {
                    this._firstConnectionAttempt = false;
                    this._settings.UseNLA = !this._settings.UseNLA;
                    if (!this._bw.IsBusy)
                    {
                        this.CloseSession();
                        this._closeAttempt = false;
                        this.RunConnectAfterDelay();
                    }
                    return;
                }

                // A user cancel shows a plain disconnect and sets _closeAttempt, which also makes
                // the next check skip the error message.
                if (RDPHelper.GetConnectError(this._connectError) == RDPHelper.ConnectError.USER_CANCELLED)
                {
                    this.ShowDisconnectMessage();
                    this._closeAttempt = true;
                }

                if (this._closeAttempt)
                {
                    return;
                }
                string host;
                try
                {
                    host = this._session.Host;
                }
                catch (RdpIpcException ex)
                {
                    this.ShowUnhandledIpcError(ex, Daldevel.RemoteDesktopManager.Properties.MsgResources.ConnectionFailed);
                    return;
                }
                // Other errors show the host and the text RDPHelper gives for the code.
                string errorInfo = RDPHelper.GetErrorInfo((long)this._connectError);
                this.ShowDisconnectMessage(string.Format(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToConnectToHostX, host), errorInfo);
                return;
            }
            // _connected is set first, so from here on LogIpcError reports IPC failures as
            // termination. The session view is built before screen updates start, and a deferred
            // smart reconnect runs only after OnDidConnect has fired.
            this._connected = true;
            this.OnSessionConnected();
            try
            {
                this._session.StartUpdateProcess();
            }
            catch (RdpIpcException ex)
            {
                this.ShowUnhandledIpcError(ex, Daldevel.RemoteDesktopManager.Properties.MsgResources.ConnectionFailed);
                return;
            }
            if (this.Window != null)
            {
                this.Window.MakeFirstResponder(this);
            }
            if (this._didConnect != null)
            {
                this._didConnect();
            }
            this.SmartReconnecting = false;
            this.Reconnecting = false;
            if (this._readyToReconnectAfter)
            {
                this._readyToReconnectAfter = false;
                this.SmartReconnect();
            }
        }

        /// <summary>
        /// Registers the characters that bypass Unicode input; because this is a set, repeated
        /// Setup calls add no duplicates.
        /// </summary>
        private void SetApplicationShortcutSupportCharacterKeyboard()
        {
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0x7f));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF702));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF700));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF703));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF701));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF746));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF729));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF72C));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF728));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF72B));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF72D));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF739));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0x03));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0x09));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0x0d));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0x1b));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF704));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF705));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF706));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF707));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF708));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF709));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF70A));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF70B));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF70C));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF70D));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF70E));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF70F));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF710));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF711));
            this._sessionSendUnicodeKeys.Add(Convert.ToChar(0xF712));
        }

        /// <summary>
        /// Maps a point in the image view to session pixels. With a scroll view the point is used
        /// as is; without one, each axis is stretched only when the session is larger than the
        /// shown view. Example: a 1920-wide session in a 960-wide view maps x = 100 to 200. Returns
        /// (0, 0) when nothing is shown or the size cannot be read.
        /// </summary>
        private CGPoint ScaleCoordinateInView(int x, int y)
        {
            if (this._showingConnectingView == null)
            {
                return CGPoint.Empty;
            }
            int width;
            int height;
            try
            {
                width = this._session.Width;
                height = this._session.Height;
            }
            catch (RdpIpcException e)
            {
                LogIpcError(e);
                return CGPoint.Empty;
            }

            var scaledX = x;
            if (this._scrollView == null && 
                (nfloat)width > this._showingConnectingView.Frame.Width)
            {
                scaledX = (int)((double)x * (double)width / (double)(this._showingConnectingView.Frame.Width));
            }
            
            var scaledY = y;
            if (this._scrollView == null && 
                (nfloat)height > this._showingConnectingView.Frame.Height)
            {
                scaledY = (int)((double)y * (double)height / (double)(this._showingConnectingView.Frame.Height));
            }
            return new CGPoint(scaledX, scaledY);
        }

        private void ShowDisconnectMessage()
        {
            this.ShowDisconnectMessage(null, null);
        }

        /// <summary>
        /// Removes the session view, then calls the disconnect handler through a local copy of the
        /// delegate.
        /// </summary>
        private void ShowDisconnectMessage(string message, string info)
        {
            this.StopShowingConnecting();
            var del = this._didDisconnect;
            if (del != null)
            {
                del(message, info);
            }
        }

        /// <summary>
        /// Looks through HID devices for a keyboard model that GetKeyboardTypeFromDevice recognises
        /// and returns the first non-ANSI type found. A failing IOKit step, or no match, yields
        /// ANSI.
        /// </summary>
        private int GetKeyboardType()
        {
            int keyboardType = RDPConstants.APPLE_KEYBOARD_TYPE_ANSI;
            IntPtr manager = Daldevel.RemoteConnections.IOKit.IOHIDManagerCreate(CFAllocator.Default.Handle, Daldevel.RemoteConnections.IOKit.kIOHIDOptionsTypeNone);
            if (manager == IntPtr.Zero)
            {
                return keyboardType;
            }
            // A null matching dictionary makes the manager match every HID device.
            Daldevel.RemoteConnections.IOKit.IOHIDManagerSetDeviceMatching(manager, IntPtr.Zero);
            uint status = Daldevel.RemoteConnections.IOKit.IOHIDManagerOpen(manager, Daldevel.RemoteConnections.IOKit.kIOHIDOptionsTypeNone);
            if (Daldevel.RemoteConnections.IOKit.NoErr != status)
            {
                return keyboardType;
            }
            IntPtr devices = Daldevel.RemoteConnections.IOKit.IOHIDManagerCopyDevices(manager);
            if (devices == IntPtr.Zero)
            {
                return keyboardType;
            }
            // The device set is copied into an unmanaged array of count pointers, which is freed
            // after the loop.
            int count = Daldevel.RemoteConnections.CoreFoundation.CFSetGetCount(devices);
            IntPtr values = Marshal.AllocHGlobal(IntPtr.Size * count);
            Daldevel.RemoteConnections.CoreFoundation.CFSetGetValues(devices, values);
            Daldevel.RemoteConnections.CoreFoundation.CFRelease(devices);
            for (int i = 0; i < count; i++)
            {
                int vendorId = 0;
                int productId = 0;
                IntPtr device = Marshal.ReadIntPtr(values, IntPtr.Size * i);
                if (device == IntPtr.Zero)
                {
                    continue;
                }
                IntPtr property = Daldevel.RemoteConnections.IOKit.IOHIDDeviceGetProperty(device, new CFString(Daldevel.RemoteConnections.IOKit.kIOHIDVendorIDKey).Handle);
                if (property != IntPtr.Zero)
                {
                    Daldevel.RemoteConnections.CoreFoundation.CFNumberGetValue(property, Daldevel.RemoteConnections.CoreFoundation.kCFNumberSInt32Type, out vendorId);
                }
                property = Daldevel.RemoteConnections.IOKit.IOHIDDeviceGetProperty(device, new CFString(Daldevel.RemoteConnections.IOKit.kIOHIDProductIDKey).Handle);
                if (property != IntPtr.Zero)
                {
                    Daldevel.RemoteConnections.CoreFoundation.CFNumberGetValue(property, Daldevel.RemoteConnections.CoreFoundation.kCFNumberSInt32Type, out productId);
                }
                int deviceType = GetKeyboardTypeFromDevice(vendorId, productId);
                if (deviceType != RDPConstants.APPLE_KEYBOARD_TYPE_ANSI)
                {
                    keyboardType = deviceType;
                    break;
                }
            }
            Marshal.FreeHGlobal(values);
            if (manager != IntPtr.Zero)
            {
                Daldevel.RemoteConnections.CoreFoundation.CFRelease(manager);
            }
            return keyboardType;
        }

        /// <summary>
        /// Notifies OnWillConnect and starts the worker straight away. RunWorkerAsync throws if the
        /// worker is busy, which Reconnect and the retry path check for.
        /// </summary>
        private void RunConnectAfterDelay()
        {
            if (this._willConnect != null)
            {
                this._willConnect();
            }
            this._bw.RunWorkerAsync();
        }

        /// <summary>
        /// After AfterLoginDelay milliseconds on a timer thread, and only if still connected, sends
        /// two chords through SendInput (modifier 91 with key 19, then modifier 29 with key 30),
        /// types AfterLoginProgram as Unicode and taps code 28. Nothing is scheduled when no
        /// program is set.
        /// </summary>
        private void AutoTypeAfterLogin()
        {
            if (String.IsNullOrEmpty(this.AfterLoginProgram))
            {
                return;
            }
            System.Timers.Timer timer = new System.Timers.Timer(this.AfterLoginDelay);
            timer.Elapsed += delegate (object sender, ElapsedEventArgs e)
            {
                // Stopping first makes the timer fire only once.
                timer.Stop();
                if (!this.Connected)
                {
                    return;
                }
                this.SendInput(91u, 19u);
                Kernel.UIService.Sleep(250);
                this.SendInput(29u, 30u);
                this.SendUnicodeString(this.AfterLoginProgram);
                Kernel.UIService.Sleep(100);
                this.SendKey(28u, 0);
            };
            timer.Start();
        }

        /// <summary>
        /// Swaps the ISO Section and ANSI Grave key codes. In Hungarian mode the swap depends on
        /// the typed character: '0' or '§' on the Section key becomes Grave, and 'Í' or 'í' on the
        /// Grave key becomes Section. Otherwise an ISO keyboard swaps the two codes both ways, and
        /// other keyboard types pass through.
        /// </summary>
        private uint ConvertQwertyCharacter(uint virtualKeycode, char item, int keyboardType, bool hungarianCharacter)
        {
            if (hungarianCharacter)
            {
                switch (item)
                {
                    case '0':
                    case '§':
                        if (virtualKeycode == RDPConstants.APPLE_VK_ISO_Section)
                        {
                            virtualKeycode = RDPConstants.APPLE_VK_ANSI_Grave;
                        }
                        break;
                    case 'Í':
                    case 'í':
                        if (virtualKeycode == RDPConstants.APPLE_VK_ANSI_Grave)
                        {
                            virtualKeycode = RDPConstants.APPLE_VK_ISO_Section;
                        }
                        break;
                }
            }
            else 
            {
                if (keyboardType == RDPConstants.APPLE_KEYBOARD_TYPE_ISO)
                {
                    if (virtualKeycode == RDPConstants.APPLE_VK_ANSI_Grave)
                    {
                        virtualKeycode = RDPConstants.APPLE_VK_ISO_Section;
                    }
                    else if (virtualKeycode == RDPConstants.APPLE_VK_ISO_Section)
                    {
                        virtualKeycode = RDPConstants.APPLE_VK_ANSI_Grave;
                    }
                }
            }

            return virtualKeycode;
        }

        /// <summary>
        /// Returns the first enabled mapping whose local key code matches and whose local masks
        /// equal the whole remote modifier state, so extra held modifiers prevent a match. Returns
        /// null when none match or none are configured.
        /// </summary>
        private MappedShortcut MapShortcut(uint keyCode, NSEventModifierMask eventFlags)
        {
            if (OptionManager.Options.RDPMappedShortcutsArray != null)
            {
                return OptionManager.Options.RDPMappedShortcutsArray.FirstOrDefault(m =>
                {
                    if (!m.Enabled)
                        return false;

                    return m.LocalKeyCode == keyCode && (int)eventFlags == (int)m.LocalMasks;
                });
            }

            return null;
        }
        
        /// <summary>
        /// An Azure role takes precedence, giving "Role=&lt;role&gt;;Instance=&lt;id&gt;";
        /// otherwise the raw load-balance string is used, or an empty string.
        /// </summary>
        private string GetLoadBalanceInfo(Connection connection)
        {
            string cookie = string.Empty;
            if (!string.IsNullOrEmpty(connection.RDP.AzureRoleName))
            {
                cookie = string.Format("Role={0};Instance={1}", connection.RDP.AzureRoleName, connection.RDP.AzureInstanceID);
            }
            else if (!string.IsNullOrEmpty(connection.RDP.LoadBalanceInfo))
            {
                cookie = connection.RDP.LoadBalanceInfo;
            }
            return cookie;
        }

        #region Error Handling

        /// <summary>
        /// Logs the error and reports it through the disconnect handler, with an empty title when
        /// none is given.
        /// </summary>
        private void ShowUnhandledIpcError(RdpIpcException ex, string title = null)
        {
            bool logged = LogManager.LogError(ex);
            this.ShowDisconnectMessage((title == null) ? string.Empty : title, ex.Message);
        }

        /// <summary>
        /// Shared by the input and callback paths: every IPC failure is logged, and while
        /// _connected is set it is also reported as unexpected termination.
        /// </summary>
        private void LogIpcError(RdpIpcException ex)
        {
            LogManager.LogError(ex);
            if (this._connected)
            {
                var termination = this._settings.OnUnexpectedTermination;
                if (termination != null)
                {
                    termination();
                }
            }
        }
        
        #endregion

        /// <summary>
        /// Sends the remote side of a mapped shortcut. It releases codes 91, 42, 29 and 56 so
        /// locally held modifiers do not mix in, presses the modifiers named in RemoteMasks, taps
        /// the remote key (extended when listed in _extendedKeyCodes), then releases those
        /// modifiers again.
        /// </summary>
        private void SendMappedShortcut(MappedShortcut shortcut)
        {
            uint scanCode = NativeRDP.GetScanCodeFromVK(NativeRDP.GetVKFromKeyCode((uint)(shortcut.RemoteKeyCode + 8), RDPConstants.KEYCODE_TYPE_APPLE), 4u);
            try
            {
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 91u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 42u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 29u);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 56u);
                bool command = (shortcut.RemoteMasks & (uint)NSEventModifierMask.CommandKeyMask) != 0u;
                bool shift = (shortcut.RemoteMasks & (uint)NSEventModifierMask.ShiftKeyMask) != 0u;
                bool control = (shortcut.RemoteMasks & (uint)NSEventModifierMask.ControlKeyMask) != 0u;
                bool alternate = (shortcut.RemoteMasks & (uint)NSEventModifierMask.AlternateKeyMask) != 0u;
                if (command)
                {
                    this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN | RDPConstants.KBD_FLAGS_EXTENDED, 91u);
                }
                if (shift)
                {
                    this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN, 42u);
                }
                if (control)
                {
                    this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN, 29u);
                }
                if (alternate)
                {
                    this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN, 56u);
                }
                int downFlags = RDPConstants.KBD_FLAGS_DOWN;
                int releaseFlags = RDPConstants.KBD_FLAGS_RELEASE;
                if (_extendedKeyCodes.Contains(shortcut.RemoteKeyCode))
                {
                    downFlags |= RDPConstants.KBD_FLAGS_EXTENDED;
                    releaseFlags |= RDPConstants.KBD_FLAGS_EXTENDED;
                }
                this._session.SendKeyboardInput(downFlags, scanCode);
                this._session.SendKeyboardInput(releaseFlags, scanCode);
                if (command)
                {
                    this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE | RDPConstants.KBD_FLAGS_EXTENDED, 91u);
                }
                if (shift)
                {
                    this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 42u);
                }
                if (control)
                {
                    this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 29u);
                }
                if (alternate)
                {
                    this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 56u);
                }
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }

        /// <summary>
        /// Only vendor 1452 with product ids 512 to 618 inclusive is looked up, at index productId
        /// - 512, so APPLE_KEYBOARDS needs 107 entries. Example: product 530 reads entry 18.
        /// </summary>
        private int GetKeyboardTypeFromDevice(int vendorId, int productId)
        {
            int keyboardType = RDPConstants.APPLE_KEYBOARD_TYPE_ANSI;
            if (vendorId != 1452)
            {
                return keyboardType;
            }
            if (productId < 512 || productId > 618)
            {
                return keyboardType;
            }
            keyboardType = RDPConstants.APPLE_KEYBOARDS[productId - 512];
            return keyboardType;
        }

        /// <summary>
        /// Creates the session for the integration mode, wires all session callbacks and copies
        /// _settings into it. Returns false with no exception when a close is pending or the
        /// process did not launch, and false with the exception when an IPC call fails during
        /// configuration.
        /// </summary>
        private bool ConnectToSession(out RdpIpcException connectException)
        {
            connectException = null;
            // ApplicationDependent mode uses the sandboxed session with the configured application
            // path; every other mode uses RDPSession.
            this._session = (this.application_integration_mode != ApplicationIntegrationMode.ApplicationDependent ? (IRDPSession)new RDPSession() : new SandboxedRDPSession(Kernel.OptionService.RDPApplicationPathOverride));

            // Checked after creation, so a close requested while the worker was starting still
            // closes the new session.
            if (this._closeAttempt)
            {
                CloseSession();
                return false;
            }

            if (!this._session.Launched)
            {
                Kernel.LogService.LogSilentError("Cannot launch the rdm.rdp process. Please check permission");
                return false;
            }

            if (this._didResignActiveObserver != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(this._didResignActiveObserver);
                this._didResignActiveObserver = null;
            }
            // Losing application focus releases remote modifiers, because the key-up events would
            // go to another application.
            this._didResignActiveObserver = NSNotificationCenter.DefaultCenter.AddObserver(NSApplication.DidResignActiveNotification, delegate (NSNotification notification)
            {
                this.ResetModifierKeyState();
            });
            this._session.OnUnexpectedTermination = this._settings.OnUnexpectedTermination;
            this._session.OnError = this._settings.OnError;
            this._session.OnConnectionLost = delegate
            {
                this._connectionLost = true;
            };
            this._session.OnJumpMessageReceived = delegate (string type, string args)
            {
                ThreadManager.Invoke(delegate ()
                {
                    JumpManager.OnJumpMessageReceived(this, type, args);
                }, false);
            };
            // After a lost connection the caller's termination handler runs and the session stays
            // open; otherwise the session is closed here.
            this._session.OnDisconnectionCompleted = delegate ()
            {
                this._connected = false;
                if (this._connectionLost)
                {
                    this._connectionLost = false;
                    var termination = this._settings.OnUnexpectedTermination;
                    if (termination != null)
                    {
                        termination();
                    }
                }
                else
                {
                    this.CloseSession();
                }
            };
            // Called by the session for each changed area. The renderer gets the rect directly,
            // and the redraw of the NSView is requested on the UI thread.
            this._session.OnRegionUpdated = delegate (int x, int y, int width, int height)
            {
                try
                {
                    if (!this._session.Connected)
                    {
                        return;
                    }
                }
                catch (RdpIpcException ex)
                {
                    this.LogIpcError(ex);
                    return;
                }
                IRendererView imageView = this._imageView;
                if (imageView != null)
                {
                    CGRect invalidRect = new CGRect((float)x, (float)y, (float)width, (float)height);
                    imageView.RegionUpdated(invalidRect);
                    var nsImageView = imageView as NSView;
                    if (nsImageView != null)
                    {
                        Kernel.UIService.Invoke(() =>
                        {
                            nsImageView.NeedsDisplay = true;
                        });
                    }
                }
            };
            // On a server resize, the renderer is re-initialised with the buffer and the new size,
            // and resized, on the UI thread.
            this._session.OnDesktopSizeChanged = delegate (int width, int height)
            {
                try
                {
                    if (!this._session.Connected)
                    {
                        return;
                    }
                }
                catch (RdpIpcException ex)
                {
                    this.LogIpcError(ex);
                    return;
                }
                ThreadManager.Invoke(() =>
                {
                    int sessionWidth;
                    int sessionHeight;
                    try
                    {
                        sessionWidth = this._session.Width;
                        sessionHeight = this._session.Height;
                    }
                    catch (RdpIpcException ex)
                    {
                        this.LogIpcError(ex);
                        return;
                    }
                    IRendererView imageView = this._imageView;
                    if (imageView != null)
                    {
                        imageView.Initialize(this._session.MemoryBuffer, sessionWidth, sessionHeight);
                        imageView.SetFrameSize(new CGSize(sessionWidth, sessionHeight));
                    }
                }, false);
            };
            // Empty server text is ignored. _receivingClipboard is set before writing, so
            // OnPasteboardChanged drops the change this write causes.
            this._session.OnServerClipboard = delegate (string text)
            {
                if (String.IsNullOrEmpty(text))
                {
                    return;
                }
                ThreadManager.Invoke(delegate ()
                {
                    this._receivingClipboard = true;
                    NSPasteboard pasteboard = NSPasteboard.GeneralPasteboard;
                    pasteboard.ClearContents();
                    bool result = pasteboard.SetStringForType(text, (string)NSPasteboard.NSStringType);
                }, false);
            };
            this._session.OnVerifyX509Certificate = this.VerifyX509ServerCertificate;
            this._session.OnAuthentication = this.ShowAuthentification;
            this._session.OnGatewayAuthentication = this.ShowGWAuthentification;
            try
            {
                this._session.Host = this._settings.Host;
                this._session.Host = this._settings.Host;
                this._session.Port = this._settings.Port;
                this._session.Username = this._settings.Username;
                this._session.Domain = this._settings.Domain;
                this._session.Password = this._settings.Password;
                this._session.IsJumpHost = this._settings.IsJumpHost;
                this._session.DesktopScaleFactor = this._settings.DesktopScaleFactor;
                this._session.DeviceScaleFactor = this._settings.DeviceScaleFactor;
                this._session.Width = this._settings.Width;
                this._session.Height = this._settings.Height;
                this._session.SmartSizing = this._settings.SmartSizing;
                this._session.ColorDepth = this._settings.ColorDepth;
                this._session.RestrictedAdminMode = this._settings.RestrictedAdminMode;
                this._session.ConsoleMode = this._settings.ConsoleMode;
                this._session.LoadBalanceInfo = this._settings.LoadBalanceInfo;
                this._session.CodecLevel = this._settings.CodecLevel;
                this._session.RedirectClipboard = this._settings.RedirectClipboard;
                this._session.RedirectAllDrives = this._settings.RedirectAllDrives;
                this._session.RedirectHomeDrive = this._settings.RedirectHomeDrive;
                this._session.RedirectPrinters = this._settings.RedirectPrinters;
                this._session.RedirectSmartcards = this._settings.RedirectSmartcards;
                this._session.AlternateShell = this._settings.AlternateShell;
                this._session.ShellWorkingDirectory = this._settings.ShellWorkingDirectory;
                // Each drive is named after its last path component, so "/Volumes/Data" becomes
                // "Data"; a blank entry or "~/" is named "Home".
                if (this._settings.RedirectedDrivesMac != null)
                {
                    foreach (string redirectedDrive in this._settings.RedirectedDrivesMac)
                    {
                        string name;
                        if (!String.IsNullOrWhiteSpace(redirectedDrive) && redirectedDrive != "~/")
                        {
                            name = redirectedDrive.Split('/').Last();
                        }
                        else
                        {
                            name = "Home";
                        }
                        this._session.AddRedirectedDrive(name, redirectedDrive);
                    }
                }
                this._session.RedirectAudio = this._settings.RedirectAudio;
                this._session.RedirectCapture = this._settings.RedirectCapture;
                // The pre-connection blob and the gateway values are passed to the session only
                // when they are set.
                if (!string.IsNullOrEmpty(this._settings.PreConnectionBlob))
                {
                    this._session.PreConnectionBlob = this._settings.PreConnectionBlob;
                }
                if (!String.IsNullOrEmpty(this._settings.GatewayHostname))
                {
                    this._session.GatewayHostname = this._settings.GatewayHostname;
                    this._session.GatewayPort = this._settings.GatewayPort;
                    this._session.GatewayUsername = this._settings.GatewayUsername;
                    this._session.GatewayPassword = this._settings.GatewayPassword;
                    this._session.GatewayDomain = this._settings.GatewayDomain;
                    this._session.GatewayBypassLocal = this._settings.GatewayBypassLocal;
                }
                this._session.UseNLA = this._settings.UseNLA;
                this._session.UseTLS = this._settings.UseTLS;
                this._session.KeyboardLayout = this._settings.KeyboardLayout;
                this._session.LogFilePath = this._settings.LogFilePath;
                this._session.LogFileName = this._settings.LogFileName;
                this._session.DisableWallpaper = this._settings.DisableWallpaper;
                this._session.AllowFontSmoothing = this._settings.FontSmoothing;
                this._session.AllowDesktopComposition = this._settings.DesktopComposition;
                this._session.BitmapCacheEnabled = !this._settings.DisableBitmapCache;
                this._session.DisableFullWindowDrag = this._settings.DisableFullWindowDrag;
                this._session.DisableMenuAnims = this._settings.DisableMenuAnims;
                this._session.DisableThemes = this._settings.DisableThemes;
                // Builds an NSCursor from RGBA data: 8 bits per sample, 4 samples with alpha, and
                // 4 * width bytes per row, so a 32-pixel-wide cursor has 128-byte rows. The raw
                // pointer is kept so OnFreeCursor can hand it back; Dictionary.Add throws if the
                // id is already cached.
                this._session.OnNewCursor = delegate (uint id, IntPtr data, int width, int height, int hotX, int hotY, int bitsPerPixel, int rawBitsPixelLength)
                {
                    Kernel.UIService.Invoke(() =>
                    {
                        var dataHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
                        NSBitmapImageRep cursorImage = new NSBitmapImageRep(dataHandle.AddrOfPinnedObject(),
                            width, height, 8, 4,
                            true, false, (string)NSColorSpace.DeviceRGB,
                            0,
                            4 * width, 0);
                        dataHandle.Free();

                        NSImage image = new NSImage(cursorImage.Size);
                        image.AddRepresentation(cursorImage);

                        RDPCursor cursor = new RDPCursor();
                        cursor.id = id;
                        cursor.data = data;
                        cursor.cursor = new NSCursor(image, new CGPoint(hotX, hotY));
                        this._cursors.Add(id, cursor);
                    });
                };
                // Removes the cursor and returns its data pointer to the session; an unknown id
                // returns IntPtr.Zero.
                this._session.OnFreeCursor = delegate (uint id)
                {
                    if (!this._cursors.ContainsKey(id))
                    {
                        return IntPtr.Zero;
                    }
                    
                    RDPCursor cursor = this._cursors[id];
                    this._cursors.Remove(id);
                    return cursor.data;
                };
                // A known id becomes the current cursor and forces a cursor-rect refresh; an
                // unknown id clears the cursor without a refresh.
                this._session.OnSetCursor = delegate (uint id)
                {
                    if (this._cursors.ContainsKey(id))
                    {
                        var cursor = this._cursors[id];
                        _ns_cursor = cursor.cursor;
                        Kernel.UIService.Invoke(() =>
                        {
                            if (this.Window != null)
                            {
                                this.Window.InvalidateCursorRectsForView(this);
                            }
                        });
                    }
                    else
                    {
                        _ns_cursor = null;
                    }
                };
                this._session.OnDefaultCursor = delegate ()
                {
                    this._ns_cursor = null;
                    Kernel.UIService.Invoke(() =>
                    {
                        if (this.Window != null)
                        {
                            this.Window.InvalidateCursorRectsForView(this);
                        }
                    });
                };

                return true;
            }
            catch (RdpIpcException ex)
            {
                connectException = ex;
                return false;
            }
        }

        /// <summary>
        /// Answers the session's credential request with a sheet run on the UI thread. The result
        /// is read right after ThreadManager.Invoke, so this relies on that call running the sheet
        /// to completion. The password field starts empty. On OK the values go back through the ref
        /// parameters and into _settings for later reconnects; a cancel, or an IPC failure reading
        /// the host, returns false and leaves them unchanged.
        /// </summary>
        private bool ShowAuthentification(ref string username, ref string password, ref string domain)
        {
            bool result = false;
            string promptUsername = username;
            string promptDomain = domain;
            string promptPassword = String.Empty;

            ThreadManager.Invoke(() =>
            {
                string hostName;
                try
                {
                    hostName = _session.Host;
                }
                catch (RdpIpcException e)
                {
                    LogIpcError(e);
                    return;
                }
                var vc = new RDPCredentialPromptViewController(hostName);
                vc.Username = promptUsername;
                vc.Domain = promptDomain;
                vc.ServerExplanation = String.Format(Daldevel.RemoteDesktopManager.Properties.MsgResources.PleaseEnterYourCredentialsForX, hostName);
                vc.Title = null;

                if (DialogHelper.RunSheetForController(vc, Window) == DialogResult.OK)
                {
                    promptUsername = vc.Username ?? string.Empty;
                    promptPassword = vc.Password ?? string.Empty;
                    promptDomain = vc.Domain ?? string.Empty;
                    result = true;
                }
            }, false);

            if (result)
            {
                username = promptUsername;
                domain = promptDomain;
                password = promptPassword;
                this._settings.Username = username;
                this._settings.Domain = domain;
                this._settings.Password = password;
            }

            return result;
        }

        /// <summary>
        /// Sends local pasteboard text to the server with its UTF-8 byte length; for example, "é"
        /// is one char but 2 bytes. Null becomes an empty string, and nothing is sent after
        /// dispose.
        /// </summary>
        private void OnPasteboardChanged(string text)
        {
            if (this._disposed)
            {
                return;
            }
            if (this._receivingClipboard)
            {
                this._receivingClipboard = false;
                return;
            }
            text = StringUtils.NullToEmpty(text);
            try
            {
                int length = Encoding.UTF8.GetByteCount(text);
                this._session.SendClipboard(text, length);
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }

        /// <summary>
        /// Same prompt as ShowAuthentification, but accepted values go to the gateway fields of
        /// _settings.
        /// </summary>
        private bool ShowGWAuthentification(ref string username, ref string password, ref string domain)
        {
            bool result = false;
            string promptUsername = username;
            string promptDomain = domain;
            string promptPassword = String.Empty;

            ThreadManager.Invoke(() =>
            {
                string hostName;
                try
                {
                    hostName = _session.Host;
                }
                catch (RdpIpcException e)
                {
                    LogIpcError(e);
                    return;
                }
                var vc = new RDPCredentialPromptViewController(hostName);
                vc.Username = promptUsername;
                vc.Domain = promptDomain;
                vc.ServerExplanation = String.Format(Daldevel.RemoteDesktopManager.Properties.MsgResources.PleaseEnterYourCredentialsForX, hostName);
                vc.Title = null;

                if (DialogHelper.RunSheetForController(vc, Window) == DialogResult.OK)
                {
                    promptUsername = vc.Username ?? string.Empty;
                    promptPassword = vc.Password ?? string.Empty;
                    promptDomain = vc.Domain ?? string.Empty;
                    result = true;
                }
            }, false);

            if (result)
            {
                username = promptUsername;
                domain = promptDomain;
                password = promptPassword;
                this._settings.GatewayUsername = username;
                this._settings.GatewayDomain = domain;
                this._settings.GatewayPassword = password;
            }

            return result;
        }

        /// <summary>
        /// Clears Command tracking and, while connected, releases codes 42, 54, 56 and 29, the
        /// codes FlagsChanged presses for modifiers. _modifierState and _previousModifierFlags are
        /// left as they are.
        /// </summary>
        private void ResetModifierKeyState()
        {
            this._commandIsPressed = false;
            this._commandKeyMappingEnabled = false;
            if (this.Connected)
            {
                try
                {
                    this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 42u);
                    this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 54u);
                    this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 56u);
                    this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, 29u);
                }
                catch (RdpIpcException ex)
                {
                    this.LogIpcError(ex);
                }
            }
        }

        /// <summary>
        /// Returns 1 to accept and 0 to reject. With no session it rejects, and
        /// AuthentificationLevel.None accepts without checking. Otherwise the certificate is
        /// evaluated against an SSL policy for the session host, and a Proceed or Unspecified
        /// result accepts.
        /// </summary>
        private int VerifyX509ServerCertificate(string certPEM, string host, int port, uint flags)
        {
            if (_session == null)
                return 0;

            if (_authLevel == AuthentificationLevel.None)
                return 1;

            var data = NSData.FromString(certPEM);
            var bytes = data.ToArray();
            var cert = new X509Certificate(bytes);

            string hostName;
            try
            {
                hostName = this._session.Host;
            }
            catch (RdpIpcException e)
            {
                LogIpcError(e);
                return 0;
            }

            var policy = SecPolicy.CreateSslPolicy(true, hostName);
            var trust = new SecTrust(cert, policy);
            var trustResult = trust.Evaluate();
            bool trustSuccess = trustResult == SecTrustResult.Proceed || trustResult == SecTrustResult.Unspecified;

            if (trustSuccess)
                return 1;

            // At this level an unverifiable certificate is accepted if the user accepted this host
            // before; otherwise the trust panel's result is returned, and a result of 1 remembers
            // the host. Every other level rejects.
            if (_authLevel == AuthentificationLevel.AllowIfCannotVerifyCredentials)
            {
                ExitFullScreen();
                if (_acceptedCertificateHosts.Contains(hostName))
                    return 1;

                int result = 0;
                ThreadManager.Invoke(() =>
                {
                    var sharedPanel = CertificateTrustPanel.SharedCertificateTrustPanel;
                    sharedPanel.AlternateButtonTitle = Daldevel.RemoteDesktopManager.Properties.UIResources.butCancel;
                    result = sharedPanel.RunModal(trust.Handle, string.Format(Daldevel.RemoteDesktopManager.Properties.UIResources.lblTheCertificateForXCouldntBeVerifiedDoYouWantToContinue, hostName));
                    if (result == 1)
                        _acceptedCertificateHosts.Add(hostName);
                }, false);

                return result;
            }

            return 0;
        }

        /// <summary>
        /// Puts the renderer view on screen. Without smart sizing it sits at the settings size
        /// inside a scroll view whose clip view centers it; with smart sizing it is added directly
        /// and sized by SmartResize. It then refreshes tracking, initialises the renderer on the UI
        /// thread, schedules after-login typing, starts clipboard syncing and sends NumLock once.
        /// Nothing happens if the renderer is not an NSView.
        /// </summary>
        private void OnSessionConnected()
        {
            NSView embedded_image_view = this._imageView as NSView;
            if (embedded_image_view == null)
            {
                return;
            }
            
            try
            {
                if (!this._session.SmartSizing)
                {
                    embedded_image_view.Frame = new CGRect(0.0, 0.0, (double)this._settings.Width, (double)this._settings.Height);
                    this._scrollView = new DaldevelScrollView()
                    {
                        AutohidesScrollers = true,
                        HasHorizontalScroller = true,
                        HasVerticalScroller = true,
                        ScrollerStyle = NSScrollerStyle.Legacy,
                        DisableScrollWheel = true
                    };
                    
                    this._scrollView.ContentView = new CenteringClipView(this._scrollView.Frame)
                    {
                        BackgroundColor = this.BackgroundColour
                    };
                    this._scrollView.Frame = new CGRect(0.0, 0.0, this.Frame.Width, this.Frame.Height);
                    this._scrollView.AutoresizingMask = (NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable);
                    this._scrollView.BorderType = NSBorderType.NoBorder;
                    this._showingConnectingView = this._scrollView;
                    this.AddSubview(this._showingConnectingView);
                    this._scrollView.ContentView.DocumentView = embedded_image_view;
                }
                else
                {
                    embedded_image_view.AutoresizingMask = (NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MinYMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MaxYMargin);
                    this._showingConnectingView = embedded_image_view;
                    this.AddSubview(this._showingConnectingView);
                    SmartResize();
                }
                this.UpdateTrackingArea();
                int width = this._session.Width;
                int height = this._session.Height;
                
                ThreadManager.Invoke(delegate ()
                {
                    IRendererView imageView = this._imageView;
                    if (imageView != null)
                    {
                        imageView.Initialize(this._session.MemoryBuffer, width, height);
                    }
                }, false);
                this.AutoTypeAfterLogin();
                PasteboardHelper.RegisterCallback(new PasteboardHelper.PasteboardDelegate(this.OnPasteboardChanged));

                if (this._sendNumLockAfterConnect)
                {
                    this.SendNumLock();
                    // Cleared because reconnects reuse Setup's state without rerunning it, so
                    // NumLock is not sent again.
                    this._sendNumLockAfterConnect = false;
                }
            }
            catch (RdpIpcException ex)
            {
                this.ShowUnhandledIpcError(ex, Daldevel.RemoteDesktopManager.Properties.MsgResources.ConnectionFailed);
            }
        }

        /// <summary>
        /// Removes the view on the UI thread; the field keeps its reference.
        /// </summary>
        private void StopShowingConnecting()
        {
            if (this._showingConnectingView != null)
            {
                Kernel.UIService.Invoke(() =>
                {
                    this._showingConnectingView.RemoveFromSuperview();
                });
            }
        }

        /// <summary>
        /// Presses the modifier with the extended flag around a tap of the key.
        /// </summary>
        private void SendInput(uint modifierScanCode, uint scanCode)
        {
            try
            {
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN | RDPConstants.KBD_FLAGS_EXTENDED, modifierScanCode);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_DOWN, scanCode);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE, scanCode);
                this._session.SendKeyboardInput(RDPConstants.KBD_FLAGS_RELEASE | RDPConstants.KBD_FLAGS_EXTENDED, modifierScanCode);
            }
            catch (RdpIpcException ex)
            {
                this.LogIpcError(ex);
            }
        }
        
        /// <summary>
        /// Converts a window point to remote coordinates. The shown view's rect in window space
        /// gives the offset, scroll offsets are added, and y is flipped against the image height
        /// because AppKit window y grows upward. Example: image height 800, view at the window
        /// origin, no scroll, window y = 100 gives y = 700. Points outside the image bounds are
        /// dropped; ScaleCoordinateInView maps the rest to session pixels.
        /// </summary>
        private void xfl_mouse_event(int flags, int x, int y)
        {
            if (!this.Connected || this.IsReadOnly)
            {
                return;
            }

            if (this._showingConnectingView == null)
            {
                return;
            }
            NSView view = this._showingConnectingView;
            // With a scroll view, the clip view gives the visible region.
            if (view == this._scrollView)
            {
                view = this._scrollView.ContentView;
            }

            var visible = view.ConvertRectToView(view.Bounds, null);
            NSView nsView = this._imageView as NSView;
            if (nsView != null)
            {
                int newx = (int)((nfloat)x - visible.X + this.ScrollX);
                int newy = (int)((nfloat)(nsView.Frame.Height - ((nfloat)y - visible.Y + this.ScrollY)));
                CGPoint scaleCoordinateInView = this.ScaleCoordinateInView(newx, newy);
                if (!nsView.Bounds.Contains(newx, newy))
                {
                    return;
                }
                try
                {
                    this._session.SendMouseInput(flags, Convert.ToInt32(scaleCoordinateInView.X), Convert.ToInt32(scaleCoordinateInView.Y));
                }
                catch (RdpIpcException ex)
                {
                    this.LogIpcError(ex);
                }
            }
        }

        /// <summary>
        /// Assigns macMask to the remote modifier that compMask names; any other value leaves all
        /// masks unchanged.
        /// </summary>
        private void SetCommandKeyMask(NSEventModifierMask macMask, RDPKeyMask compMask)
        {
            switch (compMask)
            {
                case RDPKeyMask.ShiftKeyMask:
                    this._shiftKeyMask = macMask;
                    break;
                case RDPKeyMask.ControlKeyMask:
                    this._controlKeyMask = macMask;
                    break;
                case RDPKeyMask.CommandKeyMask:
                    this._commandKeyMask = macMask;
                    break;
                case RDPKeyMask.AlternateKeyMask:
                    this._alternateKeyMask = macMask;
                    break;
            }
        }

        /// <summary>
        /// Acts only when FullScreen is set. It clears the flag, looks up the undocked window
        /// controller on the UI thread, then polls that controller's FullScreen property every 20
        /// ms while it is false, blocking the calling thread. VerifyX509ServerCertificate calls it
        /// before showing the trust panel.
        /// </summary>
        private void ExitFullScreen()
        {
            if (this.FullScreen)
            {
                UndockedContainerWindowController undockController = null;
                this.FullScreen = false;
                ThreadManager.Invoke(delegate ()
                {
                    if (this.Window != null)
                    {
                        undockController = this.Window.WindowController as UndockedContainerWindowController;
                    }
                }, false);
                if (undockController != null)
                {
                    while (!undockController.FullScreen)
                    {
                        Thread.Sleep(20);
                    }
                }
            }
        }
    }
}
