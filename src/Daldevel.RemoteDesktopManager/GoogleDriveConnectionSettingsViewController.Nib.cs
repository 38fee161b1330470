using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class GoogleDriveConnectionSettingsViewController
	{
		/// <summary>The nib's account status, and its Validate, Clear, Browse (the local folder) and Browse the log file buttons.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var status = new NSTextField { Editable = false };
			status.Bind("value", this, "accountStatus", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(status);
			foreach (var button in new[] { (UIResources.butValidate, "butValidateWithGoogleDriveClick:"), (UIResources.butClear, "butClearValidationClick:"), (UIResources.butBrowse, "butBrowseLocalPathClick:"), (UIResources.butBrowseLogFile, "butBrowseLogFileClick:") })
			{
				View.AddSubview(new NSButton { Title = button.Item1, Action = new Selector(button.Item2), Target = this });
			}
		}
	}
}
