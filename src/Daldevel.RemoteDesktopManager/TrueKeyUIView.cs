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
