using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class PleasantPasswordServerCredentialSettingsViewController
	{
		/// <summary>The nib's server URL and user name fields, and its Browse (while the account is valid), Refresh, Validate and Open website buttons.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var field in new[] { (UIResources.lblUrl, "PleasantPasswordServerWebUrl"), (UIResources.lblUserName, "PleasantPasswordServerUserName") })
			{
				var textField = new NSTextField { PlaceholderString = field.Item1 };
				textField.Bind("value", ConnectionModel.Credentials, field.Item2, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(textField);
			}

			var browse = new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseClick:"), Target = this };
			browse.Bind("enabled", this, "isAccountValid", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(browse);
			View.AddSubview(new NSButton { Title = UIResources.butRefresh, Action = new Selector("butRefreshClick:"), Target = this });
			View.AddSubview(new NSButton { Title = UIResources.butValidate, Action = new Selector("butValidateClick:"), Target = this });
			View.AddSubview(new NSButton { Title = UIResources.butOpenWebsite, Action = new Selector("butOpenWebsiteClick:"), Target = this });
		}
	}
}
