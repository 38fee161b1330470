using System;
using System.Runtime.InteropServices;

namespace Daldevel.RemoteDesktopManager
{
	// The server's clipboard changed: its text (length bytes at text).
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void ServerClipboardCallback(IntPtr client, IntPtr text, int length);
}
