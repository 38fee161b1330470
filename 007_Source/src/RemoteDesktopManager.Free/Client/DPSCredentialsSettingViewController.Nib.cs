using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class DPSCredentialsSettingViewController
	{
		/// <summary>The nib's server URL field.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var server = new NSTextField { PlaceholderString = UIResources.lblServerUrl };
			server.Bind("value", ConnectionModel.Credentials, "DPSServer", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(server);
		}
	}
}
