using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class CyberArkCredentialSettingsViewController
	{
		/// <summary>The nib's Browse (the safes), enabled unless the entry uses my account settings.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var browse = new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseSafesClick:"), Target = this };
			browse.Bind("enabled", this, "enableControls", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(browse);
		}
	}
}
