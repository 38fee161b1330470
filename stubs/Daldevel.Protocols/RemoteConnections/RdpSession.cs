// Stand-in for the RDP sessions of the maker's Daldevel.RemoteConnections: a session on the native FreeRDP library
// in the program's process (RDPSession) or in the sandboxed helper process rdm.rdp (SandboxedRDPSession), the settings
// handed to it, and its callbacks. The settings are kept as plain fields; connecting needs the native library or the
// helper, which this stand-in does not have: Connect answers the FreeRDP "pre-connect failed" error.
using System;
using System.Collections.Generic;
using System.IO;

namespace Daldevel.RemoteConnections
{
	public delegate void OnUnexpectedTermination();

	public delegate void OnError(int errorCode);

	public delegate void OnDisconnectionCompleted();

	public delegate void OnConnectionLost();

	public delegate void OnJumpMessageReceived(string type, string args);

	public delegate void OnRegionUpdated(int x, int y, int width, int height);

	public delegate void OnDesktopSizeChanged(int width, int height);

	public delegate void OnServerClipboard(string text);

	public delegate void OnNewCursor(uint id, IntPtr data, int width, int height, int hotX, int hotY, int bitsPerPixel, int rawBitsPixelLength);

	public delegate IntPtr OnFreeCursor(uint id);

	public delegate void OnSetCursor(uint id);

	public delegate void OnDefaultCursor();

	public delegate bool OnAuthentication(ref string username, ref string password, ref string domain);

	public delegate int OnVerifyCertificate(string subject, string issuer, string fingerprint);

	public delegate int OnVerifyX509Certificate(string certPEM, string host, int port, uint flags);

	/// <summary>An RDP session: its settings, its input, its frame buffer and its callbacks.</summary>
	public interface IRDPSession
	{
		bool Launched { get; }
		bool Connected { get; }
		IMemoryBuffer MemoryBuffer { get; }

		string Host { get; set; }
		uint Port { get; set; }
		string Username { get; set; }
		string Domain { get; set; }
		string Password { get; set; }
		bool IsJumpHost { get; set; }
		uint DesktopScaleFactor { get; set; }
		uint DeviceScaleFactor { get; set; }
		int Width { get; set; }
		int Height { get; set; }
		bool SmartSizing { get; set; }
		int ColorDepth { get; set; }
		bool RestrictedAdminMode { get; set; }
		bool ConsoleMode { get; set; }
		string LoadBalanceInfo { get; set; }
		int CodecLevel { get; set; }
		bool RedirectClipboard { get; set; }
		bool RedirectAllDrives { get; set; }
		bool RedirectHomeDrive { get; set; }
		bool RedirectPrinters { get; set; }
		bool RedirectSmartcards { get; set; }
		string AlternateShell { get; set; }
		string ShellWorkingDirectory { get; set; }
		int RedirectAudio { get; set; }
		bool RedirectCapture { get; set; }
		string PreConnectionBlob { get; set; }
		string GatewayHostname { get; set; }
		uint GatewayPort { get; set; }
		string GatewayUsername { get; set; }
		string GatewayPassword { get; set; }
		string GatewayDomain { get; set; }
		bool GatewayBypassLocal { get; set; }
		bool UseNLA { get; set; }
		bool UseTLS { get; set; }
		int KeyboardLayout { get; set; }
		string LogFilePath { get; set; }
		string LogFileName { get; set; }
		bool DisableWallpaper { get; set; }
		bool AllowFontSmoothing { get; set; }
		bool AllowDesktopComposition { get; set; }
		bool BitmapCacheEnabled { get; set; }
		bool DisableFullWindowDrag { get; set; }
		bool DisableMenuAnims { get; set; }
		bool DisableThemes { get; set; }

		OnUnexpectedTermination OnUnexpectedTermination { get; set; }
		OnError OnError { get; set; }
		OnDisconnectionCompleted OnDisconnectionCompleted { get; set; }
		OnConnectionLost OnConnectionLost { get; set; }
		OnJumpMessageReceived OnJumpMessageReceived { get; set; }
		OnRegionUpdated OnRegionUpdated { get; set; }
		OnDesktopSizeChanged OnDesktopSizeChanged { get; set; }
		OnServerClipboard OnServerClipboard { get; set; }
		OnNewCursor OnNewCursor { get; set; }
		OnFreeCursor OnFreeCursor { get; set; }
		OnSetCursor OnSetCursor { get; set; }
		OnDefaultCursor OnDefaultCursor { get; set; }
		OnAuthentication OnAuthentication { get; set; }
		OnAuthentication OnGatewayAuthentication { get; set; }
		OnVerifyCertificate OnVerifyCertificate { get; set; }
		OnVerifyX509Certificate OnVerifyX509Certificate { get; set; }

		void AddRedirectedDrive(string name, string path);

		/// <summary>Connects; 0 when connected, else a FreeRDP connect error.</summary>
		int Connect();

		void StartUpdateProcess();
		void Disconnect();
		void Close();
		void SendKeyboardInput(int flags, uint code);
		void SendUnicodeKeyboardInput(char character);
		void SendMouseInput(int flags, int x, int y);
		void SendClipboard(string text, int length);
		void SendOnVirtualChannel(string channelName, string data);
		string GetErrorInfoString(int code);
	}

	/// <summary>The settings and callbacks of a session, kept as plain fields.</summary>
	public abstract class RDPSessionBase : IRDPSession
	{
		/// <summary>FreeRDP's ERRCONNECT_PRE_CONNECT_FAILED: the client could not start.</summary>
		protected const int PreConnectFailed = 0x0001;

