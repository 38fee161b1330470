using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class AppleKeychainCredentialSettingsViewController
	{
		/// <summary>The nib's field of the keychain item's name with Browse, Check and Open Keychain Access.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var entry = new NSTextField { PlaceholderString = UIResources.lblCredentialEntry };
			entry.Bind("value", ConnectionModel.Credentials, "CredentialManagerEntry", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(entry);
			foreach (var button in new[] { (UIResources.butBrowse, "butBrowseClick:"), (UIResources.butCheck, "butCheckClick:"), (UIResources.butOpenKeychain, "butOpenKeychainClick:") })
			{
				View.AddSubview(new NSButton { Title = button.Item1, Action = new Selector(button.Item2), Target = this });
			}
		}
	}
}
