using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ProxyTunnelConnectionSettingsViewController
	{
		/// <summary>The nib's proxy, local and remote host fields, and (in a VPN) the Use a dynamic port and Use the unified VPN settings boxes.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var (placeholder, key) in new[] { (UIResources.lblProxyHost, "vpnProxyType.ProxyHost"), (UIResources.lblLocalHost, "vpnProxyType.LocalHost"), (UIResources.lblRemoteHost, "vpnProxyType.Host") })
			{
				var field = new NSTextField { PlaceholderString = placeholder };
				field.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field);
			}
			foreach (var (title, key) in new[] { (UIResources.lblUseDynamicPort, "vpnConfiguration.UseDynamicPort"), (UIResources.lblUseUnifiedVPN, "connectionModel.VPN.UseUnifiedVPN") })
			{
				var box = new NSButton { Title = title };
				box.SetButtonType(NSButtonType.Switch);
				box.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				box.Bind("hidden", this, "isVpn", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
				View.AddSubview(box);
			}
		}
	}
}
