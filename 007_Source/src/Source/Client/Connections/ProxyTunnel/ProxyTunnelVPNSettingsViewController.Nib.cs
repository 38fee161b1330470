// ProxyTunnelVPNSettingsViewController: what its nib holds besides the outlets the loader makes: the tab view tvVPN with
// its two tabs, the tunnel's settings and the advanced settings (whose views the controller replaces when it awakes).
namespace Daldevel.RemoteDesktopManager
{
	public partial class ProxyTunnelVPNSettingsViewController
	{
		public override void LoadView()
		{
			tvVPN = NibTabs.TabView(2);
			base.LoadView();
			View.AddSubview(tvVPN);
		}
	}
}
