using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class FtpApplicationConnectionSettingsViewController
	{
		/// <summary>The nib's host field with Browse, and its port.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var host = new NSTextField { PlaceholderString = UIResources.lblHost };
			host.Bind("value", ConnectionModel.FTP, "Host", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(host);
			var port = new Client.Controls.PortSelectorView { DefaultPortLabel = 21 };
			port.Bind("port", ConnectionModel.FTP, "Port", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(port);
			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseClick:"), Target = this });
		}
	}
}
