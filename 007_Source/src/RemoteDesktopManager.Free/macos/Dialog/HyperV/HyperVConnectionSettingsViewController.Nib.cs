using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class HyperVConnectionSettingsViewController
	{
		/// <summary>The nib's host field with Browse, the choice of the machine (console, by name, by ID) with its name and ID fields, and Create an RDP Hyper-V session.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var field in new[] { (UIResources.lblHost, "Host"), (UIResources.lblMachineName, "MachineName"), (UIResources.lblMachineId, "MachineID") })
			{
				var textField = new NSTextField { PlaceholderString = field.Item1 };
				textField.Bind("value", ConnectionModel.HyperV, field.Item2, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(textField);
			}

			var mode = new NSPopUpButton();
			mode.AddItems(new[] { UIResources.lblConsole, UIResources.lblByName, UIResources.lblById });
			mode.Bind("selectedIndex", this, "mode", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(mode);
			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseClick:"), Target = this });
			View.AddSubview(new NSButton { Title = UIResources.butCreateHyperVSession, Action = new Selector("butCreateNewRDPHyperVSesssionClick:"), Target = this });
		}
	}
}
