using System;
using System.Runtime.InteropServices;

namespace Daldevel.RemoteDesktopManager
{
	// The server presented this certificate (DER, length bytes at data): 0 to go on, another value to stop.
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate int VncVerifyCertificateCallback(IntPtr client, IntPtr data, int length);
}
