using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class OnePasswordCredentialSettingsViewController
	{
		public override void LoadView()
		{
			tvHostMode = NibTabs.TabView(2);
			base.LoadView();
			View.AddSubview(tvHostMode);
			pvPassword.TextField.PlaceholderString = UIResources.lblPassword;
		}
	}
}
