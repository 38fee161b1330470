using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class BatchEditChangeCredentialViewController
	{
		/// <summary>The radios of the credential modes, the boxes and fields of the user name and domain, the password box, the private vault search, and the buttons of the credential entry, its folder and its dynamic value.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var radio in new[] { ("specifiedCredentials", UIResources.rdbSpecifiedCredentials), ("inheritedCredential", UIResources.rdbInheritedCredential), ("noCredentials", UIResources.lblNone),
				("personalCredentials", UIResources.rdbPersonalCredentials), ("credentialRepository", UIResources.lblRepository), ("privateVaultSearchCredential", UIResources.rdbPrivateVaultSearchCredential) })
			{
				AddButton(radio.Item2, NSButtonType.Radio, radio.Item1);
			}

			foreach (var field in new[] { ("hasUserName", "UserName", UIResources.lblUserName), ("hasDomain", "Domain", UIResources.lblDomainName) })
			{
				AddButton(field.Item3, NSButtonType.Switch, field.Item1);
				var textField = new NSTextField { PlaceholderString = field.Item3 };
				textField.Bind("value", batchEditConnection.Credentials, field.Item2, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(textField);
			}

			AddButton(UIResources.lblPassword, NSButtonType.Switch, "hasPassword");
			pvPassword.TextField.PlaceholderString = UIResources.lblPassword;

			var search = new NSTextField { PlaceholderString = UIResources.lblPrivateVaultSearchString };
			search.Bind("value", batchEditConnection, "CredentialPrivateVaultSearchString", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(search);

			foreach (var button in new[] { (UIResources.butBrowse, "butBrowseCredentialsClick:"), (UIResources.butChangeCredentialFolder, "butChangeCredentialConnectionGroupClick:"),
				(UIResources.butSelect, "butSelectDynamicValueClick:"), (UIResources.butClear, "butClearCredentialDynamicValueClick:") })
			{
				View.AddSubview(new NSButton { Title = button.Item1, Action = new Selector(button.Item2), Target = this });
			}
		}

		private void AddButton(string title, NSButtonType type, string key)
		{
			var button = new NSButton { Title = title };
			button.SetButtonType(type);
			button.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(button);
		}
	}
}
