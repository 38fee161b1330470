using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("OnePasswordCredentialSettingsView")]
	public class OnePasswordCredentialSettingsView : Client.BaseView
	{
		public OnePasswordCredentialSettingsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public OnePasswordCredentialSettingsView(NSCoder coder) : base(coder)
		{
		}
	}
}
