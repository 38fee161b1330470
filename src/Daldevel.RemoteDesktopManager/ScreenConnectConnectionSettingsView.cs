using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ScreenConnectConnectionSettingsView")]
	public class ScreenConnectConnectionSettingsView : Client.BaseView
	{
		public ScreenConnectConnectionSettingsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ScreenConnectConnectionSettingsView(NSCoder coder) : base(coder)
		{
		}
	}
}
