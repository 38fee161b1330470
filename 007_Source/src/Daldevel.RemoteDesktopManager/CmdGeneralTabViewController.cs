using System;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CmdGeneralTabViewController")]
	public class CmdGeneralTabViewController : BaseSettingsViewController
	{
		public CmdGeneralTabViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public CmdGeneralTabViewController(NSCoder coder) : base(coder)
		{
		}

		public CmdGeneralTabViewController(IConnectionTypeDescriptor descriptor)
			: base(descriptor, "CmdGeneralTabView", NSBundle.MainBundle)
		{
		}
	}
}
