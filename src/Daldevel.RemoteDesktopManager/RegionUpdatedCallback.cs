using System;
using System.Runtime.InteropServices;

namespace Daldevel.RemoteDesktopManager
{
	// The native VNC client wrote new pixels in this rectangle of the frame buffer.
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void RegionUpdatedCallback(IntPtr client, int x, int y, int width, int height);
}
