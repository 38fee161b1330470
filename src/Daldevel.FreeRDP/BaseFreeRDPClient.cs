using System;
using System.Collections.Generic;
using AppKit;
using Core;
using CoreGraphics;
using Foundation;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.FreeRDP
{
	public abstract class BaseFreeRDPClient : IRDPClient, IMsRdpClientNonScriptable3, IDisposable
	{
		private readonly FreeRDPClientSettings _settings = new FreeRDPClientSettings();
		private readonly Dictionary<string, string> _redirectedDrives = new Dictionary<string, string>();
		private bool _disposed;

		#region IRDPClient

		public string Server { get; set; }
		public string UserName { get; set; }
		public string Domain { get; set; }
		public int ColorDepth { get; set; } = 32;
		public int DesktopWidth { get; set; }
		public int DesktopHeight { get; set; }
		public uint DesktopScaleFactor { get; set; }
		public uint DeviceScaleFactor { get; set; }
		public bool FullScreen { get; set; }
		public string FullScreenTitle { get; set; }
		public bool VMConnectMode { get; set; }
		public bool SendPreconnectionPdu { get; set; }

		public CGSize Size
		{
			get { return RDPView != null ? RDPView.Frame.Size : new CGSize(DesktopWidth, DesktopHeight); }
		}

		/// <summary>0 when disconnected, 1 when connected, 2 while connecting.</summary>
		public short Connected { get; protected set; }

		public int ExtendedDisconnectReason { get; protected set; }

		public IMsTscAdvancedSettings AdvancedSettings => _settings;
		public IMsRdpClientAdvancedSettings AdvancedSettings2 => _settings;
		public IMsRdpClientAdvancedSettings2 AdvancedSettings3 => _settings;
		public IMsRdpClientAdvancedSettings4 AdvancedSettings5 => _settings;
		public IMsRdpClientAdvancedSettings5 AdvancedSettings6 => _settings;
		public IMsRdpClientAdvancedSettings6 AdvancedSettings7 => _settings;
		public IMsRdpClientAdvancedSettings7 AdvancedSettings8 => _settings;
		public IMsRdpClientAdvancedSettings8 AdvancedSettings9 => _settings;
		public IMsTscSecuredSettings SecuredSettings => _settings;
		public IMsRdpClientSecuredSettings SecuredSettings2 => _settings;
		public IMsRdpClientTransportSettings2 TransportSettings2 => _settings;

		public event EventHandler<IMsTscAxEvents_OnDisconnectedEvent> OnDisconnected;
		public event EventHandler<IMsTscAxEvents_OnFatalErrorEvent> OnFatalError;
		public event EventHandler<IMsTscAxEvents_OnWarningEvent> OnWarning;

		public abstract void Connect();
		public abstract void Disconnect();

		public virtual void Focus()
		{
			var view = RDPView;
			if (view != null && view.Window != null)
			{
				view.Window.MakeFirstResponder(view);
			}
		}

		public virtual string GetErrorDescription(uint disconnectReason, uint extendedDisconnectReason)
		{
			return RDPHelper.GetErrorInfo((long)disconnectReason);
		}

		/// <summary>The client itself: it also answers the settings not reachable from scripts.</summary>
		public object GetOcx()
		{
			return this;
		}

		#endregion

		#region IMsRdpClientNonScriptable3

		/// <summary>FreeRDP redirects the drives it is given by path (see RedirectDrive); it offers no list of local drives.</summary>
		public IMsRdpDriveCollection DriveCollection => null;

		public string ConnectionBarText { get; set; }

		#endregion

		#region FreeRDP settings

		public NSEventModifierMask AlternateKeyMask { get; set; } = NSEventModifierMask.AlternateKeyMask;
		public NSEventModifierMask CommandKeyMask { get; set; } = NSEventModifierMask.CommandKeyMask;
		public NSEventModifierMask ControlKeyMask { get; set; } = NSEventModifierMask.ControlKeyMask;
		public NSEventModifierMask ShiftKeyMask { get; set; } = NSEventModifierMask.ShiftKeyMask;
		public uint CompressionLevel { get; set; }
		public bool ConnectToServerConsole { get; set; }
		public bool CredentialsFromStdin { get; set; }
		public bool ExternalCertificateManagement { get; set; }
		public bool FastPathOutput { get; set; }
		public bool FrameMarkerCommandEnabled { get; set; }
		public bool GatewayBypassLocal { get; set; }
		public bool GatewayEnabled { get; set; }
		public bool GatewayHttpTransport { get; set; }
		public bool GatewayRPCTransport { get; set; }
		public bool InvertHungarianCharacter { get; set; }
		public bool LargePointerFlag { get; set; }
		public NSDictionary[] MappedShortcuts { get; set; }
		public bool RedirectAllDrives { get; set; }
		public bool RedirectHomeDrive { get; set; }
		public bool RemoteFxCodec { get; set; }
		public bool RestrictedAdminMode { get; set; }
		public bool SmartSizing { get; set; }
		public bool SupportGraphicPipeline { get; set; }
		public bool SupportMonitorLayoutPdu { get; set; } = true;
		public bool WindowsKeyCutPaste { get; set; }
		public bool WindowsKeyPassthrough { get; set; }

		/// <summary>The input is not sent to the server: the desktop is only watched.</summary>
		public virtual bool IsReadOnly { get; set; }

		/// <summary>The settings set through the ActiveX-shaped interfaces.</summary>
		protected FreeRDPClientSettings Settings => _settings;

		/// <summary>The local folders given to the server: share name, path.</summary>
		protected IDictionary<string, string> RedirectedDrives => _redirectedDrives;

		/// <summary>Gives the local folder to the server under the share name.</summary>
		public void RedirectDrive(string name, string path)
		{
			if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(path))
			{
				_redirectedDrives[name] = path;
			}
		}

		#endregion

		#region Session

		/// <summary>The view that shows the remote desktop.</summary>
		public abstract NSView RDPView { get; }

		/// <summary>Fits the remote desktop to its view.</summary>
		public abstract void SmartResize();

		/// <summary>Presses and releases the key (scancode).</summary>
		public abstract void SendKey(ushort scanCode);

		/// <summary>Presses and releases the key while the modifier key (scancode) is held.</summary>
		public abstract void SendKey(ushort scanCode, ushort modifierScanCode);

		/// <summary>Types the text.</summary>
		public abstract void SendKeystrokes(string keystrokes);

		public abstract void SendCtrlAltDelete();

		public abstract void SendAppSwitch();

		public abstract void SendStart();

		#endregion

		#region Events

		public event EventHandler<OnAuthenticateEventArgs> OnAuthenticate;
		public event EventHandler<OnCertificateValidateEventArgs> OnCertificateValidate;
		public event EventHandler<OnX509CertificateValidateEventArgs> OnX509CertificateValidate;
		public event EventHandler<OnConnectedEventArgs> OnConnected;
		public event EventHandler OnWillReconnect;

		/// <summary>A call to the FreeRDP helper process failed.</summary>
		public event Action<RdpIpcException> OnIpcException;

		protected void RaiseAuthenticate(OnAuthenticateEventArgs e) => OnAuthenticate?.Invoke(this, e);

		protected void RaiseCertificateValidate(OnCertificateValidateEventArgs e) => OnCertificateValidate?.Invoke(this, e);

		protected void RaiseX509CertificateValidate(OnX509CertificateValidateEventArgs e) => OnX509CertificateValidate?.Invoke(this, e);

		protected void RaiseConnected(OnConnectedEventArgs e)
		{
			Connected = (short)(e.Connected ? 1 : 0);
			OnConnected?.Invoke(this, e);
		}

		protected void RaiseIpcException(RdpIpcException exception) => OnIpcException?.Invoke(exception);

		protected void RaiseDisconnected(int reason, int extendedReason)
		{
			Connected = 0;
			ExtendedDisconnectReason = extendedReason;
			OnDisconnected?.Invoke(this, new IMsTscAxEvents_OnDisconnectedEvent(reason));
		}

		#endregion

		public void Dispose()
		{
			if (_disposed)
				return;
			_disposed = true;
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
