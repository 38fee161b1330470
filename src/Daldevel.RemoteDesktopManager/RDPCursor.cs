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
