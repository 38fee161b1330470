using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PackDataSourceView")]
	public class PackDataSourceView : Client.BaseView
	{
		public PackDataSourceView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PackDataSourceView(NSCoder coder) : base(coder)
		{
		}
	}
}
