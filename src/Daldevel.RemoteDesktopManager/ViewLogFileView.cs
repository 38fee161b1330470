using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ViewLogFileView")]
	public class ViewLogFileView : Client.BaseView
	{
		public ViewLogFileView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ViewLogFileView(NSCoder coder) : base(coder)
		{
		}
	}
}
