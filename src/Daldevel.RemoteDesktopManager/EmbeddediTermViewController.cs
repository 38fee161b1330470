/*
 * Embeds a native terminal session in a view controller, turning a stored connection's terminal
 * settings into an options dictionary and a command-line argument array and then driving the
 * session through connect, reconnect, resize and close. Setup must run before Connect, because it
 * creates the native container, subscribes to its status events and builds the options that
 * Connect hands over. Status changes decide when the session view is attached (Connecting) or
 * detached (Disconnected) and clear the container's processing flag. Keystrokes, context-menu
 * items and resize notifications all become named messages sent to the native side. Input typed in
 * a broadcasting session comes back through a small Objective-C handler and goes to
 * TerminalBroadcastManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Client.Controls;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.iTerm;
using Foundation;
using Daldevel.Utils;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	public class EmbeddediTermViewController : BaseEmbeddedViewController, IBroadcastableTerminal
	{
		/// <summary>
		/// Option keys for the dictionary that Setup fills and Connect passes to the native
		/// terminal; each string must match the key the native side reads, or that setting is
		/// silently not applied.
		/// </summary>
		private static class Dictionnary
		{
			public static readonly string KEY_BLINK_CURSOR = "iTermOptionBlinkCursorKey";
			public static readonly string KEY_FONT = "iTermOptionFontKey";
			public static readonly string KEY_NON_ASCII_FONT = "iTermOptionNonAsciiFontKey";
			public static readonly string KEY_COLOR_BLACK = "iTermOptionColorBlackKey";
			public static readonly string KEY_COLOR_RED = "iTermOptionColorRedKey";
			public static readonly string KEY_COLOR_GREEN = "iTermOptionColorGreenKey";
			public static readonly string KEY_COLOR_YELLOW = "iTermOptionColorYellowKey";
			public static readonly string KEY_COLOR_BLUE = "iTermOptionColorBlueKey";
			public static readonly string KEY_COLOR_MAGENTA = "iTermOptionColorMagentaKey";
			public static readonly string KEY_COLOR_CYAN = "iTermOptionColorCyanKey";
			public static readonly string KEY_COLOR_WHITE = "iTermOptionColorWhiteKey";
			public static readonly string KEY_COLOR_BRIGHT_BLACK = "iTermOptionColorBrightBlackKey";

			public static readonly string KEY_COLOR_BRIGHT_RED = "iTermOptionColorBrightRedKey";

			public static readonly string KEY_COLOR_BRIGHT_GREEN = "iTermOptionColorBrightGreenKey";

			public static readonly string KEY_COLOR_BRIGHT_YELLOW = "iTermOptionColorBrightYellowKey";

			public static readonly string KEY_COLOR_BRIGHT_BLUE = "iTermOptionColorBrightBlueKey";

			public static readonly string KEY_COLOR_BRIGHT_MAGENTA = "iTermOptionColorBrightMagentaKey";

			public static readonly string KEY_COLOR_BRIGHT_CYAN = "iTermOptionColorBrightCyanKey";

			public static readonly string KEY_COLOR_BRIGHT_WHITE = "iTermOptionColorBrightWhiteKey";
			public static readonly string KEY_ANTI_ALIASED = "iTermOptionAntiAliasedKey";
			public static readonly string KEY_NON_ASCII_FONT_ANTI_ALIASED = "iTermOptionNonAsciiFontAntiAliasedKey";
			public static readonly string KEY_CLOSE_ON_DISCONNECT = "iTermOptionCloseOnDisconnectKey";
			public static readonly string KEY_SILENCE_BELL = "iTermOptionSilenceBellKey";
			public static readonly string KEY_ENABLE_XTERM_MOUSE_REPORTING = "iTermOptionEnableXTermMouseReportingKey";
			public static readonly string KEY_AUTO_SET_LOCALE_VARIABLES = "iTermOptionAutoSetLocaleVariablesKey";
			public static readonly string KEY_ENCODING = "iTermOptionEncodingKey";
			public static readonly string KEY_SCROLLBACK_LINES = "iTermOptionScrollbackLinesKey";
			public static readonly string KEY_UNLIMITED_SCROLLBACK = "iTermOptionUnlimitedScrollbackKey";
			public static readonly string KEY_TERMINAL_NAME = "iTermOptionTerminalNameKey";
			public static readonly string KEY_LOG_SESSIONS = "iTermOptionLogSessionsKey";
			public static readonly string KEY_LOG_DIRECTORY = "iTermOptionLogDirectoryKey";
			public static readonly string KEY_SEND_IDLE_CODE = "iTermOptionSendIdleCodeKey";
			public static readonly string KEY_IDLE_CODE = "iTermOptionIdleCodeKey";
			public static readonly string KEY_OPTION_LEFT = "iTermOptionOptionKeyLeftKey";
			public static readonly string KEY_OPTION_RIGHT = "iTermOptionOptionKeyRightKey";
			public static readonly string KEY_SMART_CURSOR_COLOR = "iTermOptionSmartCursorColorKey";
			public static readonly string KEY_CUSTOM_COLOR_FOREGROUND = "iTermOptionCustomColorForegroundKey";
			public static readonly string KEY_CUSTOM_COLOR_BACKGROUND = "iTermOptionCustomColorBackgroundKey";
			public static readonly string KEY_CUSTOM_COLOR_BOLD = "iTermOptionCustomColorBoldKey";
			public static readonly string KEY_CUSTOM_COLOR_SELECTION = "iTermOptionCustomColorSelectionKey";
			public static readonly string KEY_CUSTOM_COLOR_SELECTED_TEXT = "iTermOptionCustomColorSelectedTextKey";
			public static readonly string KEY_CUSTOM_COLOR_CURSOR = "iTermOptionCustomColorCursorKey";
			public static readonly string KEY_CUSTOM_COLOR_CURSOR_TEXT = "iTermOptionCustomColorCursorTextKey";
			public static readonly string KEY_MAXIMUM_TRANSACTION_LOG_TIMER = "iTermOptionMaximumTransactionLogTimerKey";
			public static readonly string KEY_LARGE_FONT_SIZE = "iTermOptionLargeFontSizeKey";
			public static readonly string KEY_LARGE_FONT = "iTermOptionLargeFontKey";
			public static readonly string KEY_CURSOR_TYPE = "iTermOptionCursorTypeKey";
			public static readonly string KEY_ARGS = "iTermOptionArgumentsKey";
			public static readonly string KEY_BASE_PATH = "iTermOptionLocationKey";
		}

		/// <summary>
		/// Objective-C target passed to the native terminal so it can call back with typed bytes
		/// while broadcasting; it holds the owning controller so the broadcast manager can tell
		/// which terminal sent the data.
		/// </summary>
		private class BroadcastableTerminalHandler : NSObject
		{
			private readonly EmbeddediTermViewController _terminal;

			public BroadcastableTerminalHandler(EmbeddediTermViewController terminal)
			{
				_terminal = terminal;
			}

			/// <summary>
			/// The selector name must stay exactly "broadcastData:" because the native side calls
			/// it by that name, not through this C# method.
			/// </summary>
			[Export("broadcastData:")]
			private void BroadcastData(NSData data)
			{
				TerminalBroadcastManager.Broadcast(data, _terminal);
			}
		}

		protected static readonly string TelnetPathExtern = "telnet";
		protected static readonly string PlinkPathExtern = "plink";
		/// <summary>
		/// Resolved once per process from the main bundle; Setup stores it under KEY_BASE_PATH.
		/// </summary>
		protected static readonly string PlinkPath = NSBundle.MainBundle.PathForResource(PlinkPathExtern, null);
		
		/// <summary>
		/// Created in Setup, not in the constructor, so it is null until Setup has run; a new one
		/// replaces it on every Reconnect.
		/// </summary>
		private NativeContainer _nativeTerminal;
		/// <summary>
		/// Starts empty and is replaced at the end of Setup; Connect sends whatever Setup last
		/// built.
		/// </summary>
		private NSDictionary _options = new NSDictionary();
		/// <summary>
		/// Kept so Reconnect can call Setup again with the same mode it was first given.
		/// </summary>
		private OpenConnectionMode _openConnectionMode;

		private readonly BroadcastableTerminalHandler _broadcastableTerminalHandler;
		
		private readonly IToolStripMenuItem _mnuSendMessageFromAddressBarControl;
		private readonly IToolStripMenuItem _mnuSendMessageFromAddressBarAxChange;
		private readonly IToolStripMenuItem _mnuSendMessageFromCommandLine;
		private readonly IToolStripMenuItem _mnuSendMessageFromDirectUrl;
		private readonly IToolStripMenuItem _mnuSendMessageFromFilter;
		private readonly IToolStripMenuItem _mnuSendMessageFromName;
		private readonly IToolStripMenuItem _mnuSendMessageFromPresentationMode;
		private readonly IToolStripMenuItem _mnuSendMessageFromRecordingShortcut;
		private readonly IToolStripMenuItem _mnuSendMessageFromSwapViewCaptions;
		private readonly IToolStripMenuItem _mnuBroadcastMenu;

		/// <summary>
		/// Started after a disconnect when auto-close is on, so the tab closes after a delay
		/// instead of at once.
		/// </summary>
		private readonly System.Timers.Timer _lateCloseTimer;
		/// <summary>
		/// Makes Terminate's cleanup run only once, since Dispose calls Terminate and Terminate may
		/// also be called directly.
		/// </summary>
		private bool _isTerminated = false;

		/// <summary>
		/// Wires view resize and key-equivalent events, creates the broadcast handler and close
		/// timer, and builds the context-menu items; no native terminal exists yet at this point.
		/// </summary>
		public EmbeddediTermViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult, null)
		{
			View.DidEndLiveResize += Viewstack_ReSized;
			View.DidPerformKeyEquivalent += NsWindow_KeyDown;
			_broadcastableTerminalHandler = new BroadcastableTerminalHandler(this);
			// Interval is in milliseconds, so the delayed close waits 5 seconds.
			_lateCloseTimer = new System.Timers.Timer(5000);
			_lateCloseTimer.Enabled = false;
			_lateCloseTimer.Elapsed += _lateCloseTimer_Elapsed;

			#region ContextualActions initialization 
			
			// Each item's Name is the exact message the shared click handler sends to the native
			// terminal, so renaming an item changes what the native side receives.
			var addressBarControlItem = new ToolStripMenuItem
			{
				LargeImage = Managers.ImageResources.RibbonKeyboardRedirectSmall,
				Name = "mnuSendMessageFromAddressBarControl",
				Text = "mnuSendMessageFromAddressBarControl",
				Command = new Command {Target = this, Handler = mnuSendMessageFromName_Click}
			};
			addressBarControlItem.KeyEquivalent = "c";
			addressBarControlItem.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
			_mnuSendMessageFromAddressBarControl = addressBarControlItem;

			var addressBarAxChangeItem = new ToolStripMenuItem
			{
				LargeImage = Managers.ImageResources.RibbonKeyboardRedirectSmall,
				Name = "mnuSendMessageFromAddressBarAxChange",
				Text = "mnuSendMessageFromAddressBarAxChange",
				Command = new Command {Target = this, Handler = mnuSendMessageFromName_Click}
			};
			addressBarAxChangeItem.KeyEquivalent = "c";
			addressBarAxChangeItem.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
			_mnuSendMessageFromAddressBarAxChange = addressBarAxChangeItem;

			var commandLineItem = new ToolStripMenuItem
			{
				LargeImage = Managers.ImageResources.RibbonKeyboardRedirectSmall,
				Name = "mnuSendMessageFromCommandLine",
				Text = "mnuSendMessageFromCommandLine",
				Command = new Command {Target = this, Handler = mnuSendMessageFromName_Click}
			};
			commandLineItem.KeyEquivalent = "C";
			commandLineItem.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask | NSEventModifierMask.ShiftKeyMask;
			_mnuSendMessageFromCommandLine = commandLineItem;

			var directUrlItem = new ToolStripMenuItem
			{
				LargeImage = Managers.ImageResources.RibbonKeyboardRedirectSmall,
				Name = "mnuSendMessageFromDirectUrl",
				Text = "mnuSendMessageFromDirectUrl",
				Command = new Command {Target = this, Handler = mnuSendMessageFromName_Click}
			};
			directUrlItem.KeyEquivalent = "U";
			directUrlItem.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask | NSEventModifierMask.ShiftKeyMask;
			_mnuSendMessageFromDirectUrl = directUrlItem;

			var filterItem = new ToolStripMenuItem
			{
				LargeImage = Managers.ImageResources.RibbonKeyboardRedirectSmall,
				Name = "mnuSendMessageFromFilter",
				Text = "mnuSendMessageFromFilter",
				Command = new Command {Target = this, Handler = mnuSendMessageFromName_Click}
			};
			filterItem.KeyEquivalent = "F";
			filterItem.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
			_mnuSendMessageFromFilter = filterItem;

			var nameItem = new ToolStripMenuItem
			{
				LargeImage = Managers.ImageResources.RibbonKeyboardRedirectSmall,
				Name = "mnuSendMessageFromName",
				Text = "mnuSendMessageFromName",
				Command = new Command {Target = this, Handler = mnuSendMessageFromName_Click}
			};
			nameItem.KeyEquivalent = "C";
			nameItem.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
			_mnuSendMessageFromName = nameItem;

			// This is the only item with no key equivalent, so it can be run from the menu but
			// NsWindow_KeyDown never matches it.
			_mnuSendMessageFromPresentationMode = new ToolStripMenuItem
			{
				LargeImage = Managers.ImageResources.RibbonKeyboardRedirectSmall,
				Name = "mnuSendMessageFromPresentationMode",
				Text = "mnuSendMessageFromPresentationMode",
				Command = new Command {Target = this, Handler = mnuSendMessageFromName_Click}
			};

			var recordingShortcutItem = new ToolStripMenuItem
			{
				LargeImage = Managers.ImageResources.RibbonKeyboardRedirectSmall,
				Name = "mnuSendMessageFromRecordingShortcut",
				Text = "mnuSendMessageFromRecordingShortcut",
				Command = new Command {Target = this, Handler = mnuSendMessageFromName_Click}
			};
			recordingShortcutItem.KeyEquivalent = "R";
			recordingShortcutItem.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask | NSEventModifierMask.ShiftKeyMask;
			_mnuSendMessageFromRecordingShortcut = recordingShortcutItem;

			var swapViewCaptionsItem = new ToolStripMenuItem
			{
				LargeImage = Managers.ImageResources.RibbonKeyboardRedirectSmall,
				Name = "mnuSendMessageFromSwapViewCaptions",
				Text = "mnuSendMessageFromSwapViewCaptions",
				Command = new Command {Target = this, Handler = mnuSendMessageFromName_Click}
			};
			swapViewCaptionsItem.KeyEquivalent = "S";
			swapViewCaptionsItem.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask | NSEventModifierMask.AlternateKeyMask;
			_mnuSendMessageFromSwapViewCaptions = swapViewCaptionsItem;

			var broadcastItem = new ToolStripMenuItem
			{
				LargeImage = Managers.ImageResources.RibbonKeyboardRedirectSmall,
				Name = "mnuBroadcastMenu",
				Text = "mnuBroadcastMenu",
				Command = new Command {Target = this, Handler = mnuSendMessageFromName_Click}
			};
			broadcastItem.KeyEquivalent = "t";
			broadcastItem.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask | NSEventModifierMask.ShiftKeyMask;
			_mnuBroadcastMenu = broadcastItem;
			
			#endregion 
		}

		/// <summary>
		/// Builds a fresh list on each read; its order decides which item wins in NsWindow_KeyDown
		/// when several share a shortcut.
		/// </summary>
		public override IEnumerable<IToolStripMenuItem> ContextualActions
		{
			get
			{
				List<IToolStripMenuItem> actions = new List<IToolStripMenuItem>();
				actions.Add(_mnuSendMessageFromAddressBarControl);
				actions.Add(_mnuSendMessageFromAddressBarAxChange);
				actions.Add(_mnuSendMessageFromCommandLine);
				actions.Add(_mnuSendMessageFromDirectUrl);
				actions.Add(_mnuBroadcastMenu);
				actions.Add(_mnuSendMessageFromFilter);
				actions.Add(_mnuSendMessageFromName);
				actions.Add(_mnuSendMessageFromRecordingShortcut);
				actions.Add(_mnuSendMessageFromPresentationMode);
				actions.Add(_mnuSendMessageFromSwapViewCaptions);
				
				// Hidden items are dropped here, so they neither appear in the menu nor respond to
				// their shortcuts.
				return actions.Where(m => m.Visible).ToArray();
			}
		}

		/// <summary>
		/// Hides the base View with the RDMBaseView type that LoadView creates.
		/// </summary>
		public new RDMBaseView View
		{
			get
			{
				try
				{
					return (RDMBaseView) base.View;
				}
				catch (ObjectDisposedException exception)
				{
					// A disposed view yields null instead of throwing, which is why Dispose checks
					// View for null before removing its observer.
					LogService.LogSilentError(exception);
					return null;
				}

			}
			set
			{
				base.View = value;
			}
		}


		protected System.Timers.Timer LateCloseTimer
		{
			get { return _lateCloseTimer; }
		}

		/// <summary>
		/// Sends the options built by Setup and returns true on success; on any exception the
		/// connection is closed, the error logged and false returned.
		/// </summary>
		public override bool Connect()
		{
			try
			{
				// Set before connecting and cleared in _nativeTerminal_SessionStatusChanged once
				// the native side reports a new status.
				EmbeddedContainer.IsProcessing = true;
				_nativeTerminal.Connect(NSDictionary.FromDictionary(_options));
			}
			catch (Exception ex)
			{
				Close();
				LogService.LogDebug(ex);

				return false;
			}

			// Focus is given only after a connect call that did not throw.
			_nativeTerminal.Focus();
			return true;
		}

		/// <summary>
		/// Removes this terminal from the broadcast manager before the connection goes away, so it
		/// no longer takes part in broadcasting.
		/// </summary>
		public override void Disconnecting()
		{
			base.Disconnecting();
			TerminalBroadcastManager.UnregisterTerminal(this);
		}

		/// <summary>
		/// Creates the root view and registers this controller for frame changes; ObserveValue
		/// handles them and Dispose removes the same observer.
		/// </summary>
		public override void LoadView()
		{
			View = new RDMBaseView {BackgroundColour = ColorConstants.DefaultBackground, Text = "iTerm".ToNSString(), PreventDrawingWithSubViews = false};

			// observe view resize 
			View.AddObserver(this, "self.frame", NSKeyValueObservingOptions.New, IntPtr.Zero);
		}

		/// <summary>
		/// Frame changes are forwarded to the native terminal only when they are not part of a live
		/// resize; a live resize is reported once when it ends, through Viewstack_ReSized, instead
		/// of on every intermediate frame.
		/// </summary>
		public override void ObserveValue(NSString keyPath, NSObject observed, NSDictionary change, nint context)
		{

			if (keyPath == "self.frame")
			{
				if (observed == View)
				{
					if (!View.InLiveResize)
					{
						_nativeTerminal.SendMessage("onTerminalResized");
					}

					// Observations of this view's frame are handled completely here; every other
					// observation is passed to the base class.
					return;

				}
			}
			base.ObserveValue(keyPath, observed, change, context);
		}

		/// <summary>
		/// Tears down the current native container and builds a fresh one from the stored
		/// connection and mode, then connects again; any failure closes the connection and clears
		/// the processing flag.
		/// </summary>
		public override void Reconnect()
		{
			try
			{
				EmbeddedContainer.IsProcessing = true;
				_nativeTerminal.Disconnect();
				_nativeTerminal.Dispose();
				// Setup creates a new native container, subscribes to its status event and
				// rebuilds _options, so Connect then uses the new instance.
				this.Setup(Connection, _openConnectionMode);
				Connect();
				EmbeddedContainer.IsProcessing = false;
			}
			catch (Exception ex)
			{
				EmbeddedContainer.IsProcessing = false;
				Close();
				LogService.LogDebug(ex);
			}
		}

		/// <summary>
		/// Writes raw bytes into this terminal as if typed; this is the IBroadcastableTerminal
		/// entry point for input coming from another terminal.
		/// </summary>
		public void SendInput(NSData data)
		{
			_nativeTerminal.SendInput(data);
		}

		/// <summary>
		/// Only the broadcast item's enabled state is updated, from the native terminal's answer to
		/// "canBroadcastInput".
		/// </summary>
		public override void SetControlStates(Connection currentConnection)
		{
			_mnuBroadcastMenu.Enabled = _nativeTerminal.SendMessageBool("canBroadcastInput");
		}

		/// <summary>
		/// Builds the native container and the full options dictionary for a connection; it always
		/// returns true, and exceptions from the lookups inside it reach the caller.
		/// </summary>
		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			_openConnectionMode = openConnectionMode;
			
			// Registers the embedded container with the broadcast manager here, while
			// Disconnecting unregisters this controller itself.
			TerminalBroadcastManager.RegisterTerminal(EmbeddedContainer as IEmbeddedContainerView);
			
			// The factory runs when the native container needs its view controller; whatever
			// parameters it is given are replaced by one entry, "nativeRect", holding the current
			// size of View.
			_nativeTerminal = new NativeContainer(delegate(NSObject aTypedEventTarget, NSDictionary aUserParameters) {
				aUserParameters = NSDictionary.FromObjectAndKey(View.Frame.Size.ToNSValue(), (NSString) "nativeRect");
				return new iTermViewController(aTypedEventTarget, aUserParameters, this._broadcastableTerminalHandler);
			});
			
			SetupSessionStatusChanged();

			// Native defaults are copied first so any key not set below keeps the native side's
			// default value.
			var data = new NSMutableDictionary(_nativeTerminal.SendMessage<NSDictionary>("getDefaultsValues"));
			data[Dictionnary.KEY_ANTI_ALIASED] = ToNSStringBool(true);
			data[Dictionnary.KEY_BASE_PATH] = PlinkPath.ToNSString();
			// Argument array stored under KEY_ARGS; it always starts with "-initilogin" and the
			// protocol type name, followed by protocol-specific flag and value pairs.
			var parameters = new NSMutableArray();
			parameters.Add("-initilogin".ToNSString());
			parameters.Add(connection.ITerm.ProtocolType.ToString().ToNSString());

			switch (connection.ITerm.ProtocolType)
			{
				// Runs a local login command. Example: user name "admin" with custom command
				// "exec" gives "exec admin --login"; a blank custom command gives "admin --login".
				case ITermProtocolType.Location:
				{
					var customCommand = connection.ITerm.CustomCommand;
					var defaultCommand = $"{Environment.UserName} --login";
					if (!string.IsNullOrWhiteSpace(customCommand))
					{
						defaultCommand = $"{customCommand} {defaultCommand}";
					}
					parameters.Add("--custom-command".ToNSString());
					parameters.Add(defaultCommand.ToNSString());
					break;
				}

				case ITermProtocolType.Telnet:
				case ITermProtocolType.SSH:
				{
					// The -1 is the fallback handed to ExtractPort; whatever it returns is passed
					// to the native side as text after "--port".
					int port = BusinessHelper.ExtractPort(connection.Url, -1);
					string host = BusinessHelper.TrimPort(connection.Url);

					parameters.Add("--hostname".ToNSString());
					parameters.Add(host.ToNSString());

					parameters.Add("--port".ToNSString());
					parameters.Add(port.ToString().ToNSString());

					if (!string.IsNullOrEmpty(connection.ITerm.UserName))
					{
						parameters.Add("--username".ToNSString());
						parameters.Add(BusinessHelper.ExpandVariables(connection.ITerm.UserName).ToNSString());
					}

					// Picks at most one secret: the key passphrase when a key file is used and the
					// passphrase is non-empty, else the password when it is not blank, else none.
					// Example: key type File with an empty passphrase and password "p" sends "p".
					string secret = string.Empty;

					if (connection.ITerm.PrivateKeyType == PrivateKeyType.File &&
					    !string.IsNullOrEmpty(connection.ITerm.PrivateKeyPassPhrase))
					{
						secret = connection.ITerm.PrivateKeyPassPhrase;
					}
					else if (!string.IsNullOrWhiteSpace(connection.ITerm.Password))
					{
						secret = connection.ITerm.Password;
					}

					if (!string.IsNullOrEmpty(secret))
					{
						parameters.Add("--secret".ToNSString());
						parameters.Add(secret.ToNSString());
					}
					
					if (connection.ITerm.ProtocolType == ITermProtocolType.SSH)
					{
						// SSH sessions also get the bundled executable path as an explicit
						// argument.
						var path = NSBundle.MainBundle.PathForResource(PlinkPathExtern, null);
						parameters.Add("--executable-path".ToNSString());
						parameters.Add(path.ToNSString());

						if (connection.ITerm.PortForwardings != null)
						{
							if (connection.ITerm.PortForwardings.Any())
							{
								// Each forwarding string is parsed on its own; one that throws is
								// logged and skipped, one that parses to null is skipped, and the
								// rest are joined each with a leading space, for example " A B".
								string strPortforwardingCLI = string.Empty;
								connection.ITerm.PortForwardings.ForEach(cs =>
								{
									try
									{
										var arg = SSHPortForwardingConfigurationModel.FromString(cs);
										if (arg != null)
										{
											strPortforwardingCLI += " " + SSHPortForwardingConfigurationModel.AsOSXCLIString(arg);
										}
									}
									catch (Exception ex)
									{
										LogService.LogError(ex);
									}
								});
								
								// Added whenever the list has entries, even if every entry was
								// skipped, in which case the value is an empty string.
								parameters.Add("--cli-port-forwardings".ToNSString());
								parameters.Add(strPortforwardingCLI.ToNSString());
							}
						}
						
						if (connection.ITerm.PrivateKeyType == PrivateKeyType.File)
						{
							parameters.Add("--ssh-cli-privatekeys-path".ToNSString());
							// Sent only for key-file authentication; other key types add no key
							// path.
							parameters.Add(connection.ITerm.PrivateKeyFileName.ToNSString());
						}

						// Both flags travel as a single argument value separated by one space, for
						// example "--ssh-cli-x11-forwarding --ssh-cli-agent-forwarding"; with
						// neither enabled the option is left out.
						string sshConfiguration = string.Empty;
						if (connection.ITerm.SshX11Forwarding)
						{
							sshConfiguration += "--ssh-cli-x11-forwarding";
						}
						if (connection.ITerm.SshAgentForwarding)
						{
							if (sshConfiguration != string.Empty)
							{
								sshConfiguration += " ";
							}
							sshConfiguration += "--ssh-cli-agent-forwarding";
						}
						
						if (!string.IsNullOrWhiteSpace(sshConfiguration))
						{
							parameters.Add("--ssh-cli-configuration".ToNSString());
							parameters.Add(sshConfiguration.ToNSString());
						}

					}
					break;
				}

				case ITermProtocolType.Serial:
				{
					// Serial connections send the port through "--hostname"; a null port name
					// becomes an empty string.
					string port = connection.ITerm.PortName;
					if (port != null)
					{
						// Looks for a system port whose display value equals the stored name and
						// uses its key instead; if none matches, the stored name is used
						// unchanged.
						var sysPort = Client.SystemHelper.GetSerialPorts()
							.Where(p => p.Value == connection.ITerm.PortName).Select(p => p.Key).FirstOrDefault();

						if (sysPort != null)
						{
							port = sysPort;
						}
					}
					else
					{
						port = string.Empty;
					}

					parameters.Add("--hostname".ToNSString());
					parameters.Add(port.ToNSString());

					// Baud rate and data bits are sent only when their matching Set flag is on, so
					// otherwise the native side keeps its own values.
					if (connection.ITerm.SetBaudRate)
					{
						parameters.Add("--term_serial_baudrate".ToNSString());
						parameters.Add(connection.ITerm.BaudRate.ToString().ToNSString());
					}

					if (connection.ITerm.SetDataBits)
					{
						parameters.Add("--term_serial_databits".ToNSString());
						parameters.Add(connection.ITerm.DataBits.ToString().ToNSString());
					}

					break;
				}
			}

			// Protocol types not listed in the switch send only the two leading arguments.
			data[Dictionnary.KEY_ARGS] = parameters;

			data[Dictionnary.KEY_FONT] = StringHelper.NSStringEmpty;
			
			// Font values are "name size", for example "Name 12"; the same text is used for both
			// the regular and non-ASCII fonts.
			data[Dictionnary.KEY_FONT] = $"{connection.ITerm.FontName} {connection.ITerm.FontSize}".ToNSString();
			data[Dictionnary.KEY_NON_ASCII_FONT] = $"{connection.ITerm.FontName} {connection.ITerm.FontSize}".ToNSString();
			// Boolean options are sent as the strings "YES" or "NO" through ToNSStringBool, not as
			// NSNumber values.
			data[Dictionnary.KEY_BLINK_CURSOR] = ToNSStringBool(connection.ITerm.BlinkCursor);
			data[Dictionnary.KEY_CURSOR_TYPE] = NSNumber.FromInt32(connection.ITerm.CursorType);
			// This overwrites the anti-aliasing value forced to YES near the start of Setup, so
			// the connection's own setting is what takes effect.
			data[Dictionnary.KEY_ANTI_ALIASED] = ToNSStringBool(connection.ITerm.FontAntiAliased);
			data[Dictionnary.KEY_NON_ASCII_FONT_ANTI_ALIASED] = ToNSStringBool(connection.ITerm.NonAsciiFontAntiAliased);
			data[Dictionnary.KEY_CLOSE_ON_DISCONNECT] = ToNSStringBool(connection.ITerm.CloseWindowOnDisconnect);
			data[Dictionnary.KEY_SILENCE_BELL] = ToNSStringBool(connection.ITerm.SilenceBell);
			data[Dictionnary.KEY_ENABLE_XTERM_MOUSE_REPORTING] = ToNSStringBool(connection.ITerm.EnableXTermMouseReporting);
			data[Dictionnary.KEY_AUTO_SET_LOCALE_VARIABLES] = ToNSStringBool(connection.ITerm.AutoSetLocaleVariables);
			// Numeric options such as encoding, scrollback length, idle code and option-key modes
			// are sent as NSNumber values.
			data[Dictionnary.KEY_ENCODING] = NSNumber.FromUInt32(connection.ITerm.Encoding);
			data[Dictionnary.KEY_SCROLLBACK_LINES] = NSNumber.FromInt32(connection.ITerm.ScrollbackLines);
			data[Dictionnary.KEY_UNLIMITED_SCROLLBACK] = ToNSStringBool(connection.ITerm.UnlimitedScrollback);
			data[Dictionnary.KEY_TERMINAL_NAME] = connection.ITerm.TerminalName.ToNSString();
			data[Dictionnary.KEY_LOG_SESSIONS] = ToNSStringBool(connection.ITerm.LogSessions);
			data[Dictionnary.KEY_LOG_DIRECTORY] = connection.ITerm.LogDirectory.ToNSString();
			data[Dictionnary.KEY_SEND_IDLE_CODE] = ToNSStringBool(connection.ITerm.SendIdleCode);
			data[Dictionnary.KEY_IDLE_CODE] = NSNumber.FromInt32(connection.ITerm.IdleCode);
			data[Dictionnary.KEY_OPTION_LEFT] = NSNumber.FromInt32(connection.ITerm.OptionLeft);
			data[Dictionnary.KEY_OPTION_RIGHT] = NSNumber.FromInt32(connection.ITerm.OptionRight);
			data[Dictionnary.KEY_SMART_CURSOR_COLOR] = ToNSStringBool(connection.ITerm.SmartCursorColor);
			// Every colour is sent as a dictionary of red, green and blue components; see
			// GetColorDictionary.
			data[Dictionnary.KEY_CUSTOM_COLOR_FOREGROUND] = GetColorDictionary(connection.ITerm.CustomColorForeground.ToNSColor());
			data[Dictionnary.KEY_CUSTOM_COLOR_BACKGROUND] = GetColorDictionary(connection.ITerm.CustomColorBackground.ToNSColor());
			data[Dictionnary.KEY_CUSTOM_COLOR_BOLD] = GetColorDictionary(connection.ITerm.CustomColorBold.ToNSColor());
			data[Dictionnary.KEY_CUSTOM_COLOR_SELECTION] = GetColorDictionary(connection.ITerm.CustomColorSelection.ToNSColor());
			data[Dictionnary.KEY_CUSTOM_COLOR_SELECTED_TEXT] = GetColorDictionary(connection.ITerm.CustomColorSelectedText.ToNSColor());
			data[Dictionnary.KEY_CUSTOM_COLOR_CURSOR] = GetColorDictionary(connection.ITerm.CustomColorCursor.ToNSColor());
			data[Dictionnary.KEY_CUSTOM_COLOR_CURSOR_TEXT] = GetColorDictionary(connection.ITerm.CustomColorCursorText.ToNSColor());
			data[Dictionnary.KEY_COLOR_BLACK] = GetColorDictionary(connection.ITerm.CustomColorNormalBlack.ToNSColor());
			data[Dictionnary.KEY_COLOR_RED] = GetColorDictionary(connection.ITerm.CustomColorNormalRed.ToNSColor());
			data[Dictionnary.KEY_COLOR_GREEN] = GetColorDictionary(connection.ITerm.CustomColorNormalGreen.ToNSColor());
			data[Dictionnary.KEY_COLOR_YELLOW] = GetColorDictionary(connection.ITerm.CustomColorNormalYellow.ToNSColor());
			data[Dictionnary.KEY_COLOR_BLUE] = GetColorDictionary(connection.ITerm.CustomColorNormalBlue.ToNSColor());
			data[Dictionnary.KEY_COLOR_MAGENTA] = GetColorDictionary(connection.ITerm.CustomColorNormalMagenta.ToNSColor());
			data[Dictionnary.KEY_COLOR_CYAN] = GetColorDictionary(connection.ITerm.CustomColorNormalCyan.ToNSColor());
			data[Dictionnary.KEY_COLOR_WHITE] = GetColorDictionary(connection.ITerm.CustomColorNormalWhite.ToNSColor());
			data[Dictionnary.KEY_COLOR_BRIGHT_BLACK] = GetColorDictionary(connection.ITerm.CustomColorBrightBlack.ToNSColor());
			data[Dictionnary.KEY_COLOR_BRIGHT_RED] = GetColorDictionary(connection.ITerm.CustomColorBrightRed.ToNSColor());
			data[Dictionnary.KEY_COLOR_BRIGHT_GREEN] = GetColorDictionary(connection.ITerm.CustomColorBrightGreen.ToNSColor());
			data[Dictionnary.KEY_COLOR_BRIGHT_YELLOW] = GetColorDictionary(connection.ITerm.CustomColorBrightYellow.ToNSColor());
			data[Dictionnary.KEY_COLOR_BRIGHT_BLUE] = GetColorDictionary(connection.ITerm.CustomColorBrightBlue.ToNSColor());
			data[Dictionnary.KEY_COLOR_BRIGHT_MAGENTA] = GetColorDictionary(connection.ITerm.CustomColorBrightMagenta.ToNSColor());
			data[Dictionnary.KEY_COLOR_BRIGHT_CYAN] = GetColorDictionary(connection.ITerm.CustomColorBrightCyan.ToNSColor());
			data[Dictionnary.KEY_COLOR_BRIGHT_WHITE] = GetColorDictionary(connection.ITerm.CustomColorBrightWhite.ToNSColor());

			// Frozen into an immutable dictionary that Connect passes on.
			_options = NSDictionary.FromDictionary(data);
			
			return true;
		}

		/// <summary>
		/// The guarded block unsubscribes view events, disconnects and disposes the native terminal
		/// once only; base.Terminate still runs on every call.
		/// </summary>
		public override void Terminate()
		{
			if (!_isTerminated)
			{
				View.DidEndLiveResize -= Viewstack_ReSized;
				View.DidPerformKeyEquivalent -= NsWindow_KeyDown;

				_nativeTerminal.Disconnect();

				CleanupSessionStatusChanged();

				_nativeTerminal.Dispose();

				_isTerminated = true;
			}
			base.Terminate();
		}

		/// <summary>
		/// The frame observer registered in LoadView is removed before Terminate tears down the
		/// native terminal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (View != null)
				{
					View.RemoveObserver(this, "self.frame", IntPtr.Zero);
				}

				Terminate();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Only red, green and blue are read, so any alpha in the colour is not passed on. Example:
		/// pure red gives Red Component 1, Green Component 0, Blue Component 0.
		/// </summary>
		private NSDictionary GetColorDictionary(NSColor color)
		{
			return NSDictionary.FromObjectsAndKeys(new NSObject[]
			{
				NSNumber.FromNFloat(color.RedComponent), NSNumber.FromNFloat(color.GreenComponent),
				NSNumber.FromNFloat(color.BlueComponent)
			}, new NSObject[] {"Red Component".ToNSString(), "Green Component".ToNSString(), "Blue Component".ToNSString()});
		}

		/// <summary>
		/// Converts a flag to the "YES" or "NO" text used for the boolean options in Setup.
		/// </summary>
		private NSString ToNSStringBool(bool b)
		{
			return b ? "YES".ToNSString() : "NO".ToNSString();
		}

		/// <summary>
		/// Called when a session starts connecting: the session view fills this view's bounds,
		/// follows later size changes through its autoresizing mask, and the native side is told to
		/// recompute its size.
		/// </summary>
		private void Build_Terminal()
		{
			_nativeTerminal.SessionView.Frame = View.Bounds;

			_nativeTerminal.SessionView.AutoresizingMask = (NSViewResizingMask) (
				(int) NSViewResizingMask.WidthSizable |
				(int) NSViewResizingMask.HeightSizable
			);
			View.AddSubview(_nativeTerminal.SessionView);
			_nativeTerminal.SendMessage("onTerminalResized");
		}

		/// <summary>
		/// Runs on a timer thread, so the close is marshalled to the main thread; disabling the
		/// timer first keeps it from firing again after 5 more seconds.
		/// </summary>
		private void _lateCloseTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			_lateCloseTimer.Enabled = false;
			// A connection pinned in embedded mode is never closed by this timer.
			if (Connection.PinEmbeddedMode != DefaultBoolean.True)
			{
				NSObject source = new NSObject();
				source.InvokeOnMainThread(() => ConnectionResult?.Close());
			}
		}

		/// <summary>
		/// Sends the clicked menu item's Name to the native terminal as a message; senders that are
		/// not ToolStripMenuItem are ignored.
		/// </summary>
		[Export("mnuSendMessageFromName_Click:")]
		private void mnuSendMessageFromName_Click(NSObject sender)
		{
			if (sender is ToolStripMenuItem key)
			{
				_nativeTerminal.SendMessage(key.Name);
			}
		}

		/// <summary>
		/// Overload with the (sender, EventArgs) shape used by the menu Command handlers and by
		/// NsWindow_KeyDown; it forwards to the NSObject version.
		/// </summary>
		private void mnuSendMessageFromName_Click(object sender, EventArgs e)
		{
			mnuSendMessageFromName_Click(sender as NSObject);
		}
		
		
		/// <summary>
		/// Connecting attaches the session view and Disconnected detaches it and may start the
		/// delayed close; other statuses change nothing except clearing the processing flag below.
		/// </summary>
		private void _nativeTerminal_SessionStatusChanged(object sender, EventArgs e)
		{
			switch (_nativeTerminal.SessionStatus)
			{
				case Daldevel.iTerm.SessionStatus.Connecting:
					Build_Terminal();
					break;
				case Daldevel.iTerm.SessionStatus.Disconnected:
					Discounted();

					if (OptionManager.Options.AutoCloseTabOnDisconnect)
					{
						if (LateCloseTimer != null)
						{
							LateCloseTimer.Enabled = true;
						}
					}

					break;
			}

			// Clears the flag set by Connect or Reconnect for every status change.
			if (EmbeddedContainer != null)
			{
				EmbeddedContainer.IsProcessing = false;
			}
		}

		/// <summary>
		/// Only removes the session view from this view; the native terminal itself is not disposed
		/// here.
		/// </summary>
		private void Discounted()
		{
			_nativeTerminal.SessionView.RemoveFromSuperview();
		}

		/// <summary>
		/// Paired with CleanupSessionStatusChanged in Terminate; Setup calls this each time it
		/// creates a native container.
		/// </summary>
		void SetupSessionStatusChanged()
		{
			_nativeTerminal.SessionStatusChanged += _nativeTerminal_SessionStatusChanged;
		}

		void CleanupSessionStatusChanged()
		{
			_nativeTerminal.SessionStatusChanged -= _nativeTerminal_SessionStatusChanged;
		}

		/// <summary>
		/// Handler for the end of a live resize, complementing ObserveValue, which skips frame
		/// changes made during one.
		/// </summary>
		private void Viewstack_ReSized()
		{
			_nativeTerminal.SendMessage("onTerminalResized");
		}
		
		/// <summary>
		/// Runs the first visible context action whose key and modifiers match the event and
		/// returns true to consume it; false lets other handlers see the key.
		/// </summary>
		private bool NsWindow_KeyDown(NSEvent e)
		{
			// Keeps only the high 16 bits, the device-independent modifier flags, so lower
			// device-specific bits do not stop the equality match against an item's mask.
			var modifiers = e.ModifierFlags & (AppKit.NSEventModifierMask) 0xFFFF0000;
			// Matching is exact on both the characters and the mask. Example: Command plus c
			// matches both address-bar items; the control item comes first in ContextualActions
			// and handles it unless it is hidden.
			var actions = ContextualActions.Where(a => a.KeyEquivalent == e.CharactersIgnoringModifiers &&
			                                           a.KeyEquivalentModifierMask == modifiers);
			if (actions.FirstOrDefault() != null)
			{
				actions.First()
					.Command.Handler(actions.First(), EventArgs.Empty);
				return true;
			}

			return false;
		}
	}

}
