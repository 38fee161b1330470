using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class OnePasswordCredentialSettingsViewController
	{
		/// <summary>The nib's host mode tabs (the web URL on the second), the user name field, the boxes of the account settings and prompts, the vault chosen,
		/// its Browse buttons of the vaults and (on a development computer) the local database field with its Browse and that of its entry.</summary>
		public override void LoadView()
		{
			tvHostMode = NibTabs.TabView(2);
			base.LoadView();
			View.AddSubview(tvHostMode);
			pvPassword.TextField.PlaceholderString = UIResources.lblPassword;
			var notDevelopment = NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption);
			foreach (var (placeholder, key) in new[] { (UIResources.lblUserName, "OnePasswordUsername"), (UIResources.lblUrl, "OnePasswordWebUrl"), (UIResources.lblDatabase, "OnePasswordDatabase") })
			{
				var field = new NSTextField { PlaceholderString = placeholder };
				field.Bind("value", ConnectionModel.Credentials, key, ObjectHelper.NSDictionaryEmpty);
				if (key == "OnePasswordDatabase")
				{
					field.Bind("hidden", this, "isDevelopment", notDevelopment);
				}

				(key == "OnePasswordWebUrl" ? tvHostMode.Item(1).View : View).AddSubview(field);
			}

			foreach (var (title, key) in new[] { (UIResources.lblUseMyAccountSettings, "OnePasswordUseMyAccountSettings"), (UIResources.lblAlwaysPromptForPassword, "OnePasswordAlwaysPromptForPassword"), (UIResources.lblPromptWithPasswordList, "PromptForCredential") })
			{
				var box = new NSButton { Title = title };
				box.SetButtonType(NSButtonType.Switch);
				box.Bind("value", ConnectionModel.Credentials, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(box);
			}

			var vault = new NSTextField { Editable = false };
			vault.Bind("value", ConnectionModel.Credentials, "OnePasswordAccountName", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(vault);
			foreach (var button in new[] { (UIResources.butBrowseDatabase, "butBrowseDatabaseClick:"), (UIResources.butBrowseEntry, "butBrowseKeyItemClick:"), (UIResources.butBrowseVaults, "butBrowseVaultsClick:") })
			{
				var browse = new NSButton { Title = button.Item1, Action = new Selector(button.Item2), Target = this };
				if (button.Item2 != "butBrowseVaultsClick:")
				{
					browse.Bind("hidden", this, "isDevelopment", notDevelopment);
				}
				View.AddSubview(browse);
			}
		}
	}
}
