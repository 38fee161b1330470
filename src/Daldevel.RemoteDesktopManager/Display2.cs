using System.Runtime.InteropServices;

namespace Daldevel.RemoteDesktopManager
{
	// One display of a VNC / ARD server, as the native client describes it.
	[StructLayout(LayoutKind.Sequential)]
	public struct Display2
	{
		public uint displayId;

		public int Width;

		public int Height;

		[MarshalAs(UnmanagedType.I1)]
		public bool IsPrimary;
	}
}
