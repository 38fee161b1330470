using System;
using System.Runtime.InteropServices;

namespace Daldevel.RemoteDesktopManager
{
	// The native VNC client asks which display of the server to show (a DisplayInfo2 at displayInfo); returns its id.
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate uint DisplayInfo2Callback(IntPtr client, IntPtr clientData, IntPtr displayInfo);
}