		private readonly Dictionary<string, string> redirectedDrives = new Dictionary<string, string>();

		public abstract bool Launched { get; }
		public bool Connected { get; protected set; }
		public IMemoryBuffer MemoryBuffer { get; protected set; }

		public string Host { get; set; }
		public uint Port { get; set; } = 3389;
		public string Username { get; set; }
		public string Domain { get; set; }
		public string Password { get; set; }
		public bool IsJumpHost { get; set; }
		public uint DesktopScaleFactor { get; set; }
		public uint DeviceScaleFactor { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public bool SmartSizing { get; set; }
		public int ColorDepth { get; set; }
		public bool RestrictedAdminMode { get; set; }
		public bool ConsoleMode { get; set; }
		public string LoadBalanceInfo { get; set; }
		public int CodecLevel { get; set; }
		public bool RedirectClipboard { get; set; }
		public bool RedirectAllDrives { get; set; }
		public bool RedirectHomeDrive { get; set; }
		public bool RedirectPrinters { get; set; }
		public bool RedirectSmartcards { get; set; }
		public string AlternateShell { get; set; }
		public string ShellWorkingDirectory { get; set; }
		public int RedirectAudio { get; set; }
		public bool RedirectCapture { get; set; }
		public string PreConnectionBlob { get; set; }
		public string GatewayHostname { get; set; }
		public uint GatewayPort { get; set; }
		public string GatewayUsername { get; set; }
		public string GatewayPassword { get; set; }
		public string GatewayDomain { get; set; }
		public bool GatewayBypassLocal { get; set; }
		public bool UseNLA { get; set; }
		public bool UseTLS { get; set; }
		public int KeyboardLayout { get; set; }
		public string LogFilePath { get; set; }
		public string LogFileName { get; set; }
		public bool DisableWallpaper { get; set; }
		public bool AllowFontSmoothing { get; set; }
		public bool AllowDesktopComposition { get; set; }
		public bool BitmapCacheEnabled { get; set; }
		public bool DisableFullWindowDrag { get; set; }
		public bool DisableMenuAnims { get; set; }
		public bool DisableThemes { get; set; }

		public OnUnexpectedTermination OnUnexpectedTermination { get; set; }
		public OnError OnError { get; set; }
		public OnDisconnectionCompleted OnDisconnectionCompleted { get; set; }
		public OnConnectionLost OnConnectionLost { get; set; }
		public OnJumpMessageReceived OnJumpMessageReceived { get; set; }
		public OnRegionUpdated OnRegionUpdated { get; set; }
		public OnDesktopSizeChanged OnDesktopSizeChanged { get; set; }
		public OnServerClipboard OnServerClipboard { get; set; }
		public OnNewCursor OnNewCursor { get; set; }
		public OnFreeCursor OnFreeCursor { get; set; }
		public OnSetCursor OnSetCursor { get; set; }
		public OnDefaultCursor OnDefaultCursor { get; set; }
		public OnAuthentication OnAuthentication { get; set; }
		public OnAuthentication OnGatewayAuthentication { get; set; }
		public OnVerifyCertificate OnVerifyCertificate { get; set; }
		public OnVerifyX509Certificate OnVerifyX509Certificate { get; set; }

		/// <summary>The drives given to the server: share name, local path.</summary>
		public IDictionary<string, string> RedirectedDrives => redirectedDrives;

		public void AddRedirectedDrive(string name, string path)
		{
			if (!string.IsNullOrEmpty(name))
				redirectedDrives[name] = path;
		}

		public virtual int Connect()
		{
			Connected = false;
			return PreConnectFailed;
		}

		public virtual void StartUpdateProcess()
		{
		}

		public virtual void Disconnect()
		{
			bool wasConnected = Connected;
			Connected = false;
			if (wasConnected)
				OnDisconnectionCompleted?.Invoke();
		}

		public virtual void Close()
		{
			Connected = false;
			MemoryBuffer?.Dispose();
			MemoryBuffer = null;
		}

		public virtual void SendKeyboardInput(int flags, uint code)
		{
		}

		public virtual void SendUnicodeKeyboardInput(char character)
		{
		}

		public virtual void SendMouseInput(int flags, int x, int y)
		{
		}

		public virtual void SendClipboard(string text, int length)
		{
		}

		public virtual void SendOnVirtualChannel(string channelName, string data)
		{
		}

		public virtual string GetErrorInfoString(int code)
		{
			return code == 0 ? string.Empty : string.Format("Error 0x{0:X8}", code);
		}
	}

	/// <summary>A session on the native FreeRDP library, in this process.</summary>
	public class RDPSession : RDPSessionBase
	{
		/// <summary>The library is loaded with the program: the session is always launched.</summary>
		public override bool Launched => true;
	}

	/// <summary>A session run by the sandboxed helper application (rdm.rdp).</summary>
	public class SandboxedRDPSession : RDPSessionBase
	{
		private const string HelperName = "rdm.rdp";

		public SandboxedRDPSession(string applicationPathOverride)
		{
			ApplicationPath = string.IsNullOrEmpty(applicationPathOverride)
				? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, HelperName)
				: applicationPathOverride;
		}

		/// <summary>Where the helper application is.</summary>
		public string ApplicationPath { get; private set; }

		/// <summary>The helper application is there to run the session.</summary>
		public override bool Launched => File.Exists(ApplicationPath) || Directory.Exists(ApplicationPath);
	}
}
