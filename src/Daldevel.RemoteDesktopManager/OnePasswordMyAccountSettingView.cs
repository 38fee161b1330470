/*
 * Registers the view class that the one-password my-account settings nib instantiates, created
 * from a native handle or a coder.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("OnePasswordMyAccountSettingView")]
	public class OnePasswordMyAccountSettingView : BaseView
	{
		public OnePasswordMyAccountSettingView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public OnePasswordMyAccountSettingView(NSCoder coder) : base(coder)
		{
		}
	}
}
