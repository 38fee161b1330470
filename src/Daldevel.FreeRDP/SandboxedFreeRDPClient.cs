using System;
using System.Linq;
using AppKit;
using Foundation;
using Security;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.FreeRDP
{
	public class SandboxedFreeRDPClient : BaseFreeRDPClient
	{
		// FreeRDP settings (freerdp/settings.h) given to the helper.
		private const int FreeRDP_ServerPort = 19;
		private const int FreeRDP_ServerHostname = 20;
		private const int FreeRDP_Username = 21;
		private const int FreeRDP_Password = 22;
		private const int FreeRDP_Domain = 23;
		private const int FreeRDP_DesktopWidth = 129;
		private const int FreeRDP_DesktopHeight = 130;
		private const int FreeRDP_ColorDepth = 131;
		private const int FreeRDP_SupportGraphicsPipeline = 142;
		private const int FreeRDP_ConsoleSession = 322;
		private const int FreeRDP_RemoteFxCodec = 3649;

		private const int DefaultRdpPort = 3389;
		private const ushort KeyRelease = (ushort)RDPConstants.KBD_FLAGS_RELEASE;
		private const ushort KeyDown = (ushort)RDPConstants.KBD_FLAGS_DOWN;
		private const ushort KeyExtended = (ushort)RDPConstants.KBD_FLAGS_EXTENDED;
		private const ushort WindowsKey = 0x5B;

		private readonly string _applicationPath;
		private readonly RdpController _controller;
		private readonly SandboxedFreeRDPSession _session;
		private NSView _view;
		private bool _launched;

		public SandboxedFreeRDPClient(string applicationPath)
		{
			_applicationPath = applicationPath;
			_controller = new RdpController();
			_controller.Delegate = this;
			_controller.DesktopSizeChanged += OnDesktopSizeChanged;
			_session = new SandboxedFreeRDPSession(_controller);
		}

		public override NSView RDPView
		{
			get
			{
				if (_view == null)
				{
					_view = new SandboxedFreeRDPOpenGLView(_session);
					_view.SetFrameSize(new CoreGraphics.CGSize(Math.Max(DesktopWidth, 1), Math.Max(DesktopHeight, 1)));
				}
				return _view;
			}
		}

		public override bool IsReadOnly
		{
			get { return base.IsReadOnly; }
			set
			{
				base.IsReadOnly = value;
				Call(() => _controller.SetIsReadOnly(value));
			}
		}

		public override void Connect()
		{
			Connected = 2;
			try
			{
				if (!_launched)
				{
					_controller.Launch(_applicationPath);
					_launched = true;
				}
				_controller.Configure();
				ApplySettings();
				_controller.Start();
			}
			catch (RdpIpcException ex)
			{
				RaiseIpcException(ex);
				RaiseConnected(new OnConnectedEventArgs(false, (int)RDPHelper.ConnectError.ERRCONNECT_PRE_CONNECT_FAILED, ex.Message));
			}
		}

		public override void Disconnect()
		{
			Call(() => _controller.Stop());
			RaiseDisconnected(1, 0);
		}

		public override void SmartResize()
		{
			var view = _view as ISandboxedFreeRDPView;
			view?.SmartResize();
		}

		public override void SendKey(ushort scanCode)
		{
			Call(() =>
			{
				_controller.SendKey(scanCode, KeyDown);
				_controller.SendKey(scanCode, KeyRelease);
			});
		}

		public override void SendKey(ushort scanCode, ushort modifierScanCode)
		{
			ushort modifierFlags = modifierScanCode == WindowsKey ? KeyExtended : (ushort)0;
			Call(() =>
			{
				_controller.SendKey(modifierScanCode, (ushort)(KeyDown | modifierFlags));
				_controller.SendKey(scanCode, KeyDown);
				_controller.SendKey(scanCode, KeyRelease);
				_controller.SendKey(modifierScanCode, (ushort)(KeyRelease | modifierFlags));
			});
		}

		public override void SendKeystrokes(string keystrokes)
		{
			if (string.IsNullOrEmpty(keystrokes))
				return;
			Call(() => _controller.SendKeystrokes(keystrokes));
		}

		public override void SendCtrlAltDelete()
		{
			Call(() => _controller.SendCtrlAltDelete());
		}

		public override void SendAppSwitch()
		{
			Call(() => _controller.SendAppSwitch());
		}

		public override void SendStart()
		{
			Call(() => _controller.SendStart());
		}

		#region Questions of the helper (called by the controller)

		internal bool ProvideServerCredentials(ref ServerCredential credential)
		{
			return ProvideCredentials(ref credential, false);
		}

		internal bool ProvideGatewayServerCredentials(ref ServerCredential credential)
		{
			return ProvideCredentials(ref credential, true);
		}

		internal bool ValidateCertificate(ServerCertificate certificate)
		{
			var e = new OnCertificateValidateEventArgs(certificate.Subject, certificate.Issuer, certificate.Fingerprint);
			RaiseCertificateValidate(e);
			return e.IsValid;
		}

		internal bool ValidateX509Certificate(X509Certificate certificate)
		{
			var data = certificate.Data;
			var trust = data != null
				? new SecTrust(new System.Security.Cryptography.X509Certificates.X509Certificate(data.ToArray()), SecPolicy.CreateSslPolicy(true, certificate.Hostname))
				: null;
			var e = new OnX509CertificateValidateEventArgs(certificate.Hostname, certificate.Port, trust);
			RaiseX509CertificateValidate(e);
			return e.IsValid;
		}

		private bool ProvideCredentials(ref ServerCredential credential, bool gateway)
		{
			var e = new OnAuthenticateEventArgs(credential.Host, credential.Username, credential.Domain, gateway);
			RaiseAuthenticate(e);
			if (!e.Authenticate)
				return false;

			credential = new ServerCredential(credential.Host, e.Domain ?? string.Empty, e.Username ?? string.Empty, e.Password ?? string.Empty);
			return true;
		}

		#endregion

		private void ApplySettings()
		{
			_controller.SetStringSetting(FreeRDP_ServerHostname, Server ?? string.Empty);
			_controller.SetInt32Setting(FreeRDP_ServerPort, (uint)(Settings.RDPPort > 0 ? Settings.RDPPort : DefaultRdpPort));
			_controller.SetStringSetting(FreeRDP_Username, UserName ?? string.Empty);
			_controller.SetStringSetting(FreeRDP_Domain, Domain ?? string.Empty);
			if (!string.IsNullOrEmpty(Settings.ClearTextPassword))
			{
				_controller.SetStringSetting(FreeRDP_Password, Settings.ClearTextPassword);
			}
			_controller.SetInt32Setting(FreeRDP_DesktopWidth, (uint)Math.Max(DesktopWidth, 0));
			_controller.SetInt32Setting(FreeRDP_DesktopHeight, (uint)Math.Max(DesktopHeight, 0));
			_controller.SetInt32Setting(FreeRDP_ColorDepth, (uint)Math.Max(ColorDepth, 0));
			_controller.SetBooleanSetting(FreeRDP_ConsoleSession, ConnectToServerConsole || Settings.ConnectToServerConsole);
			_controller.SetBooleanSetting(FreeRDP_SupportGraphicsPipeline, SupportGraphicPipeline);
			_controller.SetBooleanSetting(FreeRDP_RemoteFxCodec, RemoteFxCodec);
			if (!string.IsNullOrEmpty(Settings.LoadBalanceInfo))
			{
				_controller.SetLoadBalanceInfo(Settings.LoadBalanceInfo);
			}

			_controller.ShiftKeyMask = ShiftKeyMask;
			_controller.ControlKeyMask = ControlKeyMask;
			_controller.AlternateKeyMask = AlternateKeyMask;
			_controller.CommandKeyMask = CommandKeyMask;
			_controller.InvertHungarianCharacter = InvertHungarianCharacter;
			if (MappedShortcuts != null)
			{
				_controller.MappedShortcuts = MappedShortcuts;
			}

			foreach (var drive in RedirectedDrives)
			{
				_controller.AddServerDrive(drive.Value, drive.Key);
			}
			_controller.SetIsReadOnly(IsReadOnly);
		}

		private void OnDesktopSizeChanged(object sender, RdpController.SizeEventArgs args)
		{
			DesktopWidth = (int)args.Size.Width;
			DesktopHeight = (int)args.Size.Height;
			if (_view != null)
			{
				_view.SetFrameSize(args.Size);
			}
			if (Connected != 1)
			{
				RaiseConnected(new OnConnectedEventArgs(true, 0, string.Empty));
			}
		}

		private void Call(Action action)
		{
			try
			{
				action();
			}
			catch (RdpIpcException ex)
			{
				LogManager.LogError(ex);
				RaiseIpcException(ex);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_controller.DesktopSizeChanged -= OnDesktopSizeChanged;
				_controller.Delegate = null;
				_view?.Dispose();
				_view = null;
				_controller.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
