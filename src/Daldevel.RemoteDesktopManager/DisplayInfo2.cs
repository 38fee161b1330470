using System.Runtime.InteropServices;

namespace Daldevel.RemoteDesktopManager
{
	// The displays of a VNC / ARD server, as the native client gives them when it asks which one to show.
	[StructLayout(LayoutKind.Sequential)]
	public struct DisplayInfo2
	{
		public const int MaxDisplays = 16;

		public ushort numberOfDisplays;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxDisplays)]
		public Display2[] displays;
	}
}
