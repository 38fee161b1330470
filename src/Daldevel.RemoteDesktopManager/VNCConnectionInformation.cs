using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	// Everything the embedded VNC / Apple Remote Desktop view needs to open a session, taken from the entry (or made
	// by the caller, as the VMware console does for its local proxy).
	public class VNCConnectionInformation
	{
		public ConnectionType ConnectionType { get; set; } = ConnectionType.VNC;

		public string Host { get; set; } = string.Empty;

		public int Port { get; set; }

		public string ProxyHost { get; set; }

		public string Username { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		/// <summary>The password of an MS-Logon (UltraVNC) account, given with the user name.</summary>
		public string MsPassword { get; set; } = string.Empty;

		public VNCAuthentificationType AuthentificationType { get; set; } = VNCAuthentificationType.VNC;

		public VNCEncoding Encoding { get; set; }

		public bool IsAppleRemoteDesktop { get; set; }

		public ARDSessionSelectRequestType SessionSelectRequestType { get; set; }

		/// <summary>Scaled to the view; otherwise shown at its size in a scroll view.</summary>
		public bool Scaled { get; set; } = true;

		public bool ViewOnly { get; set; }

		public bool StartFullscreen { get; set; }

		public bool DisableClipboard { get; set; }

		public bool InvertMouseButtons { get; set; }

		public bool EmulateMiddleMouseButton { get; set; }

		public VNCSelectDisplayMode SelectDisplay { get; set; }

		public int SelectDisplayIndex { get; set; }

		public VNCKeySymbol AltKeySymbol { get; set; } = VNCKeySymbol.AltLeft;

		public VNCKeySymbol CtrlKeySymbol { get; set; } = VNCKeySymbol.CtrlLeft;

		public VNCKeySymbol ShiftKeySymbol { get; set; } = VNCKeySymbol.ShiftLeft;

		public VNCKeySymbol CommandKeySymbol { get; set; } = VNCKeySymbol.CommandLeft;

		public string LogPath { get; set; }

		public string LogName { get; set; }
	}
}
