using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CredentialDataEntrySettingsView")]
	public class CredentialDataEntrySettingsView : Client.BaseView
	{
		public CredentialDataEntrySettingsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public CredentialDataEntrySettingsView(NSCoder coder) : base(coder)
		{
		}
	}
}
