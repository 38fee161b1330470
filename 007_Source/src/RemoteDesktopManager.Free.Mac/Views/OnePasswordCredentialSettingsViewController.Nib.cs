// OnePasswordCredentialSettingsViewController: what its nib holds besides the outlets the loader makes: the tab view
// tvHostMode with its two tabs, the account signed in through the 1Password application and through the web browser.
namespace Daldevel.RemoteDesktopManager
{
	public partial class OnePasswordCredentialSettingsViewController
	{
		public override void LoadView()
		{
			tvHostMode = NibTabs.TabView(2);
			base.LoadView();
			View.AddSubview(tvHostMode);
		}
	}
}
