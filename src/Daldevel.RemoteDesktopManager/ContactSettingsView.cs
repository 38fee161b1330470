using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ContactSettingsView")]
	public class ContactSettingsView : Client.BaseView
	{
		public ContactSettingsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ContactSettingsView(NSCoder coder) : base(coder)
		{
		}
	}
}
