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
