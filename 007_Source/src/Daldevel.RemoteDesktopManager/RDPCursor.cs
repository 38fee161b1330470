// RDPCursor: a pointer shape the RDP server defined: its id, the native pixels the session gave, and the cursor made of them.
using System;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public class RDPCursor
	{
		public uint id;

		public IntPtr data;

		public NSCursor cursor;
	}
}
