using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class TelnetTerminalConnectionSettingsViewController
	{
		/// <summary>The nib's host field, and the proxy port enabled when a proxy is used.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var host = new NSTextField { PlaceholderString = UIResources.lblHost };
			host.Bind("value", ConnectionModel.Terminal, "Host", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(host);
			psProxyPort.Bind("enabled", this, "useProxy", ObjectHelper.NSDictionaryEmpty);
		}
	}
}
