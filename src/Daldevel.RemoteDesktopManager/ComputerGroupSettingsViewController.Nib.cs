using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ComputerGroupSettingsViewController
	{
		/// <summary>The nib's host field with Select a computer.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var host = new NSTextField { PlaceholderString = UIResources.lblHost };
			host.Bind("value", ConnectionModel.GroupDetails, "Host", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(host);
			View.AddSubview(new NSButton { Title = UIResources.butSelectComputer, Action = new Selector("butSelectComputerClick:"), Target = this });
		}
	}
}
