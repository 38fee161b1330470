// The view of the True Key vault picker, as its controller loads it (its controls are the controller's outlets).
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("TrueKeyUIView")]
	public class TrueKeyUIView : Client.BaseView
	{
		public TrueKeyUIView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public TrueKeyUIView(NSCoder coder) : base(coder)
		{
		}
	}
}
