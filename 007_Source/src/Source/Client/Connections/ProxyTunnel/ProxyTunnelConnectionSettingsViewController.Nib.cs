using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ProxyTunnelConnectionSettingsViewController
	{
		/// <summary>The nib's proxy, local and remote host fields, and (in a VPN) the Use a dynamic port box.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var (placeholder, key) in new[] { (UIResources.lblProxyHost, "vpnProxyType.ProxyHost"), (UIResources.lblLocalHost, "vpnProxyType.LocalHost"), (UIResources.lblRemoteHost, "vpnProxyType.Host") })
			{
				var field = new NSTextField { PlaceholderString = placeholder };
				field.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field);
			}
			var dynamicPort = new NSButton { Title = UIResources.lblUseDynamicPort };
			dynamicPort.SetButtonType(NSButtonType.Switch);
			dynamicPort.Bind("value", this, "vpnConfiguration.UseDynamicPort", ObjectHelper.NSDictionaryEmpty);
			dynamicPort.Bind("hidden", this, "isVpn", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
			View.AddSubview(dynamicPort);
		}
	}
}
