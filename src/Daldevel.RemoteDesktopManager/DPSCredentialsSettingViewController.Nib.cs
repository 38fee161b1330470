using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class DPSCredentialsSettingViewController
	{
		/// <summary>The nib's server URL field, and its Browse buttons of the vaults and of the credentials.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var server = new NSTextField { PlaceholderString = UIResources.lblServerUrl };
			server.Bind("value", ConnectionModel.Credentials, "DPSServer", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(server);
			foreach (var button in new[] { (UIResources.butBrowseVaults, "butBrowseVault_Click:"), (UIResources.butBrowseCredentials, "butBrowseCredentials_Click:") })
			{
				View.AddSubview(new NSButton { Title = button.Item1, Action = new Selector(button.Item2), Target = this });
			}
		}
	}
}
