using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class CredentialDataEntrySettingsViewController
	{
		/// <summary>The nib's user name and URL fields, its Use in the web browser box (the Browser kind, whose user name and
		/// password OK keeps; ticked for a new entry), and its Navigate, Equivalent URLs and Advanced settings buttons.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var field in new[] { (UIResources.lblUserName, "UserName"), (UIResources.lblUrl, "Url") })
			{
				var textField = new NSTextField { PlaceholderString = field.Item1 };
				textField.Bind("value", ConnectionModel.DataEntry, field.Item2, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(textField);
			}

			if (IsNew)
			{
				ConnectionModel.DataEntry.Browser = true;
			}

			var browser = new NSButton { Title = UIResources.lblUseInWebBrowser };
			browser.SetButtonType(NSButtonType.Switch);
			browser.Bind("value", ConnectionModel.DataEntry, "Browser", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(browser);

			foreach (var button in new[] { (UIResources.butNavigate, "butNavigateUrlClick:"), (UIResources.butEquivalentUrls, "butEquivalentUrlsClick:"), (UIResources.butAdvancedSettings, "butAdvancedSettingsClick:") })
			{
				View.AddSubview(new NSButton { Title = button.Item1, Action = new Selector(button.Item2), Target = this });
			}
		}
	}
}
