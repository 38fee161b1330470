using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class OneDriveConnectionSettingsViewController
	{
		public override void LoadView()
		{
			base.LoadView();
			txtDelay.Bind("value", ConnectionModel.SkyDrive, "MacroDelay", ObjectHelper.NSDictionaryEmpty);
			pvPassword.TextField.PlaceholderString = UIResources.lblPassword;
			var status = new NSTextField { Editable = false };
			status.Bind("value", this, "accountStatus", ObjectHelper.NSDictionaryEmpty);
			var clear = new NSButton { Title = UIResources.butClear, Action = new Selector("butClearValidationClick:"), Target = this };
			clear.Bind("enabled", this, "accountValidated", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(status);
			View.AddSubview(clear);
			foreach (var button in new[] { (UIResources.butValidate, "butValidateWithOneDriveClick:"), (UIResources.butBrowse, "butBrowseLocalPathClick:"), (UIResources.butDeveloperHelp, "butOneDriveDeveloperHelpClick:"), (UIResources.butOnlineHelp, "butOneDriveOnlineHelpClick:") })
			{
				View.AddSubview(new NSButton { Title = button.Item1, Action = new Selector(button.Item2), Target = this });
			}
		}
	}
}
