using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class DashlaneCredentialSettingsViewController
	{
		/// <summary>The nib's Browse (the Dashlane accounts) and Get a new UKI buttons.</summary>
		public override void LoadView()
		{
			base.LoadView();

			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseDashlaneAccountsClick:"), Target = this });
			View.AddSubview(new NSButton { Title = UIResources.butGetNewUKI, Action = new Selector("butGetNewUKIClick:"), Target = this });
		}
	}
}
