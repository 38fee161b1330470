using System;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CmdHostTabViewController")]
	public class CmdHostTabViewController : BaseSettingsViewController
	{
		public CmdHostTabViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public CmdHostTabViewController(NSCoder coder) : base(coder)
		{
		}

		public CmdHostTabViewController(IConnectionTypeDescriptor descriptor)
			: base(descriptor, "CmdHostTabView", NSBundle.MainBundle)
		{
		}
	}
}
