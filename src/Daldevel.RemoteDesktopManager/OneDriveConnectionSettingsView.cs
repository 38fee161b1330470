using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("OneDriveConnectionSettingsView")]
	public class OneDriveConnectionSettingsView : Client.BaseView
	{
		public OneDriveConnectionSettingsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public OneDriveConnectionSettingsView(NSCoder coder) : base(coder)
		{
		}
	}
}
