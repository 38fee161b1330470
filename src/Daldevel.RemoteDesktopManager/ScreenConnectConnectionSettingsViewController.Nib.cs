using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ScreenConnectConnectionSettingsViewController
	{
		/// <summary>The nib's host field, red when it is not a valid address, and its session and group filter boxes (the group filter for the extension version).</summary>
		public override void LoadView()
		{
			base.LoadView();

			var host = new NSTextField { PlaceholderString = UIResources.lblHost };
			host.Bind("value", ConnectionModel.ScreenConnect, "Host", ObjectHelper.NSDictionaryEmpty);
			host.Bind("textColor", this, "hostColor", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(host);
			cbSessionNames.PlaceholderString = UIResources.lblSession;
			cbSessionNames.Bind("value", ConnectionModel.ScreenConnect, "SessionMachineName", ObjectHelper.NSDictionaryEmpty);
			cbGroupNames.PlaceholderString = UIResources.lblGroupFilter;
			cbGroupNames.Bind("value", ConnectionModel.ScreenConnect, "GroupFilter", ObjectHelper.NSDictionaryEmpty);
			cbGroupNames.Bind("enabled", this, "extensionVersionSelected", ObjectHelper.NSDictionaryEmpty);
		}
	}
}
