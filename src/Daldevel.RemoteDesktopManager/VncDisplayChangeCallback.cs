using System;
using System.Runtime.InteropServices;

namespace Daldevel.RemoteDesktopManager
{
	// The size of the server's screen changed: the frame buffer is to be made again.
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void VncDisplayChangeCallback(IntPtr client, IntPtr clientData);
}
