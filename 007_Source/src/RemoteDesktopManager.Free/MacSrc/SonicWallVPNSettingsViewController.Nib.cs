// SonicWallVPNSettingsViewController: what its nib holds besides the outlets the loader makes: the tab view tvVPN with
// its two tabs, the VPN's settings and the advanced settings (whose view the controller replaces when it awakes).
namespace Daldevel.RemoteDesktopManager
{
	public partial class SonicWallVPNSettingsViewController
	{
		public override void LoadView()
		{
			tvVPN = NibTabs.TabView(2);
			base.LoadView();
			View.AddSubview(tvVPN);
		}
	}
}
