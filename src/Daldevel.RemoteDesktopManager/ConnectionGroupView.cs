/*
 * Registers a view with the Objective-C runtime; both constructors only forward to
 * Client.BaseView.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionGroupView")]
	public partial class ConnectionGroupView : Client.BaseView
	{
		public ConnectionGroupView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionGroupView(NSCoder coder) : base(coder)
		{
		}
	}
}
