using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PleasantPasswordServerCredentialSettingsView")]
	public class PleasantPasswordServerCredentialSettingsView : Client.BaseView
	{
		public PleasantPasswordServerCredentialSettingsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PleasantPasswordServerCredentialSettingsView(NSCoder coder) : base(coder)
		{
		}
	}
}
