using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SecurityPreferencesView")]
	public class SecurityPreferencesView : Client.BaseView
	{
		public SecurityPreferencesView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SecurityPreferencesView(NSCoder coder) : base(coder)
		{
		}
	}
}
