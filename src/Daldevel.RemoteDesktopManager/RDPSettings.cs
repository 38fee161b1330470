using Daldevel.RemoteConnections;

namespace Daldevel.RemoteDesktopManager
{
	public class RDPSettings
	{
		/// <summary>Called when the session ends without being asked to (the helper died, the connection was lost).</summary>
		public OnUnexpectedTermination OnUnexpectedTermination { get; set; }

		/// <summary>Called with the code of an error the session reports.</summary>
		public OnError OnError { get; set; }

		public string AlternateShell { get; set; }

		public int CodecLevel { get; set; }

		public int ColorDepth { get; set; }

		public bool ConsoleMode { get; set; }

		public bool DesktopComposition { get; set; }

		public uint DesktopScaleFactor { get; set; }

		public uint DeviceScaleFactor { get; set; }

		public bool DisableBitmapCache { get; set; }

		public bool DisableFullWindowDrag { get; set; }

		public bool DisableMenuAnims { get; set; }

		public bool DisableThemes { get; set; }

		public bool DisableWallpaper { get; set; }

		public string Domain { get; set; }

		public bool FontSmoothing { get; set; }

		public bool GatewayBypassLocal { get; set; }

		public string GatewayDomain { get; set; }

		public string GatewayHostname { get; set; }

		public string GatewayPassword { get; set; }

		public uint GatewayPort { get; set; }

		public string GatewayUsername { get; set; }

		public int Height { get; set; }

		public string Host { get; set; }

		public bool IsJumpHost { get; set; }

		public int KeyboardLayout { get; set; }

		public string LoadBalanceInfo { get; set; }

		public string LogFileName { get; set; }

		public string LogFilePath { get; set; }

		public string Password { get; set; }

		public uint Port { get; set; }

		public string PreConnectionBlob { get; set; }

		public bool RedirectAllDrives { get; set; }

		public int RedirectAudio { get; set; }

		public bool RedirectCapture { get; set; }

		public bool RedirectClipboard { get; set; }

		public bool RedirectHomeDrive { get; set; }

		public bool RedirectPrinters { get; set; }

		public bool RedirectSmartcards { get; set; }

		public string[] RedirectedDrivesMac { get; set; }

		public bool RestrictedAdminMode { get; set; }

		public string ShellWorkingDirectory { get; set; }

		public bool SmartSizing { get; set; }

		public bool UseNLA { get; set; }

		public bool UseTLS { get; set; }

		public string Username { get; set; }

		public int Width { get; set; }
	}
}
