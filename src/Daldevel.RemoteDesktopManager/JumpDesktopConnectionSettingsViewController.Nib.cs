using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class JumpDesktopConnectionSettingsViewController
	{
		/// <summary>The nib's host field.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var host = new NSTextField { PlaceholderString = UIResources.lblHost };
			host.Bind("value", ConnectionModel.JumpDesktop, "Host", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(host);
		}
	}
}
