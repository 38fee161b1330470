using System;
using Client;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionListView")]
	public class ConnectionListView : BaseView
	{
		public ConnectionListView()
		{
		}

		public ConnectionListView(CGRect frame) : base(frame)
		{
		}

		public ConnectionListView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionListView(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// Redraws the list after its entries changed.
		/// </summary>
		public void Refresh()
		{
			NeedsDisplay = true;
		}
	}
}
