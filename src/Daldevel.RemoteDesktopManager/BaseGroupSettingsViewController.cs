using System;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BaseGroupSettingsViewController")]
	public class BaseGroupSettingsViewController : BaseSettingsViewController
	{
		public BaseGroupSettingsViewController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BaseGroupSettingsViewController(NSCoder coder)
			: base(coder)
		{
		}

		public BaseGroupSettingsViewController(IConnectionTypeDescriptor descriptor, string nibName, NSBundle bundle)
			: base(descriptor, nibName, bundle)
		{
		}
	}
}
