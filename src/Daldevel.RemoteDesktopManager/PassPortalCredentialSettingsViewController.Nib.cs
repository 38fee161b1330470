using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class PassPortalCredentialSettingsViewController
	{
		/// <summary>The nib's user name, endpoint and URL fields, its prompt boxes, the description of the password chosen and Browse.</summary>
		public override void LoadView()
		{
			base.LoadView();

			pvPassword.TextField.PlaceholderString = UIResources.lblPassword;
			pvOrganizationPassphrase.TextField.PlaceholderString = UIResources.lblOrganizationPassphrase;
			foreach (var (placeholder, key) in new[] { (UIResources.lblUserName, "PassPortalUsername"), (UIResources.lblEndpoint, "PassPortalEndPoint"), (UIResources.lblUrl, "PassPortalUrl") })
			{
				var field = new NSTextField { PlaceholderString = placeholder };
				field.Bind("value", ConnectionModel.Credentials, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field);
			}
			foreach (var (title, key) in new[] { (UIResources.lblPromptForOrganizationPassphrase, "PassPortalPromptForOrganizationPassphrase"), (UIResources.lblPromptWithPasswordList, "PassPortalPromptWithPasswordList") })
			{
				var box = new NSButton { Title = title };
				box.SetButtonType(NSButtonType.Switch);
				box.Bind("value", ConnectionModel.Credentials, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(box);
			}
			var description = NSTextField.CreateLabel(string.Empty);
			description.Bind("value", this, "entryDescription", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(description);
			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseClick:"), Target = this });
		}
	}
}
