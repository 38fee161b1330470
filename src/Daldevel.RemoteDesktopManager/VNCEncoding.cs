namespace Daldevel.RemoteDesktopManager
{
	// The encoding (and color depth) a VNC session asks of the server.
	public enum VNCEncoding
	{
		Default,
		Tight,
		Zrle,
		Zlib,
		Hextile,
		Raw,
		MediumColors,
		LowColors,
	}
}
