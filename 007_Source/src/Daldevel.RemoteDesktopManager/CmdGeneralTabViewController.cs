// The General tab of the command line settings (the command, its working folder, how it runs): bound in the tab's nib to the entry's model.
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
