using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CopyOptionsView")]
	public class CopyOptionsView : Client.BaseView
	{
		public CopyOptionsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public CopyOptionsView(NSCoder coder) : base(coder)
		{
		}
	}
}
