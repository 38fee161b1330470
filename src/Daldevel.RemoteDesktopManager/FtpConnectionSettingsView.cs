using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("FtpConnectionSettingsView")]
	public class FtpConnectionSettingsView : Client.BaseView
	{
		public FtpConnectionSettingsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public FtpConnectionSettingsView(NSCoder coder) : base(coder)
		{
		}
	}
}
