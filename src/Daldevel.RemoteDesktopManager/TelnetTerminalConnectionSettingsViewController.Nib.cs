using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class TelnetTerminalConnectionSettingsViewController
	{
		/// <summary>The nib's host and user name fields, and the proxy port enabled when a proxy is used.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var (placeholder, key) in new[] { (UIResources.lblHost, "Host"), (UIResources.lblUserName, "Username") })
			{
				var field = new NSTextField { PlaceholderString = placeholder };
				field.Bind("value", ConnectionModel.Terminal, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field);
			}
			psProxyPort.Bind("enabled", this, "useProxy", ObjectHelper.NSDictionaryEmpty);
		}
	}
}
