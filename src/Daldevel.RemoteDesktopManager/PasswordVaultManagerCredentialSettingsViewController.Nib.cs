using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class PasswordVaultManagerCredentialSettingsViewController
	{
		/// <summary>The nib's Browse and Check buttons.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseClick:"), Target = this });
			View.AddSubview(new NSButton { Title = UIResources.butCheck, Action = new Selector("butCheckClick:"), Target = this });
		}
	}
}
