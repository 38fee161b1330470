using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class OnePasswordCredentialSettingsViewController
	{
		/// <summary>The nib's host mode tabs, its Browse buttons of the vaults and (on a development computer) of the local database and its entry.</summary>
		public override void LoadView()
		{
			tvHostMode = NibTabs.TabView(2);
			base.LoadView();
			View.AddSubview(tvHostMode);
			pvPassword.TextField.PlaceholderString = UIResources.lblPassword;
			foreach (var button in new[] { (UIResources.butBrowseDatabase, "butBrowseDatabaseClick:"), (UIResources.butBrowseEntry, "butBrowseKeyItemClick:"), (UIResources.butBrowseVaults, "butBrowseVaultsClick:") })
			{
				var browse = new NSButton { Title = button.Item1, Action = new Selector(button.Item2), Target = this };
				if (button.Item2 != "butBrowseVaultsClick:")
				{
					browse.Bind("hidden", this, "isDevelopment", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
				}
				View.AddSubview(browse);
			}
		}
	}
}
