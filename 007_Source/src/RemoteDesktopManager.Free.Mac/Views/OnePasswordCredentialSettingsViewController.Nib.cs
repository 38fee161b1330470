// OnePasswordCredentialSettingsViewController: what its nib holds besides the outlets the loader makes: the tab view
// tvHostMode with its two tabs, the account signed in through the 1Password application and through the web browser.
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public partial class OnePasswordCredentialSettingsViewController
	{
		public override void LoadView()
		{
			tvHostMode = new NSTabView();
			tvHostMode.Add(new NSTabViewItem { View = new NSView() });
			tvHostMode.Add(new NSTabViewItem { View = new NSView() });
			base.LoadView();
			View.AddSubview(tvHostMode);
		}
	}
}
