using System;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AppleRemoteDesktopAdvancedTabViewController")]
	public class AppleRemoteDesktopAdvancedTabViewController : BaseSettingsViewController
	{
		public AppleRemoteDesktopAdvancedTabViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AppleRemoteDesktopAdvancedTabViewController(NSCoder coder) : base(coder)
		{
		}

		public AppleRemoteDesktopAdvancedTabViewController(IConnectionTypeDescriptor descriptor)
			: base(descriptor, "AppleRemoteDesktopAdvancedTabView", NSBundle.MainBundle)
		{
		}
	}
}
