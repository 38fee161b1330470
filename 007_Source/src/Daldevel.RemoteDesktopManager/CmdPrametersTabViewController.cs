using System;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CmdPrametersTabViewController")]
	public class CmdPrametersTabViewController : BaseSettingsViewController
	{
		public CmdPrametersTabViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public CmdPrametersTabViewController(NSCoder coder) : base(coder)
		{
		}

		public CmdPrametersTabViewController(IConnectionTypeDescriptor descriptor)
			: base(descriptor, "CmdPrametersTabView", NSBundle.MainBundle)
		{
		}
	}
}
