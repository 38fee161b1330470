using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ProxyServerConnectionSettingsViewController
	{
		/// <summary>The nib's host field with Browse, and Test connection.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var host = new NSTextField { PlaceholderString = UIResources.lblHost };
			host.Bind("value", ConnectionModel.ProxyServer, "Host", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(host);
			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseClick:"), Target = this });
			View.AddSubview(new NSButton { Title = UIResources.butTestConnection, Action = new Selector("butTestConnectionClick:"), Target = this });
		}
	}
}
