using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class WebDataEntrySettingsViewController
	{
		/// <summary>The nib's URL and user name fields, and its Navigate, Equivalent URLs, Advanced settings, One-time password settings and Template buttons.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var field in new[] { (UIResources.lblUrl, "Url"), (UIResources.lblUserName, "UserName") })
			{
				var textField = new NSTextField { PlaceholderString = field.Item1 };
				textField.Bind("value", ConnectionModel.DataEntry, field.Item2, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(textField);
			}

			foreach (var button in new[] { (UIResources.butNavigate, "butNavigateClick:"), (UIResources.butEquivalentUrls, "butEquivalentUrlsClick:"), (UIResources.butAdvancedSettings, "butAdvancedSettingsClick:"), (UIResources.butOTPSettings, "butOTPSettings:"), (UIResources.butTemplate, "butTemplateClick:") })
			{
				View.AddSubview(new NSButton { Title = button.Item1, Action = new Selector(button.Item2), Target = this });
			}
		}
	}
}
