using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DPSCredentialsSettingView")]
	public class DPSCredentialsSettingView : Client.BaseView
	{
		public DPSCredentialsSettingView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DPSCredentialsSettingView(NSCoder coder) : base(coder)
		{
		}
	}
}
