/*
 * Registers ConnectionLogEntryView with the Objective-C runtime and forwards its handle and coder
 * constructors unchanged to Client.BaseView.
 */
using System;
using Foundation;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionLogEntryView")]
	public class ConnectionLogEntryView : Client.BaseView
	{
		public ConnectionLogEntryView (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionLogEntryView(NSCoder coder) : base(coder)
		{
		}
	}
}
