using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ProxyTunnelConnectionSettingsViewController
	{
		/// <summary>The nib's proxy, local and remote host fields.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var (placeholder, key) in new[] { (UIResources.lblProxyHost, "vpnProxyType.ProxyHost"), (UIResources.lblLocalHost, "vpnProxyType.LocalHost"), (UIResources.lblRemoteHost, "vpnProxyType.Host") })
			{
				var field = new NSTextField { PlaceholderString = placeholder };
				field.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field);
			}
		}
	}
}
