// The advanced page of the VPN settings of an entry (when the VPN connects, what it closes, the network interface):
// its controls are bound to the entry's VPN settings (ConnectionModel.VPN) and enabled with the VPN (vpnEnabled).
using System;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AdvancedVPNSettingsViewController")]
	public class AdvancedVPNSettingsViewController : BaseSettingsViewController
	{
		public AdvancedVPNSettingsViewController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AdvancedVPNSettingsViewController(NSCoder coder)
			: base(coder)
		{
		}

		public AdvancedVPNSettingsViewController(IConnectionTypeDescriptor descriptor)
			: base(descriptor, "AdvancedVPNSettingsViewController", NSBundle.MainBundle)
		{
		}
	}
}
