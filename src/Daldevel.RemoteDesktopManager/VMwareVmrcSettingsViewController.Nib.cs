using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class VMwareVmrcSettingsViewController
	{
		/// <summary>The nib's host and user name fields, and the console tabs (unsupported; VM name, with the box to prompt for it; VM ID).</summary>
		public override void LoadView()
		{
			tvConsoleSettings = NibTabs.TabView(3);
			base.LoadView();

			foreach (var (placeholder, key) in new[] { (UIResources.lblHost, "configurationModel.Hostname"), (UIResources.lblUserName, "configurationModel.UserName") })
			{
				var field = new NSTextField { PlaceholderString = placeholder };
				field.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field);
			}

			View.AddSubview(tvConsoleSettings);
			foreach (var (tab, placeholder, key) in new[] { (1, UIResources.lblVMName, "configurationModel.VMName"), (2, UIResources.lblVMId, "configurationModel.VMid") })
			{
				var field = new NSTextField { PlaceholderString = placeholder };
				field.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				tvConsoleSettings.Items[tab].View.AddSubview(field);
			}
			var promptForVMName = new NSButton { Title = UIResources.lblPromptForVMName };
			promptForVMName.SetButtonType(NSButtonType.Switch);
			promptForVMName.Bind("value", this, "configurationModel.PromptForVMName", ObjectHelper.NSDictionaryEmpty);
			tvConsoleSettings.Items[1].View.AddSubview(promptForVMName);
		}
	}
}
