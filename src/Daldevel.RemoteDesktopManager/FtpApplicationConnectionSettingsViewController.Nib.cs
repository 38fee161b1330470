using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class FtpApplicationConnectionSettingsViewController
	{
		/// <summary>The nib's host field with Browse, its port and the user name field.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var (placeholder, key) in new[] { (UIResources.lblHost, "Host"), (UIResources.lblUserName, "UserName") })
			{
				var field = new NSTextField { PlaceholderString = placeholder };
				field.Bind("value", ConnectionModel.FTP, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field);
			}
			var port = new Client.Controls.PortSelectorView { DefaultPortLabel = 21 };
			port.Bind("port", ConnectionModel.FTP, "Port", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(port);
			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseClick:"), Target = this });
		}
	}
}
