// SonicWallVPNSettingsViewController: what its nib holds besides the outlets the loader makes: the tab view tvVPN with
// its two tabs, the VPN's settings and the advanced settings (whose view the controller replaces when it awakes).
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SonicWallVPNSettingsViewController
	{
		public override void LoadView()
		{
			tvVPN = VPNSettingsNib.TabView();
			base.LoadView();
			View.AddSubview(tvVPN);
		}
	}

	// The tab view of the VPN settings nibs: the settings tab and the advanced tab, each with its view.
	internal static class VPNSettingsNib
	{
		internal static NSTabView TabView()
		{
			var tabView = new NSTabView();
			tabView.Add(new NSTabViewItem { View = new NSView() });
			tabView.Add(new NSTabViewItem { View = new NSView() });
			return tabView;
		}
	}
}
